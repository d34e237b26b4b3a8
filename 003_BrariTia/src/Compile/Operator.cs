/*
 * Defines the operator table the compiler consults. The static constructor allocates one SOperator
 * per EOperator code, and SetOp fills slots 1 to 28 with spelling, precedence, operand count and a
 * Unite group. Every lookup method scans those slots in order and returns on the first match, or
 * -1 when nothing matches. A spelling or precedence shared by several slots therefore only ever
 * resolves to the lowest of them.
 */
using System;

namespace BrariTia.Compile
{
    /// <summary>
    /// Static table of the script language's operators, indexed by EOperator code from 1.
    /// </summary>
    public class Operator
    {
        /// <summary>
        /// One operator row. Because it is a struct, reading Op[i] into a local copies it, so edits
        /// must go through the array element.
        /// </summary>
        public struct SOperator
        {
            //运算符的代码
            public string String;
            //运算符的优先级
            public EOperatorPRI PRI;
            //使用的参数个数
            public int OpNumber;
            /// <summary>
            /// Group value: 0 for ++ and --, 1 for the binary arithmetic, comparison, logic and []
            /// rows, and 2 for unary minus, !, every assignment and both casts.
            /// </summary>
            public int Unite;
        }

        public static SOperator[] Op;

        static Operator()
        {
            // Sized so the EOperator codes index directly; entry 0 (Null) stays default and every
            // lookup loop starts at 1.
            Op = new SOperator[(int)EOperator.OperatorNumber];
            SetOp();
        }

        private static void SetOp()
        {
            // Plus and minus share precedence Plus, as *, / and % share Multiply, so
            // GetNo(EOperatorPRI.Plus) yields 1 and GetNo(EOperatorPRI.Multiply) yields 3.
            Op[1].String = "+";
            Op[1].PRI = EOperatorPRI.Plus;
            Op[1].OpNumber = 2;
            Op[1].Unite = 1;
            Op[2].String = "-";
            Op[2].PRI = EOperatorPRI.Plus;
            Op[2].OpNumber = 2;
            Op[2].Unite = 1;
            Op[3].String = "*";
            Op[3].PRI = EOperatorPRI.Multiply;
            Op[3].OpNumber = 2;
            Op[3].Unite = 1;
            Op[4].String = "/";
            Op[4].PRI = EOperatorPRI.Multiply;
            Op[4].OpNumber = 2;
            Op[4].Unite = 1;
            Op[5].String = "%";
            Op[5].PRI = EOperatorPRI.Multiply;
            Op[5].OpNumber = 2;
            Op[5].Unite = 1;
            Op[6].String = "^";
            Op[6].PRI = EOperatorPRI.Power;
            Op[6].OpNumber = 2;
            Op[6].Unite = 1;
            Op[7].String = "++";
            Op[7].PRI = EOperatorPRI.PlusPlus;
            Op[7].OpNumber = 1;
            Op[7].Unite = 0;
            Op[8].String = "--";
            Op[8].PRI = EOperatorPRI.PlusPlus;
            Op[8].OpNumber = 1;
            Op[8].Unite = 0;
            // Unary minus has its own spelling, so it never collides with binary "-" in string
            // lookups: GetNo("-") returns 2, and slot 9 is reached only by this exact text.
            Op[9].String = "负";
            Op[9].PRI = EOperatorPRI.Negative;
            Op[9].OpNumber = 1;
            Op[9].Unite = 2;
            Op[10].String = "==";
            Op[10].PRI = EOperatorPRI.Equal;
            Op[10].OpNumber = 2;
            Op[10].Unite = 1;
            Op[11].String = ">";
            Op[11].PRI = EOperatorPRI.Relative;
            Op[11].OpNumber = 2;
            Op[11].Unite = 1;
            Op[12].String = "<";
            Op[12].PRI = EOperatorPRI.Relative;
            Op[12].OpNumber = 2;
            Op[12].Unite = 1;
            Op[13].String = ">=";
            Op[13].PRI = EOperatorPRI.Relative;
            Op[13].OpNumber = 2;
            Op[13].Unite = 1;
            Op[14].String = "<=";
            Op[14].PRI = EOperatorPRI.Relative;
            Op[14].OpNumber = 2;
            Op[14].Unite = 1;
            Op[15].String = "!=";
            Op[15].PRI = EOperatorPRI.Equal;
            Op[15].OpNumber = 2;
            Op[15].Unite = 1;
            Op[16].String = "&&";
            Op[16].PRI = EOperatorPRI.And;
            Op[16].OpNumber = 2;
            Op[16].Unite = 1;
            Op[17].String = "||";
            Op[17].PRI = EOperatorPRI.Or;
            Op[17].OpNumber = 2;
            Op[17].Unite = 1;
            Op[18].String = "!";
            Op[18].PRI = EOperatorPRI.Negative;
            Op[18].OpNumber = 1;
            Op[18].Unite = 2;
            Op[19].String = "[]";
            Op[19].PRI = EOperatorPRI.Squareparenthesis;
            Op[19].OpNumber = 2;
            Op[19].Unite = 1;
            // All seven assignment forms share Evaluate precedence, so
            // GetNo(EOperatorPRI.Evaluate) returns 20, the plain "=".
            Op[20].String = "=";
            Op[20].PRI = EOperatorPRI.Evaluate;
            Op[20].OpNumber = 2;
            Op[20].Unite = 2;
            Op[21].String = "+=";
            Op[21].PRI = EOperatorPRI.Evaluate;
            Op[21].OpNumber = 2;
            Op[21].Unite = 2;
            Op[22].String = "-=";
            Op[22].PRI = EOperatorPRI.Evaluate;
            Op[22].OpNumber = 2;
            Op[22].Unite = 2;
            Op[23].String = "*=";
            Op[23].PRI = EOperatorPRI.Evaluate;
            Op[23].OpNumber = 2;
            Op[23].Unite = 2;
            Op[24].String = "/=";
            Op[24].PRI = EOperatorPRI.Evaluate;
            Op[24].OpNumber = 2;
            Op[24].Unite = 2;
            Op[25].String = "%=";
            Op[25].PRI = EOperatorPRI.Evaluate;
            Op[25].OpNumber = 2;
            Op[25].Unite = 2;
            Op[26].String = "^=";
            Op[26].PRI = EOperatorPRI.Evaluate;
            Op[26].OpNumber = 2;
            Op[26].Unite = 2;
            // Casts are spelled like the int and double type keywords, so the text "int" also
            // matches here: GetNo("int") is 27 and GetOpNumber("int") is 1.
            Op[27].String = "int";
            Op[27].PRI = EOperatorPRI.TypeChange;
            Op[27].OpNumber = 1;
            Op[27].Unite = 2;
            Op[28].String = "double";
            Op[28].PRI = EOperatorPRI.TypeChange;
            Op[28].OpNumber = 1;
            Op[28].Unite = 2;
        }

        /// <summary>
        /// Gives the operand count, which is 1 or 2 for every filled slot, so a miss cannot be
        /// mistaken for a count; "++" gives 1 and "+=" gives 2.
        /// </summary>
        public static int GetOpNumber(string OpString)
        {
            // Linear scan over the codes from 1; returns -1 when the text is not an operator.
            for (int i = 1; i < (int)EOperator.OperatorNumber; i++)
            {
                if (Op[i].String == OpString)
                {
                    return Op[i].OpNumber;
                }
            }
            return -1;
        }

        /// <summary>
        /// Maps an operator spelling to its slot index; "==" gives 10, and text that is not an
        /// operator gives -1.
        /// </summary>
        public static int GetNo(string OpString)
        {
            for (int i = 1; i < (int)EOperator.OperatorNumber; i++)
            {
                if (Op[i].String == OpString)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Finds the first slot with the given precedence. Only slot 6 has Power, so that lookup is
        /// exact, while shared precedences resolve to the lowest slot.
        /// </summary>
        public static int GetNo(EOperatorPRI PRI)
        {
            for (int i = 1; i < (int)EOperator.OperatorNumber; i++)
            {
                if (Op[i].PRI == PRI)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns the precedence cast to int for numeric comparison; "&lt;=" gives
        /// (int)EOperatorPRI.Relative, and an unknown spelling gives -1.
        /// </summary>
        public static int GetPRI(string OpString)
        {
            for (int i = 1; i < (int)EOperator.OperatorNumber; i++)
            {
                if (Op[i].String == OpString)
                {
                    return (int)Op[i].PRI;
                }
            }
            return -1;
        }
    }
}
