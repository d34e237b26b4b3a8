/*
 * A shared, fixed-size stack of runtime values with at most MAX_SP slots. Top is the last used
 * slot, and FunSP is the first slot of the running function. Push and Pop work at Top, and PopFun
 * drops everything from FunSP up. Peek reads by absolute or FunSP-relative index and gives null
 * outside 0..Top.
 */
using BrariTia.Global;
using BrariTia.Var;
using BrariTia.Runtime;

namespace BrariTia.ScriptRun
{
	/// <summary>
	/// 变量栈
	/// </summary>
	internal class VarStack
	{
		public static BrariTia.Runtime.CVar[] Var = new BrariTia.Runtime.CVar[FunGlobal.MAX_SP];	//栈
		public static	int	FunSP = -1;	//正在执行的函数变量栈顶
		public static int Top = -1;	//运行栈顶
		
		private VarStack(){}

		//----------------
		//将变量压入运行栈顶，TheVar赋给栈所指的变量
		//----------------
		public static	bool Push(BrariTia.Runtime.CVar FunVar)
		{
			// Top is incremented first and then undone when the array is full, so Push returns
			// false and stores nothing.
			VarStack.Top++;
			if (Top >= FunGlobal.MAX_SP)
			{
				Top--;
				return false;
			}
			VarStack.Var[Top] = FunVar;
			return true;
		}

		//---------------
		//从运行栈顶弹出一个变量
		//---------------
		public static BrariTia.Runtime.CVar Pop()
		{
			if (Top < 0)
			{
				return null;
			}
			BrariTia.Runtime.CVar var = VarStack.Var[Top];
			VarStack.Var[Top--] = null;
			return var;
		}

		//--------------------
		//从栈顶弹出n个变量
		//--------------------
		public	static	bool	PopN(int n)
		{
			if (n<0)
				return false;

			// Clears at most Top+1 slots; PopN(5) with Top at 2 clears slots 2, 1 and 0 and leaves
			// Top at -1.
			for (int i=0;i<n && i<=Top;i++)
			{
				VarStack.Var[Top-i] = null;
			}
			VarStack.Top -= n;
			if (Top < 0)
				Top = -1;

			return true;
		}

		//-------------------
		//弹出函数运行期间所有栈内变量
		//-------------------
		public static void PopFun()
		{
			// When FunSP is above Top there is no frame to drop, and Top is left unchanged.
			if (FunSP > Top)
				return;

			for (int i=Top;i>=FunSP && i>=0;i--)
			{
				VarStack.Var[i] = null; 
			}
			// Top is clamped at -1, as in PopN, so an emptied stack reports no top.
			Top = VarStack.FunSP-1;
			if (Top< 0)
				Top =-1;
		}

		//------------
		//检查栈顶指定下标的变量
		//------------
		public static BrariTia.Runtime.CVar Peek(int SP)
		{
			if (SP<0 || SP > Top)
				return null;
			return VarStack.Var[SP];
		}

		//--------
		//检查栈顶变量
		//---------
		public	static	BrariTia.Runtime.CVar	Peek()
		{
			return VarStack.Peek(VarStack.Top);
		}

		// 检查从函数下标开始的下标的变量
		public static BrariTia.Runtime.CVar Peek(bool IsThisFunction, int sp)
		{
			// The index is FunSP+sp: with FunSP at 5 and sp at 2 it reads slot 7, the first auto
			// after two parameters.
			if (VarStack.FunSP+sp < 0 || VarStack.FunSP+sp > Top)
				return null;

			return VarStack.Var[VarStack.FunSP + sp];
		}


	}
}
namespace BrariTia.Var
{
	/// <summary>
	/// 变量信息表
	/// </summary>
	public class CVarInfo
	{
		/// <summary>
		/// Type and name of one variable, as filled in by InternalFunLib.NewVar.
		/// </summary>
		public EVarType VarType;
		public	string	VarName = null;

	}
}
