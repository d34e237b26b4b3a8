/*
 * A modal dialog for entering a name and a memo. The caller presets the fields with SetName and
 * SetMemo, shows the form, and reads the trimmed BlockName and BlockMemo after the dialog returns
 * OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SelmeTra
{
	/// <summary>
	/// frmBlockEdit 编辑分类或板块的名称与说明
	/// </summary>
	public class frmBlockEdit : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblName;
		private System.Windows.Forms.TextBox txtName;
		private System.Windows.Forms.Label lblMemo;
		private System.Windows.Forms.TextBox txtMemo;
		private System.Windows.Forms.Button btnEnter;
		private System.Windows.Forms.Button btnCancel;

		public frmBlockEdit()
		{
			InitializeComponent();
			this.Icon=new Icon(Application.StartupPath+"\\stock.ico");
		}

		#region Windows 窗体设计器生成的代码
		private void InitializeComponent()
		{
			this.lblName = new System.Windows.Forms.Label();
			this.txtName = new System.Windows.Forms.TextBox();
			this.lblMemo = new System.Windows.Forms.Label();
			this.txtMemo = new System.Windows.Forms.TextBox();
			this.btnEnter = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblName
			// 
			this.lblName.Location = new System.Drawing.Point(8, 12);
			this.lblName.Name = "lblName";
			this.lblName.Size = new System.Drawing.Size(40, 16);
			this.lblName.TabIndex = 0;
			this.lblName.Text = "名称：";
			// 
			// txtName
			// 
			this.txtName.Location = new System.Drawing.Point(52, 8);
			this.txtName.Name = "txtName";
			this.txtName.Size = new System.Drawing.Size(216, 21);
			this.txtName.TabIndex = 1;
			// 
			// lblMemo
			// 
			this.lblMemo.Location = new System.Drawing.Point(8, 40);
			this.lblMemo.Name = "lblMemo";
			this.lblMemo.Size = new System.Drawing.Size(40, 16);
			this.lblMemo.TabIndex = 2;
			this.lblMemo.Text = "说明：";
			// 
			// txtMemo
			// 
			this.txtMemo.Location = new System.Drawing.Point(52, 36);
			this.txtMemo.Multiline = true;
			this.txtMemo.Name = "txtMemo";
			this.txtMemo.Size = new System.Drawing.Size(216, 64);
			this.txtMemo.TabIndex = 3;
			// 
			// btnEnter
			// 
			this.btnEnter.Location = new System.Drawing.Point(112, 108);
			this.btnEnter.Name = "btnEnter";
			this.btnEnter.TabIndex = 4;
			this.btnEnter.Text = "确定";
			this.btnEnter.Click += new System.EventHandler(this.btnEnter_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(192, 108);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 5;
			this.btnCancel.Text = "取消";
			// 
			// frmBlockEdit
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(276, 140);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnEnter);
			this.Controls.Add(this.txtMemo);
			this.Controls.Add(this.lblMemo);
			this.Controls.Add(this.txtName);
			this.Controls.Add(this.lblName);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmBlockEdit";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "板块编辑";
			this.ResumeLayout(false);
		}
		#endregion

		public void SetName(string Name)
		{
			txtName.Text=Name;
		}

		public void SetMemo(string Memo)
		{
			txtMemo.Text=Memo;
		}

		public string BlockName
		{
			get { return txtName.Text.Trim(); }
		}

		public string BlockMemo
		{
			get { return txtMemo.Text.Trim(); }
		}

		private void btnEnter_Click(object sender, System.EventArgs e)
		{
			// A blank name (after trimming) shows a prompt and leaves DialogResult unset, so the
			// dialog stays open. OK is returned only with a non-empty name.
			if(BlockName=="")
			{
				STPub.Prompt("名称不能为空！","板块编辑");
				return;
			}
			this.DialogResult=DialogResult.OK;
		}
	}
}
