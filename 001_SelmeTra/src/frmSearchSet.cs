/*
 * Dialog that lets the user tick blocks, grouped under categories, and saves the ticked set as the
 * search area. The constructor fills the tree through BlockFun.ReadBlock, then ticks each block
 * whose "category-block;" key appears in CheckedBlocks. On confirm, btnEnter_Click builds a
 * separate tree of the blocks to keep, passes it to Search.WriteSearchArea and closes the dialog
 * with DialogResult.Yes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SelmeTra
{
	/// <summary>
	/// frmSearchSet 设置搜索范围：勾选各分类中的板块，写入 Search\SearchArea.xml。
	/// 板块表的格式为“分类-板块;”
	/// </summary>
	public class frmSearchSet : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TreeView trv;
		private System.Windows.Forms.Button btnEnter;
		private System.Windows.Forms.Button btnCancel;

		/// <summary>
		/// Existing search-area list in "category-block;" form, kept from construction so that
		/// confirm can keep blocks that are not ticked now.
		/// </summary>
		private string gs_All;

		/// <summary>
		/// AllBlocks 为现在搜索范围中的板块，CheckedBlocks 为其中已勾选的板块
		/// </summary>
		public frmSearchSet(string AllBlocks,string CheckedBlocks)
		{
			InitializeComponent();
			this.Icon=new Icon(Application.StartupPath+"\\stock.ico");
			gs_All=AllBlocks;
			BlockFun.ReadBlock(trv,false,true);
			foreach(TreeNode Gather in trv.Nodes)
				foreach(TreeNode Block in Gather.Nodes)
					Block.Checked=CheckedBlocks.IndexOf(Gather.Text+"-"+Block.Text+";")>=0;
		}

		#region Windows 窗体设计器生成的代码
		private void InitializeComponent()
		{
			this.trv = new System.Windows.Forms.TreeView();
			this.btnEnter = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// trv
			// 
			this.trv.CheckBoxes = true;
			this.trv.Location = new System.Drawing.Point(8, 8);
			this.trv.Name = "trv";
			this.trv.Size = new System.Drawing.Size(240, 280);
			this.trv.TabIndex = 0;
			// 
			// btnEnter
			// 
			this.btnEnter.Location = new System.Drawing.Point(88, 296);
			this.btnEnter.Name = "btnEnter";
			this.btnEnter.TabIndex = 1;
			this.btnEnter.Text = "确定";
			this.btnEnter.Click += new System.EventHandler(this.btnEnter_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(172, 296);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "取消";
			// 
			// frmSearchSet
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(256, 328);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnEnter);
			this.Controls.Add(this.trv);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmSearchSet";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "设置搜索范围";
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// 范围中保留原有的板块与新勾选的板块，勾选状态以本窗口为准
		/// </summary>
		private void btnEnter_Click(object sender, System.EventArgs e)
		{
			// This TreeView is never shown; it only holds the nodes passed to WriteSearchArea.
			TreeView Area=new TreeView();
			foreach(TreeNode Gather in trv.Nodes)
			{
				TreeNode AreaGather=new TreeNode(Gather.Text);
				// A block is kept if it is ticked now or already in the area, so an old block that
				// was unticked stays in the area as unchecked.
				foreach(TreeNode Block in Gather.Nodes)
					if(Block.Checked || gs_All.IndexOf(Gather.Text+"-"+Block.Text+";")>=0)
						AreaGather.Nodes.Add(Block.Text).Checked=Block.Checked;
				// Categories with no kept block are left out of the saved tree.
				if(AreaGather.Nodes.Count>0) Area.Nodes.Add(AreaGather);
			}
			Search.WriteSearchArea(Area);
			this.DialogResult=DialogResult.Yes;
		}
	}
}
