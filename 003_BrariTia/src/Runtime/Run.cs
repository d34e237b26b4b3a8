using System;
using BrariTia.Windows;
using BrariTia.Global;
using System.Windows.Forms;
using BrariTia.Compile;
using STData;
using BrariTia.ScriptRun;

namespace BrariTia.Runtime
{
	/// <summary>
	/// 功能：脚本运行类，所有的脚本由此进入
	/// </summary>
	public class Run
	{
		static string InitCodeTableFile;		//初始化系统代码表的脚本文件

		static string InitDayLineFile;			//初始化进行股票日线分析的脚本文件

		public static CFunLib ReadDayLine;		//读取DayLine的解释函数

		/// <summary>
		/// 最近一次执行脚本出错信息
		/// </summary>
		public static BrariTia.Runtime.CError Err;	//定义了最近出错信息

		/// <summary>
		/// 构造
		/// </summary>
		private Run()
		{
		}

		/// <summary>
		/// 初始化
		/// </summary>
		static Run()
		{
			// Paths are built from the application start folder, so both start-up scripts must sit
			// in its System subfolder.
			InitCodeTableFile 
				= Application.StartupPath + "\\System\\InitCodeTable.script";
			InitDayLineFile
				= Application.StartupPath + "\\System\\InitDayLine.script";

			Run.ReadDayLine = null;
			Run.Err = new CError();
			// Runs once, on the first use of Run, so every later call depends on the start-up
			// scripts having loaded; a failure is left only in Err.
			Run.Init();
		}

		/// <summary>
		/// 初始化系统环境脚本数据
		/// <br>1.	系统代码表内容定义</br>
		/// <br>2.	股票DayLine开放，供其它系统动态操作</br>
		/// </summary>
		/// <returns></returns>
		static bool Init()
		{
			// A failed system function library ends the start-up with its message, in an error
			// object of Run's own, so a later compile does not clear it.
			if(SystemFunLib.FunLib==null)
			{
				return Run.MakeErr(BrariTia.ScriptRun.SystemFunLib.Err.ErrMsg);
			}
			string ScriptText;
			//1.初始化代码表
			if((ScriptText=MyFile.ReadTextFile(Run.InitCodeTableFile)) == null)
			{
				return Run.MakeErr("无法找到代码初始化脚本或脚本无内容："+Run.InitCodeTableFile);
			}
			
			CVar Result;
			if((Result=RunFileScript(ScriptText))==null || Result.IsNull())
				return Run.MakeErr("在执行时发生错误。");
			// The code-table script must return the exact string OK; any other string becomes the
			// error message.
			if(Result.ToString() != "OK")
				return Run.MakeErr(Result.ToString());
		    
			//2.使股票数据被访问
			if((ScriptText=MyFile.ReadTextFile(Run.InitDayLineFile)) == null)
			{
				return Run.MakeErr("无法找到处理股票日线数据的脚本或脚本无内容："+Run.InitDayLineFile);
			}
			if((Run.ReadDayLine=CompileFile(ScriptText)) == null)
				return false;
			CEnvironment Env = new CEnvironment();
			// ReadOneStock returns early unless ReadDayLine has an environment, so this assignment
			// is what makes it usable.
			Run.ReadDayLine.Environment = Env;
			return true;
		}

		/// <summary>
		/// 运行带有进程条的脚本，此脚本必须含有main函数，同步函数
		/// </summary>
		/// <param name="ScriptText"></param>
		/// <returns></returns>
		public static CVar RunProgBarScript(string ScriptText)
		{
			CFunLib FunLib = CompileFile(ScriptText);
			if(FunLib == null)
				return null;
			// CompileFile already clears Err and leaves its own error on failure, so clearing
			// happens only after compilation succeeds.
			Run.Err.ClearErr();
			
			CEnvironment Env = new CEnvironment();
			Env.m_IsUseProgBar = true;
			FunLib.Environment = Env;
			// Function 0 is the entry function; the script must define main first.
			return FunLib.Run(0);
		}
		
		/// <summary>
		/// 运行带有进程条的函数库，此函数库必须含有main函数，同步函数
		/// </summary>
		/// <param name="FunLib"></param>
		/// <returns></returns>
		public static CVar RunProgBarFun(CFunLib FunLib)
		{
			if(FunLib == null)
				return null;
			Run.Err.ClearErr();
			// A library without an environment cannot show a progress bar and runs as a plain
			// script.
			if(FunLib.Environment==null)
				return RunFileFun(FunLib);
			FunLib.Environment.m_IsUseProgBar = true;
			return FunLib.Run(0);
		}

		
		/// <summary>
		/// 运行脚本	将脚本字符串处理过后交付函数RunFileFun运行
		/// </summary>
		/// <param name="ScriptText">脚本正确字符串,如果不合法返回null</param>
		/// <returns>返回运行的结果,如果出错系统返回值为null</returns>
		public static CVar RunFileScript(string ScriptText)
		{
			return RunFileFun(CompileFile(ScriptText));
		}

		/// <summary>
		/// 运行脚本函数库的主函数main
		/// </summary>
		/// <param name="FunLib">函数库</param>
		/// <returns>返回函数的值，系统通过CError指示运行是否有误</returns>
		public static CVar RunFileFun(CFunLib FunLib)
		{
			// A null library is a failed compile, whose error stays in Err.
			if(FunLib == null)
				return null;
			Run.Err.ClearErr();
			return FunLib.Run(0);
		}
		/// <summary>
		/// 指定运行脚本函数库的函数
		/// </summary>
		/// <param name="FunLib">脚本函数库</param>
		/// <param name="FunNo">函数编号，类似数据库编号，调用时由文件函数名全局变量返回确定</param>
		/// <returns>返回函数返回值，系统通过CError指示运行是否有误</returns>
		public static CVar RunFileFun(CFunLib FunLib,int FunNo)
		{
			if(FunLib == null)
				return null;
			Run.Err.ClearErr();
			return FunLib.Run(FunNo);
		}

		/// <summary>
		/// 指定运行一个字符串公式
		/// </summary>
		/// <param name="formula">公式</param>
		/// <returns>返回函数返回值，系统通过CError指示运行是否有误</returns>
		private static CVar RunFormula(string formula)
		{
			Run.Err.ClearErr();
			return null;
			
		}
		/// <summary>
		/// 直接编译、解释、执行脚本文件
		/// </summary>
		/// <param name="ScriptText">脚本字符串</param>
		/// <returns>编译好的函数库</returns>
		public static CFunLib CompileFile(string ScriptText)
		{
			Run.Err.ClearErr();
			CFunctionScript FunScript = new CFunctionScript(ScriptText);
			if(FunScript.Err.IsErr() == true)
			{
				// Err is replaced with the compiler's error object rather than copied, so it
				// reflects the stage that failed.
				Run.Err = FunScript.Err;
				return null;
			}
			CFileScript FileScript = new CFileScript(FunScript.GetBeginToken(),true);
			if(FileScript.Err.IsErr()==true)
			{
				Run.Err = FileScript.Err;
				return null;
			}
			return FileScript.FunLib;
		}

		/// <summary>
		/// 添加错误记录
		/// </summary>
		/// <param name="ErrMsg">错误记载信息</param>
		/// <returns>总是返回false，表示初始化时添加记录信息</returns>
		private static bool MakeErr(string ErrMsg)
		{
			Run.Err = new CError();
			// Err is replaced with a new object so earlier errors from other runs do not mix with
			// this message.
			return Run.Err.MakeErr(ErrMsg);
		}
		
		/// <summary>
		/// 读取单只股票日线
		/// </summary>
		/// <param name="StockNo"></param>
		public static void ReadOneStock(int StockNo)
		{
			//进行 ReadDayLine需要设置的环境变量
			if(Run.ReadDayLine == null || Run.ReadDayLine.Environment == null)
				return ;
			//缓存当前函数库
			CFunLib NowFunLib = RunTime.CurrentFunLib;
			//指示当前读取股票是哪只
			CVar Var = CVar.GetVarFalse();
			// A false temporary is used only as an int holder; its value is overwritten with the
			// stock number.
			Var.IntValue = StockNo;
			Run.ReadDayLine.Environment.Session.SetVar("StockNo",Var);

			// A break frame recording the current stack pointer is pushed before ReadOne runs.
			SFunBreak SFun = new SFunBreak();
			//设置函数调用堆栈
			SFun.FunSP= VarStack.FunSP;
			//函数调用堆栈入栈
			FunBreakStack.Push(SFun);
			// 函数break调用脚本
			Run.ReadDayLine.Run("ReadOne");

			//恢复当前函数库的运行
			RunTime.CurrentFunLib = NowFunLib;
		}
	}
}
