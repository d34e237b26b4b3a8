/*
 * Maps a chart between data values and bitmap pixels and draws on two Graphics surfaces.
 * Vertically, one of three scales (logarithmic, bottom-fixed or range) turns the range given to
 * SetTopBottom into padded Top and Bottom values. GetPointY and GetCooY convert between a value
 * and a pixel row, with row 0 being Top. Horizontally, days numbered from 1 fill pages of ViewDays
 * equal slots starting at BeginNo. Lines and shapes go to the back surface, and grid labels go to
 * the coordinate surface.
 */
using System;
using System.Drawing;

namespace BrariTia.Picture
{
    public class CPicCoo
    {
        /// <summary>
        /// The size is set before CooType because its setter calls SetTopBottom, which divides by
        /// the height; the first scale is Log from 0.01 to 100.
        /// </summary>
        public CPicCoo(Graphics Back, Graphics Coo, int Hight, int Width)
        {
            m_graBack = Back;
            m_graCoo = Coo;
            m_iBmpHight = Hight;
            m_iBmpWidth = Width;

            m_iViewDays = cViewDays;
            m_dADayWidth = m_iBmpWidth / (double)m_iViewDays;

            CooType = ECooType.Log;

            m_PenDefaultCoo = new Pen(Color.FromArgb(128, 64, 0));
        }

        /// <summary>
        /// Only the day width follows the new width. Top, Bottom and Log_HpY keep values computed
        /// from the old height until SetTopBottom runs again.
        /// </summary>
        public void Resize(Graphics Back, Graphics Coo, int Hight, int Width)
        {
            m_graBack = Back;
            m_graCoo = Coo;
            m_iBmpHight = Hight;
            m_iBmpWidth = Width;

            m_dADayWidth = m_iBmpWidth / (double)m_iViewDays;
        }

        Font m_CooFont = new Font("宋体", 9);
        SolidBrush m_CooBrush = new SolidBrush(Color.White);

        //坐标类型：对数，下边界固定，指定范围
        public ECooType CooType
        {
            get
            {
                return m_CooType;
            }
            set
            {
                // Stored first because SetTopBottom switches on m_CooType. Changing the type
                // resets the range and drops earlier SetTopBottom values: 100 to 0.01 for Log, 100
                // to 0 for the linear types.
                m_CooType = value;
                switch (m_CooType)
                {
                    case ECooType.Log:
                        SetTopBottom(100, .01);
                        break;
                    case ECooType.BottomFixed:
                        SetTopBottom(100, 0);
                        break;
                    case ECooType.Range:
                        SetTopBottom(100, 0);
                        break;
                    default:
                        break;
                }
            }
        }

        private ECooType m_CooType;
        //坐标的最大值与最小值
        public double Top = 100;
        /// <summary>
        /// Both are overwritten during construction. Writing them directly skips the padding in
        /// SetTopBottom and leaves Log_HpY unchanged.
        /// </summary>
        public double Bottom = 0.001;

        private int m_iViewDays = cViewDays;
        //总天数
        private int m_iTotleDays = 0;
        //显示开头的天数，从 1 开始
        private int m_iBeginNo = 1;

        public int ViewDays
        {
            get
            {
                return m_iViewDays;
            }
            set
            {
                int k = value;
                const int cMinViewDays = 10;
                if (k < cMinViewDays) k = cMinViewDays;
                if (k > cMaxViewDays) k = cMaxViewDays;
                m_iViewDays = k;
                m_dADayWidth = m_iBmpWidth / (double)m_iViewDays; 
            }
        }

        public int BeginNo
        {
            get
            {
                return m_iBeginNo;
            }
            set
            {
                int k = value;
                // Caps the first day so that the last page is at least 70% filled: TotleDays 500
                // and ViewDays 100 give a cap of 431, showing days 431 to 500 followed by 30 blank
                // slots. The floor of 1 is applied afterwards, so it wins when there are few days.
                if (k > m_iTotleDays - m_iViewDays * cViewXFill + 1) k = (int)(m_iTotleDays - m_iViewDays * cViewXFill + 1);
                if (k < 1) k = 1;
                m_iBeginNo = k;
            }
        }

        public int TotleDays
        {
            get
            {
                return m_iTotleDays;
            }
            set
            {
                int k = value;
                // Negative totals become 0; BeginNo is not re-clamped against the new total.
                if (k < 0) k = 0;
                m_iTotleDays = k;
            }
        }

        //每天占的象素点
        private double m_dADayWidth = 0;

        public double ADayWidth
        {
            get
            {
                return m_dADayWidth;
            }
        }

        private Graphics m_graBack;
        private Graphics m_graCoo;

        //图形大小
        private int m_iBmpHight;
        private int m_iBmpWidth;

        //参数
        //对数坐标
        private System.Double Log_HpY;
        private System.Double Log_LineSize;
        //底固定坐标
        //最高点大于等于最大点 % 的大小
        const System.Double Bottom_MaxYFill = 0.95;
        //底部空的行数
        const int Bottom_MinLine = 3;
        //指定范围坐标
        const int Range_CooMinLine = 5;
        const int Range_CooMaxLine = 5;

        //按 cViewDays 天为一组来显示
        const int cViewDays = 100;
        const int cMaxViewDays = 3000;
        const int cMinViewDays = 10;
        const double cViewXFill = 0.7;

        //默认坐标线条
        public Pen m_PenDefaultCoo;

        const System.Double Log_ViewYFill = 0.95;
        const int Log_MinLine = 5;
        const int Log_CooX100 = 10;

        //设置坐标最大值与最小值
        public void SetTopBottom(double vTop, double vBottom)
        {
            switch (m_CooType)
            {
                case ECooType.Log :
                    //防止无界错误
                    if (vTop <= 0) vTop = 0.001;
                    if (vBottom <= 0) vBottom = 0.0001;
                    // Equal ends get a 0.1 gap so the log span is never zero. The margin b is 5%
                    // of ln(vTop/vBottom) at each end: 0.01 to 100 gives Bottom about 0.00631 and
                    // Top about 158.5.
                    if (vBottom == vTop) vTop = vBottom + 0.1;
                    //计算附加的余量
                    double b = Math.Log(vTop / vBottom) * (1 - Log_ViewYFill);
                    //设定最小值
                    Bottom = Math.Exp(Math.Log(vBottom) - b);
                    //设定最大值
                    Top = Math.Exp(Math.Log(vTop) + b);
                    //设定 Log_HpY
                    SetLog_HpY();
                    //设定 Log_LineSize
                    if (Top / Bottom > 10)
                    {
                        Log_LineSize = 2.0;
                    }
                    else
                    {
                        Log_LineSize = 1.1;
                    }
                    break;
                // Top gets 5% of the span, and Bottom a three-row margin: with height 303 and
                // range 0 to 100, Top becomes 105 and Bottom becomes -1.
                case ECooType.BottomFixed :
                    //防止无界错误
                    if (vBottom == vTop) vTop = vBottom + 0.1;
                    //计算附加的余量
                    Top = vTop + (vTop - vBottom) * (1 - Bottom_MaxYFill);
                    //设定最小值
                    Bottom = vBottom - Bottom_MinLine * (vTop - vBottom) / (m_iBmpHight - Bottom_MinLine);
                    break;
                // Pads both ends by five rows at the scale of the height less ten rows: with
                // height 110 and range 0 to 100, Top becomes 105 and Bottom becomes -5.
                case ECooType.Range :
                    //防止无界错误
                    if (vBottom == vTop) vTop = vBottom + 0.1;
                    //计算附加的余量
                    Top = vTop + Range_CooMinLine * (vTop - vBottom) / (m_iBmpHight - Range_CooMinLine - Range_CooMaxLine);
                    //设定最小值
                    Bottom = vBottom - Range_CooMaxLine * (vTop - vBottom) / (m_iBmpHight - Range_CooMinLine - Range_CooMaxLine);
                    break;
                default:
                    break;
            }
        }

        //根据 Bottom 与 Top 的值调整 Y
        //设置 Log_HpY
        private void SetLog_HpY()
        {
            // This is negative because Bottom is below Top, so GetPointY maps Top to row 0 and
            // Bottom to row m_iBmpHight.
            Log_HpY = m_iBmpHight / Math.Log(Bottom / Top);
        }

        //根据 PointY 与类型找到 Y
        public double GetCooY(int PointY)
        {
            switch (m_CooType)
            {
                case ECooType.Log :
                    // The inverse of GetPointY: row 0 is Top and row Hight is Bottom.
                    return Math.Exp(((PointY * Math.Log(Bottom) + (m_iBmpHight - PointY) * Math.Log(Top)) / m_iBmpHight));
                case ECooType.BottomFixed :
                    return ((Bottom - Top)*PointY/m_iBmpHight + Top);
                case ECooType.Range :
                    return ((Bottom - Top)*PointY/m_iBmpHight + Top);
                default :
                    return 0;
            }
        }

        //根据 Y 与类型找到 PointY
        public int GetPointY(double Y)
        {
            switch (m_CooType)
            {
                case ECooType.Log :
                    // Zero and negative values have no logarithm, so -1 marks them, and DrawCoo
                    // then skips them.
                    if (Y <= 0)
                        return -1;
                    return (int)(Log_HpY * Math.Log(Y / Top));
                case ECooType.BottomFixed :
                    // The cast truncates toward zero, so values just above Top still land on row
                    // 0, larger ones give negative rows, and values below Bottom fall past the
                    // height.
                    return (int)(m_iBmpHight * (Y - Top) / (Bottom - Top));
                case ECooType.Range :
                    return (int)(m_iBmpHight * (Y - Top) / (Bottom - Top));
                default :
                    return -1;
            }
        }

        //通过 DayNo 得到图像 x 的中间点
        public double GetPointX(int DayNo)
        {
            // Slot centre: a width of 500 with 100 view days gives 5 pixels per day, so with
            // BeginNo 1, day 1 lands at 2.5 and day 3 at 12.5.
            return (double)(DayNo - m_iBeginNo) * (double)m_iBmpWidth / m_iViewDays + m_dADayWidth / 2;
        }

        //横坐标
        public void DrawCoo(Pen CooPen, double Y)
        {
            int n = GetPointY(Y);
            // Rows outside the bitmap are skipped; the label shows up to three decimals, 5 pixels
            // above the line, at the left edge.
            if (n >= 0 && n < m_iBmpHight)
            {
                m_graBack.DrawLine(CooPen, 0, n, m_iBmpWidth, n);
                m_graCoo.DrawString(Y.ToString("0.###"), m_CooFont, m_CooBrush, 0, n - 5);
            }
        }

        public void DrawCoo(double Y)
        {
            DrawCoo(m_PenDefaultCoo, Y);
        }

        //线
        public void DrawLine(Pen LinePen, int x1, double y1, int x2, double y2)
        {
            // Value overload: the y values pass through GetPointY, while calls with int y
            // arguments bind to the pixel overload below.
            m_graBack.DrawLine(LinePen, x1, GetPointY(y1), x2, GetPointY(y2));
        }

        public void DrawLine(Pen LinePen, int x1, int y1, int x2, int y2)
        {
            m_graBack.DrawLine(LinePen, x1, y1, x2, y2);
        }

        //矩形
        public void DrawBox(Pen LinePen, int x1, double y1, int x2, double y2)
        {
            int t = GetPointY(y1);
            int wd = x2 - x1;
            if (wd == 0) wd = 1;
            int ht = GetPointY(y2) - t;
            // Either value may be on top: rows 40 and 10 become top 10 and height 30. A zero width
            // or height is widened to 1 pixel.
            if (ht < 0)
            {
                ht = -ht;
                t = t - ht;
            }
            if (ht == 0) ht = 1;

            m_graBack.DrawRectangle(LinePen, x1, t, wd, ht);
        }

        public void DrawBox(SolidBrush FillBrush, int x1, double y1, int x2, double y2)
        {
            int t = GetPointY(y1);
            int wd = x2 - x1;
            if (wd == 0) wd = 1;
            int ht = GetPointY(y2) - t;
            if (ht < 0)
            {
                ht = -ht;
                t = t - ht;
            }
            if (ht == 0) ht = 1;

            m_graBack.FillRectangle(FillBrush, x1, t, wd, ht);

        }
        
        //圆
        
        public void DrawCircle(Pen LinePen, int x, double y, int r)
        {
            m_graBack.DrawEllipse(LinePen, x - r, GetPointY(y) - r, 2 * r, 2 * r);
        }

        public void DrawCircle(SolidBrush FillBrush, int x, double y, int r)
        {
            m_graBack.FillEllipse(FillBrush, x - r, GetPointY(y) - r, 2 * r, 2 * r);
        }
    }
}
