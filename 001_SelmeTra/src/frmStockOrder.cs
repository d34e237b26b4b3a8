/*
 * Builds a ranking table of stocks for one chosen sector. A ranking button names an entry in
 * Sys.list, and RunCompile drives the work: CreateListView rebuilds the columns from that entry
 * and returns its script, the script is compiled and its Compute routine runs over the stocks in
 * Sel, and PaintListView pulls per-column colours, values and text from the compiled library to
 * fill the rows. Column values are kept in static arrays on STPub, which SorterClass reads through
 * each row's Tag when a header or a column-menu item is clicked. The sector is restored from
 * Config.list on load and written back on closing, and GetSel must run before RunCompile so Sel
 * matches the sector shown in txtBlock.
 */
using BrariTia.Global;
using BrariTia.Picture;
using BrariTia.Runtime;
using STData;
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace SelmeTra
{
	/// <summary>
	/// frmStockOrder 的摘要说明。
	/// </summary>
	public class frmStockOrder : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListView lsvStock;
		private System.Windows.Forms.Panel panTop;
		private System.Windows.Forms.Panel panBottom;
		private System.Windows.Forms.Panel panel4;
		private System.Windows.Forms.Button btnHideK;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.Panel panlsv;
		private System.Windows.Forms.Splitter splitter2;
		private System.Windows.Forms.Panel panZB;
		private System.Windows.Forms.Label lblInfo;
		private System.Windows.Forms.TextBox txtBlock;
		private System.Windows.Forms.Button btnSelBlock;
		private System.Windows.Forms.Button btnOrderL;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.ContextMenu menuOrder;
		private System.Windows.Forms.Button btnOrder1;
		private System.Windows.Forms.Button btnOrder2;
		private System.Windows.Forms.Button btnOrder3;
		private System.Windows.Forms.Button btnOrder4;
		private System.Windows.Forms.Button btnOrder5;
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private PicZhiBiao picZB;
		/// <summary>
		/// Maps a row's Tag (its position among selected stocks) to the stock number in CodeTable;
		/// filled by PaintListView and read by lsvStock_Click.
		/// </summary>
		private int[] iStockID;
		/// <summary>
		/// Indexed first by data column (list column minus 3), then by row Tag; each entry is a
		/// packed colour returned by the script.
		/// </summary>
		private int[][] iForeColor;
		private int[][] iBackColor;
		private string[] sName;
		private string[] sType;
		/// <summary>
		/// Display text per data column and row, as returned by the script's GetText.
		/// </summary>
		private string[][] sText;
		private System.Windows.Forms.ToolTip trvHint;
		/// <summary>
		/// Both strings are built with a trailing comma, so Split yields one extra empty element;
		/// PaintListView reads only the first n entries.
		/// </summary>
		private string ColName="";                                 // 排行列表：列名
		private string ColType="";                                 // 排行列表：列类型
		private CFunLib FunLib=null;                               // 排行列表它   
		/// <summary>
		/// When true, compile errors are reported without showing the script text; CreateListView
		/// sets it from the two outputs of Search.GetScript.
		/// </summary>
		private bool gb_JM=true;
		private string gs_SelText="";
		private CSelection Sel=null;
		/// <summary>
		/// List column index of the initial sort column: the configured sortcol plus the three
		/// fixed columns.
		/// </summary>
		private int SortCol=0;
		/// <summary>
		/// Holds "Asc" or "Desc", derived from the sortadd element of the chosen list entry.
		/// </summary>
		private string sAsc;
		/// <summary>
		/// Name of the last ranking started by a button; btnSelBlock_Click reruns it after the
		/// sector changes.
		/// </summary>
		private string sOrder="";
		public frmStockOrder(string SelText)
		{
			InitializeComponent();

			gs_SelText=SelText;
		}


		private void btnHelp_Click(object sender, System.EventArgs e)
		{
			
			STPub.ExecuteFile("http://www.stockhelp.example/help.htm");
		}

		/// <summary>
		/// Toggles the chart panel and keeps the button caption in step with its visibility.
		/// </summary>
		private void btnHideK_Click(object sender, System.EventArgs e)
		{
			panZB.Visible=!panZB.Visible;
			if(panZB.Visible)
				btnHideK.Text="隐藏K线";
			else
				btnHideK.Text="显示K线";
		}


		/// <summary>
		/// The menu gets one item per data column in CreateListView, so it stays empty until a
		/// ranking has been run; it opens at the button's right edge.
		/// </summary>
		private void btnOrderL_Click(object sender, System.EventArgs e)
		{
			if(menuOrder.MenuItems.Count<1)
				STPub.Prompt("请选择一个排行方式，再点击本按钮！","提示");
			else
				menuOrder.Show(btnOrderL, new Point(btnOrderL.Width,0)); 
		}

		private void btnSelBlock_Click(object sender, System.EventArgs e)
		{
			string sKind="",sName="";
			// The chosen kind goes into txtBlock.Tag because GetSel and WriteSelBlock read the
			// block file name from there.
			if(BlockFun.ShowSelBlock(-1,-1,true,false,ref sKind,ref sName))
			{
				txtBlock.Text=sName;
				txtBlock.Tag=sKind;


				// Sel is reloaded before rerunning so the ranking covers the new sector.
				GetSel();
			
				if(sOrder!=null && ! sOrder.Equals(""))
					RunCompile(sOrder);
			}
		}

		/// <summary>
		/// Clears the menu and column strings, rebuilds the three fixed columns, then adds one
		/// column and one menu item per col element of the list entry whose name matches; returns
		/// the decoded script, or an empty string with gb_JM left true when no entry matches.
		/// </summary>
		private string CreateListView(string sName)
		{
			menuOrder.MenuItems.Clear();

			gb_JM=true;

            string sScript="";
  
            this.ColType="";
            this.ColName="";

            //创建ListView的列
            this.lsvStock.Columns.Clear();

            System.Windows.Forms.ColumnHeader hdr=new System.Windows.Forms.ColumnHeader();
            hdr.Text="序号";
            hdr.Width=40;
            this.lsvStock.Columns.Add(hdr);
      
            hdr=new System.Windows.Forms.ColumnHeader();
            hdr.Text="代码";
            hdr.Width=50;
            this.lsvStock.Columns.Add(hdr);
      
            hdr=new System.Windows.Forms.ColumnHeader();
            hdr.Text="名称";
            hdr.Width=60;
            this.lsvStock.Columns.Add(hdr);

            lsvStock.Items.Clear();

			XmlDocument xmldoc=new XmlDocument();  
			xmldoc.Load(STPub.ListPath() + "Sys.list");
            
			foreach(XmlNode xn in xmldoc.GetElementsByTagName("list"))
			{
				if(xn.SelectSingleNode("name").InnerText.Trim()!=sName)continue;

				sAsc=xn.SelectSingleNode("sortadd").InnerText.Trim();
				if(sAsc=="no")
					sAsc="Desc";
				else
					sAsc="Asc";

				sScript=xn.SelectSingleNode("script").InnerText.Trim();

				// Example: sortcol 0 gives SortCol 3, the first script-defined column.
				SortCol=Convert.ToInt32(xn.SelectSingleNode("sortcol").InnerText.Trim())+3;

				foreach(XmlNode xn2 in xn.SelectNodes("col"))
				{
					ColType=ColType + xn2.SelectSingleNode("type").InnerText.Trim().ToLower() + ",";
					string Align=xn2.SelectSingleNode("align").InnerText.Trim().ToLower();

					ColName=ColName + xn2.SelectSingleNode("name").InnerText.Trim() + ",";
	
					hdr=new System.Windows.Forms.ColumnHeader();
					hdr.Text=xn2.SelectSingleNode("name").InnerText.Trim();
					hdr.Width=Convert.ToInt32(xn2.SelectSingleNode("width").InnerText.Trim());
					this.lsvStock.Columns.Add(hdr);

					if(Align=="right")
						lsvStock.Columns[lsvStock.Columns.Count-1].TextAlign=HorizontalAlignment.Right;

					menuOrder.MenuItems.Add(hdr.Text).Click+=new EventHandler(OrderMenuClick);
				}

			
				string sCiphertext="",sScript2="";
                Search.GetScript(sScript,ref sCiphertext,ref sScript2);

				// Equal outputs from GetScript leave gb_JM false, which lets RunCompile show the
				// script on a compile error.
				gb_JM= sCiphertext != sScript2;

				return sScript2;
			}


            return sScript;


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

		
		/// <summary>
		/// Saves the current sector so ReadConfig restores it next time.
		/// </summary>
		private void frmStockOrder_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			WriteSelBlock();
		}

		private void frmStockOrder_KeyDown(object sender, KeyEventArgs e)
		{
			if(e.KeyCode==Keys.F1)
				STPub.ExecuteFile("http://www.stockhelp.example/help.htm");
		}

		private void frmStockOrder_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Character 27 is Escape; setting DialogResult closes the form when it is shown as a
			// dialog.
			if(e.KeyChar==(Char)27)
				DialogResult=DialogResult.Cancel;
	
		}

		/// <summary>
		/// ReadConfig must come before GetSel, since GetSel reads the sector kind and name from
		/// txtBlock.
		/// </summary>
		private void frmStockOrder_Load(object sender, System.EventArgs e)
		{
			Icon=new System.Drawing.Icon(Application.StartupPath+"\\stock.ico");

			ReadList();

			ReadConfig();


            GetSel();
		}

 
		/// <summary>
		/// Loads the codes of the named group from the block file of the kind stored in
		/// txtBlock.Tag into Sel.
		/// </summary>
		private void GetSel()
		{
			String sName=txtBlock.Tag.ToString();
			String sGroupName=txtBlock.Text;
			BlockFun.ReadCodes(STPub.BlockPath()+sName+".block",sGroupName,ref Sel);

		}

		/// <summary>
		/// panZB starts hidden, and KeyPreview lets the form's key handlers see F1 and Escape
		/// before child controls do.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.btnHideK = new System.Windows.Forms.Button();
			this.lsvStock = new System.Windows.Forms.ListView();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.panel4 = new System.Windows.Forms.Panel();
			this.btnOrder5 = new System.Windows.Forms.Button();
			this.btnOrder4 = new System.Windows.Forms.Button();
			this.btnOrder3 = new System.Windows.Forms.Button();
			this.btnOrder2 = new System.Windows.Forms.Button();
			this.btnOrder1 = new System.Windows.Forms.Button();
			this.lblInfo = new System.Windows.Forms.Label();
			this.txtBlock = new System.Windows.Forms.TextBox();
			this.btnSelBlock = new System.Windows.Forms.Button();
			this.btnOrderL = new System.Windows.Forms.Button();
			this.panTop = new System.Windows.Forms.Panel();
			this.panlsv = new System.Windows.Forms.Panel();
			this.splitter2 = new System.Windows.Forms.Splitter();
			this.panZB = new System.Windows.Forms.Panel();
			this.picZB = new BrariTia.Picture.PicZhiBiao();
			this.panBottom = new System.Windows.Forms.Panel();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.trvHint = new System.Windows.Forms.ToolTip(this.components);
			this.menuOrder = new System.Windows.Forms.ContextMenu();
			this.panel4.SuspendLayout();
			this.panTop.SuspendLayout();
			this.panlsv.SuspendLayout();
			this.panZB.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnHideK
			// 
			this.btnHideK.Location = new System.Drawing.Point(436, 8);
			this.btnHideK.Name = "btnHideK";
			this.btnHideK.Size = new System.Drawing.Size(64, 23);
			this.btnHideK.TabIndex = 7;
			this.btnHideK.Text = "显示K线";
			this.btnHideK.Click += new System.EventHandler(this.btnHideK_Click);
			// 
			// lsvStock
			// 
			this.lsvStock.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {  this.columnHeader3,   this.columnHeader1,   this.columnHeader2});
			this.lsvStock.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lsvStock.FullRowSelect = true;
			this.lsvStock.GridLines = true;
			this.lsvStock.HideSelection = false;
			this.lsvStock.Location = new System.Drawing.Point(0, 72);
			this.lsvStock.Name = "lsvStock";
			this.lsvStock.Size = new System.Drawing.Size(509, 454);
			this.lsvStock.TabIndex = 2;
			this.lsvStock.View = System.Windows.Forms.View.Details;
			this.lsvStock.Click += new System.EventHandler(this.lsvStock_Click);
			this.lsvStock.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lsvStock_ColumnClick);
			// 
			// columnHeader3
			// 
			this.columnHeader3.Text = "序号";
			this.columnHeader3.Width = 40;
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "代码";
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "名称";
			// 
			// panel4
			// 
			this.panel4.BackColor = System.Drawing.SystemColors.Control;
			this.panel4.Controls.Add(this.btnOrder5);
			this.panel4.Controls.Add(this.btnOrder4);
			this.panel4.Controls.Add(this.btnOrder3);
			this.panel4.Controls.Add(this.btnOrder2);
			this.panel4.Controls.Add(this.btnOrder1);
			this.panel4.Controls.Add(this.lblInfo);
			this.panel4.Controls.Add(this.txtBlock);
			this.panel4.Controls.Add(this.btnSelBlock);
			this.panel4.Controls.Add(this.btnOrderL);
			this.panel4.Controls.Add(this.btnHideK);
			this.panel4.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel4.Location = new System.Drawing.Point(0, 0);
			this.panel4.Name = "panel4";
			this.panel4.Size = new System.Drawing.Size(509, 72);
			this.panel4.TabIndex = 1;
			// 
			// btnOrder5
			// 
			this.btnOrder5.Location = new System.Drawing.Point(396, 40);
			this.btnOrder5.Name = "btnOrder5";
			this.btnOrder5.Size = new System.Drawing.Size(104, 23);
			this.btnOrder5.TabIndex = 9;
			this.btnOrder5.Text = "一年内的涨跌幅";
			this.btnOrder5.Click += new System.EventHandler(this.btnOrder5_Click);
			// 
			// btnOrder4
			// 
			this.btnOrder4.Location = new System.Drawing.Point(312, 40);
			this.btnOrder4.Name = "btnOrder4";
			this.btnOrder4.TabIndex = 8;
			this.btnOrder4.Text = "震幅排行";
			this.btnOrder4.Click += new System.EventHandler(this.btnOrder4_Click);
			// 
			// btnOrder3
			// 
			this.btnOrder3.Location = new System.Drawing.Point(204, 40);
			this.btnOrder3.Name = "btnOrder3";
			this.btnOrder3.Size = new System.Drawing.Size(104, 23);
			this.btnOrder3.TabIndex = 7;
			this.btnOrder3.Text = "超买、超卖排行";
			this.btnOrder3.Click += new System.EventHandler(this.btnOrder3_Click);
			// 
			// btnOrder2
			// 
			this.btnOrder2.Location = new System.Drawing.Point(88, 40);
			this.btnOrder2.Name = "btnOrder2";
			this.btnOrder2.Size = new System.Drawing.Size(112, 23);
			this.btnOrder2.TabIndex = 6;
			this.btnOrder2.Text = "涨幅、5日涨幅排行";
			this.btnOrder2.Click += new System.EventHandler(this.btnOrder2_Click);
			// 
			// btnOrder1
			// 
			this.btnOrder1.Location = new System.Drawing.Point(8, 40);
			this.btnOrder1.Name = "btnOrder1";
			this.btnOrder1.TabIndex = 5;
			this.btnOrder1.Text = "常规排行";
			this.btnOrder1.Click += new System.EventHandler(this.button1_Click);
			// 
			// lblInfo
			// 
			this.lblInfo.AutoSize = true;
			this.lblInfo.Location = new System.Drawing.Point(8, 11);
			this.lblInfo.Name = "lblInfo";
			this.lblInfo.Size = new System.Drawing.Size(91, 17);
			this.lblInfo.TabIndex = 0;
			this.lblInfo.Text = "请选择排行方式";
			// 
			// txtBlock
			// 
			this.txtBlock.Location = new System.Drawing.Point(136, 8);
			this.txtBlock.Name = "txtBlock";
			this.txtBlock.ReadOnly = true;
			this.txtBlock.Size = new System.Drawing.Size(128, 21);
			this.txtBlock.TabIndex = 10;
			this.txtBlock.Text = "";
			// 
			// btnSelBlock
			// 
			this.btnSelBlock.Location = new System.Drawing.Point(276, 8);
			this.btnSelBlock.Name = "btnSelBlock";
			this.btnSelBlock.Size = new System.Drawing.Size(64, 23);
			this.btnSelBlock.TabIndex = 15;
			this.btnSelBlock.Text = "选择板块";
			this.btnSelBlock.Click += new System.EventHandler(this.btnSelBlock_Click);
			// 
			// btnOrderL
			// 
			this.btnOrderL.Location = new System.Drawing.Point(356, 8);
			this.btnOrderL.Name = "btnOrderL";
			this.btnOrderL.Size = new System.Drawing.Size(64, 23);
			this.btnOrderL.TabIndex = 16;
			this.btnOrderL.Text = "排行列";
			this.btnOrderL.Click += new System.EventHandler(this.btnOrderL_Click);
			// 
			// panTop
			// 
			this.panTop.Controls.Add(this.panlsv);
			this.panTop.Controls.Add(this.splitter2);
			this.panTop.Controls.Add(this.panZB);
			this.panTop.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panTop.Location = new System.Drawing.Point(0, 0);
			this.panTop.Name = "panTop";
			this.panTop.Size = new System.Drawing.Size(896, 526);
			this.panTop.TabIndex = 1;
			// 
			// panlsv
			// 
			this.panlsv.Controls.Add(this.lsvStock);
			this.panlsv.Controls.Add(this.panel4);
			this.panlsv.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panlsv.Location = new System.Drawing.Point(0, 0);
			this.panlsv.Name = "panlsv";
			this.panlsv.Size = new System.Drawing.Size(509, 526);
			this.panlsv.TabIndex = 3;
			// 
			// splitter2
			// 
			this.splitter2.BackColor = System.Drawing.Color.Wheat;
			this.splitter2.Dock = System.Windows.Forms.DockStyle.Right;
			this.splitter2.Location = new System.Drawing.Point(509, 0);
			this.splitter2.Name = "splitter2";
			this.splitter2.Size = new System.Drawing.Size(3, 526);
			this.splitter2.TabIndex = 5;
			this.splitter2.TabStop = false;
			// 
			// panZB
			// 
			this.panZB.Controls.Add(this.picZB);
			this.panZB.Dock = System.Windows.Forms.DockStyle.Right;
			this.panZB.Location = new System.Drawing.Point(512, 0);
			this.panZB.Name = "panZB";
			this.panZB.Size = new System.Drawing.Size(384, 526);
			this.panZB.TabIndex = 4;
			this.panZB.Visible = false;
			// 
			// picZB
			// 
			this.picZB.BeginNo = 1;
			this.picZB.CooWidth = 40;
			this.picZB.Dock = System.Windows.Forms.DockStyle.Fill;
			this.picZB.Location = new System.Drawing.Point(0, 0);
			this.picZB.Name = "picZB";
			this.picZB.Size = new System.Drawing.Size(384, 526);
			this.picZB.TabIndex = 0;
			this.picZB.ViewDays = 100;
			// 
			// panBottom
			// 
			this.panBottom.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panBottom.Location = new System.Drawing.Point(0, 0);
			this.panBottom.Name = "panBottom";
			this.panBottom.Size = new System.Drawing.Size(896, 526);
			this.panBottom.TabIndex = 2;
			// 
			// splitter1
			// 
			this.splitter1.BackColor = System.Drawing.Color.Orange;
			this.splitter1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.splitter1.Location = new System.Drawing.Point(0, 523);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(896, 3);
			this.splitter1.TabIndex = 3;
			this.splitter1.TabStop = false;
			// 
			// trvHint
			// 
			this.trvHint.AutomaticDelay = 100;
			// 
			// frmStockOrder
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(896, 526);
			this.Controls.Add(this.splitter1);
			this.Controls.Add(this.panTop);
			this.Controls.Add(this.panBottom);
			this.KeyPreview = true;
			this.MinimizeBox = false;
			this.Name = "frmStockOrder";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "股票狙击手—股市排行榜";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmStockOrder_KeyDown);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.frmStockOrder_Closing);
			this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.frmStockOrder_KeyPress);
			this.Load += new System.EventHandler(this.frmStockOrder_Load);
			this.panel4.ResumeLayout(false);
			this.panTop.ResumeLayout(false);
			this.panlsv.ResumeLayout(false);
			this.panZB.ResumeLayout(false);
			this.ResumeLayout(false);

		}


		private void lsvStock_Click(object sender, System.EventArgs e)
		{
			// Row Tag is the original row position, which stays with the item through sorting, so
			// iStockID still finds the right stock for the chart.
			if(lsvStock.SelectedItems.Count==0 || lsvStock.SelectedItems[0]==null)
				return;
				
	
			panZB.Visible=true;
			btnHideK.Text="隐藏K线";
			picZB.SetStock(iStockID[Convert.ToInt32(lsvStock.SelectedItems[0].Tag)]);

		}

		private void lsvStock_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{
			// Columns 0 to 2 are the fixed number, code and name columns and are not sortable.
			if(e.Column>2)
				MyColumnClick(e.Column);
		}




		/// <summary>
		/// Strips the arrow from every other data header, then toggles the clicked one: "↑" becomes
		/// "↓" and sorts descending, while "↓" or no arrow becomes "↑" and sorts ascending.
		/// Example: clicking header "A" gives "A↑" ascending, and a second click gives "A↓"
		/// descending. Assigning ListViewItemSorter triggers the sort.
		/// </summary>
		private void MyColumnClick(int n)
		{
			try
			{
				int i;
				string s;
				for (i=3;i<lsvStock.Columns.Count;i++)
				{
					if(n!=i)
					{
						s=lsvStock.Columns[i].Text;
						// Arrows are always appended as the last character, so removing the final
						// character clears them.
						if(s.IndexOf("↑")>0 || s.IndexOf("↓")>0)
						{
							lsvStock.Columns[i].Text=s.Remove(s.Length-1,1);
						}
					}
				}

				string sOld=lsvStock.Columns[n].Text;
				if(sOld.IndexOf("↑")>0)
				{
					lsvStock.Columns[n].Text=sOld.Replace("↑","↓");
					// sType is indexed by data column, hence n-3.
					SorterClass sc=new SorterClass(n,sType[n-3],"Desc");
					lsvStock.ListViewItemSorter=sc;
				}
				else 
				{
					if(sOld.IndexOf("↓")>0)
						lsvStock.Columns[n].Text=sOld.Replace("↓","↑");
					else
						lsvStock.Columns[n].Text=sOld+"↑";
					SorterClass sc=new SorterClass(n,sType[n-3],"Asc");
					lsvStock.ListViewItemSorter=sc;
				}

				// After sorting, the first column is renumbered so it shows the rank; the Tag
				// values stay unchanged.
				for(i=0;i<lsvStock.Items.Count;i++)
				{
					lsvStock.Items[i].Text=(i+1).ToString();
					
				}
                lblInfo.Text = "排行列：" + this.lsvStock.Columns[n].Text;
			}
			catch
			{
			}

		}


		/// <summary>
		/// Finds the header that starts with the menu text and is at most one character longer, so
		/// it matches with or without an arrow. Example: menu "A" matches "A" or "A↑" but not
		/// "ABC".
		/// </summary>
		private void OrderMenuClick(object sender, System.EventArgs e)
		{
			string sColName=((MenuItem)sender).Text;

			for(int i=0;i<lsvStock.Columns.Count;i++)
			{
				string scol=lsvStock.Columns[i].Text;
				if(scol.IndexOf(sColName)==0)
					if(scol.Length==sColName.Length || scol.Length==sColName.Length+1)
				{
					MyColumnClick(i);
					break;
				}
			}
		}

		
		/// <summary>
		/// For each data column it sets __ColName, then runs GetForeColor, GetBackColor, GetDouble
		/// or GetString depending on the column type, and GetText; any null or empty result raises
		/// an alert and stops the fill. Rows are then added for each selected stock in CodeTable
		/// order.
		/// </summary>
		private void PaintListView()
		{
			int n=lsvStock.Columns.Count-3;

			iForeColor=new int[n][];
			iBackColor=new int[n][];
			// These static arrays are rebuilt on each run and read by SorterClass through the row
			// Tag.
			STPub.dDoubleData=new double[n][];
			STPub.sStringData=new string[n][];
			
			sText=new string[n][];
           
            sType = ColType.Split(',');
            sName = ColName.Split(',');
			
			int i;
			for (i=0;i<n;i++)
			{
				FunLib.Environment.Session.SetVar("__ColName",CVar.GetVarString(sName[i]));
				CVar var=FunLib.Run("GetForeColor");
				if(var==null)
				{
					STPub.Alert("运行错误","错误");
					return;
				}

				iForeColor[i]=var.GetIntArray();
				if (iForeColor[i]==null || iForeColor[i].Length==0)
				{
					STPub.Alert("运行错误：没有数据","错误");
					return;
				}


				var=FunLib.Run("GetBackColor");
				if(var==null)
				{
					STPub.Alert("运行错误","错误");
					return;
				}

				iBackColor[i]=var.GetIntArray();
				if (iBackColor[i]==null || iBackColor[i].Length==0)
				{
					STPub.Alert("运行错误：没有数据","错误");
					return;
				}

				if(sType[i]=="double")
				{
					var=FunLib.Run("GetDouble");
					if(var==null)
					{
						STPub.Alert("运行错误","错误");
						return;
					}

					STPub.dDoubleData[i]=var.GetDoubleArray();
					if (STPub.dDoubleData[i]==null || STPub.dDoubleData[i].Length==0)
					{
						STPub.Alert("运行错误：没有数据","错误");
						return;
					}
				}
				else
				{
					var=FunLib.Run("GetString");
					if(var==null)
					{
						STPub.Alert("运行错误","错误");
						return;
					}

					STPub.sStringData[i]=var.GetStringArray();
					if (STPub.sStringData[i]==null || STPub.sStringData[i].Length==0)
					{
						STPub.Alert("运行错误：没有数据","错误");
						return;
					}
				}

				var=FunLib.Run("GetText");
				if(var==null)
				{
					STPub.Alert("运行错误","错误");
					return;
				}

				sText[i]=var.GetStringArray();
				if (sText[i]==null || sText[i].Length==0)
				{
					STPub.Alert("运行错误：没有数据","错误");
					return;
				}

			
			}

			//复制股票数据
			int j=0;
            // Arrays returned by the script are indexed by j, the stock's position among the
            // selected stocks in CodeTable order.
            iStockID = new int[Sel.SelectedNumber];
            for (int k = 0; k < CodeTable.TotleNumber; k++)
            {
                if (!Sel.IsSelected(k))
                    continue;
                
				iStockID[j]=k;

				//添加新的ListViewItem项
                int no = j + 1;
                ListViewItem lvi = new ListViewItem(no.ToString());
				// Tag keeps j so sorting and clicks can find this row's data after rows are
				// reordered.
				lvi.Tag=j;
				lvi.UseItemStyleForSubItems=false;

                lvi.SubItems.Add(CodeTable.GetCodeOfNo(k));
                lvi.SubItems.Add(CodeTable.GetNameOfNo(k));


				for(i=0;i<n;i++)
				{
					int red,green,blue;
					// The return value of Pic.SplitColor is used as the alpha argument of
					// Color.FromArgb.
					Color ForeColor=Color.FromArgb(Pic.SplitColor((uint)iForeColor[i][j],out red,out green,out blue),red,green,blue);
					Color BackColor=Color.FromArgb(Pic.SplitColor((uint)iBackColor[i][j],out red,out green,out blue),red,green,blue);

					lvi.SubItems.Add(sText[i][j],ForeColor,BackColor,this.lsvStock.Font);

				}
				lsvStock.Items.Add(lvi);

				j++;
			}
		}

		/// <summary>
		/// Restores the sector from Config.list, keeping it only if its block file still lists a
		/// block with that group name; otherwise, or if loading throws, the default sector is set.
		/// </summary>
		private void ReadConfig()
		{
			XmlDocument xmldoc=new XmlDocument();  
			xmldoc.Load(STPub.ListPath() + "Config.list");

			String sKind=xmldoc.SelectSingleNode("//root//gather").InnerText;
			String sGroupName=xmldoc.SelectSingleNode("//root//block").InnerText;
			
			// If the saved sector's block file cannot be loaded, or no longer holds the saved
			// group, the default sector is used instead.
			try
			{
				xmldoc.Load(STPub.BlockPath()+sKind+".block");
			
				foreach(XmlNode xn in xmldoc.GetElementsByTagName("block"))
				{
					if(xn.SelectSingleNode("name").InnerText.Trim()!=sGroupName)continue;
				
					txtBlock.Text=sGroupName;
					txtBlock.Tag=sKind;
					
					return;
				}
				txtBlock.Text="上证Ａ股";
				txtBlock.Tag="系统板块";
			}
			catch
			{
				txtBlock.Text="上证Ａ股";
				txtBlock.Tag="系统板块";
			}

		}

		private void ReadList()
		{
		}


		private void RunCompile(  string sSelNodeText)
		{
			// Clearing the sorter stops the ListView from re-sorting while items are removed and
			// added.
			lsvStock.ListViewItemSorter=null;
            string script = CreateListView(sSelNodeText);


            // 解读脚本
            FunLib = Run.CompileFile(script);

            if (Run.Err.IsErr())
            {
                // 报编译错误
                string s;
                s = "编译错误！\r\n";
                s = s + "错误信息：" + Run.Err.ErrMsg + "\r\n";
                s = s + "位置：行 " + Run.Err.ErrRow.ToString() + " ,列 " + Run.Err.ErrCol.ToString();

                // When gb_JM is set, only a short message is shown instead of the error dialog
                // that includes the script.
                if(gb_JM)
                    STPub.Alert("本脚本已被加密，但是编译有错误，不显示脚本内容！","编译");
                else
                    new frmSearchError(s,script).ShowDialog();  
            }
            else if (FunLib == null)
            {
                STPub.Alert("运行错误", "错误");
                this.lsvStock.Items.Clear();
            }
            else 
            {
                // The environment limits the run to the stocks in Sel and shows a progress bar.
                CEnvironment pEnvironment = new CEnvironment();
                pEnvironment.SetBeginBlock(this.Sel);
                pEnvironment.m_IsUseProgBar = true;
                FunLib.Environment = pEnvironment;

                // Compute returning 1 means data is ready to display; 2 is accepted without
                // changes; anything else is reported as a run error.
                CVar ret = FunLib.Run("Compute");
                if (ret != null && ret.ToInt() == 1)
                {
                    PaintListView();

                    // The arrow marks the initial sort column the same way MyColumnClick does, so
                    // later clicks toggle from it.
                    if(sAsc=="Asc")
                        lsvStock.Columns[SortCol].Text=lsvStock.Columns[SortCol].Text + "↑";
                    else
                        lsvStock.Columns[SortCol].Text=lsvStock.Columns[SortCol].Text + "↓";

                    SorterClass sc=new SorterClass(SortCol,sType[SortCol-3],sAsc);
                    lsvStock.ListViewItemSorter=sc;

                    for(int i=0;i<lsvStock.Items.Count;i++)
                    {
                        lsvStock.Items[i].Text=(i+1).ToString();
                    
                    }
                    lblInfo.Text = "排行列：" + this.lsvStock.Columns[SortCol].Text;


                }
                else if (ret != null && ret.ToInt() == 2)
                {

                }
                else
                {
                    STPub.Alert("运行错误", "错误");
                }
            }

		}

  
		private void trvKind_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			// Only child nodes start a ranking; top-level nodes are skipped.
			if(e.Node.Parent!=null)
				RunCompile(e.Node.Text);
			
		}


		private void trvKind_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
		}
	




		/// <summary>
		/// Overwrites Config.list with the gather and block elements that ReadConfig reads; the
		/// values are XML-escaped before being embedded.
		/// </summary>
		private void WriteSelBlock()
		{
            String sKind = txtBlock.Tag.ToString();
            String sGroupName = txtBlock.Text;

			string cfgfile=STPub.ListPath() + "Config.list";
			XmlDocument xmldoc=new XmlDocument();  

			string s="<?xml version='1.0' encoding='utf-8' ?>"
				+ "<root><gather>"+System.Security.SecurityElement.Escape(sKind)+"</gather>"
				+ "<block>"+System.Security.SecurityElement.Escape(sGroupName)+"</block></root>";

			xmldoc.LoadXml(s);
			xmldoc.Save(cfgfile);

		}

        private void button1_Click(object sender, System.EventArgs e)
        {
            // sOrder is set after the run so a later sector change repeats this ranking.
            RunCompile("今日常规排行");
            sOrder = "今日常规排行";
        }

        private void btnOrder2_Click(object sender, System.EventArgs e)
        {
            RunCompile("涨幅、5日涨幅排行");
            sOrder = "涨幅、5日涨幅排行";
        }

        private void btnOrder3_Click(object sender, System.EventArgs e)
        {
            RunCompile("超买超卖排行榜");
            sOrder = "超买超卖排行榜";
        }

        private void btnOrder4_Click(object sender, System.EventArgs e)
        {
            RunCompile("震幅一览表");
            sOrder = "震幅一览表";
        }

        private void btnOrder5_Click(object sender, System.EventArgs e)
        {
            RunCompile("一年内的涨跌幅排行");
            sOrder = "一年内的涨跌幅排行";
        }





        /// <summary>
        /// 默认情况下，两个数组中的元素通过使用 IComparable 接口来相互比较，这是由每个元素提供的。
        /// 铕使用 IComparer 接口，而不必使用默认的比较器。
        /// </summary>
        public class SorterClass : System.Collections.IComparer
        {
            /// <summary>
            /// List column index; data arrays are read at _colNum-3.
            /// </summary>
            int _colNum=0;
            string _sColType="";
            string _sSortType="";
            public SorterClass ( int colNum,string sColType,string sSortType)
            {
                _colNum=colNum;
                _sColType=sColType;
                _sSortType=sSortType;
            }

            /// <summary>
            /// Looks up both rows' values by Tag. For double columns, values below -1e10 make that
            /// row sort after the other in either direction; otherwise the order follows sSort.
            /// Example: Desc with x=5 and y=3 returns -1, so x comes first. Equal doubles and
            /// non-string types return 0.
            /// </summary>
            public int Compare(object x, object y)
            {
                //说明：x,y是各行，由于此方法，两行之间的互相调用，进除序被忽略掉了
                ListViewItem rx=(ListViewItem)x;
                ListViewItem ry=(ListViewItem)y;
                int sSort=1;
    
                if(_sSortType=="Desc")
                    sSort= -1;
    
                if(_sColType=="double")
                {
                    int n1=Convert.ToInt32(rx.Tag);
                    int n2=Convert.ToInt32(ry.Tag);

                    if(STPub.dDoubleData[_colNum-3][n1]<-1e10)
                        return 1;
                    
                    if(STPub.dDoubleData[_colNum-3][n2]<-1e10)
                        return -1;

                    if(STPub.dDoubleData[_colNum-3][n1]>STPub.dDoubleData[_colNum-3][n2])
                        return sSort;
                    else if(STPub.dDoubleData[_colNum-3][n1]<STPub.dDoubleData[_colNum-3][n2])
                        return -1*sSort;
                    
                }         
                // A string column compares its stored strings; any other type compares as equal.
                if(_sColType=="string")
                    return sSort*String.Compare(STPub.sStringData[_colNum-3][Convert.ToInt32(rx.Tag)],STPub.sStringData[_colNum-3][Convert.ToInt32(ry.Tag)]);
                return 0;
            }
       }


     

	}




}
