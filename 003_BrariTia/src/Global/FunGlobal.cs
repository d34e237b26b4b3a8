using System;
using System.Collections.Generic;

namespace BrariTia.Global
{
    /// <summary>
    /// Holds only static limits; the private constructor stops instances.
    /// </summary>
    class FunGlobal
    {
        private FunGlobal()
        {
        }

        //Stack 大小
        public static int MAX_SP = 10000;
        //array 的最大大小
        public static int MAX_ARRAY_SIZE = 100000;
        //String array 的最大大小
        public static int MAX_STRING_ARRAY_SIZE = 10000;

        //Block 嵌套的最大层数
        public static int MAX_CP = 10000;

    }
}
