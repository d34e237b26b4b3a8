/*
 * Static stack of saved SFunBreak frames, at most MAX_CP deep; Push returns false when it is full,
 * and Pop on an empty stack gives a default frame.
 */
using BrariTia.Global;

namespace BrariTia.ScriptRun
{
	/// <summary>
	/// 返回现场栈
	/// </summary>
	internal class FunBreakStack
	{
		private FunBreakStack(){}

		public static SFunBreak[] FunBreak = new SFunBreak[BrariTia.Global.FunGlobal.MAX_CP];

		private static int Top = -1;

		public static bool Push(SFunBreak TheFunBreak)
		{
			Top++;
			if (Top >= BrariTia.Global.FunGlobal.MAX_CP)
			{
				Top--;
				return false;
			}

			FunBreak[Top] = TheFunBreak;
			
			return true;
		}

		public static SFunBreak	Pop()
		{
			if (Top<0)
			{
				return new SFunBreak();
			}

			return FunBreak[Top--];
		}

	}
}
