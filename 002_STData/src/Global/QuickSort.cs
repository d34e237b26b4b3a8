/*
 * Sorts an index array rather than the data: after Sort, aInt[0..Number-1] lists positions of
 * aString or aDouble in ascending order of their values, and the values themselves are not moved.
 * Both overloads share one scheme, a recursive quicksort with a median-of-three pivot that is
 * moved by filling a hole instead of swapping.
 */
using System;

namespace STData.Global
{
    public class QuickSort
    {
        private QuickSort() { }

        static public void Sort(int[] aInt, String[] aString, int Number)
        {
            // aInt must hold at least Number slots; it is reset to 0..Number-1, so any earlier
            // contents are discarded.
            for (int n = 0; n < Number; ++n)
            {
                aInt[n] = n;
            }
            SortString(aInt, aString, 0, Number - 1);
        }

        static private void SortString(int[] aInt, String[] aString, int i0, int j0)
        {
            int temp, hole;
            int i = i0, j = j0;

            // A range of one or no element is done, and two elements are ordered with a single
            // compare and swap.
            if (j - i < 1)
                return;
            if (j - i == 1)
            {				
                if (String.Compare(aString[aInt[i]], aString[aInt[j]]) > 0)
                {
                    temp = aInt[i];
                    aInt[i] = aInt[j];
                    aInt[j] = temp;
                }
                return;
            }

            // Picks the median of the first, middle and last values as pivot. For values C, A, B
            // at those places, C > B and B > A, so hole becomes j and B is the pivot.
            int center = (i + j) / 2;
            if (String.Compare(aString[aInt[i]], aString[aInt[j]]) > 0)
            {
                if (String.Compare(aString[aInt[j]], aString[aInt[center]]) > 0)
                    hole = j;
                else if (String.Compare(aString[aInt[i]], aString[aInt[center]]) >= 0)
                    hole = center;
                else
                    hole = i;
            }
            else
            {
                if (String.Compare(aString[aInt[j]], aString[aInt[center]]) < 0)
                    hole = j;
                else if (String.Compare(aString[aInt[i]], aString[aInt[center]]) <= 0)
                    hole = center;
                else
                    hole = i;
            }

            // The pivot's index is held in temp, leaving its slot as a hole, and the scan bounds
            // skip that slot.
            temp = aInt[hole];
            if (i == hole)
                i++;
            if (j == hole)
                j--;

            // While i is left of the hole, a larger value moves into the hole and the hole jumps
            // to i. Once i is past the hole, j scans from the right and a smaller value moves into
            // the hole. Values equal to the pivot stay where they are, so the order of equal keys
            // is not kept.
            while (i < j + 1)
            {
                if (i < hole)
                {
                    if (String.Compare(aString[aInt[i]], aString[temp]) > 0)
                    {
                        aInt[hole] = aInt[i];
                        hole = i;
                    }
                    ++i;
                }
                else
                {
                    if (String.Compare(aString[aInt[j]], aString[temp]) < 0)
                    {
                        aInt[hole] = aInt[j];
                        hole = j;
                    }
                    --j;
                }
            }
            // Everything left of the hole is now no larger than the pivot and everything right of
            // it no smaller, so the pivot is final and each side is sorted on its own.
            aInt[hole] = temp;
            SortString(aInt, aString, i0, hole - 1);
            SortString(aInt, aString, hole + 1, j0);
        }

        static public void Sort(int[] aInt, double[] aDouble, int Number)
        {
            for (int n = 0; n < Number; ++n)
            {
                aInt[n] = n;
            }
            SortDouble(aInt, aDouble, 0, Number - 1);
        }

        /// <summary>
        /// Mirror of SortString, with numeric comparisons in place of String.Compare.
        /// </summary>
        static private void SortDouble(int[] aInt, double[] aDouble, int i0, int j0)
        {
            int temp, hole;
            int i = i0, j = j0;

            if (j - i < 1)
                return;
            if (j - i == 1)
            {
                if (aDouble[aInt[i]] > aDouble[aInt[j]])
                {
                    temp = aInt[i];
                    aInt[i] = aInt[j];
                    aInt[j] = temp;
                }
                return;
            }

            int center = (i + j) / 2;
            if (aDouble[aInt[i]] > aDouble[aInt[j]])
            {
                if (aDouble[aInt[j]] > aDouble[aInt[center]])
                    hole = j;
                else if (aDouble[aInt[i]] >= aDouble[aInt[center]])
                    hole = center;
                else
                    hole = i;
            }
            else
            {
                if (aDouble[aInt[j]] < aDouble[aInt[center]])
                    hole = j;
                else if (aDouble[aInt[i]] <= aDouble[aInt[center]])
                    hole = center;
                else
                    hole = i;
            }

            temp = aInt[hole];
            if (i == hole)
                i++;
            if (j == hole)
                j--;

            while (i < j + 1)
            {
                if (i < hole)
                {
                    if (aDouble[aInt[i]] > aDouble[temp])
                    {
                        aInt[hole] = aInt[i];
                        hole = i;
                    }
                    ++i;
                }
                else
                {
                    if (aDouble[aInt[j]] < aDouble[temp])
                    {
                        aInt[hole] = aInt[j];
                        hole = j;
                    }
                    --j;
                }
            }
            aInt[hole] = temp;
            SortDouble(aInt, aDouble, i0, hole - 1);
            SortDouble(aInt, aDouble, hole + 1, j0);
        }
    
    }
}
