/*
 * Turns a CSelection into a compact list of the selected security numbers in ascending order, so
 * callers can walk them by position with Number and GetNo.
 */
namespace STData
{
    public class CCollection
    {
        private int[] m_Collection;
        private int m_iNumber = 0;

        public CCollection() {}

        public CCollection(CSelection Selection) 
        {
            Set(Selection);
        }

        public void Set(CSelection Selection)
        {
            // m_Collection保存选择股票代码[0..n-1]
            m_iNumber = Selection.SelectedNumber;
            m_Collection = new int[m_iNumber];//分配
            int Pos = 0, No = 0;
            while (Pos < CodeTable.TotleNumber)
            {
                if (Selection.IsSelected(Pos))
                    m_Collection[No++] = Pos;
                ++Pos;
            }
        }

        public int Number 
        {
            get
            {
                return m_iNumber;
            }
        }

        /// <summary>
        /// Positions run from 0 to Number-1; anything else yields -1 rather than an exception.
        /// </summary>
        public int GetNo(int n)
        {
            if (n < 0 || n >= m_iNumber)
                return -1;
            return m_Collection[n];
        }
    }
}
