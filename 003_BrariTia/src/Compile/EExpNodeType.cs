/*
 * Lists the kinds of expression node, with Null as zero.
 */
namespace BrariTia.Compile
{

	/// <summary>
	/// 表达式节点类型枚举
	/// </summary>
	public enum EExpNodeType
	{ 
		Null=0,
		Const,
		Sign,
		Var,
		InternalFunction,
		SystemFunction,
		FunctionScript
	}
}
