/*
 * Numbers the script keywords from Null at zero; the last member, KeywordNumber, is 14, the count
 * of members before it.
 */
namespace BrariTia.Compile
{

	/// <summary>
	/// 关键字符号枚举
	/// </summary>
	public enum EKeyword : int
	{ 
		Null=0,
		Void,
		Int,
		Double,
		String,
		IF,
		Else,
		Do,
		While,
		For,
		Break,
		Continue,
		Goto,
		Return,
		KeywordNumber
	}

}
