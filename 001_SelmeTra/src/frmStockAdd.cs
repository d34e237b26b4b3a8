/*
 * Lets the user pick stocks from a category tree and add the checked ones to one named block
 * inside a .block XML file. Selecting a child tree node fills the list from BlockFun.ReadCodes and
 * CodeTable. Stocks already stored in the target block's SH or SZ list show as "已选", greyed and
 * locked checked. Add gathers the newly checked codes into Shanghai and Shenzhen comma lists,
 * appends them to that block's SH and SZ elements, and saves. Both handlers use BlockName and
 * GatherName to find the block and file.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.ComponentModel;
using STData;
using System.Xml;

namespace SelmeTra
{
	/// <summary>
	/// Summary description for frmStockAdd.
	/// </summary>
	public class frmStockAdd : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ColumnHeader chID;
		private System.Windows.Forms.ColumnHeader chName;
		private System.Windows.Forms.ColumnHeader chState;
		private System.Windows.Forms.ColumnHeader chZJS;
		private System.Windows.Forms.Button btnAdd;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.Button btnSelAllNoStock;
		private System.Windows.Forms.Button btnSelAllStock;
		private System.Windows.Forms.ListView lsvStock;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.TreeView trv;
	
		/// <summary>
		/// GatherName names the .block file under BlockFun.BlockPath(), and BlockName picks the
		/// block element whose trimmed name matches.
		/// </summary>
		public string BlockName = "",GatherName= "";

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public frmStockAdd()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
		private void InitializeComponent()
		{
			this.panel1 = new System.Windows.Forms.Panel();
			this.trv = new System.Windows.Forms.TreeView();
			this.panel2 = new System.Windows.Forms.Panel();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.btnClose = new System.Windows.Forms.Button();
			this.btnAdd = new System.Windows.Forms.Button();
			this.btnSelAllNoStock = new System.Windows.Forms.Button();
			this.btnSelAllStock = new System.Windows.Forms.Button();
			this.lsvStock = new System.Windows.Forms.ListView();
			this.chID = new System.Windows.Forms.ColumnHeader();
			this.chName = new System.Windows.Forms.ColumnHeader();
			this.chState = new System.Windows.Forms.ColumnHeader();
			this.chZJS = new System.Windows.Forms.ColumnHeader();
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.trv);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Left;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(205, 360);
			this.panel1.TabIndex = 0;
			// 
			// trv
			// 
			this.trv.Cursor = System.Windows.Forms.Cursors.Hand;
			this.trv.Dock = System.Windows.Forms.DockStyle.Fill;
			this.trv.HideSelection = false;
			this.trv.HotTracking = true;
			this.trv.ImageIndex = -1;
			this.trv.Location = new System.Drawing.Point(0, 0);
			this.trv.Name = "trv";
			this.trv.SelectedImageIndex = -1;
			this.trv.Size = new System.Drawing.Size(205, 320);
			this.trv.TabIndex = 1;
			this.trv.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.trv_AfterSelect);
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.groupBox1);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel2.Location = new System.Drawing.Point(205, 0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(285, 360);
			this.panel2.TabIndex = 1;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.btnClose);
			this.groupBox1.Controls.Add(this.btnAdd);
			this.groupBox1.Controls.Add(this.btnSelAllNoStock);
			this.groupBox1.Controls.Add(this.btnSelAllStock);
			this.groupBox1.Controls.Add(this.lsvStock);
			this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBox1.Location = new System.Drawing.Point(0, 0);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(285, 360);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			// 
			// btnClose
			// 
			this.btnClose.BackColor = System.Drawing.SystemColors.Control;
			this.btnClose.Location = new System.Drawing.Point(208, 328);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(60, 23);
			this.btnClose.TabIndex = 12;
			this.btnClose.Text = "取消";
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// btnAdd
			// 
			this.btnAdd.Location = new System.Drawing.Point(144, 328);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size(60, 23);
			this.btnAdd.TabIndex = 11;
			this.btnAdd.Text = "加入";
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			// 
			// btnSelAllNoStock
			// 
			this.btnSelAllNoStock.Location = new System.Drawing.Point(80, 328);
			this.btnSelAllNoStock.Name = "btnSelAllNoStock";
			this.btnSelAllNoStock.Size = new System.Drawing.Size(60, 23);
			this.btnSelAllNoStock.TabIndex = 10;
			this.btnSelAllNoStock.Text = "全不选";
			this.btnSelAllNoStock.Click += new System.EventHandler(this.btnSelAllNoStock_Click);
			// 
			// btnSelAllStock
			// 
			this.btnSelAllStock.Location = new System.Drawing.Point(16, 328);
			this.btnSelAllStock.Name = "btnSelAllStock";
			this.btnSelAllStock.Size = new System.Drawing.Size(60, 23);
			this.btnSelAllStock.TabIndex = 9;
			this.btnSelAllStock.Text = "全选";
			this.btnSelAllStock.Click += new System.EventHandler(this.btnSelAllStock_Click);
			// 
			// lsvStock
			// 
			this.lsvStock.CheckBoxes = true;
			this.lsvStock.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						this.chID,
																						this.chName,
																						this.chState,
																						this.chZJS});
			this.lsvStock.GridLines = true;
			this.lsvStock.HideSelection = false;
			this.lsvStock.Location = new System.Drawing.Point(7, 10);
			this.lsvStock.MultiSelect = false;
			this.lsvStock.Name = "lsvStock";
			this.lsvStock.Size = new System.Drawing.Size(273, 310);
			this.lsvStock.TabIndex = 8;
			this.lsvStock.View = System.Windows.Forms.View.Details;
			this.lsvStock.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.lsvStock_ItemCheck);
			// 
			// chID
			// 
			this.chID.Text = "股票代码";
			this.chID.Width = 70;
			// 
			// chName
			// 
			this.chName.Text = "股票名称";
			this.chName.Width = 80;
			// 
			// chState
			// 
			this.chState.Text = "状况";
			this.chState.Width = 40;
			// 
			// chZJS
			// 
			this.chZJS.Text = "证交所";
			this.chZJS.Width = 50;
			// 
			// frmStockAdd
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(490, 360);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.panel1);
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmStockAdd";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "frmStockAdd";
			this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.frmStockAdd_KeyPress);
			this.Load += new System.EventHandler(this.frmStockAdd_Load);
			this.panel1.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#region Clean up any resources being used.
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		private void frmStockAdd_Load(object sender, System.EventArgs e)
		{
			this.Icon=new Icon(Application.StartupPath+"\\stock.ico");
			BlockFun.ReadBlock(trv,false,true);		
		}

		private void lsvStock_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{
			// A row marked "已选" is already stored in the block, so forcing Checked stops the user,
			// and the select-none button, from unchecking it.
			if(this.lsvStock.Items[e.Index].SubItems[2].Text=="已选")
				e.NewValue=CheckState.Checked;
		}

		private void frmStockAdd_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Character 27 is Escape, and KeyPreview lets the form see it before the focused
			// control does.
			if(e.KeyChar==27)
				this.DialogResult=DialogResult.Cancel;	
		}

		private void btnSelAllStock_Click(object sender, System.EventArgs e)
		{
			for(int i=0;i<this.lsvStock.Items.Count;i++)
				this.lsvStock.Items[i].Checked=true;
		}

		private void btnSelAllNoStock_Click(object sender, System.EventArgs e)
		{
			for(int i=0;i<this.lsvStock.Items.Count;i++)
				this.lsvStock.Items[i].Checked=false;
		}

		private void btnAdd_Click(object sender, System.EventArgs e)
		{
			// Only rows that are checked and not yet "已选" are gathered, each code followed by a
			// comma, so two new Shanghai codes A and B give "A,B,".
			string shstr="",szstr="";
			for(int i=0;i<this.lsvStock.Items.Count;i++)
				if(this.lsvStock.Items[i].Checked && this.lsvStock.Items[i].SubItems[2].Text!="已选")
				{
					// Marking the row "已选" here means a second click on Add skips it rather than
					// appending it again.
					this.lsvStock.Items[i].ForeColor=Color.Gray;
					this.lsvStock.Items[i].SubItems[2].Text="已选";
					if(this.lsvStock.Items[i].SubItems[3].Text=="上证")
						shstr+=this.lsvStock.Items[i].Text+",";
					else
						szstr+=this.lsvStock.Items[i].Text+",";
				}
			//保存数据
			string path=BlockFun.BlockPath()+"\\"+GatherName+".block";
			XmlDocument xmldoc=new XmlDocument();
			xmldoc.Load(path);
			foreach(XmlNode node in xmldoc.GetElementsByTagName("block"))
			{
				if(node.SelectSingleNode("name").InnerText.Trim()!=BlockName)
					continue;
				string strtemp=node.SelectSingleNode("SH").InnerText.Trim();
				// The stored list is put before the new codes, with a comma added only when it
				// lacks a trailing one, so stored "X" plus new "Y," gives "X,Y,".
				if(strtemp.Length>0  && strtemp.Substring(strtemp.Length-1,1)==",")
					shstr=strtemp+shstr;
				else if(strtemp!="")
					shstr=strtemp+","+shstr;
				strtemp=node.SelectSingleNode("SZ").InnerText.Trim();
				if(strtemp.Length>0  && strtemp.Substring(strtemp.Length-1,1)==",")
					szstr=strtemp+szstr;
				else if(strtemp!="")
					szstr=strtemp+","+szstr;
				node.SelectSingleNode("SH").InnerText=shstr;
				node.SelectSingleNode("SZ").InnerText=szstr;
				// Only the first block with a matching name is updated.
				break;
			}
			xmldoc.Save(path);
		}

		private void btnClose_Click(object sender, System.EventArgs e)
		{
			this.DialogResult=DialogResult.Cancel;	
		}

		private void trv_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			if(this.trv.SelectedNode==null)		return;
			// Root nodes have no parent and just clear the list. A child node's parent text names
			// the .block file its codes are read from.
			if(this.trv.SelectedNode.Parent==null)
			{
				this.lsvStock.Items.Clear();
				return;
			}

			string path=BlockFun.BlockPath()+"\\"+this.trv.SelectedNode.Parent.Text+".block";
			
			XmlDocument xmldoc=new XmlDocument();
			// The target file is loaded separately to get BlockName's current SH and SZ lists for
			// marking rows.
			xmldoc.Load(BlockFun.BlockPath()+"\\"+GatherName+".block");
			XmlNodeList blocklist=xmldoc.GetElementsByTagName("block");
			string shstr="",szstr="";
			foreach(XmlNode block in blocklist)
			{
				if(block.SelectSingleNode("name").InnerText.Trim()==BlockName)
				{
					shstr=block.SelectSingleNode("SH").InnerText.Trim();
					szstr=block.SelectSingleNode("SZ").InnerText.Trim();
					break;
				}
			}
			
			string code="",xm="";
			this.lsvStock.Items.Clear();

			CSelection ddd=null;
			BlockFun.ReadCodes(path,this.trv.SelectedNode.Text,ref ddd);
			this.lsvStock.BeginUpdate();
			// Every CodeTable index is scanned, keeping only those the selection ddd marks.
			for(int i=0;i<(int)CodeTable.TotleNumber;i++)
			{
				if(!ddd.IsSelected(i))		continue;
				code=CodeTable.GetCodeOfNo(i);
				ListViewItem item=new ListViewItem(code);
				item.SubItems.Add(CodeTable.GetNameOfNo(i));
				xm=CodeTable.GetIsShangHaiOfNo(i)?"上证":"深证";
				// && binds tighter than ||, so this reads as Shanghai and found in SH, or Shenzhen
				// and found in SZ.
				if(xm=="上证" && shstr.IndexOf(code)>=0 || xm=="深证" && szstr.IndexOf(code)>=0)
				{
					item.Checked=true;
					item.ForeColor=Color.Gray;
					item.SubItems.Add("已选");
				}
				else
					item.SubItems.Add("未选");
				// Subitem order follows the columns (code, name, state, exchange), and btnAdd
				// reads index 2 for state and index 3 for exchange.
				item.SubItems.Add(xm);
				this.lsvStock.Items.Add(item);
			}
			this.lsvStock.EndUpdate();

		}
	}
}
