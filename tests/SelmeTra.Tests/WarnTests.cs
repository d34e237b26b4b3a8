/*
 * UI tests for the warning feature, driving the warning forms through the Ui helpers and checking
 * both the controls and the Config.warn file they write. WithWarn opens the warning list from the
 * main menu. Choose selects a warning, and Stocks reads the codes in its pool. Hits builds the
 * expected matches for a pool pattern from SearchTests.Expected, using the Up and Over20 rules.
 * The tests cover adding and deleting a warning, editing a pool, running the warnings and writing
 * the combined-evaluation HTML pages.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BrariTia.Picture;
using STData;
using Xunit;

namespace SelmeTra.Tests
{
    public class WarnTests
    {
        /// <summary>
        /// Path of the warning definitions file; the tests read it directly to confirm what the
        /// forms save.
        /// </summary>
        static string Config { get { return STPub.WarnPath() + "Config.warn"; } }

        static void WithWarn(Action<frmWarn> act)
        {
            Ui.FromMenu("mnuWarn_Click", act, Config);
        }

        static void Choose(frmWarn f, string name)
        {
            var lsv = Ui.Field<ListView>(f, "lsvWarn");
            // Marks only the item whose text equals name and clears every other selection, so
            // exactly one warning is chosen when a match exists.
            foreach (ListViewItem item in lsv.Items) item.Selected = item.Text == name;
            // The selection handler is invoked explicitly so the form loads the chosen warning's
            // stocks into lsvStock.
            Ui.Click(f, "lsvWarn_SelectedIndexChanged");
        }

        static string[] Stocks(frmWarn f)
        {
            return SearchTests.Codes(Ui.Field<ListView>(f, "lsvStock"));
        }

        [Fact]
        public void AddAndDeleteAWarning()
        {
            WithWarn(f =>
            {
                // The handler for the add dialog is set up before the click that opens that
                // dialog.
                Ui.On<frmWarnAdd>(a =>
                {
                    Ui.Field<TextBox>(a, "txtName").Text = "新预警";
                    Ui.Field<TextBox>(a, "txtMemo").Text = "说明";
                    Ui.Click(a, "btnEnter_Click");
                });
                Ui.Click(f, "btnAdd_Click");
                var lsv = Ui.Field<ListView>(f, "lsvWarn");
                Assert.Equal("新预警", lsv.SelectedItems[0].Text);
                Assert.Contains("<name>新预警</name>", File.ReadAllText(Config));
                Assert.Contains("__IsSearched", File.ReadAllText(Config));

                Ui.OnMessage(DialogResult.Yes);
                Ui.Click(f, "btnDel_Click");
                Assert.DoesNotContain("新预警", File.ReadAllText(Config));
                // After the deletion the list is back to three warnings.
                Assert.Equal(3, lsv.Items.Count);
                Ui.Field<Button>(f, "btnClose").PerformClick();
                Assert.Equal(DialogResult.Cancel, f.DialogResult);
            });
        }

        [Fact]
        public void StocksJoinAndLeaveAPool()
        {
            WithWarn(f =>
            {
                Choose(f, "三连阳");
                // The expected codes are ordered by Market.No to match the order the pool list
                // shows.
                Assert.Equal(new[] { "600001", "600002", "600003", "600004", "000001", "000002", "300001" }.OrderBy(c => Market.No(c)), Stocks(f));

                Ui.On<frmWarnAddStock>(a =>
                {
                    // 智能键盘: type the pinyin initials of 智能软件
                    Ui.On<frmKeyboard>(k =>
                    {
                        // in the list, Backspace deletes the last letter and Escape adds none
                        var txtPut = Ui.Field<TextBox>(k, "txtPut");
                        txtPut.Text = "ZNRJX";
                        // Backspace turns ZNRJX into ZNRJ, and the following Escape character
                        // changes nothing.
                        Ui.Call(k, "lsbStock_KeyPress", k, new KeyPressEventArgs('\b'));
                        Ui.Call(k, "lsbStock_KeyPress", k, new KeyPressEventArgs((char)27));
                        Assert.Equal("ZNRJ", txtPut.Text);
                        Ui.Click(k, "lsbStock_DoubleClick");
                    });
                    Ui.Call(a, "txtStock_KeyPress", a, new KeyPressEventArgs('Z'));
                    // a whole group
                    Ui.On<frmSelBlock>(s => { Ui.Select(s, "trv", "系统板块", "创业板"); Ui.Click(s, "btnOK_Click"); });
                    Ui.Click(a, "btnOpenStock_Click");
                    Ui.Click(a, "btnEnter_Click");
                });
                Ui.Click(f, "btnEdit_Click");
                Assert.Contains("300002", Stocks(f));
                Assert.Contains("300004", Stocks(f));
                // The pool grows from seven to ten codes: 300002, 300003 and 300004 come from the
                // keyboard pick and the 创业板 group.
                Assert.Equal(10, Stocks(f).Length);
                // 取消 closes the dialog and adds nothing
                Ui.On<frmWarnAddStock>(a => { Ui.Field<Button>(a, "btnClose").PerformClick(); Assert.Equal(DialogResult.Cancel, a.DialogResult); });
                Ui.Click(f, "btnEdit_Click");
                Assert.Equal(10, Stocks(f).Length);

                var lsv = Ui.Field<ListView>(f, "lsvStock");
                // Selects the four codes that start with 6, so six codes remain.
                foreach (ListViewItem item in lsv.Items) item.Selected = item.Text.StartsWith("6");
                Ui.Click(f, "btnDelStock_Click");
                // Choosing the warning again reloads its pool, so this assert checks what was kept
                // after the delete.
                Choose(f, "三连阳");
                Assert.Equal(new[] { "000001", "000002", "300001", "300002", "300003", "300004" }, Stocks(f));
            });
        }

        static string[] Hits(string pool, Func<double[][], bool> rule)
        {
            // Each comma-separated entry is either a prefix ending in * or an exact code. For
            // "300003,300004," the trailing empty entry is skipped by the p != "" check. With
            // "0*,3*", a code such as 000001 is kept because it starts with "0".
            return SearchTests.Expected(rule).Where(c => pool.Split(',').Any(p => p.EndsWith("*") ? c.StartsWith(p.TrimEnd('*')) : c == p && p != "")).ToArray();
        }

        /// <summary>
        /// True when the fifth column of the last row is greater than the same column of the row
        /// before it.
        /// </summary>
        static readonly Func<double[][], bool> Up = b => b[b.Length - 1][4] > b[b.Length - 2][4];
        static readonly Func<double[][], bool> Over20 = b => b[b.Length - 1][4] > 20;

        [Fact]
        public void RunTheWarnings()
        {
            string[] up = Hits("6*", Up), over20 = Hits("0*,3*", Over20);
            Ui.Run(() =>
            {
                // The warnings run in the form's own timer tick, which lets the answer's ticks in.
                Ui.On<frmWarnResult>(r => Ui.Field<TabControl>(r, "tabControl1").Enabled, r =>
                {
                    var trvtj = Ui.Field<TreeView>(r, "trvtj");
                    Assert.Equal("今日上涨(" + up.Length + ")", trvtj.Nodes[0].Text);
                    Assert.Equal(up, trvtj.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text.Split(' ')[0]).ToArray());
                    Assert.Equal(over20, trvtj.Nodes[1].Nodes.Cast<TreeNode>().Select(n => n.Text.Split(' ')[0]).ToArray());

                    // by stock: each hit lists the warnings it met
                    var trvCode = Ui.Field<TreeView>(r, "trvCode");
                    // There is one node in trvCode per distinct code found across the first three
                    // warning groups, so a stock that meets two warnings appears once.
                    Assert.Equal(up.Concat(over20).Concat(trvtj.Nodes[2].Nodes.Cast<TreeNode>().Select(n => n.Text.Split(' ')[0])).Distinct().Count(), trvCode.Nodes.Count);

                    // a hit's chart, and the memo
                    TreeNode hit = trvtj.Nodes[0].Nodes[0];
                    Ui.Call(r, "trvtj_AfterSelect", trvtj, new TreeViewEventArgs(hit));
                    // Selecting a hit loads its chart, which spans every day line of that stock.
                    Assert.Equal(AllDayLine.DayLine(Market.No(up[0])).DayCount, Ui.Field<PicZhiBiao>(r, "picZB").TotleDays);
                    Ui.Call(r, "trvtj_AfterSelect", trvtj, new TreeViewEventArgs(trvtj.Nodes[1]));
                    // A warning node's memo is shown as the name, a full-width colon, then the
                    // memo text.
                    Assert.Equal("收盘价高于20元：最后一日收盘价高于20元", Ui.Field<TextBox>(r, "txtMemo").Text);
                    r.Close();
                });
                new frmWarnResult().ShowDialog();
            });
        }

        [Fact]
        public void CombinedEvaluationWritesItsPages()
        {
            string[] over20 = Hits("0*,3*", Over20);
            string web = STPub.WarnWebPath();
            // left.htm is removed first, so the checks below only pass if this run writes it
            // again.
            File.Delete(web + "left.htm");
            // a warning that picks a stock without day lines lists only the one with them
            string saved = File.ReadAllText(Config);
            // The injected warning is appended last, so its page is zhpg\4.htm. Its script returns
            // 1, so every pooled code counts as a hit.
            File.WriteAllText(Config, saved.Replace("</root>", "<warn><name>全部</name><memo /><script>int __IsSearched(){ return 1; }</script><SH /><SZ>300003,300004,</SZ></warn></root>"));
            try
            {
                Ui.Run(() => new frmZHPG().ShowDialog());
            }
            finally
            {
                // The saved definitions are restored even if the form throws, keeping the other
                // tests on the original three warnings.
                File.WriteAllText(Config, saved);
            }
            string all = File.ReadAllText(web + "zhpg\\4.htm");
            Assert.Contains("1 只个股", all);
            Assert.Contains(">" + CodeTable.GetNameOfCode("300003") + "<", all);
            // Page 2 belongs to the second warning, 收盘价高于20元.
            string page = File.ReadAllText(web + "zhpg\\2.htm");
            Assert.Contains("收盘价高于20元", page);
            Assert.Contains(over20.Length + " 只个股", page);
            foreach (string code in over20)
                Assert.Contains(">" + CodeTable.GetNameOfCode(code) + "<", page);
            string left = File.ReadAllText(web + "left.htm");
            Assert.Contains("<a href='zhpg/3.htm'>三连阳</a>", left);
            Assert.True(File.Exists(web + "time.htm"));
        }
    }
}
