using BrariTia.Var;

namespace BrariTia.ScriptRun
{
	/// <summary>
	/// 单个函数(脚本)的结构
	/// </summary>
	internal class CFunCodeHead
	{
		/// <summary>
		/// Parameters come before AutoVar in the stack frame, and FunSP counts both.
		/// </summary>
		public CVarInfoList	ParaVar = new CVarInfoList();	//函数参数表
		public CVarInfoList	AutoVar	= new CVarInfoList();	//自动变量
		public EVarType		ReturnType = EVarType.Null;	//函数返回类型
		public string		FunName = null;	//函数名

		public CFunCodeHead()
		{
		}
	}
}
