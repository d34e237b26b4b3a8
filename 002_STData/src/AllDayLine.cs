/*
 * Holds one shared day-line series per security number, filled by the loading script and read
 * through DayLine. Call order matters: CodeTable's count must be set before any member here is
 * touched, since both selections take their size from it when first used. Then come
 * Script_SetStockNumber, Script_SetDayLine for each security, and Script_SetFinished, after which
 * further loads are ignored.
 */
namespace STData
{
    public class AllDayLine
    {
        private AllDayLine() { }

        static private CDayLine[] m_DayLine;
        static private CSelection Loaded;			// 己装
        static private CSelection Readed;			// 己读取，可能没有数据
        static private bool IsLocked;

        static AllDayLine()
        {
            Loaded = new CSelection();
            Readed = new CSelection();
        }

        #region 脚本 ------------------- 设置系统产品数据
        static public void Script_SetReaded(int StockNo)
        {
            Readed.Set(StockNo, true);
        }

        static public void Script_SetStockNumber()
        {
            m_DayLine = new CDayLine[CodeTable.TotleNumber];
        }

        static public void Script_SetDayLine(
            int StockNo,
            int[] Date,
            double[] Open,
            double[] High,
            double[] Low,
            double[] Close,
            double[] Vol)
        {
            // Marked as read even when the call is then ignored, so IsReaded can be true while
            // DayLine returns null.
            Readed.Set(StockNo, true);

            if (IsLocked)
                return;
            if (StockNo < 0 || StockNo >= CodeTable.TotleNumber)
                return;
            // Only the first load of a security is kept; later calls for the same number are
            // skipped.
            if (!Loaded.IsSelected(StockNo))
            {
                m_DayLine[StockNo] = new CDayLine();
                m_DayLine[StockNo].SetDayLine(Date, Open, High, Low, Close, Vol);
                Loaded.Set(StockNo, true);
            }
        }

        static public void Script_SetFinished()
        {
            IsLocked = true;
        }
        #endregion


        static public CDayLine DayLine(int No)
        {
            if (Loaded.IsSelected(No))
                return m_DayLine[No];
            else
                return null;
        }

        static public bool Locked
        {
            get
            {
                return IsLocked;
            }
        }

        static public bool IsReaded(int StockNo)
        {
            return Readed.IsSelected(StockNo);
        }

    }

}
