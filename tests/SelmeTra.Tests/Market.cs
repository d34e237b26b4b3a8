using System;
using System.IO;
using System.Windows.Forms;
using BrariTia.Runtime;
using STData;
using Xunit;

[assembly: AssemblyFixture(typeof(SelmeTra.Tests.Market))]
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SelmeTra.Tests
{
    /// <summary>
    /// Prepares the app folder beside the test exe on the stand-in market, once for the run: the
    /// code table and the day lines are static and lock once loaded.
    /// </summary>
    public class Market
    {
        public static readonly string Folder = FindMarket();

        /// <summary>
        /// As a user starts the program the first time: frmLinkData pointed at the stand-in
        /// market, then the load that frmFlash runs.
        /// </summary>
        public Market()
        {
            File.Delete(STPub.SystemPath() + "DataSourcePath.dat");
            Ui.Run(() =>
            {
                var link = new frmLinkData();
                Ui.Field<TextBox>(link, "txtPath").Text = Folder;
                Ui.Click(link, "btnOK_Click");
                new frmFlash().ShowDialog();
            });
            Assert.False(Run.Err.IsErr(), Run.Err.ErrMsg);
            UnreadAtLoad = !AllDayLine.IsReaded(No("600005"));
        }

        /// <summary>Day lines load on first use: the load itself reads none.</summary>
        public static bool UnreadAtLoad;

        static string FindMarket()
        {
            for (var dir = new DirectoryInfo(Application.StartupPath); dir != null; dir = dir.Parent)
            {
                string path = Path.Combine(dir.FullName, "stubs", "market");
                if (File.Exists(Path.Combine(path, "codes.dat")))
                    return path;
            }
            throw new DirectoryNotFoundException("stubs/market");
        }

        public static int No(string code)
        {
            return CodeTable.GetNoOfCode(code);
        }

        /// <summary>
        /// The bars of a stand-in day file read directly, prices in yuan, bars with a zero price
        /// left in: {date, open, high, low, close, volume} per bar.
        /// </summary>
        public static double[][] Bars(string file)
        {
            byte[] b = File.ReadAllBytes(Path.Combine(Folder, file + ".day"));
            var bars = new double[b.Length / 32][];
            for (int i = 0; i < bars.Length; i++)
            {
                int at = i * 32;
                bars[i] = new double[] { BitConverter.ToInt32(b, at), BitConverter.ToInt32(b, at + 4) / 100.0,
                    BitConverter.ToInt32(b, at + 8) / 100.0, BitConverter.ToInt32(b, at + 12) / 100.0,
                    BitConverter.ToInt32(b, at + 16) / 100.0, BitConverter.ToInt32(b, at + 24) };
            }
            return bars;
        }
    }
}
