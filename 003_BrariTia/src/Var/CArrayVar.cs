/*
 * Holds one script array value: the Type tag tells which of the int, double or string arrays is
 * live. CreateArray empties all three before allocating the requested one, and Clear leaves Type
 * Null.
 */
using System;

using BrariTia.Global;

namespace BrariTia.Var
{
    internal class CArrayVar
    {
        public EArrayVarType Type;
        public int[] IntArray;
        public double[] DoubleArray;
        public string[] StringArray;

        public CArrayVar() { Clear(); }
        public CArrayVar(EArrayVarType ArrayVarType, int Size) { CreateArray(ArrayVarType, Size); }

        public bool CreateArray(EArrayVarType ArrayVarType, int Size)
        {
            // Clearing first means a rejected size or unknown type leaves the variable empty with
            // Type Null, not holding its old array.
            Clear();
            switch (ArrayVarType)
            {
                case EArrayVarType.Int:
                    if (Size < 0 || Size > FunGlobal.MAX_ARRAY_SIZE) return false;
                    IntArray = new int[(uint)Size];
                    Type = EArrayVarType.Int;
                    return true;
                case EArrayVarType.Double:
                    if (Size < 0 || Size > FunGlobal.MAX_ARRAY_SIZE) return false;
                    DoubleArray = new double[(uint)Size];
                    Type = EArrayVarType.Double;
                    return true;
                case EArrayVarType.String:
                    // String arrays are capped by their own limit, separate from the numeric one.
                    if (Size < 0 || Size > FunGlobal.MAX_STRING_ARRAY_SIZE) return false;
                    StringArray = new string[(uint)Size];
                    Type = EArrayVarType.String;
                    return true;
            }
            return false;
        }

        public void Clear()
        {
            Type = EArrayVarType.Null;
            IntArray = null;
            DoubleArray = null;
            StringArray = null;
        }

        /// <summary>
        /// Returns the tag, not the runtime type, and hides Object.GetType.
        /// </summary>
        public EArrayVarType GetType() { return Type; }

    }
}
