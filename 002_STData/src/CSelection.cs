/*
 * Keeps one flag per security number and offers set operations over them; CCollection reads it to
 * list the chosen numbers. The flag array is sized from CodeTable.TotleNumber when the object is
 * created, so a selection should be created after the count is set, and two selections combined
 * should share that size.
 */
namespace STData
{
    public class CSelection
    {
        private bool[] m_IsSelected = new bool[CodeTable.TotleNumber];

        public CSelection() 
        {
            Clear();
        }

        public void Clear()
        {
            int i = 0;
            while (i < CodeTable.TotleNumber)
                m_IsSelected[i++] = false;
        }

        public void SelectAll()
        {
            int i = 0;
            while (i < CodeTable.TotleNumber)
                m_IsSelected[i++] = true;
        }

        /// <summary>
        /// Numbers outside 0 to TotleNumber-1 are ignored without error.
        /// </summary>
        public void Set(int No, bool IsSelect)
        {
            if (No < 0 || No >= CodeTable.TotleNumber)
                return;
            m_IsSelected[No] = IsSelect;
        }

        public void Set(CCollection Collection, bool IsSelect)
        {
            if (Collection == null)
                return;
            for (int i = 0; i < Collection.Number; ++i)
            {
                Set(Collection.GetNo(i), IsSelect);
            }
        }

        /// <summary>
        /// Returns the lowest selected number, or -1 when nothing is selected.
        /// </summary>
        public int GetANo()
        {
            int i = 0;
            while (i < CodeTable.TotleNumber)
            {
                if (m_IsSelected[i])
                    return i;
                ++i;
            }
            return -1;
        }

        public bool CopySelection(CSelection OtherSelection) 
        {
            if (OtherSelection == null)
                return false;
            int i = 0;
            while (i < CodeTable.TotleNumber)
            {
                m_IsSelected[i] = OtherSelection.m_IsSelected[i];
                ++i;
            }
            return true;
        }

        /// <summary>
        /// Intersection: a flag stays set only if it is set in both, and unset flags are never
        /// turned on. Returns false and changes nothing for a null argument.
        /// </summary>
        public bool AndSelection(CSelection OtherSelection)
        {
            if (OtherSelection == null)
                return false;
            int i = 0;
            while (i < CodeTable.TotleNumber)
            {
                if (m_IsSelected[i])
                    m_IsSelected[i] = OtherSelection.m_IsSelected[i];
                ++i;
            }
            return true;
        }

        /// <summary>
        /// Union: an unset flag takes the other selection's value, so set flags stay set.
        /// </summary>
        public bool OrSelection(CSelection OtherSelection)
        {
            //CollectionR = Collection R+Collection K
            if (OtherSelection == null)
                return false;
            int i = 0;
            while (i < CodeTable.TotleNumber)
            {
                if (!m_IsSelected[i])
                    m_IsSelected[i] = OtherSelection.m_IsSelected[i];
                ++i;
            }
            return true;
        }

        /// <summary>
        /// Counted by a full scan on every read, so loops should read it once.
        /// </summary>
        public int SelectedNumber
        {
            get
            {
                int j = 0;
                int i = 0;
                while (i < CodeTable.TotleNumber)
                {
                    if (m_IsSelected[i])
                        ++j;
                    ++i;
                }
                return j;
            }
        }

        public bool IsSelected(int No)
        {
            if (No < 0 || No >= CodeTable.TotleNumber)
                return false;
            return m_IsSelected[No];
        }
    }
}
