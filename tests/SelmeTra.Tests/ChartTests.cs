/*
 * Checks the three-pane indicator chart PicZhiBiao. Each pane must draw a stock and draw nothing
 * for a stock without data. The log price scale must map prices to rows and back. A stock change
 * must repaint the pictures already on screen at once. Wheel and keys must zoom every pane
 * together.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BrariTia.Picture;
using Xunit;

namespace SelmeTra.Tests
{
    public class ChartTests
    {
        /// <summary>
        /// Counts non-black pixels over every second column and row of the pane's back image. Black
        /// is taken as empty, so 0 means nothing was drawn.
        /// </summary>
        static int Drawn(PicCtrlZhiBiao pane)
        {
            var bmp = (Bitmap)pane.Pic.picBack.Image;
            int n = 0;
            for (int x = 0; x < bmp.Width; x += 2)
                for (int y = 0; y < bmp.Height; y += 2)
                    if (bmp.GetPixel(x, y).ToArgb() != Color.Black.ToArgb()) n++;
            return n;
        }

        static PicCtrlZhiBiao[] Panes(PicZhiBiao chart)
        {
            return new[] { Ui.Field<PicCtrlZhiBiao>(chart, "Pic1"), Ui.Field<PicCtrlZhiBiao>(chart, "Pic2"), Ui.Field<PicCtrlZhiBiao>(chart, "Pic3") };
        }

        [Fact]
        public void ThreePanesDrawAStockAndNoneWithoutData()
        {
            Ui.Run(() =>
            {
                var chart = new PicZhiBiao { Size = new Size(600, 480) };
                Assert.True(chart.SetStock(Market.No("600002")));
                PicCtrlZhiBiao[] panes = Panes(chart);
                Assert.Equal(new[] { "直观信息", "成交量", "MACD" }, Array.ConvertAll(panes, p => ((Label)Ui.Field(p, "lblName")).Text));
                foreach (PicCtrlZhiBiao pane in panes)
                    Assert.True(Drawn(pane) > 20, pane.Name + " drew nothing");
                // the log price scale reads a row back as the price drawn on it
                CPicCoo coo = panes[0].Pic.Coo;
                Assert.Equal(ECooType.Log, coo.CooType);
                // Takes a price 10% of the way from Top to Bottom. Converting it to a row and back
                // must land within 1% of the price, which allows for the loss in the conversion.
                double price = coo.Top * 0.9 + coo.Bottom * 0.1;
                Assert.InRange(coo.GetCooY(coo.GetPointY(price)), price * 0.99, price * 1.01);

                // A stock without data makes SetStock return false and leaves no drawn pixel on
                // any of the three panes.
                Assert.False(chart.SetStock(Market.No("300004")));
                foreach (PicCtrlZhiBiao pane in panes)
                    Assert.Equal(0, Drawn(pane));
                chart.Dispose();
            });
        }

        [Fact]
        public void AChangeOfStockRepaintsThePicturesOnTheScreen()
        {
            Ui.Run(() =>
            {
                var form = new Form { ClientSize = new Size(600, 480) };
                var chart = new PicZhiBiao { Dock = DockStyle.Fill };
                form.Controls.Add(chart);
                form.Show();
                // Shows the form and pumps messages so the first paint is done before the counters
                // are attached. Counts above 0 then mean that SetStock itself repainted both the
                // chart and its scale, with no further message pumping.
                Application.DoEvents();
                PicCtrl pic = Panes(chart)[0].Pic;
                int back = 0, coo = 0;
                pic.picBack.Paint += (s, e) => back++;
                Ui.Field<PictureBox>(pic, "picCoo").Paint += (s, e) => coo++;
                chart.SetStock(Market.No("600002"));
                Assert.True(back > 0 && coo > 0, "the chart and its scale stay as they were on the screen");
                form.Dispose();
            });
        }

        [Fact]
        public void WheelAndKeysOnTheChartZoom()
        {
            Ui.Run(() =>
            {
                var chart = new PicZhiBiao { Size = new Size(600, 480) };
                chart.SetStock(Market.No("000003"));
                // a click leaves the focus on the pane's PicCtrl, which gets the wheel and the keys
                PicCtrl pic = Panes(chart)[0].Pic;
                Assert.Equal(100, chart.ViewDays);
                // A wheel step of +120 takes 100 days to 66, and the third pane follows. The
                // asserted values fit a step of 1.5 with truncation: 100/1.5 gives 66, the wheel
                // back gives 66*1.5 = 99, and Keys.Down gives 99*1.5 = 148.
                Ui.Call(pic, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 10, 10, 120));
                Assert.Equal(66, chart.ViewDays);
                Assert.Equal(66, Panes(chart)[2].ViewDays);
                Ui.Call(pic, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 10, 10, -120));
                Ui.Call(pic, "OnKeyDown", new KeyEventArgs(Keys.Down));
                Assert.Equal(148, chart.ViewDays);
                Ui.Call(pic, "OnKeyDown", new KeyEventArgs(Keys.Home));
                Assert.Equal(100, chart.ViewDays);
                // Home restores 100 days and puts the first shown day 80 days before the total.
                Assert.Equal(chart.TotleDays - 80, chart.BeginNo);
                chart.Dispose();
            });
        }
    }
}
