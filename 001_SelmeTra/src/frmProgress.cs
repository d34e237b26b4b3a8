/*
 * Runs a CFunLib script while this form shows progress. On Shown, the form hands its progress bar,
 * message box and break button to static fields of RunProgressBarScript, enables progress control
 * in the library's environment, runs the script synchronously, stores the result in RVar and
 * closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BrariTia.Runtime;
using BrariTia.Windows;

namespace SelmeTra
{
	/// <summary>
	/// frmProgress 运行选股脚本：进度条、信息与中断按钮交给脚本使用，运行结果存于RVar，运行完关闭
	/// </summary>
	public class frmProgress : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ProgressBar progBar;
		private System.Windows.Forms.TextBox txtMsg;
		private System.Windows.Forms.Button btnBreak;

		private CFunLib FunLib;
		/// <summary>
		/// 脚本的运行结果，出错时为null
		/// </summary>
		public CVar RVar=null;

		public frmProgress(CFunLib FunLib)
		{
			InitializeComponent();
			this.Icon=new Icon(Application.StartupPath+"\\stock.ico");
			this.FunLib=FunLib;
		}

		#region Windows 窗体设计器生成的代码
		private void InitializeComponent()
		{
			this.progBar = new System.Windows.Forms.ProgressBar();
			this.txtMsg = new System.Windows.Forms.TextBox();
			this.btnBreak = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// progBar
			// 
			this.progBar.Location = new System.Drawing.Point(8, 12);
			this.progBar.Name = "progBar";
			this.progBar.Size = new System.Drawing.Size(360, 20);
			this.progBar.TabIndex = 0;
			// 
			// txtMsg
			// 
			this.txtMsg.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.txtMsg.Location = new System.Drawing.Point(8, 44);
			this.txtMsg.Name = "txtMsg";
			this.txtMsg.ReadOnly = true;
			this.txtMsg.Size = new System.Drawing.Size(272, 14);
			this.txtMsg.TabIndex = 1;
			this.txtMsg.Text = "正在搜索……";
			// 
			// btnBreak
			// 
			this.btnBreak.Location = new System.Drawing.Point(288, 40);
			this.btnBreak.Name = "btnBreak";
			this.btnBreak.Size = new System.Drawing.Size(80, 23);
			this.btnBreak.TabIndex = 2;
			this.btnBreak.Text = "中断";
			this.btnBreak.Click += new System.EventHandler(this.btnBreak_Click);
			// 
			// frmProgress
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(376, 72);
			this.ControlBox = false;
			this.Controls.Add(this.btnBreak);
			this.Controls.Add(this.txtMsg);
			this.Controls.Add(this.progBar);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "frmProgress";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "条件选股";
			this.Shown += new System.EventHandler(this.frmProgress_Shown);
			this.ResumeLayout(false);
		}
		#endregion

		private void frmProgress_Shown(object sender, System.EventArgs e)
		{
			Application.DoEvents();
			// These are static fields, so the controls are shared through RunProgressBarScript
			// rather than passed to the run.
			RunProgressBarScript.ProgressBar=progBar;
			RunProgressBarScript.txtMsg=txtMsg;
			RunProgressBarScript.btnBreak=btnBreak;
			FunLib.Environment.m_IsUseProgBar=true;
			FunLib.Environment.m_IsCtrlProgBar=true;
			RVar=Run.RunProgBarFun(FunLib);
			this.Close();
		}

		private void btnBreak_Click(object sender, System.EventArgs e)
		{
			// The break button only sets m_Break to 1 in the script environment; it does not close
			// the form.
			FunLib.Environment.m_Break=1;
		}
	}
}
