/*
 * Element kind of an array variable; Null is 0, the default.
 */
using System;

namespace BrariTia.Var
{
    public enum EArrayVarType
    {
        Null,

        Int,
        Double,
        String,
    }

}
