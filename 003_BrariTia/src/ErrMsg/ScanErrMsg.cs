/*
 * Holds the Chinese error texts for the scanner: bad numeric literal format, unknown character,
 * unknown symbol and unexpected end of text.
 */
namespace BrariTia.ErrMsg
{
    public class ScanErrMsg
    {
        public static readonly string NUM_FORMAT_ERR = "数值常量格式出错";
        public static readonly string UNKOWN_CHAR_ERR = "不能识别的字符";
        public static readonly string UNKOWN_SIGN_ERR = "不能识别的符号";
        public static readonly string TEXT_END_ERR = "遇到文本末尾";
    }
}
