/*
 * Modal name prompt used for adding and renaming categories and for renaming an imported
 * condition. The constructor fills in the text box and the title. On confirm, the trimmed,
 * non-empty text is stored in gs_Name and DialogResult becomes OK. Callers read gs_Name only after
 * an OK, and Cancel or Escape leaves it empty.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace SelmeTra
{
	/// <summary>
	/// frmSearchManageKindEdit 的摘要说明。
	/// </summary>
	public class frmSearchManageKindEdit : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnEnter;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.TextBox txtName;
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public string gs_Name="";
		public frmSearchManageKindEdit(string s,string sTitle)
		{
			// InitializeComponent creates txtName, so it must run before the text is set.
			InitializeComponent();
			txtName.Text=s;
			this.Text=sTitle;
		}

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows 窗体设计器生成的代码

		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.txtName = new System.Windows.Forms.TextBox();
			this.btnEnter = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.txtName);
			this.groupBox1.Location = new System.Drawing.Point(7, 5);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(224, 56);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "请输入名称";
			// 
			// txtName
			// 
			this.txtName.Location = new System.Drawing.Point(8, 24);
			this.txtName.Name = "txtName";
			this.txtName.Size = new System.Drawing.Size(208, 21);
			this.txtName.TabIndex = 0;
			this.txtName.Text = "textBox1";
			// 
			// btnEnter
			// 
			this.btnEnter.Location = new System.Drawing.Point(66, 66);
			this.btnEnter.Name = "btnEnter";
			this.btnEnter.TabIndex = 1;
			this.btnEnter.Text = "确定";
			this.btnEnter.Click += new System.EventHandler(this.btnEnter_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(146, 66);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "取消";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// frmSearchManageKindEdit
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(234, 95);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnEnter);
			this.Controls.Add(this.groupBox1);
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmSearchManageKindEdit";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "frmSearchManageKindEdit";
			this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.frmSearchManageKindEdit_KeyPress);
			this.Load += new System.EventHandler(this.frmSearchManageKindEdit_Load);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void btnEnter_Click(object sender, System.EventArgs e)
		{
			// Input of only whitespace counts as empty. The dialog stays open and focus returns to
			// the box.
			if (txtName.Text.Trim()=="")
			{
				STPub.Prompt("名称不能为空！","编辑");
				txtName.Focus();
				return;
			}
			gs_Name=txtName.Text.Trim();
			this.DialogResult=DialogResult.OK;

		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			this.DialogResult=DialogResult.Cancel;
		}

		private void frmSearchManageKindEdit_Load(object sender, System.EventArgs e)
		{
			this.Icon=new Icon(Application.StartupPath+"\\stock.ico");
		}

		private void frmSearchManageKindEdit_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if (e.KeyChar==(char)27) this.DialogResult=DialogResult.Cancel;	
		
		}

	}
}
