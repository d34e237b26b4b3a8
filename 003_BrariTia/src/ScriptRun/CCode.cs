/*
 * One step of a compiled script function: an expression, a jump, a false-condition jump or a
 * return.
 */
using System;
using BrariTia.Compile;

namespace BrariTia.ScriptRun
{
	/// <summary>
	/// 脚本单步代码，包括跳转语句，返回语句，if跳转语句，表达式语句等
	/// </summary>
	internal class CCode
	{
		public ECodeType Type = ECodeType.Null;
		public int No = -1;	//用于跳转的代码序列号，或if代码的跳转序列号
		public CExpNode ExpTree = null;

		public CCode()
		{
		}
	}
}
