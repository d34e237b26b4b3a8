/*
 * Holds the static list of securities, each with a code, a name, a letter key built from the name
 * and a Shanghai flag, and answers lookups between number, code and name. The loading script calls
 * Script_SetStockNumber, then Script_SetStock for each number, then Script_SetFinished. That last
 * call builds three index arrays sorted by code, name and letter key, then locks out further
 * Script_SetStockNumber and Script_SetStock calls. Lookup by code or name binary-searches those
 * arrays, so it needs Script_SetFinished to have run first. GetAllNo turns a code pattern and
 * market filter into a CSelection.
 */
using System;

namespace STData
{
    public class CodeTable
    {
        public static CError Err;
        private static int iNumber = 0;
        private static bool IsLocked = false;

        private struct SCodeTable
        {
            public String Code;
            public String Name;
            public String PY;
            public bool IsShangHai;
        }
        private static SCodeTable[] sCodeTable;

        /// <summary>
        /// Each holds table positions in ascending order of one field, as produced by
        /// QuickSort.Sort; the table itself is never reordered.
        /// </summary>
        private static int[] aSortCode;
        private static int[] aSortName;
        private static int[] aSortPY;

        private CodeTable() { }

        #region 脚本 ------------------- 设置系统产品数据
        /// <summary>
        /// ReadPY must come before SortPY, since the letter keys are empty until it runs.
        /// </summary>
        static public void Script_SetFinished()
        {
            SortCode();
            SortName();

            ReadPY();
            SortPY();

            IsLocked = true;
        }

        static private void SortCode()
        {
            aSortCode = new int[iNumber];
            String[] aCode = new String[iNumber];
            for (int n = 0; n < iNumber; ++n)
            {
                aCode[n] = sCodeTable[n].Code;
            }
            Global.QuickSort.Sort(aSortCode, aCode, iNumber);
        }

        static private void SortName()
        {
            aSortName = new int[iNumber];
            String[] aName = new String[iNumber];
            for (int n = 0; n < iNumber; ++n)
            {
                aName[n] = sCodeTable[n].Name;
            }
            Global.QuickSort.Sort(aSortName, aName, iNumber);
        }

        static private void SortPY()
        {
            aSortPY = new int[iNumber];
            String[] aPY = new String[iNumber];
            for (int n = 0; n < iNumber; ++n)
            {
                aPY[n] = sCodeTable[n].PY;
            }
            Global.QuickSort.Sort(aSortPY, aPY, iNumber);
        }

        /// <summary>
        /// Loads 26 character lists, one per letter A to Z, from the pinyin table file, then builds
        /// each name's key one character at a time. A missing key reads as an empty list.
        /// </summary>
        static private void ReadPY()
        {
            Global.IniFile Ini = new Global.IniFile(Global.GlobalSet.PyTableFile);
            String[] Hz = new string[26];
            for (int n = 0; n < 26; ++n)
                Hz[n] = Ini.ReadString("拼音", ((char)('A' + n)).ToString(), "");

            for (int n = 0; n < iNumber; ++n)
            {
                string chars = sCodeTable[n].Name;
                string S = "";
                int Length;
                if (chars == null)
                    Length = 0;
                else
                    Length = chars.Length;

                for (int i = 0; i < Length; ++i)
                    S += GetLetter(chars[i], Hz);

                sCodeTable[n].PY = S;
            }
        }

        /// <summary>
        /// Characters below '0', such as spaces and most punctuation, are dropped. A character
        /// found in the list for letter i becomes that letter, and anything else, such as a digit
        /// or Latin letter, is kept as it is. If neither is in any list, the name "A 1" gives "A1".
        /// </summary>
        static private string GetLetter(char L, string[] Hz)
        {			
            if (L < '0')					// 非数字、英文字母
                return "";

            for (int i = 0; i < 26; ++i)
            {
                if (Hz[i].IndexOf(L) >= 0)			// 属于第i类字
                    return ((char)('A' + i)).ToString();
            }
            return L.ToString();				// 不能是汉字
        }

        /// <summary>
        /// Allocates an empty table of Number entries; ignored once locked.
        /// </summary>
        static public void Script_SetStockNumber(int Number)
        {
            if (IsLocked)
                return;

            iNumber = Number;
            sCodeTable = new SCodeTable[iNumber];
        }

        static public void Script_SetStock(int StockNo,
            string Code,
            string Name,
            bool IsShangHai)
        {
            if (IsLocked)
                return;

            if (StockNo < 0 || StockNo >= iNumber)
                return;
            sCodeTable[StockNo].Code = Code;
            sCodeTable[StockNo].Name = Name;
            sCodeTable[StockNo].IsShangHai = IsShangHai;
        }
        #endregion

        //输入代码返回名字
        #region 系统使用 ------------------- 提供系统需要的服务
        static public String GetNameOfCode(String Code) 
        {
            int No = GetNoOfCode(Code);
            if (No < 0)
                return null;
            return sCodeTable[No].Name;
        }

        //输入名字返回代码
        static public String GetCodeOfName(String Name) 
        {
            int No = GetNoOfName(Name);
            if (No < 0)
                return null;
            return sCodeTable[No].Code;
        }

        static public int TotleNumber
        {
            get
            {
                return iNumber;
            }
        }

        //输入代码返回NO
        static public int GetNoOfCode(String Code) 
        {
            // The input is upper-cased, but stored codes are compared as stored, using
            // culture-aware String.Compare, the same ordering QuickSort used to build aSortCode.
            // Returns the table number, not the sorted position, or -1 when there is no match or
            // the table is empty.
            string sCode = Code.ToUpper();
            int i = -1;
            int start = 0;
            int end = iNumber - 1;
            // With a single security, start equals end, and that one entry is compared.
            while (start <= end)
            {
                i = (start + end) / 2;
                // A larger probe moves end down, and once start and end are adjacent a larger
                // probe at start means no match. A smaller probe moves start up, and at adjacency
                // only end is left to check. For sorted codes A, B, C and input C, probe B moves
                // start to 1, probe B is seen again with adjacent bounds, then end matches, giving
                // position 2.
                if (String.Compare(sCodeTable[aSortCode[i]].Code, sCode) > 0)
                    if (end - start > 1)
                    {
                        end = i;
                        continue;
                    }
                    else
                    {
                        i = -1;
                        break;
                    }
                else if (String.Compare(sCodeTable[aSortCode[i]].Code, sCode) >= 0)
                    break;
                else
                    if (end - start > 1)
                    {
                        start = i;
                        continue;
                    }
                    else
                        if (String.Compare(sCodeTable[aSortCode[end]].Code, sCode) == 0)
                        {
                            i = end;
                            break;
                        }
                        else
                        {
                            i = -1;
                            break;
                        }
            }
            if (i >= 0)
                return aSortCode[i];

            return -1;
        }

        //输入名字返回NO
        static public int GetNoOfName(String Name) 
        {
            // Same search as GetNoOfCode, run over aSortName with the name upper-cased before
            // comparing.
            string sName = Name.ToUpper();
            int i = -1;
            int start = 0;
            int end = iNumber - 1;
            while (start <= end)
            {
                i = (start + end) / 2;
                if (String.Compare(sCodeTable[aSortName[i]].Name, sName) > 0)
                    if (end - start > 1)
                    {
                        end = i;
                        continue;
                    }
                    else
                    {
                        i = -1;
                        break;
                    }
                else if (String.Compare(sCodeTable[aSortName[i]].Name, sName) >= 0)
                    break;
                else
                    if (end - start > 1)
                    {
                        start = i;
                        continue;
                    }
                    else
                        if (String.Compare(sCodeTable[aSortName[end]].Name, sName) == 0)
                        {
                            i = end;
                            break;
                        }
                        else
                        {
                            i = -1;
                            break;
                        }
            }
            if (i >= 0)
                return aSortName[i];
            return -1;
        }

        //输入No返回代码
        static public string GetCodeOfNo(int No) 
        {
            // Out-of-range numbers give null instead of an exception, and the getters below do the
            // same with null or false.
            if (No < 0 || No > iNumber - 1)
                return null;
            return sCodeTable[No].Code;
        }

        //输入No返回名字
        static public string GetNameOfNo(int No) 
        {
            if (No < 0 || No > iNumber - 1)
                return null;
            return sCodeTable[No].Name;
        }

        //输入No返回拼音
        static public string GetPYOfNo(int No) 
        {
            if (No < 0 || No > iNumber - 1)
                return null;
            return sCodeTable[No].PY;
        }

        //输入No返回商品是否上海
        static public bool GetIsShangHaiOfNo(int No) 
        {
            if (No < 0 || No > iNumber - 1)
                return false;
            return sCodeTable[No].IsShangHai;
        }

        //输入代码返回NO
        static public int GetNoOfCode(String SZ, String Code) 
        {
            // SZ "1" asks for a Shanghai entry, "2" for a non-Shanghai one and anything else for
            // either. The binary search finds one entry with this code. If its flag does not fit,
            // a linear scan looks for the first entry with the same code and the wanted flag,
            // comparing Code exactly as given.
            int No = GetNoOfCode(Code);
            if (No < 0)
                return -1;
            if ((sCodeTable[No].IsShangHai &&  SZ == "1"))
                return No;
            if ((!sCodeTable[No].IsShangHai &&  SZ == "2"))
                return No;
            if (SZ != "1" && SZ != "2")
                return No;
            if (SZ == "1")
            {
                for (int i = 0; i < iNumber; ++i)
                {
                    if (sCodeTable[i].IsShangHai && Code == sCodeTable[i].Code)
                        return i;
                }
                return -1;
            }

            for (int i = 0; i < iNumber; ++i)
            {
                if (!sCodeTable[i].IsShangHai && Code == sCodeTable[i].Code)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Clears Selection, selects every security whose code matches Code (filtered by SZ as in
        /// GetNoOfCode) and returns how many are selected. Code is upper-cased: a leading '*'
        /// matches every code, a later '*' cuts the pattern there, and '?' matches any one
        /// character. The remaining pattern only has to match the start of a code, so "A?C*"
        /// selects ABC and AXC9 but not AC. An empty Code selects every code under the filter.
        /// </summary>
        static public int GetAllNo(String Code, String SZ, CSelection Selection) 
        {
            Selection.Clear();

            int i;
            string PCode = Code.ToUpper();
            int Length = PCode.Length;
            int Pos = PCode.IndexOf('*');
            if (Pos == 0)
            {
                if (SZ == "1")
                {
                    for (i = 0; i < iNumber; ++i)
                    {
                        if (sCodeTable[i].IsShangHai)
                            Selection.Set(i, true);
                    }
                }
                else if (SZ == "2")
                {
                    for (i = 0; i < iNumber; ++i)
                    {
                        if (!sCodeTable[i].IsShangHai)
                            Selection.Set(i, true);
                    }
                }
                else
                    Selection.SelectAll();
                return Selection.SelectedNumber;
            }
            else if (Pos > 0)
                PCode = PCode.Substring(0, Pos);

            for (i = 0; i < iNumber; ++i)
            {
                if (IsCode(PCode, i))
                {
                    if (SZ == "1")
                    {
                        if (sCodeTable[i].IsShangHai)
                            Selection.Set(i, true);
                    }
                    else if (SZ == "2")
                    {
                        if (!sCodeTable[i].IsShangHai)
                            Selection.Set(i, true);
                    }
                    else
                        Selection.Set(i, true);
                }
            }
            return Selection.SelectedNumber;
        }

        // 若是代码返回True，否则返回False
        static private bool IsCode(String Code, int No)
        {
            // A code shorter than the pattern fails, and extra characters after the pattern are
            // accepted.
            int i, n = sCodeTable[No].Code.Length;
            for (i = 0; i < Code.Length; ++i)
            {
                if (i >= n)
                    return false;
                char NN = Code[i];
                if (NN != '?' && sCodeTable[No].Code[i] != NN)
                    return false;
            }
            return true;
        }
        #endregion
    }

}
