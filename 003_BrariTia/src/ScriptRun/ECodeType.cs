/*
 * Numbers intermediate code kinds; CodeTypeNumber, value 5, counts those before it.
 */
namespace BrariTia.ScriptRun
{

	/// <summary>
	/// 中间代码类型枚举
	/// </summary>
	internal enum ECodeType : int
	{ Null=0,
		Expression,
		IfNotJump,
		Jump,
		Ret,
		CodeTypeNumber
	}
}
