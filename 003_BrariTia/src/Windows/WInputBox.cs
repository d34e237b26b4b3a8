/*
 * Input dialog: callers set the public txtInfo prompt and read txtInput after it closes. OK closes
 * the dialog without setting DialogResult, so IsOK is what tells confirm apart from cancel.
 */
using System;
using System.Windows.Forms;

namespace BrariTia.Windows
{
	/// <summary>
	/// WInputBox 输入对话框，确定时IsOK为true
	/// </summary>
	public class WInputBox : System.Windows.Forms.Form
	{
		public System.Windows.Forms.Label txtInfo;
		public System.Windows.Forms.TextBox txtInput;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		/// <summary>
		/// Set only by the OK button, which Enter also triggers through AcceptButton.
		/// </summary>
		public bool IsOK=false;

		public WInputBox()
		{
			InitializeComponent();
		}

		#region Windows 窗体设计器生成的代码
		private void InitializeComponent()
		{
			this.txtInfo = new System.Windows.Forms.Label();
			this.txtInput = new System.Windows.Forms.TextBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// txtInfo
			// 
			this.txtInfo.Location = new System.Drawing.Point(12, 12);
			this.txtInfo.Name = "txtInfo";
			this.txtInfo.Size = new System.Drawing.Size(300, 36);
			this.txtInfo.TabIndex = 0;
			this.txtInfo.Text = "请输入：";
			// 
			// txtInput
			// 
			this.txtInput.Location = new System.Drawing.Point(12, 52);
			this.txtInput.Name = "txtInput";
			this.txtInput.Size = new System.Drawing.Size(300, 21);
			this.txtInput.TabIndex = 1;
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(144, 84);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(80, 24);
			this.btnOK.TabIndex = 2;
			this.btnOK.Text = "确定";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(232, 84);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(80, 24);
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "取消";
			// 
			// WInputBox
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(324, 120);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.btnCancel,
																		  this.btnOK,
																		  this.txtInput,
																		  this.txtInfo});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "WInputBox";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "输入";
			this.ResumeLayout(false);
		}
		#endregion

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			IsOK=true;
			this.Close();
		}
	}
}
