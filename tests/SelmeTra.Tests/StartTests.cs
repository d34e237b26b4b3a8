/*
 * Checks the link dialog's choice of data folder, the loading of day lines on first use, and the
 * opening of the compiler and expression tools from the main window's menu.
 */
using System.IO;
using System.Windows.Forms;
using BrariTia.Compile;
using BrariTia.Runtime;
using STData;
using Xunit;

namespace SelmeTra.Tests
{
    public class StartTests
    {
        [Fact]
        public void LinkDataRefusesAFolderWithoutCodeListAndWritesBothFiles()
        {
            // A temporary folder with no codes.dat, which the dialog must refuse.
            string empty = Path.Combine(Path.GetTempPath(), "selmetra-empty");
            Directory.CreateDirectory(empty);
            Ui.Run(() =>
            {
                var link = new frmLinkData();
                Assert.Equal(Market.Folder, Ui.Field<TextBox>(link, "txtPath").Text);
                Ui.Field<TextBox>(link, "txtPath").Text = empty;
                // Answers the message box raised by the refused folder; its text is kept in
                // Ui.Messages.
                Ui.OnMessage();
                Ui.Click(link, "btnOK_Click");
                Assert.False(link.gb_OK);
                Assert.Contains("codes.dat", Ui.Messages[0]);

                Ui.Field<TextBox>(link, "txtPath").Text = Market.Folder;
                Ui.Click(link, "btnOK_Click");
                Assert.True(link.gb_OK);
            });
            // Accepting the folder writes it to DataSourcePath.dat in the system path, and it is
            // read back as the data source name.
            Assert.Equal(Market.Folder, File.ReadAllText(STPub.SystemPath() + "DataSourcePath.dat"));
            Assert.Equal(Market.Folder, STPub.GetDataSourceName());
        }

        [Fact]
        public void DayLinesLoadOnFirstUseAndAStockWithoutFileHasNone()
        {
            int no = Market.No("600005");
            // Nothing is read at load; setting the current stock reads its day line.
            Assert.True(Market.UnreadAtLoad);
            var env = new CEnvironment();
            Assert.True(env.SetCurrentStock(no));
            double[][] bars = Market.Bars("sh600005");
            Assert.Equal(bars.Length, AllDayLine.DayLine(no).DayCount);
            // GetClose counts days from 1, so bars.Length gives the last day; the bar is cast to
            // float to match the day line's value.
            Assert.Equal((float)bars[bars.Length - 1][4], AllDayLine.DayLine(no).GetClose(bars.Length));

            int none = Market.No("300004");
            Assert.Equal("绿色能源", CodeTable.GetNameOfNo(none));
            // 300004 is in the code table but has no day file: setting it fails, yet it counts as
            // read and has no day line.
            Assert.False(env.SetCurrentStock(none));
            Assert.True(AllDayLine.IsReaded(none));
            Assert.Null(AllDayLine.DayLine(none));
        }

        [Fact]
        public void IndexOpensItsToolsFromTheMenu()
        {
            Ui.Run(() =>
            {
                var index = new frmIndex();
                Menu.MenuItemCollection menus = index.Menu.MenuItems;
                Assert.Equal("系统(&S)", menus[0].Text);

                Ui.On<frmFun>(f =>
                {
                    // Sums 1 to 4, so running it must report int=10.
                    Ui.Field<TextBox>(f, "txtFun").Text = "int main() { int i; int s = 0; for(i = 1; i <= 4; i++) s += i; return s; }";
                    Ui.Click(f, "btnCompile_Click");
                    Ui.Click(f, "btnSpeed_Click");
                    Assert.Contains("int=10", Ui.Field<TextBox>(f, "txtToken").Text);
                    f.Close();
                });
                Ui.Click(index, "mnuFun_Click");

                Ui.On<frmTestExp>(f =>
                {
                    // (1 + 2) * 4 - 5 = 12 - 5 = 7.
                    Ui.Field<TextBox>(f, "txtExp").Text = "(1 + 2) * 4 - 5";
                    Ui.Click(f, "btnExp_Click");
                    Assert.Contains("int=7", Ui.Field<TextBox>(f, "txtToken").Text);
                    f.Close();
                });
                Ui.Click(index, "mnuTestExp_Click");

                // The link dialog is only opened from the menu and closed.
                Ui.On<frmLinkData>(f => f.Close());
                Ui.Click(index, "mnuLinkData_Click");
                index.Dispose();
            });
        }
    }
}
