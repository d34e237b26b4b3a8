/*
 * Draws a one-pixel vertical cursor for a chosen day straight onto a PictureBox's screen surface
 * and removes it again. Before drawing, the column of m_Pic.Image under the line is copied into
 * the strip bitmap, and hiding copies it back, so the line never enters the image. DayNo and ToX
 * move the cursor by hiding and then showing it, with positions taken from the shared CPicCoo.
 */
using System.Windows.Forms;
using System.Drawing;

namespace BrariTia.Picture
{
    public class CPicMouse
    {
        //图像控件名
        private PictureBox m_Pic;

        //图像控件图像
        private Graphics m_graBack;

        //图像坐标
        private CPicCoo m_Coo;

        //光标条图形
        private Graphics m_graBar;
        private Bitmap m_Bar;

        private int m_iDayNo = 0;

        //光标是否可见
        private bool m_Visible = true;

        //光标线条格式
        private Pen m_Pen = new Pen(Color.FromArgb(128, 255, 255, 255));

        public CPicMouse(CPicCoo Coo, PictureBox Pic, Bitmap Bar)
        {
            m_Coo = Coo;
            m_Pic = Pic;
            m_graBack = m_Pic.CreateGraphics();
            m_Bar = Bar;
            m_graBar = Graphics.FromImage(m_Bar);
        }

        /// <summary>
        /// Releases the screen and strip Graphics, the strip and the pen of a cursor that is
        /// replaced.
        /// </summary>
        public void Dispose()
        {
            m_graBack.Dispose();
            m_graBar.Dispose();
            // The strip bitmap handed to the constructor is disposed too, so the caller must not
            // use it afterwards.
            m_Bar.Dispose();
            m_Pen.Dispose();
        }

        //对外部接口
        public int DayNo
        {
            set
            {
                // Setting the current day does nothing, even while hidden. Any other day makes the
                // cursor visible, since Show always sets m_Visible.
                if (m_iDayNo == value) return;
                Hide();
                Show(value);
            }
            get
            {
                return m_iDayNo;
            }
        }

        public int ToX
        {
            set
            {
                // Converts pixel x to a day: with BeginNo 1 and 5 pixels per day, x 12 becomes day
                // 1 + 2 = 3.
                DayNo = m_Coo.BeginNo + (int)(value / m_Coo.ADayWidth);
            }
        }

        public bool Visible
        {
            set
            {
                if (value)
                {
                    if (m_Visible == false)
                    {
                        Show(m_iDayNo);
                    }
                }
                else
                {
                    if (m_Visible == true)
                    {
                        Hide();
                    }
                }
            }
            get
            {
                return m_Visible;
            }
        }

        //内部实现
        //DayNo 显示光标条
        private void Show(int n)
        {
            //n 不合法返回
            if (n < 1 || n > m_Coo.TotleDays)
            {
                // Days outside 1 to TotleDays reset DayNo to 0 yet still count as visible, so a
                // later Hide only clears the flag.
                m_iDayNo = 0;
                m_Visible = true;
                return;
            }
            //n 不在当前显示页面上
            if (n < m_Coo.BeginNo || n >= m_Coo.BeginNo + m_Coo.ViewDays)
            {
                // An off-page day is remembered and flagged visible, but it is not drawn.
                m_iDayNo = n;
                m_Visible = true;
                return;
            }
            //n 合法
            m_iDayNo = n;
            m_Visible = true;
            DrawBar(n);
        }

        //DayNo 隐藏光标条
        private void Hide()
        {
            // Only a drawn line is erased; for invalid or off-page days, Hide just clears the
            // flag.
            if (!m_Visible) return;
            //n 不合法隐藏
            if (m_iDayNo < 1 || m_iDayNo > m_Coo.TotleDays)
            {
                m_iDayNo = 0;
                m_Visible = false;
                return;
            }
            //n 不在当前显示页面上
            if (m_iDayNo < m_Coo.BeginNo || m_iDayNo >= m_Coo.BeginNo + m_Coo.ViewDays)
            {
                m_Visible = false;
                return;
            }
            //n 合法
            m_Visible = false;
            EraseBar(m_iDayNo);
        }

        //显示光标条
        private void DrawBar(int DayNo)
        {
            // The slot centre is truncated to whole pixels. The strip must be at least 1 pixel
            // wide and as tall as the control to hold the saved column.
            int k = (int)m_Coo.GetPointX(DayNo);
            //存储背景
            m_graBar.DrawImage(m_Pic.Image, new Rectangle(0, 0, 1, m_Pic.Height), k, 0, 1, m_Pic.Height, System.Drawing.GraphicsUnit.Pixel);
            //加上光标条
            m_graBack.DrawLine(m_Pen, k, 0, k, m_Pic.Height);
        }

        //隐藏光标
        private void EraseBar(int DayNo)
        {
            int k = (int)m_Coo.GetPointX(DayNo);
            // Restores the saved column; only valid if the page and day width are unchanged since
            // DrawBar, or the wrong column is repainted.
            m_graBack.DrawImage(m_Bar, new Rectangle(k, 0, 1, m_Pic.Height), 0, 0, 1, m_Pic.Height, System.Drawing.GraphicsUnit.Pixel);
        }

    }
}
