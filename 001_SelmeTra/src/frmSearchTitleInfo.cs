/*
 * Modal dialog for editing a script's author, version and note. SetValue fills the header label
 * and the text boxes before the dialog is shown. On confirm, the trimmed text is copied into the
 * public gs_sa, gs_sv and gs_sm fields and the dialog closes with DialogResult.Yes. On cancel,
 * those fields keep their previous values, which are empty strings unless set earlier.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SelmeTra
{
	/// <summary>
	/// frmSearchTitleInfo 编辑选股脚本的作者、版本与说明
	/// </summary>
	public class frmSearchTitleInfo : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblTitle;
		private System.Windows.Forms.Label lblAuthor;
		private System.Windows.Forms.TextBox txtAuthor;
		private System.Windows.Forms.Label lblVersion;
		private System.Windows.Forms.TextBox txtVersion;
		private System.Windows.Forms.Label lblMemo;
		private System.Windows.Forms.TextBox txtMemo;
		private System.Windows.Forms.Button btnEnter;
		private System.Windows.Forms.Button btnCancel;

		/// <summary>
		/// 确定后的作者、版本、说明
		/// </summary>
		public string gs_sa="";
		public string gs_sv="";
		public string gs_sm="";

		public frmSearchTitleInfo()
		{
			InitializeComponent();
			this.Icon=new Icon(Application.StartupPath+"\\stock.ico");
		}

		#region Windows 窗体设计器生成的代码
		private void InitializeComponent()
		{
			this.lblTitle = new System.Windows.Forms.Label();
			this.lblAuthor = new System.Windows.Forms.Label();
			this.txtAuthor = new System.Windows.Forms.TextBox();
			this.lblVersion = new System.Windows.Forms.Label();
			this.txtVersion = new System.Windows.Forms.TextBox();
			this.lblMemo = new System.Windows.Forms.Label();
			this.txtMemo = new System.Windows.Forms.TextBox();
			this.btnEnter = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblTitle
			// 
			this.lblTitle.Location = new System.Drawing.Point(8, 8);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size(296, 32);
			this.lblTitle.TabIndex = 0;
			// 
			// lblAuthor
			// 
			this.lblAuthor.Location = new System.Drawing.Point(8, 48);
			this.lblAuthor.Name = "lblAuthor";
			this.lblAuthor.Size = new System.Drawing.Size(40, 16);
			this.lblAuthor.TabIndex = 1;
			this.lblAuthor.Text = "作者：";
			// 
			// txtAuthor
			// 
			this.txtAuthor.Location = new System.Drawing.Point(52, 44);
			this.txtAuthor.Name = "txtAuthor";
			this.txtAuthor.Size = new System.Drawing.Size(252, 21);
			this.txtAuthor.TabIndex = 2;
			// 
			// lblVersion
			// 
			this.lblVersion.Location = new System.Drawing.Point(8, 76);
			this.lblVersion.Name = "lblVersion";
			this.lblVersion.Size = new System.Drawing.Size(40, 16);
			this.lblVersion.TabIndex = 3;
			this.lblVersion.Text = "版本：";
			// 
			// txtVersion
			// 
			this.txtVersion.Location = new System.Drawing.Point(52, 72);
			this.txtVersion.Name = "txtVersion";
			this.txtVersion.Size = new System.Drawing.Size(252, 21);
			this.txtVersion.TabIndex = 4;
			// 
			// lblMemo
			// 
			this.lblMemo.Location = new System.Drawing.Point(8, 104);
			this.lblMemo.Name = "lblMemo";
			this.lblMemo.Size = new System.Drawing.Size(40, 16);
			this.lblMemo.TabIndex = 5;
			this.lblMemo.Text = "说明：";
			// 
			// txtMemo
			// 
			this.txtMemo.Location = new System.Drawing.Point(52, 100);
			this.txtMemo.Name = "txtMemo";
			this.txtMemo.Size = new System.Drawing.Size(252, 21);
			this.txtMemo.TabIndex = 6;
			// 
			// btnEnter
			// 
			this.btnEnter.Location = new System.Drawing.Point(148, 132);
			this.btnEnter.Name = "btnEnter";
			this.btnEnter.TabIndex = 7;
			this.btnEnter.Text = "确定";
			this.btnEnter.Click += new System.EventHandler(this.btnEnter_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(228, 132);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 8;
			this.btnCancel.Text = "取消";
			// 
			// frmSearchTitleInfo
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(312, 164);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnEnter);
			this.Controls.Add(this.txtMemo);
			this.Controls.Add(this.lblMemo);
			this.Controls.Add(this.txtVersion);
			this.Controls.Add(this.lblVersion);
			this.Controls.Add(this.txtAuthor);
			this.Controls.Add(this.lblAuthor);
			this.Controls.Add(this.lblTitle);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmSearchTitleInfo";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "条件信息";
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Name, kind and date appear only in the read-only title label; only author, version and
		/// memo can be edited and are read back.
		/// </summary>
		public void SetValue(string Name,string Kind,string Author,string Version,string Date,string Memo)
		{
			lblTitle.Text="名称："+Name+"    类别："+Kind+"\r\n日期："+Date;
			txtAuthor.Text=Author;
			txtVersion.Text=Version;
			txtMemo.Text=Memo;
		}

		private void btnEnter_Click(object sender, System.EventArgs e)
		{
			// Input is trimmed, so a field holding only whitespace comes back as an empty string.
			gs_sa=txtAuthor.Text.Trim();
			gs_sv=txtVersion.Text.Trim();
			gs_sm=txtMemo.Text.Trim();
			this.DialogResult=DialogResult.Yes;
		}
	}
}
