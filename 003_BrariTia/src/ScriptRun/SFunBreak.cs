/*
 * SetBreak saves VarStack.FunSP; ResumeBreak drops the current frame's slots and puts the saved
 * value back.
 */
using BrariTia.ScriptRun;

namespace BrariTia.ScriptRun
{
	/// <summary>
	/// 记录函数现场的结构
	/// </summary>
	public struct SFunBreak
	{
		public int FunSP;
        public void SetBreak()
		{
			FunSP = VarStack.FunSP;
		}
        public bool ResumeBreak()
		{
			VarStack.PopFun();
            VarStack.FunSP = FunSP;
			return true;
		}
	}
}
