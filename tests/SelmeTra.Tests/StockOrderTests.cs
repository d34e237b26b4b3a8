/*
 * Tests the ranking window opened from the main menu, where each ranking button fills a ten-row
 * list for a group of stocks. Check recomputes the ranked column from each listed stock's day-line
 * file and confirms both the shown two-decimal values and their descending order. Other tests
 * cover re-sorting by column, the chart panel, switching group, and the group kept in Config.list.
 * WithOrder restores that file after every test.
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
    public class StockOrderTests
    {
        static string Config { get { return STPub.ListPath() + "Config.list"; } }

        /// <summary>Prices as the day lines hold them.</summary>
        static double P(double[][] bars, int from_end, int field)
        {
            // Casts to float so expected values start from the same single-precision prices the
            // day line holds; from_end 0 is the last bar, 1 the one before.
            return (float)bars[bars.Length - 1 - from_end][field];
        }

        static string[] Column(ListView lsv, int col)
        {
            return lsv.Items.Cast<ListViewItem>().Select(i => i.SubItems[col].Text).ToArray();
        }

        static void WithOrder(Action<frmStockOrder, ListView> act)
        {
            Ui.FromMenu<frmStockOrder>("mnuStockOrder_Click", f => act(f, Ui.Field<ListView>(f, "lsvStock")), Config);
        }

        /// <summary>Checks a ranking's column against the day lines of each listed stock, and its order.</summary>
        static void Check(ListView lsv, int col, Func<double[][], double> value)
        {
            string[] codes = Column(lsv, 1);
            Assert.Equal(10, codes.Length);
            // The default group 上证Ａ股 gives ten Shanghai codes starting with 6, so their files take
            // the sh prefix.
            Assert.All(codes, c => Assert.StartsWith("6", c));
            var expected = codes.Select(c => value(Market.Bars("sh" + c))).ToArray();
            Assert.Equal(expected.Select(v => v.ToString("0.00")).ToArray(), Column(lsv, col));
            // The values must already be in descending order; ties are equal, so their order does
            // not matter here.
            Assert.Equal(expected.OrderByDescending(v => v).ToArray(), expected);
        }

        [Fact]
        public void FiveRankingsOverTheGroup()
        {
            WithOrder((f, lsv) =>
            {
                Assert.Equal("上证Ａ股", Ui.Field<TextBox>(f, "txtBlock").Text);
                Ui.Click(f, "button1_Click");
                // Percent change of the last close on the previous one, shown in column 4, e.g.
                // 10.00 to 10.50 gives 5.00.
                Check(lsv, 4, b => (P(b, 0, 4) / P(b, 1, 4) - 1.0) * 100.0);
                Assert.Equal("排行列：涨幅%↓", Ui.Field<Label>(f, "lblInfo").Text);

                Ui.Click(f, "btnOrder2_Click");
                Check(lsv, 3, b => (P(b, 0, 4) / P(b, 1, 4) - 1.0) * 100.0);
                // Column 4 now holds the change against the close five bars back, while the
                // ranking sits in column 3.
                Assert.Equal(Column(lsv, 1).Select(c => { var b = Market.Bars("sh" + c); return ((P(b, 0, 4) / P(b, 5, 4) - 1.0) * 100.0).ToString("0.00"); }).ToArray(), Column(lsv, 4));

                Ui.Click(f, "btnOrder3_Click");
                Check(lsv, 3, b =>
                {
                    double up = 0, all = 0;
                    for (int i = 0; i < 6; i++)
                    {
                        double d = P(b, i, 1) - P(b, i + 1, 1);
                        all += Math.Abs(d);
                        if (d >= 0) up += d;
                    }
                    // Share of upward movement in field 1 over the last six changes, or 50 when it
                    // never moves; e.g. changes +2, -1, +1, 0, -2, 0 give up 3 and all 6, so
                    // 50.00.
                    return all == 0 ? 50.0 : up / all * 100;
                });
                foreach (ListViewItem item in lsv.Items)
                {
                    double rsi = double.Parse(item.SubItems[3].Text);
                    // Above 80 is 超买, below 20 is 超卖, otherwise 正常, so exactly 80 or 20 is 正常.
                    Assert.Equal(rsi > 80 ? "超买" : rsi < 20 ? "超卖" : "正常", item.SubItems[4].Text);
                }

                Ui.Click(f, "btnOrder4_Click");
                // The gap between the last bar's fields 2 and 3, as a percent of the previous
                // close.
                Check(lsv, 3, b => (P(b, 0, 2) - P(b, 0, 3)) / P(b, 1, 4) * 100.0);

                Ui.Click(f, "btnOrder5_Click");
                // Change against the close 249 bars before the last, so each stock needs at least
                // 250 bars.
                Check(lsv, 3, b => (P(b, 0, 4) / P(b, 249, 4) - 1.0) * 100.0);
            });
        }

        [Fact]
        public void SortChartAndAnotherGroupKeptOnClose()
        {
            WithOrder((f, lsv) =>
            {
                Ui.Click(f, "button1_Click");
                // the same column again sorts ascending, then descending
                Ui.Call(f, "lsvStock_ColumnClick", lsv, new ColumnClickEventArgs(4));
                double[] up = Column(lsv, 4).Select(double.Parse).ToArray();
                Assert.Equal(up.OrderBy(v => v).ToArray(), up);
                Assert.Equal("涨幅%↑", lsv.Columns[4].Text);
                // Sorting renumbers the rank column 1 to 10.
                Assert.Equal(Enumerable.Range(1, 10).Select(i => i.ToString()).ToArray(), Column(lsv, 0));
                Ui.Call(f, "lsvStock_ColumnClick", lsv, new ColumnClickEventArgs(4));
                // A second click on the same column gives descending order, the exact reverse of
                // the ascending one.
                Assert.Equal(up.Reverse().ToArray(), Column(lsv, 4).Select(double.Parse).ToArray());

                // a row's chart, then hide it
                lsv.Items[0].Selected = true;
                Ui.Click(f, "lsvStock_Click");
                Assert.True(Ui.Field<Panel>(f, "panZB").Visible);
                Assert.Equal(AllDayLine.DayLine(Market.No(lsv.Items[0].SubItems[1].Text)).DayCount, Ui.Field<PicZhiBiao>(f, "picZB").TotleDays);
                Ui.Click(f, "btnHideK_Click");
                Assert.False(Ui.Field<Panel>(f, "panZB").Visible);

                // another group reruns the ranking; the stock without data comes last
                Ui.On<frmSelBlock>(s => { Ui.Select(s, "trv", "系统板块", "创业板"); Ui.Click(s, "btnOK_Click"); });
                Ui.Click(f, "btnSelBlock_Click");
                // 创业板 holds four codes; 300004 has no day file, so it ranks last with -- in place
                // of a value.
                Assert.Equal(new[] { "300001", "300002", "300003", "300004" }.OrderBy(c => c), Column(lsv, 1).OrderBy(c => c));
                Assert.Equal("300004", Column(lsv, 1).Last());
                Assert.Equal("--", lsv.Items[3].SubItems[4].Text);
            });
        }

        [Fact]
        public void TheChosenGroupIsKeptInConfigList()
        {
            // a kept group that no longer exists gives way to the default
            string saved = File.ReadAllText(Config);
            // The original is read first because FromMenu restores Config to what it read, this
            // edited copy, so the finally below must write back the real text.
            File.WriteAllText(Config, saved.Replace("上证Ａ股", "已删除的组"));
            try
            {
                WithOrder((f, lsv) =>
                {
                    // A kept group that cannot be found falls back to 上证Ａ股.
                    Assert.Equal("上证Ａ股", Ui.Field<TextBox>(f, "txtBlock").Text);
                    Ui.On<frmSelBlock>(s => { Ui.Select(s, "trv", "自选股", "我的关注"); Ui.Click(s, "btnOK_Click"); });
                    Ui.Click(f, "btnSelBlock_Click");
                    // Closing writes the chosen group and its parent to Config.list.
                    f.Close();
                    string config = File.ReadAllText(Config);
                    Assert.Contains("<gather>自选股</gather>", config);
                    Assert.Contains("<block>我的关注</block>", config);
                });
            }
            finally
            {
                File.WriteAllText(Config, saved);
            }
        }
    }
}
