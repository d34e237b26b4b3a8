using System;
using System.Windows.Forms;
using BrariTia.Runtime;

namespace BrariTia.Windows
{
	/// <summary>
	/// RunProgressBarScript 的摘要说明。
	/// </summary>
	public class RunProgressBarScript
	{
		private static WProgressBar wProgBar=null;
		public static ProgressBar ProgressBar=null;
		public static TextBox txtMsg=null;
		public static Button btnBreak=null;

		private RunProgressBarScript()
		{
		}

		/// <summary>
		/// 运行脚本
		/// </summary>
		/// <param name="No">脚本的索引顺序号</param>
		/// <returns>返回脚本的计算值</returns>
		public static CVar Run(CFunLib FunLib, int No)
		{
			// Only one progress window exists at a time; it is stored statically so the
			// ProgressBar_ methods can reach it while the script runs.
			if(wProgBar==null) wProgBar=new WProgressBar(FunLib,No);
			// Clears any earlier break request before the script starts.
			FunLib.Environment.m_Break=0;
			wProgBar.ShowDialog();
			CVar v=wProgBar.v;
			if(wProgBar!=null) wProgBar.Close();
			// Clearing the field sends later ProgressBar_ calls to the script-supplied controls
			// branch.
			wProgBar=null;
			return v;
		}

		/// <summary>
		/// 运行控制脚本，由脚本控制显示进度窗口
		/// </summary>
		/// <param name="No">脚本的索引顺序号</param>
		/// <returns>返回脚本的计算值</returns>
		public static CVar Run(CFunLib FunLib, int No, bool IsCtrl)
		{
			FunLib.Environment.m_Break=0;
			// The caller assigns ProgressBar, txtMsg and btnBreak and may run several scripts
			// through them, so they are kept after the run.
			CVar v=FunLib.Run(No);
			FunLib.Environment.m_IsCtrlProgBar=false;
			return v;
		}

		/// <summary>
		/// 显示进度窗口
		/// </summary>
		/// <param name="Title">进度窗口的标题</param>
		/// <param name="Info">进度窗口的信息内容</param>
		/// <param name="Msg">进度条下的状态信息</param>
		/// <param name="IsButtonEnabled">按钮区按钮是否可用</param>
		public static void ProgressBar_Show(string Info, string Title, 
			string Msg, string ButtonText, bool IsButtonEnabled)
		{
			// With no built-in window, only the controls the script supplied are updated, and each
			// may be null.
			if(wProgBar==null)
			{
				if(txtMsg!=null&&Msg!=null) 
					txtMsg.Text=Msg;
				if(btnBreak!=null&&ButtonText!=null) 
				{
					btnBreak.Text=ButtonText;
					btnBreak.Enabled=IsButtonEnabled;
				}
				// Pumps messages so the display refreshes and a break click is seen during a long
				// script.
				Application.DoEvents();
				return;
			}
			if(Title!=null) wProgBar.Text=Title;
			if(Info!=null) wProgBar.txtInfo.Text=Info;
			if(Msg!=null) wProgBar.txtMsg.Text=Msg;
			if(ButtonText!=null) wProgBar.btnBreak.Text=ButtonText;
			wProgBar.btnBreak.Enabled=IsButtonEnabled;
			Application.DoEvents();
		}

		/// <summary>
		/// 设置进度条进度值
		/// </summary>
		/// <param name="Value">进度值（0-100）</param>
		/// <param name="Msg">文本框的指示信息</param>
		public static void ProgressBar_SetValue(int Value, string Msg)
		{
			// Clamped to 0-100 before it reaches the progress bar, e.g. 150 becomes 100.
			if(Value<0) Value=0;
			if(Value>100) Value=100;
			if(wProgBar==null)
			{
				if(ProgressBar!=null) ProgressBar.Value=Value;
				if(txtMsg!=null&&Msg!=null) txtMsg.Text=Msg;
				Application.DoEvents();
				return;
			}
			wProgBar.progBar.Value=Value;
			if(Msg!=null) wProgBar.txtMsg.Text=Msg;
			Application.DoEvents();
		}
	}
}
