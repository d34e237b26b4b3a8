/*
 * A dialog that manages a tree of categories and blocks, plus the stock codes held in each block.
 * Below the root, each category is a ".block" XML file under BlockPath() named after the node
 * text, and its child nodes are block entries inside that file. Selecting a block reads its code
 * set from that file and lists the matching CodeTable rows; ResetButton then enables buttons by
 * the depth of the selected node. Edits are written to disk first, through BlockFun or
 * XmlDocument, and then copied onto the tree and list, so node text must keep matching the file
 * and entry names.
 */
using System;

using System.IO;
using System.Xml;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using SelmeTra;
using STData;

namespace SelmeTra
{
	/// <summary>
	/// 板块管理
	/// </summary>
	public class frmBlockManage : Form
	{
		#region "控件"
		private Button btnAddBlock;
		private Button btnAddStock;
		private Button btnClose;
		private Button btnDelBlock;
		private Button btnDelStock;
		private Button btnEditBlock;
		private Button btnHelp;
		private Button btnSelAllNoStock;
		private Button btnSelAllStock;
		private ColumnHeader chID;
		private ColumnHeader chName;
		private ColumnHeader chPY;
		private ColumnHeader chZJS;
		private GroupBox groupBox1;
		private GroupBox groupBox2;
		private ListView lsvStock;
        private TreeView trv;
		private TextBox txtMemo;
		private System.ComponentModel.Container components = null;
		
		#endregion

		public frmBlockManage()
		{
			InitializeComponent();
		}

		#region "按钮事件"

		/// <summary>
		/// Adds a child under the selected node once the name passes the duplicate check. On a root
		/// node it creates a category through AddBlockGather and adds the node only when that
		/// returns true, keeping the memo in Tag for trv_AfterSelect to show. On a category it adds
		/// a block entry to that category's file. Deeper nodes get nothing.
		/// </summary>
		private void btnAddBlock_Click(object sender, EventArgs e)
		{
			// 新增板块
			if (trv.SelectedNode == null)
				return;
			frmBlockEdit frm = new frmBlockEdit();
			frm.ShowDialog();
			if (frm.DialogResult == DialogResult.OK)
			{
				string newName = frm.BlockName;
				string newMemo = frm.BlockMemo;
				frm.Dispose();
				// Both sides are upper-cased, so "Tech" and "TECH" count as the same name among
				// the selected node's direct children.
				for (int i = 0; i < trv.SelectedNode.GetNodeCount(false); i++)
				{
					if (trv.SelectedNode.Nodes[i].Text.ToUpper() == newName.ToUpper())
					{
						STPub.Prompt("有相同的名称存在,请重新输入!", "增加板块");
						return;
					}
				}
				if (trv.SelectedNode.Parent == null)
				{
					if (BlockFun.AddBlockGather(newName, newMemo))
					{
						TreeNode myNode = trv.Nodes[0];
						TreeNode thisNode = myNode.Nodes.Add(newName);
						thisNode.Tag = newMemo; // 设置备注
					}	
				}
				else if (trv.SelectedNode.Parent.Parent == null)
				{
					BlockFun.AddBlock(trv.SelectedNode.Text, newName, newMemo);
					trv.SelectedNode.Nodes.Add(newName);
				}
			}
			else frm.Dispose();
		}

		/// <summary>
		/// Expects a block node to be selected, since ResetButton enables this button only there.
		/// After the add dialog closes, the block is re-read from its category file and the list is
		/// rebuilt the same way trv_AfterSelect builds it.
		/// </summary>
		private void btnAddStock_Click(object sender, EventArgs e)
		{
			//添加股票
			frmStockAdd frm = new frmStockAdd();
			frm.GatherName = trv.SelectedNode.Parent.Text;
			frm.BlockName = trv.SelectedNode.Text;
			frm.Text = "您所操作的板块为：" + trv.SelectedNode.Text;
			frm.ShowDialog();
			frm.Dispose();
			string sPath = BlockFun.BlockPath() + trv.SelectedNode.Parent.Text + ".block";
			
			lsvStock.Items.Clear();
			STData.CSelection oSelection = null;
			BlockFun.ReadCodes(sPath, trv.SelectedNode.Text, ref oSelection);
			// Membership is a flag per CodeTable index from 0 to TotleNumber-1. The fourth
			// column's exchange text is what btnDelStock later reads to split codes.
			for (int i = 0; i < STData.CodeTable.TotleNumber; i++)
			{
				if (oSelection.IsSelected(i))
				{
					ListViewItem item = new ListViewItem(STData.CodeTable.GetCodeOfNo(i));
					item.SubItems.Add(STData.CodeTable.GetNameOfNo(i));
					item.SubItems.Add(STData.CodeTable.GetPYOfNo(i));
					item.SubItems.Add(STData.CodeTable.GetIsShangHaiOfNo(i) ? "上证" : "深证");
					lsvStock.Items.Add(item);
				}
			}

			// A block may be deleted only while it lists no stocks.
			btnDelBlock.Enabled = lsvStock.Items.Count < 1;
		}

		private void btnClose_Click(object sender, System.EventArgs e)
		{
			// 关闭
			DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// For a category, deletes its file and node; for a block, removes its entry through
		/// DelBlock. Nothing happens on a root node.
		/// </summary>
		private void btnDelBlock_Click(object sender, System.EventArgs e)
		{
			// 删除板块
			if (trv.SelectedNode.Parent != null)
			{
				if (trv.SelectedNode.Parent.Parent == null)
				{
					File.Delete(BlockFun.BlockPath() + trv.SelectedNode.Text + ".block");
					trv.SelectedNode.Remove();
				}
				else
				{
					BlockFun.DelBlock(trv.SelectedNode.Parent.Text, trv.SelectedNode.Text);
					trv.SelectedNode.Remove();
				}
			}
		}

		/// <summary>
		/// Rewrites the block from the rows left unchecked, putting each code into one of two
		/// comma-terminated strings by its exchange column. For example, unchecked X on "上证" and Y
		/// on "深证" give "X," and "Y,".
		/// </summary>
		private void btnDelStock_Click(object sender, System.EventArgs e)
		{
			// 删除股票
			string bshanghai = "";
			string bshenzheng = "";
			for (int i = 0; i < lsvStock.Items.Count; i++)
			{
				if (lsvStock.Items[i].Checked == false)
				{
					if (lsvStock.Items[i].SubItems[3].Text == "上证")
						bshanghai += lsvStock.Items[i].Text + ",";
					else
						bshenzheng += lsvStock.Items[i].Text + ",";
				}
			}
			BlockFun.WriteBlockChild(trv.SelectedNode.Parent.Text, trv.SelectedNode.Text, bshanghai, bshenzheng);
			// Walks backwards so that removing a row does not shift the rows still to be visited.
			for (int i = lsvStock.Items.Count - 1; i >= 0; i--)
			{
				if (lsvStock.Items[i].Checked)
					lsvStock.Items[i].Remove();
			}
			ResetButton();
		}

		/// <summary>
		/// Gets the old memo from Tag for a category, or from the first &lt;block&gt; whose trimmed
		/// &lt;name&gt; matches for a block. After the dialog it writes the new name and memo back
		/// to the file, then to the tree.
		/// </summary>
		private void btnEditBlock_Click(object sender, EventArgs e)
		{
			if (trv.SelectedNode.Parent != null)
			{
				string fileName = "";
				string oldName = "";
				string oldMemo = "";
				string newName = "";
				string newMemo = "";
				if (trv.SelectedNode.Parent.Parent == null)
				{
					// 板块
					fileName = BlockFun.BlockPath() + trv.SelectedNode.Text + ".block";
					oldName = trv.SelectedNode.Text;
					oldMemo = trv.SelectedNode.Tag.ToString();
				}
				else
				{
					// 股票所属板块
					oldName = trv.SelectedNode.Text;
					fileName = BlockFun.BlockPath() + trv.SelectedNode.Parent.Text + ".block";
					XmlDocument xmlDoc = new XmlDocument();
					xmlDoc.XmlResolver = null;
					xmlDoc.Load(fileName);
					XmlNodeList nodes = xmlDoc.GetElementsByTagName("block");
					foreach (XmlNode node in nodes)
					{
						XmlNode nodeName = node.SelectSingleNode("name");
						if (nodeName.InnerText.Trim() == oldName)
						{
							oldMemo = node.SelectSingleNode("memo").InnerText.Trim();
							break;
						}
					}
				}
				frmBlockEdit frm = new frmBlockEdit();
				frm.SetName(oldName);
				frm.SetMemo(oldMemo);
				frm.ShowDialog();
				if (frm.DialogResult == DialogResult.OK)
				{
					newName = frm.BlockName;
					newMemo = frm.BlockMemo;
					frm.Dispose();
					// Skips the node itself, so keeping the same name still passes.
					for (int i = 0; i < trv.SelectedNode.Parent.GetNodeCount(false); i++)
					{
						if (trv.SelectedNode.Parent.Nodes[i] != trv.SelectedNode
							&& trv.SelectedNode.Parent.Nodes[i].Text.ToUpper() == newName.ToUpper())
						{
							STPub.Prompt("有相同的名称存在,请重新输入!", "板块编辑");
							return;
						}
					}
					if (trv.SelectedNode.Parent.Parent == null)
					{
						//判断名称是否修改
						if (newName != oldName)
						{
							fileName = BlockFun.BlockPath() + newName + ".block";
							File.Move(BlockFun.BlockPath() + oldName + ".block", fileName); // 修改分类文件名
						}
						XmlDocument xmlDoc = new XmlDocument();
						xmlDoc.XmlResolver = null;
						xmlDoc.Load(fileName);
						// "//memo" selects the first memo element in document order.
						xmlDoc.SelectSingleNode("//memo").InnerText = newMemo;
						xmlDoc.Save(fileName);
						trv.SelectedNode.Tag = newMemo;
					}
					else
					{
						XmlDocument xmlDoc = new XmlDocument();
						xmlDoc.XmlResolver = null;
						xmlDoc.Load(fileName);
						XmlNodeList nodes = xmlDoc.GetElementsByTagName("block");
						foreach (XmlNode node in nodes)
						{
							XmlNode nodeName = node.SelectSingleNode("name");
							if (nodeName.InnerText.Trim() == oldName)
							{
								nodeName.InnerText = newName;
								node.SelectSingleNode("memo").InnerText= newMemo;
								break;
							}
						}
						xmlDoc.Save(fileName);
					}
					// The node text changes only after the file is saved, so the lookups above
					// still use oldName.
					trv.SelectedNode.Text = newName;
					txtMemo.Text = "说明：" + newMemo;
				}
				else frm.Dispose();
			}
		}

		private void btnHelp_Click(object sender, EventArgs e)
		{
			// 帮助
			STPub.ExecuteFile("http://www.stockhelp.example/help.htm");
		}

		private void btnSelAllNoStock_Click(object sender, EventArgs e)
		{
			// 全不选
			for (int i = 0; i < lsvStock.Items.Count; i++)
			{
				lsvStock.Items[i].Checked = false;
			}
		}

		private void btnSelAllStock_Click(object sender, EventArgs e)
		{
			// 全选
			for (int i = 0; i < lsvStock.Items.Count; i++)
			{
				lsvStock.Items[i].Checked = true;
			}
		}

		#endregion

		#region "窗体事件"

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

		/// <summary>
		/// F1 opens the same page as the help button. KeyPreview lets the form see keys before the
		/// focused control does.
		/// </summary>
		private void frmBlockManage_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.F1)
				STPub.ExecuteFile("http://www.stockhelp.example/help.htm");
		}

		/// <summary>
		/// Setting DialogResult closes the modal form, the same as btnClose.
		/// </summary>
		private void frmBlockManage_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Esc
			if(e.KeyChar==(char)Keys.Escape)
				// 关闭
				DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Loads the icon from the startup folder and fills trv through BlockFun.ReadBlock.
		/// </summary>
		private void frmBlockManage_Load(object sender, EventArgs e)
		{
			Icon = new Icon(Application.StartupPath + @"\stock.ico");
			BlockFun.ReadBlock(trv, true, true);
		}

		#endregion

		/// <summary>
		/// trv.AfterSelect drives most of the state. The checkboxes on lsvStock are what the
		/// select-all and delete-stock buttons act on.
		/// </summary>
		private void InitializeComponent()
		{
            this.trv = new System.Windows.Forms.TreeView();
            this.txtMemo = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnHelp = new System.Windows.Forms.Button();
            this.btnDelBlock = new System.Windows.Forms.Button();
            this.btnEditBlock = new System.Windows.Forms.Button();
            this.btnAddBlock = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.btnSelAllNoStock = new System.Windows.Forms.Button();
            this.btnSelAllStock = new System.Windows.Forms.Button();
            this.btnDelStock = new System.Windows.Forms.Button();
            this.btnAddStock = new System.Windows.Forms.Button();
            this.lsvStock = new System.Windows.Forms.ListView();
            this.chID = new System.Windows.Forms.ColumnHeader();
            this.chName = new System.Windows.Forms.ColumnHeader();
            this.chPY = new System.Windows.Forms.ColumnHeader();
            this.chZJS = new System.Windows.Forms.ColumnHeader();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // trv
            // 
            this.trv.Cursor = System.Windows.Forms.Cursors.Hand;
            this.trv.HideSelection = false;
            this.trv.HotTracking = true;
            this.trv.ImageIndex = -1;
            this.trv.Location = new System.Drawing.Point(3, 4);
            this.trv.Name = "trv";
            this.trv.SelectedImageIndex = -1;
            this.trv.Size = new System.Drawing.Size(249, 333);
            this.trv.TabIndex = 0;
            this.trv.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.trv_AfterSelect);
            // 
            // txtMemo
            // 
            this.txtMemo.Location = new System.Drawing.Point(3, 342);
            this.txtMemo.Multiline = true;
            this.txtMemo.Name = "txtMemo";
            this.txtMemo.ReadOnly = true;
            this.txtMemo.Size = new System.Drawing.Size(249, 40);
            this.txtMemo.TabIndex = 1;
            this.txtMemo.Text = "";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btnClose);
            this.groupBox1.Controls.Add(this.btnHelp);
            this.groupBox1.Controls.Add(this.btnDelBlock);
            this.groupBox1.Controls.Add(this.btnEditBlock);
            this.groupBox1.Controls.Add(this.btnAddBlock);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.groupBox1.Location = new System.Drawing.Point(0, 383);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(583, 42);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(423, 13);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(85, 23);
            this.btnClose.TabIndex = 4;
            this.btnClose.Text = "退出";
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.Location = new System.Drawing.Point(333, 13);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(85, 23);
            this.btnHelp.TabIndex = 3;
            this.btnHelp.Text = "帮助";
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // btnDelBlock
            // 
            this.btnDelBlock.Location = new System.Drawing.Point(246, 13);
            this.btnDelBlock.Name = "btnDelBlock";
            this.btnDelBlock.Size = new System.Drawing.Size(85, 23);
            this.btnDelBlock.TabIndex = 2;
            this.btnDelBlock.Text = "删除板块";
            this.btnDelBlock.Click += new System.EventHandler(this.btnDelBlock_Click);
            // 
            // btnEditBlock
            // 
            this.btnEditBlock.Location = new System.Drawing.Point(156, 13);
            this.btnEditBlock.Name = "btnEditBlock";
            this.btnEditBlock.Size = new System.Drawing.Size(85, 23);
            this.btnEditBlock.TabIndex = 1;
            this.btnEditBlock.Text = "编辑板块...";
            this.btnEditBlock.Click += new System.EventHandler(this.btnEditBlock_Click);
            // 
            // btnAddBlock
            // 
            this.btnAddBlock.Location = new System.Drawing.Point(69, 13);
            this.btnAddBlock.Name = "btnAddBlock";
            this.btnAddBlock.Size = new System.Drawing.Size(85, 23);
            this.btnAddBlock.TabIndex = 0;
            this.btnAddBlock.Text = "新增板块...";
            this.btnAddBlock.Click += new System.EventHandler(this.btnAddBlock_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.btnSelAllNoStock);
            this.groupBox2.Controls.Add(this.btnSelAllStock);
            this.groupBox2.Controls.Add(this.btnDelStock);
            this.groupBox2.Controls.Add(this.btnAddStock);
            this.groupBox2.Controls.Add(this.lsvStock);
            this.groupBox2.Location = new System.Drawing.Point(256, 0);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(323, 384);
            this.groupBox2.TabIndex = 4;
            this.groupBox2.TabStop = false;
            // 
            // btnSelAllNoStock
            // 
            this.btnSelAllNoStock.Location = new System.Drawing.Point(241, 354);
            this.btnSelAllNoStock.Name = "btnSelAllNoStock";
            this.btnSelAllNoStock.TabIndex = 7;
            this.btnSelAllNoStock.Text = "全不选";
            this.btnSelAllNoStock.Click += new System.EventHandler(this.btnSelAllNoStock_Click);
            // 
            // btnSelAllStock
            // 
            this.btnSelAllStock.Location = new System.Drawing.Point(164, 354);
            this.btnSelAllStock.Name = "btnSelAllStock";
            this.btnSelAllStock.TabIndex = 6;
            this.btnSelAllStock.Text = "全选";
            this.btnSelAllStock.Click += new System.EventHandler(this.btnSelAllStock_Click);
            // 
            // btnDelStock
            // 
            this.btnDelStock.Location = new System.Drawing.Point(88, 354);
            this.btnDelStock.Name = "btnDelStock";
            this.btnDelStock.TabIndex = 5;
            this.btnDelStock.Text = "删除股票";
            this.btnDelStock.Click += new System.EventHandler(this.btnDelStock_Click);
            // 
            // btnAddStock
            // 
            this.btnAddStock.Location = new System.Drawing.Point(7, 354);
            this.btnAddStock.Name = "btnAddStock";
            this.btnAddStock.Size = new System.Drawing.Size(80, 23);
            this.btnAddStock.TabIndex = 4;
            this.btnAddStock.Text = "新增股票...";
            this.btnAddStock.Click += new System.EventHandler(this.btnAddStock_Click);
            // 
            // lsvStock
            // 
            this.lsvStock.CheckBoxes = true;
            this.lsvStock.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                                                                                        this.chID,
                                                                                        this.chName,
                                                                                        this.chPY,
                                                                                        this.chZJS});
            this.lsvStock.GridLines = true;
            this.lsvStock.HideSelection = false;
            this.lsvStock.Location = new System.Drawing.Point(6, 11);
            this.lsvStock.MultiSelect = false;
            this.lsvStock.Name = "lsvStock";
            this.lsvStock.Size = new System.Drawing.Size(310, 337);
            this.lsvStock.TabIndex = 3;
            this.lsvStock.View = System.Windows.Forms.View.Details;
            // 
            // chID
            // 
            this.chID.Text = "股票代码";
            this.chID.Width = 80;
            // 
            // chName
            // 
            this.chName.Text = "股票名称";
            this.chName.Width = 90;
            // 
            // chPY
            // 
            this.chPY.Text = "拼音";
            this.chPY.Width = 50;
            // 
            // chZJS
            // 
            this.chZJS.Text = "证交所";
            // 
            // frmBlockManage
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.ClientSize = new System.Drawing.Size(583, 425);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.txtMemo);
            this.Controls.Add(this.trv);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmBlockManage";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "板块管理";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmBlockManage_KeyDown);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.frmBlockManage_KeyPress);
            this.Load += new System.EventHandler(this.frmBlockManage_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);
        }
		#region "私有函数"

		/// <summary>
		/// Disables all five buttons, then re-enables them by depth. On a root, only add is
		/// enabled, with category wording. On a category not named "系统板块", add and edit are
		/// enabled, and delete only when it has no children. On a block whose category is not
		/// "系统板块", edit and stock add/delete are enabled, and delete only when the list is empty.
		/// Anything under "系统板块" stays read-only.
		/// </summary>
		private void ResetButton()
		{
			btnAddBlock.Enabled = false;
			btnEditBlock.Enabled = false;
			btnDelBlock.Enabled = false;
			btnAddStock.Enabled = false;
			btnDelStock.Enabled = false;
			
			if (trv.SelectedNode != null)
			{
				if (trv.SelectedNode.Parent == null)
				{
					btnAddBlock.Text = "新增分类...";
					btnEditBlock.Text = "编辑分类...";
					btnDelBlock.Text = "删除分类";
					btnAddBlock.Enabled = true;
					lsvStock.Items.Clear();
				}
				else if (trv.SelectedNode.Parent.Parent == null)
				{
					if (trv.SelectedNode.Text != "系统板块")
					{
						btnAddBlock.Enabled = true;
						btnEditBlock.Enabled = true;
						btnDelBlock.Enabled = trv.SelectedNode.GetNodeCount(false) < 1;
					}
					btnAddBlock.Text = "新增板块...";
					btnEditBlock.Text = "编辑板块...";
					btnDelBlock.Text = "删除板块";
					lsvStock.Items.Clear();
				}
				else if (trv.SelectedNode.Parent.Text != "系统板块")
				{
					btnEditBlock.Enabled = true;
					btnDelBlock.Enabled = lsvStock.Items.Count < 1;
					btnAddStock.Enabled = true;
					btnDelStock.Enabled = true;
				}
			}
		}

		#endregion
        
		/// <summary>
		/// A category shows its Tag as the memo. For a block, ReadCodes returns the memo and fills
		/// oSelection by ref. BeginUpdate and EndUpdate hold off redrawing while rows are added.
		/// </summary>
		private void trv_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			// 板块
			if (trv.SelectedNode != null)
			{
				if (trv.SelectedNode.Parent != null)
				{
					if (trv.SelectedNode.Parent.Parent == null)
					{
						txtMemo.Text = "说明：" + e.Node.Tag.ToString();
					}
					else if (trv.SelectedNode.Parent.Parent.Parent == null)
					{
						string sPath = BlockFun.BlockPath() + trv.SelectedNode.Parent.Text + ".block";
						lsvStock.Items.Clear();
						STData.CSelection oSelection = null;
						txtMemo.Text = "说明：" + BlockFun.ReadCodes(sPath, trv.SelectedNode.Text, ref oSelection);
						lsvStock.BeginUpdate();
						for (int i = 0; i < STData.CodeTable.TotleNumber; i++)
						{
							if (oSelection.IsSelected(i))
							{
								ListViewItem item = new ListViewItem(STData.CodeTable.GetCodeOfNo(i));
								item.SubItems.Add(STData.CodeTable.GetNameOfNo(i));
								item.SubItems.Add(STData.CodeTable.GetPYOfNo(i));
								item.SubItems.Add(STData.CodeTable.GetIsShangHaiOfNo(i) ? "上证" : "深证");
								lsvStock.Items.Add(item);
							}
						}
						lsvStock.EndUpdate();
					}
				}
				// Runs after the list is filled, because ResetButton reads the list count to
				// decide whether delete is enabled.
				ResetButton();
			}
		}
	}
}
