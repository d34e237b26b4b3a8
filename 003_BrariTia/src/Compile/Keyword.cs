/*
 * Holds the script language's keyword spellings in a static array sized by EKeyword.KeywordNumber.
 * The static constructor fills slots 1 to 13 once, and slot 0 stays null.
 */
namespace BrariTia.Compile
{
    public class Keyword
    {
        public static string[] KeywordString;

        static Keyword()
        {
            KeywordString = new string[(int)EKeyword.KeywordNumber];
            KeywordString[1] = "void";
            KeywordString[2] = "int";
            KeywordString[3] = "double";
            KeywordString[4] = "string";
            KeywordString[5] = "if";
            KeywordString[6] = "else";
            KeywordString[7] = "do";
            KeywordString[8] = "while";
            KeywordString[9] = "for";
            KeywordString[10] = "break";
            KeywordString[11] = "continue";
            KeywordString[12] = "goto";
            KeywordString[13] = "return";
        }
    }
}
