/*
 * Holds a script library's compiled functions in a growable array and runs them by index. Callers
 * find an index by exact name (GetFunNo), or by name plus argument types with overload matching
 * (GetLikeFunNo). Run records this library in RunTime.CurrentFunLib before each call. If the
 * environment has the progress-bar flag set, Run clears that flag and hands the call to
 * RunProgressBarScript instead of calling the function directly.
 */
using System;
using BrariTia.ScriptRun;
using System.Windows.Forms;
using BrariTia.Windows;
using BrariTia.Global;
using BrariTia.Var;

namespace BrariTia.Runtime
{
	/// <summary>
	/// 功能:函数库
	/// </summary>
	public class CFunLib
	{
		public CEnvironment Environment=null;			//指向函数库的环境单元
		public EFunLibType	Type=EFunLibType.Null;		//指示函数库类型
		/// <summary>
		/// Only slots 0 to FunNumber-1 hold functions; the array length is MAX_NUMBER and grows in
		/// steps of 100.
		/// </summary>
		internal CFunCode[]	Fun=null;					//函数库
		public int			FunNumber=0;				//函数的个数
		int					MAX_NUMBER=0;				//函数个数的最大值

		/// <summary>
		/// 构造函数
		/// </summary>
		public CFunLib()
		{
			
		}

		/// <summary>
		/// 运行函数库函数
		/// </summary>
		/// <param name="FunNo">函数编号</param>
		/// <returns>返回运行结果</returns>
		public CVar Run(int FunNo)
		{
			// An out-of-range number returns null without changing RunTime.CurrentFunLib.
			if(FunNo<0 || FunNo>=this.FunNumber)
				return null;
			RunTime.CurrentFunLib = this;
			if(this.Environment!=null && this.Environment.m_IsUseProgBar)
			{
				// The flag is cleared before the hand-off, so it affects only one call; later Runs
				// go straight to the function unless a caller sets it again.
				Environment.m_IsUseProgBar = false;

				if(Environment.m_IsCtrlProgBar==false)
					return RunProgressBarScript.Run(this,FunNo);
				else
					return RunProgressBarScript.Run(this,FunNo,true);
			}
			else
				return this.Fun[FunNo].Run();
		}

		/// <summary>
		/// 根据函数名运行函数
		/// </summary>
		/// <param name="FunName">函数名，是调用时的签名</param>
		/// <returns>运行的结果</returns>
		public CVar Run(string FunName)
		{
			// With overloads sharing a name, this runs the one added first.
			int No = this.GetFunNo(FunName);
			if(No < 0 ) return null;
			return this.Run(No);
		}
		
		/// <summary>
		/// 一个函数代码体加入到函数库中
		/// </summary>
		/// <param name="FunCode"></param>
		internal void AddFun(CFunCode FunCode)
		{
            // Space is ensured before the store, and FunNumber is incremented only after the
            // function is written into its slot.
            AutoAddFunSpace();
            this.Fun[this.FunNumber++] = FunCode;						
		}

		/// <summary>
		/// 根据函数名返回函数编号
		/// </summary>
		/// <param name="FunName">函数名，调用时的签名</param>
		/// <returns>函数编号，如果找不到函数，则返回-1</returns>
		public int GetFunNo(string FunName)
		{
			for(int i=0;i<this.FunNumber;i++)
			{
				// Plain string equality, so the match is case-sensitive and takes the lowest
				// index.
				if(this.Fun[i].FunCodeHead.FunName==FunName)
					return i;
			}
			return -1;
		}

		/// <summary>
		/// 返回函数返回值的类型
		/// </summary>
		/// <param name="FunNo">函数编号</param>
		/// <returns>函数的返回类型</returns>
		public EVarType GetReturnType(int FunNo)
		{
			if(FunNo>=this.FunNumber||FunNo<0)
				return EVarType.Null;
			return this.Fun[FunNo].FunCodeHead.ReturnType;
		}

		/// <summary>
		/// 保证在函数编译的时候有足够的空间
		/// </summary>
		private void AutoAddFunSpace()
		{
			// The first AddFun allocates 100 slots; the 101st copies those 100 into a new array of
			// 200.
			if(this.FunNumber>=this.MAX_NUMBER)
			{
				this.MAX_NUMBER+=100;
				CFunCode[] pFun;
				pFun = new CFunCode[this.MAX_NUMBER];
				for(int	i=0;i<this.FunNumber;i++)
					pFun[i] = this.Fun[i];
				this.Fun = pFun;
			}
		}

		/// <summary>
		/// 根据函数名称和参数列表返回相应函数的编号
		/// </summary>
		/// <param name="FunName"></param>
		/// <param name="ParaList"></param>
		/// <returns></returns>
		internal int GetLikeFunNo(string FunName, CVarInfoList ParaList)
		{
			// Returns -1 when no function has the name, -2 when none has the argument count, and
			// -3 when none accepts the types. Within each pass, functions are tried in the order
			// they were added.
			System.Collections.ArrayList SameNameFun = new System.Collections.ArrayList();
			System.Collections.ArrayList SameParaFun = new System.Collections.ArrayList();
			for(int i=0;i<this.FunNumber;i++)
			{
				if(this.Fun[i].FunCodeHead.FunName==FunName)
					SameNameFun.Add(i);
			}
			if(SameNameFun.Count==0)					//没有相同的名字
				return -1;
			//下面查找参数个数相同的函数
			for(int i=0;i<SameNameFun.Count;i++)
			{
				if(((CFunCode)this.Fun[(int)SameNameFun[i]]).FunCodeHead.ParaVar.GetVarNumber()==ParaList.GetVarNumber())
					SameParaFun.Add(SameNameFun[i]);
			}
			if(SameParaFun.Count==0)					//参数个数全不相同
				return -2;
			//下面查找参数类型相同的函数
			for(int i=0;i<SameParaFun.Count;i++)
			{
				// Exact matches are tried before loose ones. For example, with f(double) added
				// before f(int), a call with an Int argument still picks f(int), although
				// f(double) would pass the loose test.
				if(this.IsTheSameFun((int)SameParaFun[i],ParaList))
					return (int)SameParaFun[i];
			}
			//下面不完全查找
			for(int i=0;i<SameParaFun.Count;i++)
			{
				if(this.IsTheLikeFun((int)SameParaFun[i],ParaList))
					return (int)SameParaFun[i];
			}
			return -3;
		}

		/// <summary>
		/// 判断库中编号为No的函数的参数类型是否为ParaType
		/// </summary>
		/// <param name="No">函数编号</param>
		/// <param name="ParaList">参数数组</param>
		/// <returns></returns>
		public bool IsTheSameFun(int No,CVarInfoList ParaList)
		{
			// Only the first ParaList.GetVarNumber() parameters are compared; GetLikeFunNo calls
			// this only after the counts are known to be equal.
			for(int i=0,count=ParaList.GetVarNumber();i<count;i++)
			{
				if(((CFunCode)this.Fun[No]).FunCodeHead.ParaVar.GetVarType(i)!=(ParaList.GetVarType(i)))
					return false;
			}
			return true;
		}
		
		/// <summary>
		/// Any Void argument fails. Where types differ, the only accepted widening is an Int
		/// argument for a Double parameter. Parameter types outside the six listed in the switch
		/// accept any differing argument type.
		/// </summary>
		private bool IsTheLikeFun(int No,CVarInfoList ParaList)
		{
			for(int i=0,count=ParaList.GetVarNumber();i<count;i++)
			{
				
				EVarType TheFunParaType = Fun[No].FunCodeHead.ParaVar.GetVarType(i);
				EVarType ParaType = ParaList.GetVarType(i);
				if(ParaType == EVarType.Void)
				{
					return false;
				}
				if(TheFunParaType != ParaType)
				{
					switch(TheFunParaType)
					{
						case EVarType.Int :
							if(ParaType!=EVarType.Int)
								return false;
							break;
						case EVarType.Double:
							if(ParaType != EVarType.Int && ParaType!=EVarType.Double)
								return false;
							break;
						case EVarType.String:
							if(ParaType != EVarType.String)
								return false;
							break;
						case EVarType.IntArray:
							if(ParaType != EVarType.IntArray)
								return false;
							break;
						case EVarType.DoubleArray:
							if(ParaType != EVarType.DoubleArray)
								return false;
							break;
						case EVarType.StringArray:
							if(ParaType != EVarType.StringArray)
								return false;
							break;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// 拷贝函数库
		/// </summary>
		/// <returns></returns>
		public CFunLib CopyFunLib()
		{
			CFunLib newFunLib = new CFunLib();
			// Environment is a shared reference, so both libraries see the same environment and
			// its flags.
			newFunLib.Environment = this.Environment;
			newFunLib.Type = this.Type;
			// The copy gets its own function array, so a later addition to either library does not
			// write into the other's; the functions themselves are shared.
			newFunLib.Fun = this.Fun == null ? null : (CFunCode[])this.Fun.Clone();
			newFunLib.FunNumber = this.FunNumber;
			newFunLib.MAX_NUMBER = this.MAX_NUMBER;
			return newFunLib;
		}
	}
}
