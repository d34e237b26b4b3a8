using System;
using System.Runtime.InteropServices;

namespace SelmeTra.Tests
{
    internal static class Program
    {
        [DllImport("libc")]
        static extern void _exit(int status);

        /// <summary>
        /// Runs the tests, then ends the process at once: Mono 6.8 at times aborts in its own
        /// shutdown after a finished run, which would turn a passing run into a crash.
        /// </summary>
        public static int Main(string[] args)
        {
            int result = Xunit.Runner.InProc.SystemConsole.ConsoleRunner.Run(args).GetAwaiter().GetResult();
            Console.Out.Flush();
            _exit(result);
            return result;
        }
    }
}
