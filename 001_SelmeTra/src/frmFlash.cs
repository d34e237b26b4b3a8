/*
 * A borderless splash form that runs STPub.InitializationVar when it is first shown, reports any
 * error from the script runtime, and then closes itself.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BrariTia.Runtime;

namespace SelmeTra
{
	/// <summary>
	/// frmFlash 启动画面：读取系统设置并装入代码表
	/// </summary>
	public class frmFlash : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblTitle;
		private System.Windows.Forms.Label lblInfo;

		public frmFlash()
		{
			InitializeComponent();
		}

		#region Windows 窗体设计器生成的代码
		private void InitializeComponent()
		{
			this.lblTitle = new System.Windows.Forms.Label();
			this.lblInfo = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lblTitle
			// 
			this.lblTitle.Font = new System.Drawing.Font("宋体", 21.75F, System.Drawing.FontStyle.Bold);
			this.lblTitle.ForeColor = System.Drawing.Color.Yellow;
			this.lblTitle.Location = new System.Drawing.Point(20, 40);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size(360, 40);
			this.lblTitle.TabIndex = 0;
			this.lblTitle.Text = "股票狙击手";
			this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// lblInfo
			// 
			this.lblInfo.ForeColor = System.Drawing.Color.White;
			this.lblInfo.Location = new System.Drawing.Point(20, 120);
			this.lblInfo.Name = "lblInfo";
			this.lblInfo.Size = new System.Drawing.Size(360, 20);
			this.lblInfo.TabIndex = 1;
			this.lblInfo.Text = "正在读取数据，请稍候……";
			this.lblInfo.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// frmFlash
			// 
			this.BackColor = System.Drawing.Color.Navy;
			this.ClientSize = new System.Drawing.Size(400, 180);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.lblInfo,
																		  this.lblTitle});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "frmFlash";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "股票狙击手";
			this.Shown += new System.EventHandler(this.frmFlash_Shown);
			this.ResumeLayout(false);
		}
		#endregion

		private void frmFlash_Shown(object sender, System.EventArgs e)
		{
			// DoEvents lets the splash screen paint before the blocking initialization call runs.
			Application.DoEvents();
			STPub.InitializationVar();
			// 第一次使用Run时运行代码表初始化脚本
			if(STPub.gbReadData && Run.Err.IsErr())
				STPub.Alert("读取数据出错："+Run.Err.ErrMsg,"错误");
			// The form closes whether or not an error was reported.
			this.Close();
		}
	}
}
