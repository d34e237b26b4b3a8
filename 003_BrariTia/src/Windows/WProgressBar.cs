/*
 * Runs one function of a CFunLib, picked by its number, once this dialog is shown. The run happens
 * inside the Shown handler on the UI thread, its result goes to v, and the form then closes. The
 * break button only sets FunLib.Environment.m_Break to 1, and the running function has to poll
 * that flag to stop.
 */
using System;
using System.Windows.Forms;
using BrariTia.Runtime;

namespace BrariTia.Windows
{
	/// <summary>
	/// WProgressBar 进度窗口：显示后运行函数库中的一个函数，结果存于v，运行完关闭
	/// </summary>
	public class WProgressBar : System.Windows.Forms.Form
	{
		public System.Windows.Forms.TextBox txtInfo;
		public System.Windows.Forms.TextBox txtMsg;
		public System.Windows.Forms.Button btnBreak;
		public System.Windows.Forms.ProgressBar progBar;
		/// <summary>
		/// 函数的运行结果
		/// </summary>
		public CVar v=null;

		private CFunLib FunLib;
		private int No;

		public WProgressBar(CFunLib FunLib, int No)
		{
			InitializeComponent();
			this.FunLib=FunLib;
			this.No=No;
		}

		#region Windows 窗体设计器生成的代码
		private void InitializeComponent()
		{
			this.txtInfo = new System.Windows.Forms.TextBox();
			this.progBar = new System.Windows.Forms.ProgressBar();
			this.txtMsg = new System.Windows.Forms.TextBox();
			this.btnBreak = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// txtInfo
			// 
			this.txtInfo.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.txtInfo.Location = new System.Drawing.Point(12, 12);
			this.txtInfo.Multiline = true;
			this.txtInfo.Name = "txtInfo";
			this.txtInfo.ReadOnly = true;
			this.txtInfo.Size = new System.Drawing.Size(360, 40);
			this.txtInfo.TabIndex = 0;
			this.txtInfo.Text = "正在运行，请稍候……";
			// 
			// progBar
			// 
			this.progBar.Location = new System.Drawing.Point(12, 60);
			this.progBar.Name = "progBar";
			this.progBar.Size = new System.Drawing.Size(360, 20);
			this.progBar.TabIndex = 1;
			// 
			// txtMsg
			// 
			this.txtMsg.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.txtMsg.Location = new System.Drawing.Point(12, 88);
			this.txtMsg.Name = "txtMsg";
			this.txtMsg.ReadOnly = true;
			this.txtMsg.Size = new System.Drawing.Size(270, 20);
			this.txtMsg.TabIndex = 2;
			// 
			// btnBreak
			// 
			this.btnBreak.Location = new System.Drawing.Point(292, 86);
			this.btnBreak.Name = "btnBreak";
			this.btnBreak.Size = new System.Drawing.Size(80, 24);
			this.btnBreak.TabIndex = 3;
			this.btnBreak.Text = "中断";
			this.btnBreak.Click += new System.EventHandler(this.btnBreak_Click);
			// 
			// WProgressBar
			// 
			this.ClientSize = new System.Drawing.Size(384, 122);
			this.ControlBox = false;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.btnBreak,
																		  this.txtMsg,
																		  this.progBar,
																		  this.txtInfo});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "WProgressBar";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "运行进度";
			this.Shown += new System.EventHandler(this.WProgressBar_Shown);
			this.ResumeLayout(false);
		}
		#endregion

		private void WProgressBar_Shown(object sender, System.EventArgs e)
		{
			// Processes pending messages so the dialog can paint before the run blocks the thread.
			Application.DoEvents();
			v=FunLib.Run(No);
			this.Close();
		}

		private void btnBreak_Click(object sender, System.EventArgs e)
		{
			FunLib.Environment.m_Break=1;
		}
	}
}
