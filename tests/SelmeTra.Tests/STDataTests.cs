/*
 * Checks the code table, selections and collections, the two INI readers and the day line, over a
 * market of 20 codes: ten under market "1" and ten under market "2". Most asserts are counts over
 * that fixed set of codes.
 */
using System.IO;
using STData;
using Xunit;

namespace SelmeTra.Tests
{
    public class STDataTests
    {
        [Fact]
        public void CodeTableLooksUpByCodeNameAndPinyin()
        {
            Assert.Equal(20, CodeTable.TotleNumber);
            Assert.Equal("东方钢铁", CodeTable.GetNameOfCode("600001"));
            Assert.Equal("000001", CodeTable.GetCodeOfName("海滨地产"));
            Assert.Null(CodeTable.GetNameOfCode("999999"));
            int no = CodeTable.GetNoOfCode("300003");
            Assert.False(CodeTable.GetIsShangHaiOfNo(no));
            Assert.Equal("YDWL", CodeTable.GetPYOfNo(no));
            Assert.Equal("DFGT", CodeTable.GetPYOfNo(CodeTable.GetNoOfCode("600001")));
            // the market filter of the two-argument lookup
            Assert.Equal(no, CodeTable.GetNoOfCode("2", "300003"));
            // A code looked up under a market it does not belong to gives -1.
            Assert.Equal(-1, CodeTable.GetNoOfCode("1", "300003"));
        }

        [Fact]
        public void GetAllNoMatchesPatternsAndMarkets()
        {
            var sel = new CSelection();
            // GetAllNo returns the number of matches. Here * matches any rest of a code, ? matches
            // one character, and an empty market means both markets.
            Assert.Equal(20, CodeTable.GetAllNo("*", "", sel));
            Assert.Equal(10, CodeTable.GetAllNo("*", "1", sel));
            Assert.Equal(10, CodeTable.GetAllNo("*", "2", sel));
            Assert.Equal(10, CodeTable.GetAllNo("6*", "", sel));
            Assert.Equal(2, CodeTable.GetAllNo("601*", "", sel));
            Assert.Equal(4, CodeTable.GetAllNo("3?000*", "", sel));
            Assert.Equal(0, CodeTable.GetAllNo("3*", "1", sel));
            Assert.Equal(6, CodeTable.GetAllNo("00000?", "2", sel));
            // sel holds only the last call's matches. 600006 matched the earlier * calls but does
            // not match 00000?, so each call replaces the selection rather than adding to it.
            Assert.True(sel.IsSelected(CodeTable.GetNoOfCode("000006")));
            Assert.False(sel.IsSelected(CodeTable.GetNoOfCode("600006")));
        }

        [Fact]
        public void SelectionsCombineAndCollectInOrder()
        {
            var sh = new CSelection();
            var six = new CSelection();
            CodeTable.GetAllNo("*", "1", sh);
            CodeTable.GetAllNo("60000?", "", six);
            var and = new CSelection();
            and.CopySelection(sh);
            and.AndSelection(six);
            // Eight of the ten market-1 codes match 60000?.
            Assert.Equal(8, and.SelectedNumber);
            var or = new CSelection();
            CodeTable.GetAllNo("3*", "", or);
            or.OrSelection(six);
            // The 12 are the 3-codes plus the 60000? codes, and the two sets share no member.
            Assert.Equal(12, or.SelectedNumber);

            var col = new CCollection(or);
            Assert.Equal(12, col.Number);
            for (int i = 1; i < col.Number; i++)
                Assert.True(col.GetNo(i - 1) < col.GetNo(i));
            var back = new CSelection();
            back.Set(col, true);
            Assert.Equal(12, back.SelectedNumber);
            // Turning the collection back into a selection keeps all 12, and GetANo gives the
            // collection's first number.
            Assert.Equal(col.GetNo(0), back.GetANo());
        }

        [Fact]
        public void IniKeysWithChineseNamesReadBackWhole()
        {
            string file = Path.Combine(Path.GetTempPath(), "selmetra-keys.ini");
            File.Delete(file);
            new IniFile(file).WriteString("拼音", "上证", "1");
            new STData.Global.IniFile(file).WriteString("拼音", "A", "2");
            // Keys written into one file by the two IniFile classes read back whole, Chinese names
            // included, and in the order written, from either class.
            Assert.Equal(new[] { "上证", "A" }, new IniFile(file).ReadKeys("拼音"));
            Assert.Equal(new[] { "上证", "A" }, new STData.Global.IniFile(file).ReadKeys("拼音"));
        }

        [Fact]
        public void DayLineSkipsBadBarsAndFindsDates()
        {
            double[][] bars = Market.Bars("sz000004");
            CDayLine day = AllDayLine.DayLine(Market.No("000004"));
            if (day == null)
            {
                BrariTia.Runtime.Run.ReadOneStock(Market.No("000004"));
                day = AllDayLine.DayLine(Market.No("000004"));
            }
            // One zero-price bar is dropped from the day line and counted as lost.
            Assert.Equal(bars.Length - 1, day.DayCount);
            Assert.Equal(1, day.LostDayCount);
            // the zero-price bar 151 is dropped, so day 151 is the file's bar 152
            Assert.Equal((int)bars[151][0], day.GetDate(151));
            Assert.Equal((float)bars[151][4], day.GetClose(151));

            // bars 2 and 3 are a Friday and a Monday: the Saturday between them
            Assert.Equal(20250103, day.GetDate(2));
            Assert.Equal(20250106, day.GetDate(3));
            // An exact date gives its day number, and a date with no bar gives -1. A second
            // argument of 1 or 2 picks the trading day before (2) or after (3).
            Assert.Equal(3, day.GetNoOfDate(20250106));
            Assert.Equal(-1, day.GetNoOfDate(20250104));
            Assert.Equal(2, day.GetNoOfDate(20250104, 1));
            Assert.Equal(3, day.GetNoOfDate(20250104, 2));
            Assert.Equal(1, day.GetNoOfDate(20250104, 3));
        }
    }
}
