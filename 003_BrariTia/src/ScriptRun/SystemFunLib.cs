/*
 * Builds the system function library once, in the static constructor. Every .script file in the
 * Function folder under the startup path is read, and the texts are joined with line breaks. The
 * joined text is then passed through CFunctionScript and CFileScript. If a stage reports an error,
 * the error is stored in Err and FunLib is left null; errors from the two compile stages are also
 * shown in message boxes.
 */
using System;
using System.Windows.Forms;
using BrariTia.Global;
using BrariTia.Compile;
using BrariTia.Runtime;

namespace BrariTia.ScriptRun
{
	/// <summary>
	/// 系统函数库
	/// </summary>
	public class SystemFunLib
	{
		public static CError Err;

		private SystemFunLib(){}

		static string SystemFunPath;

		public static	CFunLib	FunLib;

		//-----------------
		//载入系统函数库文件并编译之，生成系统函数动态库FunLibary
		//-----------------
		static SystemFunLib()
		{
            Err = new CError();
            SystemFunPath = System.Windows.Forms.Application.StartupPath + "\\Function";
            FunLib = null;
			Init();
		}

		//-----------
		//初始化系统函数库，读入系统函数源代码，编译、连结
		//-----------
		private static void	Init()
		{
			Err.ClearErr();

			//连结所有系统函数脚本
			System.Text.StringBuilder ScriptText = Link();
			// A missing folder or an unreadable file leaves the library uncompiled, with its error.
			if (Err.IsErr())
				return;

			//编译脚本
			Compile(ScriptText.ToString());
		}

		//--------------------
		//连结全部系统函数脚本文件(目录下的.script)
		//--------------------
		private static System.Text.StringBuilder Link()
		{
			System.Text.StringBuilder ScriptText = new System.Text.StringBuilder(100000);

			try
			{
				//查找所有系统脚本文件
				string[] filelist = System.IO.Directory.GetFiles(SystemFunPath, "*.script");
				if (filelist != null)
				{
					for (int i=0; i<filelist.Length; i++)
					{
						// A file that can't be read records an error but the loop goes on, and
						// Init then skips compiling.
						string Text = MyFile.ReadTextFile(filelist[i]);
						if (Text == null)
							Err.MakeErr("无法读取系统函数脚本："+filelist[i]);
						ScriptText.Append(Text);
						ScriptText.Append("\r\n");
					}
				}
			}
			catch (Exception e)
			{
				Err.MakeErr("无法找到系统函数目录："+SystemFunPath+"，"+e.Message);
			}

			return ScriptText;
		}

		//-------------------
		//编译生成系统函数
		//-------------------
		private static void	Compile(string ScriptText)
		{
			CFunctionScript HeadScript = new CFunctionScript(ScriptText);	//生成系统脚本源文件对象

			if (HeadScript.Err.IsErr())
			{
				// Err is replaced by the compiler's own error object, so callers read the row,
				// column and message from it.
				Err = HeadScript.Err;
				MessageBox.Show("系统函数出错！出错位置：行"+Err.ErrRow+"，列"+Err.ErrCol+"。出错信息："+Err.ErrMsg);
                // Shows up to 20 characters from the error position; with a 100-character text and
                // ErrCharNo 95, only 5 are shown.
                MessageBox.Show("在下列单词附近："+ScriptText.Substring(Err.ErrCharNo,Math.Min(20,ScriptText.Length-Err.ErrCharNo))); 
				return;
			}

			CFileScript	fs = new CFileScript(HeadScript.GetBeginToken(),false);	//对系统脚本源文件进行编译
			if (fs.Err.IsErr())
			{
				Err = fs.Err;
				MessageBox.Show("系统函数出错！出错位置：行"+Err.ErrRow+"，列"+Err.ErrCol+"。出错信息："+Err.ErrMsg); 
				MessageBox.Show("在下列单词附近："+ScriptText.Substring(Err.ErrCharNo,Math.Min(20,ScriptText.Length-Err.ErrCharNo))); 
				return;
			}
			// FunLib is set only when both compile stages succeed.
			FunLib = fs.FunLib;
		}

	}
}
