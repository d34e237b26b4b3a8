/*
 * Reads a whole text file with the system's default encoding and returns its contents, or null if
 * opening or reading throws; the reader is closed in both cases.
 */
using System.Text;

using System.IO;

namespace BrariTia.Global
{
    public class MyFile
    {
        public static string ReadTextFile(string Filename)
        {
            StreamReader sr = null;
            try
            {
                sr = new StreamReader(Filename, Encoding.Default);
                string str = sr.ReadToEnd();
                sr.Close();
                return str;
            }
            catch
            {
                if (sr != null)
                {
                    sr.Close();
                }
                return null;
            }
        }
    }
}
