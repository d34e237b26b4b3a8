/*
 * Runs one compiled script function as a flat list of CCode steps, driven by an index. InitAuto
 * first pushes one new CVar per auto variable onto VarStack, set by its type to zero, a null
 * string or an array of the listed kind. It then sets VarStack.FunSP to the first parameter slot,
 * so the arguments must already lie on the stack just below the autos. Run steps through the code
 * and takes a jump by setting the index to a step's No. On a Ret step, or when the index leaves
 * the code, it pops one SFunBreak and resumes it, which drops this call's slots and restores the
 * caller's FunSP.
 */
using System;
using BrariTia.Var;
using BrariTia.Compile;

namespace BrariTia.ScriptRun
{
	/// <summary>
	/// 执行单个函数脚本
	/// </summary>
	internal class CFunCode
	{
		public CFunCodeHead FunCodeHead;
		public CCode[] Code;

		/// <summary>
		/// 执行函数脚本--- 单个函数脚本代码
		/// </summary>
		public CFunCode(CFunCodeHead TheFunCodeHead,CCode[] TheCode)
		{
			this.FunCodeHead=TheFunCodeHead;
			this.Code = TheCode;
		}

		/// <summary>
		/// 初始化自动变量,并将参数变量入栈
		/// </summary>
		/// <returns></returns>
		private	bool InitAuto()	
		{
			BrariTia.Runtime.CVar newvar;

			int autonum = this.FunCodeHead.AutoVar.GetVarNumber();
			for (int	i=0;i<autonum;i++)	//压入所有自动变量
			{
				newvar = new BrariTia.Runtime.CVar();
				// A type outside the six listed leaves the pushed CVar exactly as constructed.
				switch (this.FunCodeHead.AutoVar.GetVarType(i))
				{
					case EVarType.Int:
						newvar.SetValue(0);
						break;
					case EVarType.Double:
						newvar.SetValue(0.0);
						break;
					case EVarType.String:
						newvar.SetValue((string)null);
						break;
					case EVarType.IntArray:
						newvar.SetArray(EArrayVarType.Int);
						break;
					case EVarType.DoubleArray:
						newvar.SetArray(EArrayVarType.Double);
						break;
					case EVarType.StringArray:
						newvar.SetArray(EArrayVarType.String);
						break;
				}
				VarStack.Push(newvar);
			}
			
			// Example: with 2 parameters and 3 autos, if Top is 9 after the pushes, FunSP =
			// 9-3-2+1 = 5, so slots 5 and 6 hold the parameters and slots 7 to 9 hold the autos.
			VarStack.FunSP = VarStack.Top - FunCodeHead.AutoVar.GetVarNumber()-FunCodeHead.ParaVar.GetVarNumber()+1;
			return true;
		}

		/// <summary>
		/// 执行函数
		/// </summary>
		public BrariTia.Runtime.CVar Run()
		{
			int	codenum;
			CCode	pCode;
			BrariTia.Runtime.CVar	CondVar;
			BrariTia.Runtime.CVar	RetExpVar;

			this.InitAuto();

			codenum = this.Code.Length; 

			int	i = 0;
			// A Jump or IfNotJump whose No is negative, or at least the code length, ends the loop
			// the same way as running past the last step.
			while((i >= 0) &&( i < codenum) )
			{
				pCode = Code[i];
				switch((ECodeType)pCode.Type)
				{
					case	ECodeType.Expression:	//运行表达式
						BrariTia.Runtime.RunTime.Compute(pCode.ExpTree);
						i++;
						break;
					
					case	ECodeType.IfNotJump:	//运行if跳转
						CondVar = BrariTia.Runtime.RunTime.ComputeValue(pCode.ExpTree);

						// Only an Int other than zero counts as true; a null result, a double such
						// as 1.0, or a string all take the jump.
						if(CondVar == null || CondVar.Type!=(int)EVarType.Int || CondVar.IntValue==0 )	//判断为假，则跳转
						{
							i = pCode.No;
							break;
						}

						i++;
						break;
					
					case	ECodeType.Jump:	//运行Jump
						i = pCode.No;
						break;

					case	ECodeType.Ret:	//运行返回
						RetExpVar = BrariTia.Runtime.RunTime.ComputeValue(pCode.ExpTree);
						// An int or double value is converted to the declared return type.
						if (RetExpVar != null && (FunCodeHead.ReturnType == EVarType.Int || FunCodeHead.ReturnType == EVarType.Double)
							&& (RetExpVar.Type == (byte)EVarType.Int || RetExpVar.Type == (byte)EVarType.Double)
							&& RetExpVar.Type != (byte)FunCodeHead.ReturnType)
						{
							// The converted value is written into a clone rather than into the
							// object RetExpVar refers to.
							BrariTia.Runtime.CVar Converted = RetExpVar.Clone();
							if (FunCodeHead.ReturnType == EVarType.Int)
								Converted.SetValue(RetExpVar.ToInt());
							else
								Converted.SetValue(RetExpVar.ToDouble());
							RetExpVar = Converted;
						}

						// The return value is computed before this pop, while this call's slots
						// are still on VarStack.
						FunBreakStack.Pop().ResumeBreak();
						return RetExpVar;

					default:
                        return null;
				}
			}
			// Falling off the end gives no value, but the stack is still restored first.
			FunBreakStack.Pop().ResumeBreak();
			return null;
		}
	}
}
