/*
 * Numbers the operators (arithmetic, comparison, logical, indexing, compound assignment and type
 * conversion) with Null as zero.
 */
namespace BrariTia.Compile
{

	/// <summary>
	/// 运算符号枚举
	/// </summary>
	public enum EOperator
	{ 
		Null=0,
		Plus,
		Minus,
		Multiply,
		Divide,
		Remainder,
		Power,
		PlusPlus,
		MinusMinus,
		Negative,
		Equal,
		Great,
		Little,
		GreatEqual,
		LittleEqual,
		UnEqual,
		And,
		Or,
		Not,
		ArrayElement,
		Evaluate,
		PlusEval,
		MinusEval,
		MultiplyEval,
		DivideEval,
		RemainderEval,
		PowerEval,
		ToInt,
		ToDouble,
		/// <summary>
		/// Value 29, the count of members before it.
		/// </summary>
		OperatorNumber
	}

}
