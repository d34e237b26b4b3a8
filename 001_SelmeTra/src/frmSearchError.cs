/*
 * A read-only dialog that shows an error message in red above the script text; its close button
 * returns OK and also acts as the cancel button.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SelmeTra
{
	/// <summary>
	/// frmSearchError 显示脚本的编译错误与脚本内容
	/// </summary>
	public class frmSearchError : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox txtError;
		private System.Windows.Forms.TextBox txtScript;
		private System.Windows.Forms.Button btnClose;

		public frmSearchError(string Message,string Script)
		{
			InitializeComponent();
			this.Icon=new Icon(Application.StartupPath+"\\stock.ico");
			txtError.Text=Message;
			txtScript.Text=Script;
		}

		#region Windows 窗体设计器生成的代码
		private void InitializeComponent()
		{
			this.txtError = new System.Windows.Forms.TextBox();
			this.txtScript = new System.Windows.Forms.TextBox();
			this.btnClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// txtError
			// 
			this.txtError.ForeColor = System.Drawing.Color.Red;
			this.txtError.Location = new System.Drawing.Point(8, 8);
			this.txtError.Multiline = true;
			this.txtError.Name = "txtError";
			this.txtError.ReadOnly = true;
			this.txtError.Size = new System.Drawing.Size(480, 56);
			this.txtError.TabIndex = 0;
			// 
			// txtScript
			// 
			this.txtScript.Location = new System.Drawing.Point(8, 72);
			this.txtScript.Multiline = true;
			this.txtScript.Name = "txtScript";
			this.txtScript.ReadOnly = true;
			this.txtScript.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.txtScript.Size = new System.Drawing.Size(480, 280);
			this.txtScript.TabIndex = 1;
			this.txtScript.WordWrap = false;
			// 
			// btnClose
			// 
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnClose.Location = new System.Drawing.Point(408, 360);
			this.btnClose.Name = "btnClose";
			this.btnClose.TabIndex = 2;
			this.btnClose.Text = "关闭";
			// 
			// frmSearchError
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.CancelButton = this.btnClose;
			this.ClientSize = new System.Drawing.Size(496, 392);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.txtScript);
			this.Controls.Add(this.txtError);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmSearchError";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "脚本错误";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
