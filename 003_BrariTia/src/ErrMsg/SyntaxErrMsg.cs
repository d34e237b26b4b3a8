/*
 * Holds the Chinese error texts for statement-level checks. They cover function definitions,
 * unbalanced braces, missing semicolons and empty statements, variable definitions, the if, else,
 * while, do and for forms, stray break or continue, goto labels, extra commas or colons, misused
 * keywords, empty functions and a general compile failure.
 */
namespace BrariTia.ErrMsg
{
    public class SyntaxErrMsg
    {
        /// <summary>
        /// Same text as ScanErrMsg.NUM_FORMAT_ERR, but a separate field, so changing one leaves the
        /// other as it is.
        /// </summary>
        public static readonly string NUM_FORMAT_ERR = "数值常量格式出错";
        public static readonly string FUN_DEFINE_FORMAT_ERR = "函数定义的格式不正确";
        public static readonly string BLOCK_NO_ENDING = "缺少与之对应的“}”号";
        public static readonly string BLOCK_MORE_ENDING = "多余的“}”号";
        public static readonly string SENTENCE_NO_ENDING = "语句缺少“;”号";
        public static readonly string SENTENCE_NO_ENDING1 = "语句为空或没有结束";
        public static readonly string BLANK_SENTENCE = "存在空语句";
        public static readonly string FILE_END = "遇到代码末尾";
        public static readonly string VAR_DEFINE_ERR = "变量定义错误";
        public static readonly string IF_NO_EXPRESSION = "if 语句缺少条件表达式";
        /// <summary>
        /// Text for an if condition whose value is not int.
        /// </summary>
        public static readonly string IF_NO_INT_EXP = "条件表达式的值需要整型";
        public static readonly string IF_NO_SENTENCE = "if 缺少语句";
        public static readonly string ELSE_NO_SENTENCE = "else 缺少语句";
        public static readonly string ELSE_NO_IF = "缺少与 else 对应的 if";
        public static readonly string WHILE_NO_IF = "while 缺少条件";
        public static readonly string MORE_BRACKET = "括号不配对";
        public static readonly string DO_NO_WHILE = "do 语句缺少 while";
        public static readonly string FOR_ERR = "for 格式错误";
        public static readonly string MORE_BREAK_CONTINUE = "多余的 break 或 continue";
        public static readonly string NO_LABEL = "转出的标号不存在";
        public static readonly string GOTO_NO_LABEL = "goto 语句缺少标号";
        public static readonly string MORE_COMMA = "多余的逗号";
        public static readonly string MORE_COLON = "多余的冒号";
        public static readonly string INVALID_USE_KEYWORD = "非法使用关键字";
        public static readonly string BLANK_FUNCTION = "函数中没有可执行代码";
        public static readonly string COMPILE_ERR = "在编译过程中出现错误";
    }
}
