/*
 * Block picker dialog. Its tree is filled by BlockFun.ReadBlock, with ShowSystem passed through,
 * and IsSave changes only the caption. After DialogResult.OK, the chosen category and block names
 * are in gs_Gather and gs_Name.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SelmeTra
{
	/// <summary>
	/// frmSelBlock 选择板块
	/// </summary>
	public class frmSelBlock : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TreeView trv;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;

		/// <summary>
		/// 选中板块的分类名与板块名
		/// </summary>
		public string gs_Gather="";
		public string gs_Name="";

		public frmSelBlock(bool ShowSystem,bool IsSave)
		{
			InitializeComponent();
			this.Icon=new Icon(Application.StartupPath+"\\stock.ico");
			if(IsSave) this.Text="保存到板块";
			BlockFun.ReadBlock(trv,false,ShowSystem);
		}

		#region Windows 窗体设计器生成的代码
		private void InitializeComponent()
		{
			this.trv = new System.Windows.Forms.TreeView();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// trv
			// 
			this.trv.HideSelection = false;
			this.trv.Location = new System.Drawing.Point(8, 8);
			this.trv.Name = "trv";
			this.trv.Size = new System.Drawing.Size(240, 280);
			this.trv.TabIndex = 0;
			this.trv.DoubleClick += new System.EventHandler(this.btnOK_Click);
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(88, 296);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 1;
			this.btnOK.Text = "确定";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(172, 296);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "取消";
			// 
			// frmSelBlock
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(256, 328);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.trv);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmSelBlock";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "选择板块";
			this.ResumeLayout(false);
		}
		#endregion

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// 只能选择分类下的板块
			if(trv.SelectedNode==null || trv.SelectedNode.Parent==null)
			{
				// Root nodes are categories, so selecting one, or selecting nothing, keeps the
				// dialog open.
				STPub.Prompt("请选择一个板块！","选择板块");
				return;
			}
			// The parent of a selected block is its category.
			gs_Gather=trv.SelectedNode.Parent.Text;
			gs_Name=trv.SelectedNode.Text;
			this.DialogResult=DialogResult.OK;
		}
	}
}
