/*
 * Splits a 32-bit ARGB value into bytes: 0x80FF4020 returns alpha 128 and sets r to 255, g to 64
 * and b to 32.
 */
namespace BrariTia.Global
{
    public class Pic
    {
        public static int SplitColor(uint color, out int r, out int g, out int b)
        {
            int a;
            int rtn;

            a = (int)(color >> 24);
            rtn = (int)(color & 0xffffff);
            r = rtn >> 16;
            rtn = rtn & 0xffff;
            g = rtn >> 8;
            b = rtn & 0xff;

            return a;
        }
    }
}
