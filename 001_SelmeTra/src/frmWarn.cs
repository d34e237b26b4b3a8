/*
 * Manages warning conditions stored as "warn" elements in the Config.warn file under
 * STPub.WarnPath(), and the stock pools attached to each one. On load, ReadWarn fills the upper
 * list with each condition's name and memo. Selecting a condition runs ShowStock, which reads that
 * condition's SH and SZ pool strings, turns them into stocks and lists them below. The add,
 * delete, add-stock and delete-stock handlers each reload the file, edit the matching node and
 * save it again. The trimmed name text is the only link between a list row and its XML node.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using System.Xml;

namespace SelmeTra
{
	public class frmWarn : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button btnAdd;
		private System.Windows.Forms.Button btnDel;
		private System.Windows.Forms.Button btnAddStock;
		private System.Windows.Forms.Button btnRun;
		private System.Windows.Forms.ListView lsvWarn;
		private System.Windows.Forms.ListView lsvStock;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.ColumnHeader columnHeader4;
		private System.Windows.Forms.ColumnHeader columnHeader5;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.Button btnHelp;
		private System.Windows.Forms.StatusBar statusBar1;
		private System.Windows.Forms.Button btnDelStock;
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public frmWarn()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
		}

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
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

		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.btnRun = new System.Windows.Forms.Button();
			this.btnAddStock = new System.Windows.Forms.Button();
			this.btnDel = new System.Windows.Forms.Button();
			this.btnAdd = new System.Windows.Forms.Button();
			this.lsvWarn = new System.Windows.Forms.ListView();
			this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.lsvStock = new System.Windows.Forms.ListView();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
			this.btnClose = new System.Windows.Forms.Button();
			this.btnHelp = new System.Windows.Forms.Button();
			this.statusBar1 = new System.Windows.Forms.StatusBar();
			this.btnDelStock = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// btnRun
			// 
			this.btnRun.Location = new System.Drawing.Point(388, 219);
			this.btnRun.Name = "btnRun";
			this.btnRun.Size = new System.Drawing.Size(80, 23);
			this.btnRun.TabIndex = 3;
			this.btnRun.Text = "运行预警";
			this.btnRun.Click += new System.EventHandler(this.btnRun_Click);
			// 
			// btnAddStock
			// 
			this.btnAddStock.Location = new System.Drawing.Point(388, 136);
			this.btnAddStock.Name = "btnAddStock";
			this.btnAddStock.Size = new System.Drawing.Size(80, 23);
			this.btnAddStock.TabIndex = 2;
			this.btnAddStock.Text = "添加个股...";
			this.btnAddStock.Click += new System.EventHandler(this.btnEdit_Click);
			// 
			// btnDel
			// 
			this.btnDel.Location = new System.Drawing.Point(388, 47);
			this.btnDel.Name = "btnDel";
			this.btnDel.Size = new System.Drawing.Size(80, 23);
			this.btnDel.TabIndex = 1;
			this.btnDel.Text = "删除条件";
			this.btnDel.Click += new System.EventHandler(this.btnDel_Click);
			// 
			// btnAdd
			// 
			this.btnAdd.Location = new System.Drawing.Point(388, 16);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size(80, 23);
			this.btnAdd.TabIndex = 0;
			this.btnAdd.Text = "添加条件...";
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			// 
			// lsvWarn
			// 
			this.lsvWarn.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																					  this.columnHeader5,
																					  this.columnHeader1});
			this.lsvWarn.FullRowSelect = true;
			this.lsvWarn.GridLines = true;
			this.lsvWarn.HideSelection = false;
			this.lsvWarn.Location = new System.Drawing.Point(4, 6);
			this.lsvWarn.MultiSelect = false;
			this.lsvWarn.Name = "lsvWarn";
			this.lsvWarn.Size = new System.Drawing.Size(378, 112);
			this.lsvWarn.TabIndex = 10;
			this.lsvWarn.View = System.Windows.Forms.View.Details;
			this.lsvWarn.SelectedIndexChanged += new System.EventHandler(this.lsvWarn_SelectedIndexChanged);
			// 
			// columnHeader5
			// 
			this.columnHeader5.Text = "预警名称";
			this.columnHeader5.Width = 150;
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "描述";
			this.columnHeader1.Width = 200;
			// 
			// lsvStock
			// 
			this.lsvStock.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																					   this.columnHeader2,
																					   this.columnHeader3,
																					   this.columnHeader4});
			this.lsvStock.FullRowSelect = true;
			this.lsvStock.GridLines = true;
			this.lsvStock.HideSelection = false;
			this.lsvStock.Location = new System.Drawing.Point(4, 128);
			this.lsvStock.Name = "lsvStock";
			this.lsvStock.Size = new System.Drawing.Size(378, 180);
			this.lsvStock.TabIndex = 11;
			this.lsvStock.View = System.Windows.Forms.View.Details;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "股票代码";
			this.columnHeader2.Width = 80;
			// 
			// columnHeader3
			// 
			this.columnHeader3.Text = "股票名称";
			this.columnHeader3.Width = 120;
			// 
			// columnHeader4
			// 
			this.columnHeader4.Text = "类别";
			// 
			// btnClose
			// 
			this.btnClose.Location = new System.Drawing.Point(388, 280);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(80, 23);
			this.btnClose.TabIndex = 12;
			this.btnClose.Text = "退出";
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			// 
			// btnHelp
			// 
			this.btnHelp.Location = new System.Drawing.Point(388, 249);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size(80, 23);
			this.btnHelp.TabIndex = 13;
			this.btnHelp.Text = "帮助";
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			// 
			// statusBar1
			// 
			this.statusBar1.Location = new System.Drawing.Point(0, 314);
			this.statusBar1.Name = "statusBar1";
			this.statusBar1.Size = new System.Drawing.Size(474, 22);
			this.statusBar1.TabIndex = 14;
			// 
			// btnDelStock
			// 
			this.btnDelStock.Location = new System.Drawing.Point(388, 166);
			this.btnDelStock.Name = "btnDelStock";
			this.btnDelStock.Size = new System.Drawing.Size(80, 23);
			this.btnDelStock.TabIndex = 15;
			this.btnDelStock.Text = "删除个股";
			this.btnDelStock.Click += new System.EventHandler(this.btnDelStock_Click);
			// 
			// frmWarn
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(474, 336);
			this.Controls.Add(this.btnDelStock);
			this.Controls.Add(this.statusBar1);
			this.Controls.Add(this.btnHelp);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.lsvStock);
			this.Controls.Add(this.lsvWarn);
			this.Controls.Add(this.btnAdd);
			this.Controls.Add(this.btnDel);
			this.Controls.Add(this.btnAddStock);
			this.Controls.Add(this.btnRun);
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmWarn";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "预警条件管理";
			this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.frmWarn_KeyPress);
			this.Load += new System.EventHandler(this.frmWarn_Load);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmWarn_KeyDown);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Changing the selection, including the selection set in code after an add, reloads the
		/// stock pool for the first selected condition.
		/// </summary>
		private void lsvWarn_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			ShowStock();
		}

		private void btnAdd_Click(object sender, System.EventArgs e)
		{
			frmWarnAdd ds = new frmWarnAdd();
			ds.ShowDialog();
			// Only a Yes result adds a row. The name and memo come from the dialog's public
			// fields.
			if (ds.DialogResult == DialogResult.Yes)
			{
				ListViewItem li = new ListViewItem(ds.gs_Name);
				li.SubItems.Add(ds.gs_Memo);
				lsvWarn.Items.Add(li);
				// Selecting the new last row raises SelectedIndexChanged, so its pool is shown at
				// once.
				lsvWarn.Items[lsvWarn.Items.Count - 1].Selected = true;
			}
			ds.Dispose();
		}

		private void btnDel_Click(object sender, System.EventArgs e)
		{
			int n_Count = lsvWarn.SelectedItems.Count;
			if (n_Count < 1)
			{
				STPub.Prompt("请选中要删除的预警条件！","删除");
				return;
			}
			// The count in the prompt is the number of selected rows, for example "是否删除 1 条预警条件？".
			if (!STPub.Confirm("是否删除 " + n_Count.ToString() +" 条预警条件？","删除")) return;
			string p_File = STPub.WarnPath() + "Config.warn";
			XmlDocument xmldoc = new XmlDocument();
			xmldoc.Load(p_File);
			// 获取根节点
			XmlNodeList Warns = xmldoc.GetElementsByTagName("warn");
			XmlNode root = xmldoc.SelectSingleNode("//root");
			// 去掉一个预警条件
			for (int i = 0;i < n_Count; i++) 
			{
                foreach(XmlNode n in Warns) 
				{
					// A row is matched to its node by the node's trimmed "name" text. Only the
					// first match is removed for each selected row.
					if (n.SelectSingleNode("name").InnerText.Trim() == lsvWarn.SelectedItems[i].Text)
					{
						root.RemoveChild(n);
						break;
					}
				}
			}
			xmldoc.Save(p_File);

			// The loop walks backwards so that removing a row does not shift the indexes still to
			// be visited.
			for(int i = lsvWarn.Items.Count - 1; i > -1; i--) 
			{
				if (lsvWarn.Items[i].Selected) lsvWarn.Items[i].Remove();
			}
			// The stock list is cleared because its condition no longer exists.
			lsvStock.Items.Clear();

			SetStat();
		}

		private void btnHelp_Click(object sender, System.EventArgs e)
		{
			STPub.ExecuteFile("http://www.help-site.example/help.htm");
		}

		private void btnRun_Click(object sender, System.EventArgs e)
		{
			new frmWarnResult().ShowDialog();
		}

		private void frmWarn_Load(object sender, System.EventArgs e)
		{
			// The icon file must sit in the startup folder, or Load fails before ReadWarn runs.
			this.Icon = new System.Drawing.Icon(Application.StartupPath + "\\stock.ico");
			ReadWarn();
		}

		private void btnEdit_Click(object sender, System.EventArgs e)
		{
			int n_Count = lsvWarn.SelectedItems.Count;
			if (n_Count < 1)
			{
				STPub.Prompt("请选中要添加个股的预警条件！","添加");
				return;
			}
			bool b_SigeWarn = false;					// 是否单一预警条件
			string s_Warn = lsvWarn.SelectedItems[0].Text;
			// b_SigeWarn is true only for exactly one selected row. s_Warn is always the first
			// selected name, even when several rows are selected.
			if (n_Count == 1) b_SigeWarn = true;		// 如果选中了多个预警条件，不读取选中预警条件的个股池条件
			frmWarnAddStock ds = new frmWarnAddStock(b_SigeWarn,s_Warn);
			ds.ShowDialog();
			// The pools it gives are plain fields, read after it is released.
			ds.Dispose();
			if (ds.DialogResult != DialogResult.OK) return;
			
			string p_File = STPub.WarnPath() + "Config.warn";
			XmlDocument xmldoc = new XmlDocument();
			xmldoc.Load(p_File);
			XmlNodeList Warns = xmldoc.GetElementsByTagName("warn");
			// 对选中的预警条件设置个股池
			for (int i = 0;i < n_Count; i++) 
			{
				string v_sh,v_sz;
				foreach(XmlNode n in Warns) 
				{
					if (n.SelectSingleNode("name").InnerText.Trim() == lsvWarn.SelectedItems[i].Text)
					{
						v_sh = n.SelectSingleNode("SH").InnerText;
						// Each selected node's SH and SZ text becomes STPub.S1OrS2 of the dialog's
						// value and the node's current value.
						n.SelectSingleNode("SH").InnerText = STPub.S1OrS2(ds.gs_s1,v_sh);
						v_sz = n.SelectSingleNode("SZ").InnerText;
						n.SelectSingleNode("SZ").InnerText = STPub.S1OrS2(ds.gs_s2,v_sz);
						break;
					}
				}
			}
			xmldoc.Save(p_File);

			// The list shows only the first selected condition's pool after the save.
			ShowStock();
		}

		private void ReadWarn() 
		{
			lsvWarn.Items.Clear();
			
			string p_File = STPub.WarnPath() + "Config.warn";
			XmlDocument xmldoc = new XmlDocument();
			xmldoc.Load(p_File);

			// Rows are added in document order, and the text of both columns is trimmed.
			foreach(XmlNode n in xmldoc.GetElementsByTagName("warn"))
			{
				ListViewItem item = new ListViewItem(n.SelectSingleNode("name").InnerText.Trim());
				item.SubItems.Add(n.SelectSingleNode("memo").InnerText.Trim());
				lsvWarn.Items.Add(item);
			}
		}

		private void ShowStock()
		{
			// 没有选中预警，返回
			if (lsvWarn.SelectedItems.Count <= 0) return;

			// 取上证个股池和深证个股池的条件
			string v_name = lsvWarn.SelectedItems[0].Text;
			// If no node matches, both pool strings stay empty when they are passed to
			// BlockFun.GetAllStock. Without a break, the last matching node wins.
			string v_sh = "";
			string v_sz = "";
			string p_File = STPub.WarnPath() + "Config.warn";
			XmlDocument xmldoc = new XmlDocument();
			xmldoc.Load(p_File);
			foreach(XmlNode n in xmldoc.GetElementsByTagName("warn"))
			{
				if (n.SelectSingleNode("name").InnerText.Trim() == v_name)
				{
					v_sh = n.SelectSingleNode("SH").InnerText.Trim();
					v_sz = n.SelectSingleNode("SZ").InnerText.Trim();
				}
			}

			// 取出个股池内的股票，合并，显示
			STData.CSelection sh_select = BlockFun.GetAllStock(v_sh,"1");
			STData.CSelection sz_select = BlockFun.GetAllStock(v_sz,"2");
			// The two pool selections are OR-combined into one selection, which is then tested by
			// code-table index.
			STData.CSelection cSelection = new STData.CSelection();
			cSelection.OrSelection(sh_select);
			cSelection.OrSelection(sz_select);
			lsvStock.BeginUpdate();
			lsvStock.Items.Clear();
			// Stocks are listed in code-table order, with a label column taken from
			// GetIsShangHaiOfNo.
			for (int i = 0; i < STData.CodeTable.TotleNumber; i++) 
			{
				if (cSelection.IsSelected(i))
				{
					ListViewItem item = new ListViewItem(STData.CodeTable.GetCodeOfNo(i));
					item.SubItems.Add(STData.CodeTable.GetNameOfNo(i));
					item.SubItems.Add(STData.CodeTable.GetIsShangHaiOfNo(i)?"上证":"深证");
					lsvStock.Items.Add(item);
				}
			}
			lsvStock.EndUpdate();
			// The status bar shows the new row count, for example "一共有 12 只".
			SetStat();
		}

		private void SetStat()
		{
			statusBar1.Text = "一共有 " + lsvStock.Items.Count.ToString() + " 只";
		}

		private void btnDelStock_Click(object sender, System.EventArgs e)
		{
			// Nothing happens unless a condition is selected, because the rebuilt pool is saved to
			// the first selected condition.
			if (lsvWarn.SelectedItems.Count < 1) return;

			lsvStock.BeginUpdate();
			// Selected stock rows are removed backwards so the remaining indexes stay valid.
			for(int i = lsvStock.Items.Count - 1; i > -1; i--) 
			{
				if (lsvStock.Items[i].Selected) lsvStock.Items[i].Remove();
			}
			lsvStock.EndUpdate();

			string v_sh = "";
			string v_sz = "";
			// The pools are rebuilt from the remaining rows as comma-terminated code lists. For
			// example, rows 600000 and 600001 labelled 上证 give SH "600000,600001,". Any row not
			// labelled 上证 goes to SZ.
			for (int i = 0; i < lsvStock.Items.Count; i++)
			{
				if (lsvStock.Items[i].SubItems[2].Text == "上证")
					v_sh = v_sh + lsvStock.Items[i].Text + ",";
				else
					v_sz = v_sz + lsvStock.Items[i].Text + ",";
			}

			string p_File = STPub.WarnPath() + "Config.warn";
			XmlDocument xmldoc = new XmlDocument();
			xmldoc.Load(p_File);
			// The rebuilt lists replace the matching node's SH and SZ text completely.
			foreach(XmlNode n in xmldoc.GetElementsByTagName("warn"))
			{
				if (n.SelectSingleNode("name").InnerText.Trim() == lsvWarn.SelectedItems[0].Text)
				{
					n.SelectSingleNode("SH").InnerText = v_sh;
					n.SelectSingleNode("SZ").InnerText = v_sz;
					break;
				}
			}
			xmldoc.Save(p_File);

			SetStat();
		}

		private void frmWarn_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// KeyPreview is set, so the form sees Esc (character 27) first. Setting DialogResult
			// closes the modal dialog.
			if (e.KeyChar == 27)
			{
				this.DialogResult = DialogResult.Cancel;
			}
		}

		private void frmWarn_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// F1 opens the same help page as the Help button.
			if (e.KeyCode == Keys.F1)
			{
				STPub.ExecuteFile("http://www.help-site.example/help.htm");
			}
		}
	}
}
