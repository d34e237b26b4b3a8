namespace BrariTia.Compile
{
	/// <summary>
	/// 运算符号的优先级别枚举
	/// </summary>
	public enum EOperatorPRI
	{ 
		/// <summary>
		/// Ordered from highest priority to lowest, so the enum order itself is the precedence.
		/// </summary>
		Null=0,
		Squareparenthesis,//方括号"[]"运算符
		PlusPlus,	  //"++，--"运算符
		TypeChange,	  //类型转换符
		Power,           //"乘方^"运算符
		Negative,		  //负号"-"运算符
		Multiply,		  //乘除运算符
		Plus,
		Relative,		  //关系运算符
		Equal,           //比较运算符
		Evaluate,
		And,
		Or,
		/// <summary>
		/// PRINumber counts the levels and must stay last.
		/// </summary>
		PRINumber
	}

}
