/*
 * Variable kinds; Null is 0 and so the default value.
 */
using System;

namespace BrariTia.Var
{
    public enum EVarType
    {
        Null,
        Void,

        Int,
        Double,
        String,

        IntArray,
        DoubleArray,
        StringArray,


        Var,
        ArrayElement
    }
}
