namespace BrariTia.Compile
{

	/// <summary>
	///  标记类型枚举
	/// </summary>
	public enum ETokenType{ 
		Null=0,
		Keyword,		//关键字，指"return、while、if"等符号
		Id,			//标识符，由程序员自己定义，比如数组名、变量名
		IntConst,		//整数常量
		DoubleConst,    //浮点编号常量
		StringConst,    //字符串常量
		Sign,			//符号:=、<  >等
		BoundSign,		//分界符:{}等
		/// <summary>
		/// ExpTree marks a token that holds a built expression tree, not raw text.
		/// </summary>
		ExpTree
	}

}
