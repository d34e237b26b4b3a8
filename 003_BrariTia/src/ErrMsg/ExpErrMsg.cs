/*
 * Collects the Chinese error texts reported while checking expressions, as public static readonly
 * strings. They cover unbalanced parentheses and brackets, misplaced commas, numeric literals
 * outside int or double range, missing or surplus operators and operands, type and conversion
 * errors, array subscripts, assignment targets, function calls and undeclared variables.
 */
namespace BrariTia.ErrMsg
{
    public class ExpErrMsg
    {
        /// <summary>
        /// Being static readonly rather than const, these values are read at run time, so other
        /// assemblies see an edited text without being recompiled.
        /// </summary>
        public static readonly string WRONG_EXP = "表达式错误";
        public static readonly string WANT_EXP = "缺少表达式";
        public static readonly string MORE_LEFT_PARENTHESIS = "表达式中有多余的左括号“(”";
        public static readonly string MORE_RIGHT_PARENTHESIS = "表达式中有多余的右括号“)”";
        public static readonly string MORE_LEFT_SQUAREPARENTHESIS = "表达式中有多余的左方括号“[”";
        public static readonly string MORE_RIGHT_SQUAREPARENTHESIS = "表达式中有多余的右方括号“]”";
        public static readonly string ILLEGAL_COMMA = "逗号“,”出现在非法的位置";
        public static readonly string BLANK_PARENTHESIS = "空的小括号“( )”";
        /// <summary>
        /// Range errors for numeric literals: one for values beyond int, one for values beyond
        /// double.
        /// </summary>
        public static readonly string INT_TOO_LARGE = "整数太大或太小超出 int 的范围";
        public static readonly string DOUBLE_TOO_LARGE = "浮点数太大或太小，超出 double 的范围";
        public static readonly string STRING_WRONG = "在转换字符串时发生错误";
        public static readonly string WRONG_OPERATOR = "错误的运算符";
        public static readonly string UNFIND_OPERATOR = "缺少运算符或其前后有错误的运算符";
        public static readonly string OPERATOR_NOT_IN_RUNTIME = "该运算符没有对应的处理方法";
        public static readonly string NO_OPERAND_FRONT = "运算符前面缺少操作数";
        public static readonly string NO_OPERAND_BEHIND = "运算符后面缺少操作数";
        public static readonly string NO_OPERAND = "缺少操作数";
        public static readonly string NO_OPERAND_BEHIND_VAR = "变量后面缺少运算符";
        public static readonly string NOT_OPERATOR = "不是运算符";
        public static readonly string WRONG_KEYWORD = "错误地使用关键字";
        public static readonly string MORE_OPERAND_FRONT = "运算符前面有多余的操作数";
        public static readonly string MORE_OPERAND_TYPE = "无法自动隐式转换操作数类型";
        public static readonly string WRONG_OPERAND_TYPE = "错误的操作数类型";
        /// <summary>
        /// Text for a ++ or -- operand that is not an int or double variable.
        /// </summary>
        public static readonly string WANT_INT_OR_DOUBLE_VAR = "++或--的操作数必须为整型或浮点型变量";
        public static readonly string WANT_ARRAY_SUB = "数组缺少下标";
        public static readonly string WANT_ARRAY_SUB_INT = "数组下标必须是整数类型";
        public static readonly string WANT_ARRAY_VAR = "[]前没有数组类型的变量";
        public static readonly string WANT_LEFT_VAR = "左值必须是变量";
        /// <summary>
        /// Text for a double used where an int is needed without an explicit conversion.
        /// </summary>
        public static readonly string WANT_DOUBLE_TO_INT = "将 double 型转换成 int 型必须要显式指明";
        public static readonly string CANT_TO_INT = "不能转化为 int 型";
        public static readonly string CANT_TO_DOUBLE = "不能转化为 double 型";
        public static readonly string INVALID_NUMBER_OF_PARA = "参数数目不正确";
        public static readonly string INVALID_TYPE_OF_PARA = "参数类型不匹配";
        public static readonly string UNFIND_FUNCTION = "不存在这样的函数";
        public static readonly string UNDEFINE_VAR = "变量未声明";
    }
}
