using System;
using System.Drawing;
using BrariTia.Picture;
using Xunit;

namespace SelmeTra.Tests
{
    public class ChartTests
    {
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
                Assert.Equal(new[] { "直观信息", "成交量", "MACD" }, Array.ConvertAll(panes, p => ((System.Windows.Forms.Label)Ui.Field(p, "lblName")).Text));
                foreach (PicCtrlZhiBiao pane in panes)
                    Assert.True(Drawn(pane) > 20, pane.Name + " drew nothing");

                Assert.False(chart.SetStock(Market.No("300004")));
                foreach (PicCtrlZhiBiao pane in panes)
                    Assert.Equal(0, Drawn(pane));
                chart.Dispose();
            });
        }

        [Fact]
        public void ZoomChangesTheDaysShown()
        {
            Ui.Run(() =>
            {
                var chart = new PicZhiBiao { Size = new Size(600, 480) };
                chart.SetStock(Market.No("000003"));
                PicCtrlZhiBiao pane = Panes(chart)[0];
                Assert.Equal(100, chart.ViewDays);
                Ui.Call(chart, "Pic_ZoomIn", pane, EventArgs.Empty);
                Assert.Equal(66, chart.ViewDays);
                Assert.Equal(66, Panes(chart)[2].ViewDays);
                Ui.Call(chart, "Pic_ZoomOut", pane, EventArgs.Empty);
                Ui.Call(chart, "Pic_ZoomOut", pane, EventArgs.Empty);
                Assert.Equal(148, chart.ViewDays);
                Ui.Call(chart, "Pic_ZoomReset", pane, EventArgs.Empty);
                Assert.Equal(100, chart.ViewDays);
                Assert.Equal(chart.TotleDays - 80, chart.BeginNo);
                chart.Dispose();
            });
        }
    }
}
