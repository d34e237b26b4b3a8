/*
 * Resizes an int or string array in place through its ref argument, keeping the leading elements
 * that fit.
 */
namespace BrariTia.Global
{
    public class MyArray
    {
        public static void ReDimArray(ref int[] a, int NewNumber)
        {
            int nNumber = a.Length;
            // A negative size, or the current size, leaves the array untouched. Otherwise a new
            // array replaces the caller's reference, while other references still see the old one.
            if (NewNumber == nNumber || NewNumber < 0)
            {
                return;
            }
            // Growing pads with default values and shrinking drops the tail: {1,2,3} resized to 5
            // gives {1,2,3,0,0}, and resized to 2 gives {1,2}.
            int[] b = new int[NewNumber];
            if (NewNumber >= nNumber)
            {
                for (int i = 0; i < nNumber; i++)
                {
                    b[i] = a[i];
                }
            }
            else
            {
                for (int i = 0; i < NewNumber; i++)
                {
                    b[i] = a[i];
                }
            }
            a = b;
        }

        public static void ReDimArray(ref string[] a, int NewNumber)
        {
            int nNumber = a.Length;
            if (NewNumber == nNumber || NewNumber < 0)
            {
                return;
            }
            string[] b = new string[NewNumber];
            if (NewNumber > nNumber)
            {
                for (int i = 0; i < nNumber; i++)
                {
                    b[i] = a[i];
                }
            }
            else
            {
                for (int i = 0; i < NewNumber; i++)
                {
                    b[i] = a[i];
                }
            }
            a = b;
        }
    }
}
