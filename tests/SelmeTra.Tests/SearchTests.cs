/*
 * Drives the stock-search window as a user would and checks each outcome against codes that
 * Expected works out directly from the day-line files. Expected applies a C# version of the
 * script's rule to each stock. Each test queues answers for the modal dialogs a click will open
 * before making that click, so the answer is waiting when the dialog shows. The files a search can
 * rewrite (the search range, the group file and the user scripts) are passed as keep. FromMenu
 * then writes them back after the window closes, so the next test sees them unchanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BrariTia.Picture;
using BrariTia.Windows;
using STData;
using Xunit;

namespace SelmeTra.Tests
{
    public class SearchTests
    {
        /// <summary>Codes of the stand-in stocks whose bars meet the rule, in code-table order.</summary>
        public static string[] Expected(Func<double[][], bool> rule)
        {
            var codes = new List<string>();
            // Walks the whole code table by number and builds the file name from the exchange
            // flag, e.g. Shanghai stock 600005 gives sh600005.day. A stock with no .day file is
            // skipped without calling the rule, so it never appears in the expected list.
            for (int no = 0; no < CodeTable.TotleNumber; no++)
            {
                string code = CodeTable.GetCodeOfNo(no);
                string file = (CodeTable.GetIsShangHaiOfNo(no) ? "sh" : "sz") + code;
                if (File.Exists(Path.Combine(Market.Folder, file + ".day")) && rule(Market.Bars(file)))
                    codes.Add(code);
            }
            return codes.ToArray();
        }

        /// <summary>
        /// The last bar's field 4 above its field 1; this is the rule of the default script 今日阳线,
        /// whose text holds close() &gt; open().
        /// </summary>
        static bool UpDay(double[][] b) { return b[b.Length - 1][4] > b[b.Length - 1][1]; }

        static bool ThreeUp(double[][] b)
        {
            int n = b.Length - 1;
            // Three rises in a row in field 4 over the last four bars; it needs at least four
            // bars, since n - 3 must still be an index.
            return b[n][4] > b[n - 1][4] && b[n - 1][4] > b[n - 2][4] && b[n - 2][4] > b[n - 3][4];
        }

        public static string[] Codes(ListView lsv)
        {
            // The text of each item is its first column, the stock code, taken in the list's
            // current order.
            return lsv.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
        }

        static void WithSearch(Action<frmSearch> act, params string[] keep)
        {
            // The form type comes from the action's parameter; every file in keep is read before
            // the window opens and written back afterwards.
            Ui.FromMenu("mnuSearch_Click", act, keep);
        }

        static void Choose(frmSearch f, string name)
        {
            // Follows the script tree from 系统脚本 through 系统选股 to name; Select also matches a node
            // whose text is the name followed by '(' and raises AfterSelect, which loads the
            // script into the form.
            Ui.Select(f, "trvtj", "系统脚本", "系统选股", name);
        }

        static string Area { get { return Search.SearchPath() + "SearchArea.xml"; } }
        static string MyBlock { get { return BlockFun.BlockPath() + "自选股.block"; } }
        static string MyScripts { get { return Search.UserScriptPath() + "我的选股.script"; } }

        [Fact]
        public void SearchShowsItsHitsInTheMainWindow()
        {
            string[] expected = Expected(UpDay);
            Assert.NotEmpty(expected);
            Ui.Run(() =>
            {
                var index = new frmIndex();
                // Queued before the menu click so it answers the search window when it opens;
                // UpDay is the right rule only while 今日阳线 is the default selection.
                Ui.On<frmSearch>(f =>
                {
                    Assert.Equal("今日阳线", Ui.Field<TreeView>(f, "trvtj").SelectedNode.Text);
                    Ui.Click(f, "btnStartSeach_Click");
                    Assert.Equal(expected, Codes(Ui.Field<ListView>(f, "lsvSearch")));
                    Ui.Click(f, "btnCloseShow_Click");
                });
                Ui.Click(index, "mnuSearch_Click");
                // After the search window closes, the main window's list holds the same hits in
                // the same order.
                Assert.Equal(expected, Codes(index.lsvStock));
                index.Dispose();
            });
        }

        [Fact]
        public void SearchWithinResultsAndShowAHitsChart()
        {
            // 连涨三日 edited to two rising days: the search runs the edited text
            string[] expected = Expected(b => UpDay(b) && b[b.Length - 1][4] > b[b.Length - 2][4] && b[b.Length - 2][4] > b[b.Length - 3][4]);
            // If two and three rising days gave the same codes, the assertion below could not tell
            // whether the edited text was run.
            Assert.NotEqual(Expected(b => UpDay(b) && ThreeUp(b)), expected);
            WithSearch(f =>
            {
                var lsv = Ui.Field<ListView>(f, "lsvSearch");
                Ui.Click(f, "btnStartSeach_Click");
                Choose(f, "连涨三日");
                var txtjb = Ui.Field<TextBox>(f, "txtjb");
                // Dropping the last clause leaves two rising days; the result search runs it only
                // over the first search's hits, which is why expected also requires UpDay.
                txtjb.Text = txtjb.Text.Replace(" && close(-2) > close(-3)", "");
                Ui.Click(f, "btnResultSearch_Click");
                Assert.Equal(expected, Codes(lsv));
                // The count box shows the number of hits as text, e.g. 3 hits gives "3".
                Assert.Equal(expected.Length.ToString(), Ui.Field<TextBox>(f, "txtNum").Text);

                Ui.Click(f, "btnStartSeach_Click");
                lsv.Items[0].Selected = true;
                Ui.Click(f, "lsvSearch_Click");
                // Clicking a selected hit switches to the second tab, and the chart's day count
                // must match the day line of the first expected code.
                Assert.Equal(1, Ui.Field<TabControl>(f, "tabControl1").SelectedIndex);
                Assert.Equal(AllDayLine.DayLine(Market.No(expected[0])).DayCount, Ui.Field<PicZhiBiao>(f, "picZB").TotleDays);
            }, Area);
        }

        [Fact]
        public void ResultsGoIntoAGroup()
        {
            string[] expected = Expected(UpDay);
            WithSearch(f =>
            {
                var lsv = Ui.Field<ListView>(f, "lsvSearch");
                Ui.Click(f, "btnStartSeach_Click");
                // The group is rewritten with empty values before each save, so the count read
                // back reflects only that save.
                BlockFun.WriteBlockChild("自选股", "我的关注", "", "");
                Ui.On<frmSelBlock>(s => { Ui.Select(s, "trv", "自选股", "我的关注"); Ui.Click(s, "btnOK_Click"); });
                Ui.Click(f, "btnSaveResult_Click");
                Assert.Contains("保存完毕！", Ui.Messages);
                CSelection sel = null;
                // ReadCodes fills sel by reference; its count must equal the number of hits, since
                // the save button stores every row.
                BlockFun.ReadCodes(MyBlock, "我的关注", ref sel);
                Assert.Equal(expected.Length, sel.SelectedNumber);

                // only the selected hit
                BlockFun.WriteBlockChild("自选股", "我的关注", "", "");
                // With only the second row selected, the add-to-group handler stores just that
                // stock; the search needs at least two hits for this step.
                lsv.Items[1].Selected = true;
                Ui.On<frmSelBlock>(s => { Ui.Select(s, "trv", "自选股", "我的关注"); Ui.Click(s, "btnOK_Click"); });
                Ui.Click(f, "nAddBlock_Click");
                BlockFun.ReadCodes(MyBlock, "我的关注", ref sel);
                Assert.Equal(1, sel.SelectedNumber);
                Assert.True(sel.IsSelected(Market.No(expected[1])));
            }, Area, MyBlock);
        }

        [Fact]
        public void ScriptsAreEditedSavedAndCopied()
        {
            WithSearch(f =>
            {
                var txtjb = Ui.Field<TextBox>(f, "txtjb");
                var save = Ui.Field<Button>(f, "btnSaveJB");
                // The system script's text as loaded, compared later with the user copy and with
                // what undo restores.
                string original = txtjb.Text;

                // save as a user script
                Ui.On<frmSearchSaveAs>(s =>
                {
                    Ui.Field<ComboBox>(s, "cboKind").Text = "我的选股";
                    Ui.Field<TextBox>(s, "txtName").Text = "我的阳线";
                    Ui.Click(s, "btnEnter_Click");
                });
                Ui.Click(f, "btnSaveAsJB_Click");
                // The user script file must now hold the new script's name as an element.
                Assert.Contains("<name>我的阳线</name>", File.ReadAllText(MyScripts));

                // a system script cannot be saved, the user copy can
                Ui.Call(f, "txtjb_KeyPress", txtjb, new KeyPressEventArgs('x'));
                // A key press in a system script leaves save disabled; only the user copy can be
                // overwritten.
                Assert.False(save.Enabled);
                Ui.Select(f, "trvtj", "用户脚本", "我的选股", "我的阳线");
                Assert.Equal(original, txtjb.Text);
                txtjb.Text = original.Replace("close() > open()", "close() < open()");
                Ui.Call(f, "txtjb_KeyPress", txtjb, new KeyPressEventArgs('x'));
                Assert.True(save.Enabled);
                Ui.Click(f, "btnSaveJB_Click");
                // The file is XML, so the edited '<' is stored escaped as &lt;.
                Assert.Contains("close() &lt; open()", File.ReadAllText(MyScripts));

                // undo gives back the text as it was loaded
                txtjb.Text = "";
                Ui.Click(f, "btnUndoJB_Click");
                // Undo restores the text as loaded when the user copy was selected, still holding
                // '>', not the '<' just saved.
                Assert.Contains("close() > open()", txtjb.Text);

                // edit the information
                Ui.On<frmSearchTitleInfo>(s =>
                {
                    Ui.Field<TextBox>(s, "txtAuthor").Text = "张三";
                    Ui.Field<TextBox>(s, "txtMemo").Text = "新的说明";
                    Ui.Click(s, "btnEnter_Click");
                });
                Ui.Click(f, "btnEditInfo_Click");
                string file = File.ReadAllText(MyScripts);
                Assert.Contains("<author>张三</author>", file);
                Assert.Contains("<memo>新的说明</memo>", file);
                // The description box shows the new author once the information dialog closes.
                Assert.Contains("作者：张三", Ui.Field<TextBox>(f, "txtbz").Text);
            }, Area, MyScripts);
        }

        [Fact]
        public void TheRangeLimitsTheSearch()
        {
            // Only 创业板 can bring hits, since its codes start with 3 and the new 量&价 group is
            // empty, so the search must give exactly the UpDay hits starting with 3.
            string[] expected = Expected(UpDay).Where(c => c.StartsWith("3")).ToArray();
            WithSearch(f =>
            {
                // an empty group whose name has an XML special character
                BlockFun.AddBlock("自选股", "量&价", "");
                Ui.On<frmSearchSet>(s =>
                {
                    foreach (TreeNode g in Ui.Field<TreeView>(s, "trv").Nodes)
                        foreach (TreeNode b in g.Nodes)
                            b.Checked = b.Text == "创业板" || b.Text == "量&价";
                    Ui.Click(s, "btnEnter_Click");
                });
                Ui.Click(f, "btnSearchSet_Click");
                // Whitespace between tags is removed so each name and its checked element can be
                // matched as one adjacent string, however the file is indented.
                string area = System.Text.RegularExpressions.Regex.Replace(File.ReadAllText(Area), @">\s+<", "><");
                Assert.Contains("<name>创业板</name><checked>yes</checked>", area);
                Assert.Contains("<name>上证Ａ股</name><checked>no</checked>", area);
                // The '&' in the group name must be escaped as &amp; in the saved range.
                Assert.Contains("<name>量&amp;价</name><checked>yes</checked>", area);
                Ui.Click(f, "btnStartSeach_Click");
                Assert.Equal(expected, Codes(Ui.Field<ListView>(f, "lsvSearch")));
                Ui.Field<Button>(f, "btnClose").PerformClick();
                // The close button dismisses the window with Cancel.
                Assert.Equal(DialogResult.Cancel, f.DialogResult);
            }, Area, MyBlock);
        }

        [Fact]
        public void AScriptAsksItsThresholdAndACompileErrorIsShown()
        {
            string[] expected = Expected(b => b[b.Length - 1][4] > 20);
            WithSearch(f =>
            {
                Choose(f, "收盘价高于");
                // The script asks for its threshold in an input box when the search starts;
                // answering 20 makes the hits the stocks whose last close is above 20.
                Ui.On<WInputBox>(w => { w.txtInput.Text = "20"; Ui.Click(w, "btnOK_Click"); });
                Ui.Click(f, "btnStartSeach_Click");
                Assert.Equal(expected, Codes(Ui.Field<ListView>(f, "lsvSearch")));

                // Assigns a string to an int, which the script compiler must reject.
                string broken = "int main()\r\n{\r\n\tint a;\r\n\ta = \"x\";\r\n\treturn a;\r\n}";
                Ui.Field<TextBox>(f, "txtjb").Text = broken;
                string shown = null;
                // The message and script boxes are joined so both can be searched, then the window
                // is closed so the search call returns.
                Ui.On<frmSearchError>(e => { shown = Ui.Field<TextBox>(e, "txtError").Text + Ui.Field<TextBox>(e, "txtScript").Text; e.Close(); });
                Ui.Click(f, "btnStartSeach_Click");
                Assert.Contains("编译错误", shown);
                Assert.Contains(broken, shown);
            }, Area);
        }
    }
}
