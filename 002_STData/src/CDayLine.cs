/*
 * Stores one security's daily bars as an array of SDayLineData, filled either by SetDayLine from
 * parallel arrays or by GetOtherDayLine as a window of another series. Every getter takes a
 * 1-based day number, so valid values run from 1 to DayCount. GetNoOfDate maps a date back to such
 * a day number by binary search, assuming the dates ascend.
 */
using System;

namespace STData
{
    public class CDayLine
    {
        internal SDayLineData[] m_SData;
        internal int m_iDayCount = 0;
        internal int m_iLostDayCount = 0;

        public CDayLine() { }

        public int DayCount
        {
            get
            {
                return m_iDayCount;
            }
        }

        public int LostDayCount
        {
            get
            {
                return m_iLostDayCount;
            }
        }

        public int GetDate(int DayNo)
        {
            return m_SData[DayNo-1].Date;
        }

        public float GetOpen(int DayNo)
        {
            return m_SData[DayNo - 1].Open;
        }
        public float GetHigh(int DayNo)
        {
            return m_SData[DayNo - 1].High;
        }
        public float GetLow(int DayNo)
        {
            return m_SData[DayNo - 1].Low;
        }
        public float GetClose(int DayNo)
        {
            return m_SData[DayNo - 1].Close;
        }
        public float GetVolume(int DayNo)
        {
            return m_SData[DayNo - 1].Volume;
        }

        /// <summary>
        /// An exact match returns its day for any Type; otherwise 1 gives the nearest earlier day,
        /// 2 the nearest later day (both clamp to day 1 or DayCount past the ends), 3 gives 1, and
        /// any other value gives -1. For dates 10, 20, 30 and Date 25, the search narrows to
        /// positions 1 and 2, so Type 1 returns 2, Type 2 returns 3 and the default returns -1. An
        /// empty series returns 0.
        /// </summary>
        public int GetNoOfDate(int Date, int Type)
        {
            int i = -1;
            int start = 0;
            int end = m_iDayCount - 1;
            // A single day skips the search, and only a Type above 3 can report a miss.
            if (m_iDayCount == 1)
            {
                if (m_SData[0].Date != Date)
                    if (Type > 3)
                        return -1;
                return 1;
            }

            // Each probe lies strictly between start and end, so the bounds close in until they
            // are adjacent and a break ends the loop.
            while (start < end)
            {
                i = (start + end) / 2;
                if (m_SData[i].Date > Date)
                    if (end - start > 1)
                    {
                        end = i;
                        continue;
                    }
                    else
                    {
                        switch (Type)
                        {
                            case 1:
                                i = start;
                                break;
                            case 2:
                                break;
                            case 3:
                                i = 0;
                                break;
                            default:
                                i = -2;
                                break;
                        }
                        break;
                    }
                else if (m_SData[i].Date >= Date)
                    break;
                else
                    if (end - start > 1)
                    {
                        start = i;
                        continue;
                    }
                    else
                    {
                        if (m_SData[end].Date == Date)
                        {
                            i = end;
                            break;
                        }
                        else
                            switch (Type)
                            {
                                case 1:
                                    if (m_SData[end].Date < Date)
                                        i = end;
                                    break;
                                case 2:
                                    i = end;
                                    break;
                                case 3:
                                    i = 0;
                                    break;
                                default:
                                    i = -2;
                                    break;
                            }
                        break;
                    }
            }
            // Converts the 0-based position to a day number, which turns the -2 miss marker into
            // -1.
            return i + 1;
        }

        public int GetNoOfDate(int Date)
        {
            return GetNoOfDate(Date, 4);
        }

        /// <summary>
        /// Copies the Days bars ending at day DayNo of OtherDayLine and returns how many were
        /// copied. An out-of-range DayNo means the last day, and Days below 1 or above DayNo means
        /// all days up to DayNo. With 100 days, DayNo 50 and Days 10, positions 40 to 49, which are
        /// days 41 to 50, are copied.
        /// </summary>
        public int GetOtherDayLine(CDayLine OtherDayLine, int DayNo, int Days)
        {            
            if (OtherDayLine == null || OtherDayLine.DayCount < 1)
            {
                m_iDayCount = 0;
                m_iLostDayCount = 0;
                return 0;
            }
            if (OtherDayLine.DayCount < DayNo || DayNo < 1)
                DayNo = OtherDayLine.DayCount;

            if (DayNo < Days || Days < 1)
                Days = DayNo;
            
            m_iDayCount = Days;
            m_iLostDayCount = OtherDayLine.m_iLostDayCount;
            m_SData = new SDayLineData[m_iDayCount];
            for (int n = 0; n < m_iDayCount; ++n)
                m_SData[n] = OtherDayLine.m_SData[DayNo - m_iDayCount + n];
            return m_iDayCount;
        }

        /// <summary>
        /// Keeps only as many rows as the shortest input array and drops any row with a price below
        /// 0.0001 or a negative volume, counting dropped rows in LostDayCount. If any array is
        /// null, both counts become 0 and the stored bars are left as they were.
        /// </summary>
        internal void SetDayLine(int[] Date, 
            double[] Open, 
            double[] High, 
            double[] Low, 
            double[] Close, 
            double[] Vol)
        {

            if (Date == null || Open == null || 
                High == null || Low == null || 
                Close == null || Vol == null)
            {
                m_iDayCount = 0;
                m_iLostDayCount = 0;
                return;
            }
            m_iDayCount = Date.Length;
            if (m_iDayCount > Open.Length)
                m_iDayCount = Open.Length;
            if (m_iDayCount > High.Length)
                m_iDayCount = High.Length;
            if (m_iDayCount > Low.Length)
                m_iDayCount = Low.Length;
            if (m_iDayCount > Close.Length)
                m_iDayCount = Close.Length;
            if (m_iDayCount > Vol.Length)
                m_iDayCount = Vol.Length;

            int LostDayCount = 0;
            if (m_iDayCount > 0)
            {
                m_SData = new SDayLineData[m_iDayCount];
                int i = 0;
                while (i < m_iDayCount)
                {
                    // j trails i by the number of dropped rows, so a bad row is overwritten by the
                    // next one and the good rows stay packed from position 0. With five rows where
                    // the second has an Open of 0, rows three to five land in positions 1 to 3 and
                    // DayCount becomes 4.
                    int j = i - LostDayCount;
                    m_SData[j].Date = Date[i];
                    m_SData[j].Open = (float)Open[i];
                    m_SData[j].High = (float)High[i];
                    m_SData[j].Low = (float)Low[i];
                    m_SData[j].Close = (float)Close[i];
                    m_SData[j].Volume = (float)Vol[i];
                    if (m_SData[j].Open < 0.0001
                        || m_SData[j].High < 0.0001
                        || m_SData[j].Low < 0.0001
                        || m_SData[j].Close < 0.0001
                        || m_SData[j].Volume < 0
                        )
                        ++LostDayCount;
                    ++i;
                }
            }
            m_iDayCount -= LostDayCount;
            if (m_iDayCount < 0)
                m_iDayCount = 0;
            m_iLostDayCount = LostDayCount;
        }
    }
}
