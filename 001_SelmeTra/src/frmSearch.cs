/*
 * Hosts a stock search dialog. The checkable tree trv picks which categories of stocks to search.
 * The tree trvtj lists condition scripts read from XML .script files in a system folder and a user
 * folder. Selecting a leaf in trvtj loads its script through GetScript, which keeps the runnable
 * text in gs_Script and may show a masked copy in txtjb. The search buttons pass that script to
 * Search.RunScript, which fills lsvSearch, and clicking a result shows its chart on the second
 * tab. The checked search area is restored on load and written back when the form closes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using STData;

namespace SelmeTra
{
	public class frmSearch : System.Windows.Forms.Form
	{
		private Panel panel1;
		private Label label6;
		private Label label5;
		private Button btnStartSeach;
		private Button btnSaveResult;
        private Button btnCloseShow;
        private Button btnHelp;
		private TabControl tabControl1;
		private System.ComponentModel.Container components = null;
		private Panel panelLeft;
		private Button btnClose;
		private Panel panelResult;
		private ListView lsvSearch;
		private Panel panelCommand;
		private Panel panelAll;
		private Panel panel3;
		private Splitter splitter1;
		private Panel panel4;
		private Panel panelScript;
		private Panel panel5;
		private Panel panelXinXi;
		private Panel panelTiaoJian;
		private Panel panelBlock;
		private Splitter splitter2;
		private TreeView trv;
		private Panel panel7;
		private Panel panel8;
		private Panel panel9;
		private Panel panel10;
		private Panel panel11;
		private Label label1;
		private Label label2;
		private Panel panel12;
		private Panel panel14;
		private Panel panel15;
		private Panel panel17;
		private Label label3;
		private Label label4;
		private Splitter splitter3;
		private TextBox txtjb;
		private TextBox txtbz;
		private ColumnHeader columnHeader1;
		private ColumnHeader columnHeader2;
		private ColumnHeader columnHeader3;
		/// <summary>
		/// Read by the caller after the dialog closes; it is set to "Show" only when the form is
		/// closed through btnCloseShow.
		/// </summary>
		public  string     gs_Kind = "";
        /// <summary>
        /// True when the selected condition's type element is "系统". It keeps btnSaveJB and
        /// btnEditInfo disabled for such conditions.
        /// </summary>
        private bool gb_sys=false;
		/// <summary>
		/// Copy of the script text as first loaded for the selected condition, restored by
		/// btnUndoJB.
		/// </summary>
		private string gs_jb="";
		private BrariTia.Picture.PicZhiBiao picZB;
		private TabPage tabPage1;
		private TabPage tabPage2;
		private Button btnShowSearch;
		private Button btnSaveAsJB;
		private Button btnUndoJB;
		private Button btnSaveJB;
		/// <summary>
		/// The script actually executed. For a locked script it holds the decrypted middle section,
		/// while txtjb shows only asterisks.
		/// </summary>
		private string gs_Script="";
		private TreeView trvtj;
		private Button btnTJGL;
		private Button btnSearchSet;
		private Button btnEditInfo;
		private ContextMenu contextMenu1;
		private MenuItem nAddBlock;
        private TextBox txtNum;
        private Button btnResultSearch;
		/// <summary>
		/// Stays false while trv is being filled, so trv_AfterCheck ignores the check changes made
		/// by loading.
		/// </summary>
		private bool IsAreaLoaded=false;
		/// <summary>
		/// IsClickClass and IsClickSon stop trv_AfterCheck from re-entering itself when a parent or
		/// child check is changed in code.
		/// </summary>
		private bool IsClickClass=false;
		private bool IsClickSon=false;

		public frmSearch()
		{
			// Windows 窗体设计器支持所必需的
			InitializeComponent();
		}

        /// <summary>
        /// Setting DialogResult to Yes closes the modal form, so gs_Kind must be assigned before
        /// that line.
        /// </summary>
        private void btnCloseShow_Click(object sender, System.EventArgs e)
        {
            Search.CloseShow(this.lsvSearch);
            gs_Kind = "Show";
            this.DialogResult = DialogResult.Yes; 
        }

		/// <summary>
		/// txtbz holds five lines, each starting with a three-character label such as "作者：", so
		/// Remove(0,3) leaves only the value. For example, "版本：1.0" becomes "1.0".
		/// </summary>
		private void btnEditInfo_Click(object sender, System.EventArgs e)
		{
			string typename=this.trvtj.SelectedNode.Text;
			string kindname=this.trvtj.SelectedNode.Parent.Text;
			string author=this.txtbz.Lines[1].Remove(0,3);
			string version=this.txtbz.Lines[2].Remove(0,3);
			string date=this.txtbz.Lines[3].Remove(0,3);
			string memo=this.txtbz.Lines[4].Remove(0,3);
			frmSearchTitleInfo fm=new frmSearchTitleInfo();
			fm.SetValue(typename,kindname,author,version,date,memo);
			fm.ShowDialog();
			// The date is kept from the old text, and only author, version and memo are written
			// back. The write goes to the first search node in the user file whose name matches
			// the selected leaf.
			if(fm.DialogResult==DialogResult.Yes)
			{
				string content="属性：用户\r\n";
				content+="作者："+fm.gs_sa+"\r\n版本："+fm.gs_sv+"\r\n日期："+date+"\r\n说明："+fm.gs_sm;
				this.txtbz.Text=content;
				string fname=Search.UserScriptPath()+trvtj.SelectedNode.Parent.Text+".script";
				XmlDocument xmlDoc=new XmlDocument();
				xmlDoc.XmlResolver=null;
				xmlDoc.Load(fname);
				XmlNodeList xmlnodelist=xmlDoc.GetElementsByTagName("search");
				foreach(XmlNode xmlnode in xmlnodelist)
					if(xmlnode.SelectSingleNode("name").InnerText==trvtj.SelectedNode.Text)
					{
						xmlnode.SelectSingleNode("author").InnerText=fm.gs_sa;
						xmlnode.SelectSingleNode("version").InnerText=fm.gs_sv;
						xmlnode.SelectSingleNode("memo").InnerText=fm.gs_sm;
						break;
					}
				xmlDoc.Save(fname);
			}
		}

		private void btnHelp_Click(object sender, System.EventArgs e)
		{
			STPub.ExecuteFile("http://www.stockhelp.example/help.htm");
		}

        /// <summary>
        /// Narrows the current results: the int Tag of each listed item is set in a CSelection, so
        /// only those stocks are searched again.
        /// </summary>
        private void btnResultSearch_Click(object sender, System.EventArgs e)
        {
            if (tabControl1.SelectedIndex != 0)
                tabControl1.SelectedIndex = 0;
            if (txtjb.Text.Trim()=="")
            {
                STPub.Prompt("条件脚本为空，不能搜索！","搜索");
                return;
            }
            STData.CSelection pSel = new STData.CSelection();
            for (int i = 0; i < lsvSearch.Items.Count; i++)
                pSel.Set((int)lsvSearch.Items[i].Tag, true);

            // When txtjb is read-only, it shows a masked locked script, so gs_Script is run
            // instead of the visible text.
            Search.RunScript(txtjb.ReadOnly ? gs_Script : this.txtjb.Text, this.txtjb.Text, this.lsvSearch, 3,pSel);

            this.txtNum.Text = this.lsvSearch.Items.Count.ToString();
            // Both buttons follow the result count, so an empty result disables saving and
            // searching within the results.
            btnSaveResult.Enabled = this.lsvSearch.Items.Count > 0;
            btnResultSearch.Enabled = btnSaveResult.Enabled;
        }

		/// <summary>
		/// Works only when a condition with a parent is selected and both text boxes have text.
		/// ls_Kind collects every kind name under the user root as a comma list. For example, kinds
		/// A and B give "A,B,".
		/// </summary>
		private void btnSaveAsJB_Click(object sender, System.EventArgs e)
		{
			if(txtbz.Text.Trim()!=""&&txtjb.Text.Trim()!=""&&trvtj.SelectedNode!=null&&trvtj.SelectedNode.Parent!=null)
			{
				string ls_Kind="";
				TreeNode nd=null;
                int i, j;
				for(i=0; i<trvtj.Nodes.Count; i++)
					if(trvtj.Nodes[i].Text ==Search.UserScript)
					{
						nd=trvtj.Nodes[i];
						for(j=0; j<nd.Nodes.Count; j++)
							ls_Kind +=nd.Nodes[j].Text+",";
					}
				string ls_Name=trvtj.SelectedNode.Text;
				string ls_sa=txtbz.Lines[1].Remove(0,3);
				string ls_sv=txtbz.Lines[2].Remove(0,3);
				string ls_sm=txtbz.Lines[4].Remove(0,3);
				frmSearchSaveAs fm=new frmSearchSaveAs();
				fm.SetValue(ls_Name,ls_sa,ls_sv,ls_sm,txtjb.Text,ls_Kind);
				fm.ShowDialog();
				// Only the tree is updated here. The new name goes under an existing kind with the
				// same text, or under a new kind node added to the user root.
				if(fm.DialogResult==DialogResult.Yes)
				{
					bool bAddKind=false;
					for(i=0;i<nd.Nodes.Count;i++)	// 已经存在 Kind
						if(nd.Nodes[i].Text ==fm.gs_Kind)
						{
							nd.Nodes[i].Nodes.Add(fm.gs_Name);
							bAddKind=true;
							break;
						}
					if(!bAddKind)
					{
						nd.Nodes.Add(fm.gs_Kind).Nodes.Add(fm.gs_Name);
					}
				}
			}
		}

		private void btnSaveJB_Click(object sender, System.EventArgs e)
		{
			SaveJB();
		}

		private void btnSaveResult_Click(object sender, System.EventArgs e)
		{
			Search.SaveSearchResult(lsvSearch);
		}

		/// <summary>
		/// Each child of trv adds "category-child;" to ls_sel, and checked children also add it to
		/// ls_Check. For example, a checked child B under category A adds "A-B;" to both strings.
		/// </summary>
		private void btnSearchSet_Click(object sender, System.EventArgs e)
		{
			string ls_Check="";
			string ls_sel="";
			int i, j;
			for(i=0; i<trv.Nodes.Count; i++)
				for(j=0; j<trv.Nodes[i].Nodes.Count; j++)
				{
					string ls=STPub.RemoveBracket(trv.Nodes[i].Nodes[j].Text);
					if(trv.Nodes[i].Nodes[j].Checked==true)
						ls_Check +=trv.Nodes[i].Text+"-"+ls+";";
					ls_sel  +=trv.Nodes[i].Text+"-"+ls+";";
				}
			frmSearchSet fm=new frmSearchSet(ls_sel,ls_Check);
			fm.ShowDialog();
			if(fm.DialogResult==DialogResult.Yes)
			{
				// IsAreaLoaded is cleared while the tree is reloaded so trv_AfterCheck does not
				// cascade checks during the rebuild.
				IsAreaLoaded=false;
				Search.ReadSearchArea(trv);
				STPub.SetParentSelect(trv);
				IsAreaLoaded=true;
			}
		}

		private void btnShowSearch_Click(object sender, System.EventArgs e)
		{
			this.tabControl1.SelectedIndex=0;
			btnShowSearch.Enabled=false;
		}

		/// <summary>
		/// Same as btnResultSearch_Click, except that the stock set comes from the checked
		/// categories in trv through Search.GetSel.
		/// </summary>
		private void btnStartSeach_Click(object sender, System.EventArgs e)
		{
            if (tabControl1.SelectedIndex != 0)
                tabControl1.SelectedIndex = 0;
            if (txtjb.Text.Trim()=="")
			{
				STPub.Prompt("条件脚本为空，不能搜索！","搜索");
				return;
			}
            if (txtjb.ReadOnly)
                Search.RunScript(gs_Script, this.txtjb.Text, this.lsvSearch, 3, Search.GetSel(this.trv));
            else
                Search.RunScript(this.txtjb.Text, this.txtjb.Text, this.lsvSearch, 3, Search.GetSel(this.trv));
            this.txtNum.Text = this.lsvSearch.Items.Count.ToString();
            btnSaveResult.Enabled = this.lsvSearch.Items.Count > 0;
            btnResultSearch.Enabled = btnSaveResult.Enabled;
		}

		/// <summary>
		/// The manage dialog may change the script files, so the condition tree is reread whatever
		/// the dialog returns. Save and edit are disabled because the selection is lost.
		/// </summary>
		private void btnTJGL_Click(object sender, System.EventArgs e)
		{
			frmSearchManage fm=new frmSearchManage();
			fm.ShowDialog();
			ReadSearch();
			btnSaveJB.Enabled=false;
			btnEditInfo.Enabled=false;
		}

		private void btnUndoJB_Click(object sender, System.EventArgs e)
		{
			this.txtjb.Text=gs_jb;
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
		private void InitializeComponent()
		{
            this.panelLeft = new System.Windows.Forms.Panel();
            this.panelResult = new System.Windows.Forms.Panel();
            this.lsvSearch = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.contextMenu1 = new System.Windows.Forms.ContextMenu();
            this.nAddBlock = new System.Windows.Forms.MenuItem();
            this.panel7 = new System.Windows.Forms.Panel();
            this.btnResultSearch = new System.Windows.Forms.Button();
            this.btnShowSearch = new System.Windows.Forms.Button();
            this.btnStartSeach = new System.Windows.Forms.Button();
            this.btnSaveResult = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.txtNum = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.panelCommand = new System.Windows.Forms.Panel();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnCloseShow = new System.Windows.Forms.Button();
            this.btnHelp = new System.Windows.Forms.Button();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.panelAll = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.panel5 = new System.Windows.Forms.Panel();
            this.panelXinXi = new System.Windows.Forms.Panel();
            this.txtbz = new System.Windows.Forms.TextBox();
            this.panel17 = new System.Windows.Forms.Panel();
            this.btnEditInfo = new System.Windows.Forms.Button();
            this.panel15 = new System.Windows.Forms.Panel();
            this.label4 = new System.Windows.Forms.Label();
            this.splitter3 = new System.Windows.Forms.Splitter();
            this.panelScript = new System.Windows.Forms.Panel();
            this.txtjb = new System.Windows.Forms.TextBox();
            this.panel14 = new System.Windows.Forms.Panel();
            this.btnSaveAsJB = new System.Windows.Forms.Button();
            this.btnUndoJB = new System.Windows.Forms.Button();
            this.btnSaveJB = new System.Windows.Forms.Button();
            this.panel12 = new System.Windows.Forms.Panel();
            this.label3 = new System.Windows.Forms.Label();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.panel4 = new System.Windows.Forms.Panel();
            this.panelTiaoJian = new System.Windows.Forms.Panel();
            this.trvtj = new System.Windows.Forms.TreeView();
            this.panel11 = new System.Windows.Forms.Panel();
            this.btnTJGL = new System.Windows.Forms.Button();
            this.panel10 = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.splitter2 = new System.Windows.Forms.Splitter();
            this.panelBlock = new System.Windows.Forms.Panel();
            this.trv = new System.Windows.Forms.TreeView();
            this.panel9 = new System.Windows.Forms.Panel();
            this.btnSearchSet = new System.Windows.Forms.Button();
            this.panel8 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.picZB = new BrariTia.Picture.PicZhiBiao();
            this.panelLeft.SuspendLayout();
            this.panelResult.SuspendLayout();
            this.panel7.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panelCommand.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.panelAll.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel5.SuspendLayout();
            this.panelXinXi.SuspendLayout();
            this.panel17.SuspendLayout();
            this.panel15.SuspendLayout();
            this.panelScript.SuspendLayout();
            this.panel14.SuspendLayout();
            this.panel12.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panelTiaoJian.SuspendLayout();
            this.panel11.SuspendLayout();
            this.panel10.SuspendLayout();
            this.panelBlock.SuspendLayout();
            this.panel9.SuspendLayout();
            this.panel8.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelLeft
            // 
            this.panelLeft.BackColor = System.Drawing.Color.Linen;
            this.panelLeft.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelLeft.Controls.Add(this.panelResult);
            this.panelLeft.Controls.Add(this.panelCommand);
            this.panelLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelLeft.Location = new System.Drawing.Point(0, 0);
            this.panelLeft.Name = "panelLeft";
            this.panelLeft.Size = new System.Drawing.Size(188, 528);
            this.panelLeft.TabIndex = 1;
            // 
            // panelResult
            // 
            this.panelResult.Controls.Add(this.lsvSearch);
            this.panelResult.Controls.Add(this.panel7);
            this.panelResult.Controls.Add(this.panel1);
            this.panelResult.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelResult.Location = new System.Drawing.Point(0, 0);
            this.panelResult.Name = "panelResult";
            this.panelResult.Size = new System.Drawing.Size(186, 466);
            this.panelResult.TabIndex = 2;
            // 
            // lsvSearch
            // 
            this.lsvSearch.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3});
            this.lsvSearch.ContextMenu = this.contextMenu1;
            this.lsvSearch.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lsvSearch.FullRowSelect = true;
            this.lsvSearch.GridLines = true;
            this.lsvSearch.HideSelection = false;
            this.lsvSearch.Location = new System.Drawing.Point(0, 24);
            this.lsvSearch.Name = "lsvSearch";
            this.lsvSearch.Size = new System.Drawing.Size(186, 382);
            this.lsvSearch.TabIndex = 0;
            this.lsvSearch.View = System.Windows.Forms.View.Details;
            this.lsvSearch.Click += new System.EventHandler(this.lsvSearch_Click);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "代码";
            this.columnHeader1.Width = 50;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "名称";
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "类别";
            this.columnHeader3.Width = 50;
            // 
            // contextMenu1
            // 
            this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.nAddBlock});
            // 
            // nAddBlock
            // 
            this.nAddBlock.Index = 0;
            this.nAddBlock.Text = "添加到板块";
            this.nAddBlock.Click += new System.EventHandler(this.nAddBlock_Click);
            // 
            // panel7
            // 
            this.panel7.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel7.Controls.Add(this.btnResultSearch);
            this.panel7.Controls.Add(this.btnShowSearch);
            this.panel7.Controls.Add(this.btnStartSeach);
            this.panel7.Controls.Add(this.btnSaveResult);
            this.panel7.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel7.Location = new System.Drawing.Point(0, 406);
            this.panel7.Name = "panel7";
            this.panel7.Size = new System.Drawing.Size(186, 60);
            this.panel7.TabIndex = 1;
            // 
            // btnResultSearch
            // 
            this.btnResultSearch.Enabled = false;
            this.btnResultSearch.Location = new System.Drawing.Point(8, 4);
            this.btnResultSearch.Name = "btnResultSearch";
            this.btnResultSearch.Size = new System.Drawing.Size(80, 23);
            this.btnResultSearch.TabIndex = 6;
            this.btnResultSearch.Text = "结果中搜索";
            this.btnResultSearch.Click += new System.EventHandler(this.btnResultSearch_Click);
            // 
            // btnShowSearch
            // 
            this.btnShowSearch.Enabled = false;
            this.btnShowSearch.Location = new System.Drawing.Point(96, 31);
            this.btnShowSearch.Name = "btnShowSearch";
            this.btnShowSearch.Size = new System.Drawing.Size(80, 23);
            this.btnShowSearch.TabIndex = 3;
            this.btnShowSearch.Text = "显示搜索";
            this.btnShowSearch.Click += new System.EventHandler(this.btnShowSearch_Click);
            // 
            // btnStartSeach
            // 
            this.btnStartSeach.BackColor = System.Drawing.Color.PeachPuff;
            this.btnStartSeach.Location = new System.Drawing.Point(96, 4);
            this.btnStartSeach.Name = "btnStartSeach";
            this.btnStartSeach.Size = new System.Drawing.Size(80, 23);
            this.btnStartSeach.TabIndex = 2;
            this.btnStartSeach.Text = "开始搜索";
            this.btnStartSeach.Click += new System.EventHandler(this.btnStartSeach_Click);
            // 
            // btnSaveResult
            // 
            this.btnSaveResult.BackColor = System.Drawing.Color.PeachPuff;
            this.btnSaveResult.Enabled = false;
            this.btnSaveResult.Location = new System.Drawing.Point(8, 31);
            this.btnSaveResult.Name = "btnSaveResult";
            this.btnSaveResult.Size = new System.Drawing.Size(80, 23);
            this.btnSaveResult.TabIndex = 0;
            this.btnSaveResult.Text = "保存结果...";
            this.btnSaveResult.Click += new System.EventHandler(this.btnSaveResult_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.txtNum);
            this.panel1.Controls.Add(this.label6);
            this.panel1.Controls.Add(this.label5);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(186, 24);
            this.panel1.TabIndex = 0;
            // 
            // txtNum
            // 
            this.txtNum.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtNum.Location = new System.Drawing.Point(136, 2);
            this.txtNum.Name = "txtNum";
            this.txtNum.ReadOnly = true;
            this.txtNum.Size = new System.Drawing.Size(32, 21);
            this.txtNum.TabIndex = 3;
            this.txtNum.Text = "0";
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(88, 7);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(56, 16);
            this.label6.TabIndex = 2;
            this.label6.Text = "股票数：";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(4, 8);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(73, 17);
            this.label5.TabIndex = 0;
            this.label5.Text = "搜索结果：";
            // 
            // panelCommand
            // 
            this.panelCommand.Controls.Add(this.btnClose);
            this.panelCommand.Controls.Add(this.btnCloseShow);
            this.panelCommand.Controls.Add(this.btnHelp);
            this.panelCommand.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelCommand.Location = new System.Drawing.Point(0, 466);
            this.panelCommand.Name = "panelCommand";
            this.panelCommand.Size = new System.Drawing.Size(186, 60);
            this.panelCommand.TabIndex = 3;
            // 
            // btnClose
            // 
            this.btnClose.BackColor = System.Drawing.Color.PeachPuff;
            this.btnClose.Location = new System.Drawing.Point(96, 31);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(80, 23);
            this.btnClose.TabIndex = 5;
            this.btnClose.Text = "退出";
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            // 
            // btnCloseShow
            // 
            this.btnCloseShow.BackColor = System.Drawing.Color.PeachPuff;
            this.btnCloseShow.Location = new System.Drawing.Point(8, 31);
            this.btnCloseShow.Name = "btnCloseShow";
            this.btnCloseShow.Size = new System.Drawing.Size(80, 23);
            this.btnCloseShow.TabIndex = 2;
            this.btnCloseShow.Text = "退出并显示";
            this.btnCloseShow.Click += new System.EventHandler(this.btnCloseShow_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.BackColor = System.Drawing.Color.PeachPuff;
            this.btnHelp.Location = new System.Drawing.Point(96, 4);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(80, 23);
            this.btnHelp.TabIndex = 1;
            this.btnHelp.Text = "帮助";
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(188, 0);
            this.tabControl1.Multiline = true;
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(586, 528);
            this.tabControl1.TabIndex = 2;
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            // 
            // tabPage1
            // 
            this.tabPage1.BackColor = System.Drawing.Color.PapayaWhip;
            this.tabPage1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.tabPage1.Controls.Add(this.panelAll);
            this.tabPage1.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
            this.tabPage1.Location = new System.Drawing.Point(4, 21);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Size = new System.Drawing.Size(578, 503);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "脚本";
            // 
            // panelAll
            // 
            this.panelAll.Controls.Add(this.panel3);
            this.panelAll.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelAll.Location = new System.Drawing.Point(0, 0);
            this.panelAll.Name = "panelAll";
            this.panelAll.Size = new System.Drawing.Size(574, 499);
            this.panelAll.TabIndex = 3;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.panel5);
            this.panel3.Controls.Add(this.splitter1);
            this.panel3.Controls.Add(this.panel4);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(0, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(574, 499);
            this.panel3.TabIndex = 2;
            // 
            // panel5
            // 
            this.panel5.Controls.Add(this.panelXinXi);
            this.panel5.Controls.Add(this.splitter3);
            this.panel5.Controls.Add(this.panelScript);
            this.panel5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel5.Location = new System.Drawing.Point(204, 0);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(370, 499);
            this.panel5.TabIndex = 1;
            // 
            // panelXinXi
            // 
            this.panelXinXi.BackColor = System.Drawing.Color.FloralWhite;
            this.panelXinXi.Controls.Add(this.txtbz);
            this.panelXinXi.Controls.Add(this.panel17);
            this.panelXinXi.Controls.Add(this.panel15);
            this.panelXinXi.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelXinXi.Location = new System.Drawing.Point(0, 346);
            this.panelXinXi.Name = "panelXinXi";
            this.panelXinXi.Size = new System.Drawing.Size(370, 153);
            this.panelXinXi.TabIndex = 6;
            // 
            // txtbz
            // 
            this.txtbz.BackColor = System.Drawing.Color.White;
            this.txtbz.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtbz.Location = new System.Drawing.Point(0, 24);
            this.txtbz.Multiline = true;
            this.txtbz.Name = "txtbz";
            this.txtbz.ReadOnly = true;
            this.txtbz.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtbz.Size = new System.Drawing.Size(370, 100);
            this.txtbz.TabIndex = 1;
            this.txtbz.Text = "";
            // 
            // panel17
            // 
            this.panel17.Controls.Add(this.btnEditInfo);
            this.panel17.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel17.Location = new System.Drawing.Point(0, 124);
            this.panel17.Name = "panel17";
            this.panel17.Size = new System.Drawing.Size(370, 29);
            this.panel17.TabIndex = 6;
            // 
            // btnEditInfo
            // 
            this.btnEditInfo.BackColor = System.Drawing.Color.Wheat;
            this.btnEditInfo.Enabled = false;
            this.btnEditInfo.Location = new System.Drawing.Point(280, 3);
            this.btnEditInfo.Name = "btnEditInfo";
            this.btnEditInfo.TabIndex = 0;
            this.btnEditInfo.Text = "修改信息";
            this.btnEditInfo.Click += new System.EventHandler(this.btnEditInfo_Click);
            // 
            // panel15
            // 
            this.panel15.Controls.Add(this.label4);
            this.panel15.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel15.Location = new System.Drawing.Point(0, 0);
            this.panel15.Name = "panel15";
            this.panel15.Size = new System.Drawing.Size(370, 24);
            this.panel15.TabIndex = 5;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(7, 8);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(124, 17);
            this.label4.TabIndex = 0;
            this.label4.Text = "所选搜索条件信息：";
            // 
            // splitter3
            // 
            this.splitter3.BackColor = System.Drawing.Color.Orange;
            this.splitter3.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.splitter3.Location = new System.Drawing.Point(0, 344);
            this.splitter3.Name = "splitter3";
            this.splitter3.Size = new System.Drawing.Size(370, 2);
            this.splitter3.TabIndex = 4;
            this.splitter3.TabStop = false;
            // 
            // panelScript
            // 
            this.panelScript.BackColor = System.Drawing.Color.FloralWhite;
            this.panelScript.Controls.Add(this.txtjb);
            this.panelScript.Controls.Add(this.panel14);
            this.panelScript.Controls.Add(this.panel12);
            this.panelScript.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelScript.Location = new System.Drawing.Point(0, 0);
            this.panelScript.Name = "panelScript";
            this.panelScript.Size = new System.Drawing.Size(370, 344);
            this.panelScript.TabIndex = 3;
            // 
            // txtjb
            // 
            this.txtjb.BackColor = System.Drawing.Color.White;
            this.txtjb.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtjb.Location = new System.Drawing.Point(0, 24);
            this.txtjb.Multiline = true;
            this.txtjb.Name = "txtjb";
            this.txtjb.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtjb.Size = new System.Drawing.Size(370, 291);
            this.txtjb.TabIndex = 0;
            this.txtjb.Text = "";
            this.txtjb.WordWrap = false;
            this.txtjb.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtjb_KeyPress);
            // 
            // panel14
            // 
            this.panel14.Controls.Add(this.btnSaveAsJB);
            this.panel14.Controls.Add(this.btnUndoJB);
            this.panel14.Controls.Add(this.btnSaveJB);
            this.panel14.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel14.Location = new System.Drawing.Point(0, 315);
            this.panel14.Name = "panel14";
            this.panel14.Size = new System.Drawing.Size(370, 29);
            this.panel14.TabIndex = 4;
            // 
            // btnSaveAsJB
            // 
            this.btnSaveAsJB.Location = new System.Drawing.Point(116, 3);
            this.btnSaveAsJB.Name = "btnSaveAsJB";
            this.btnSaveAsJB.TabIndex = 5;
            this.btnSaveAsJB.Text = "另存为...";
            this.btnSaveAsJB.Click += new System.EventHandler(this.btnSaveAsJB_Click);
            // 
            // btnUndoJB
            // 
            this.btnUndoJB.Location = new System.Drawing.Point(199, 3);
            this.btnUndoJB.Name = "btnUndoJB";
            this.btnUndoJB.TabIndex = 4;
            this.btnUndoJB.Text = "恢复";
            this.btnUndoJB.Click += new System.EventHandler(this.btnUndoJB_Click);
            // 
            // btnSaveJB
            // 
            this.btnSaveJB.BackColor = System.Drawing.Color.Wheat;
            this.btnSaveJB.Enabled = false;
            this.btnSaveJB.Location = new System.Drawing.Point(280, 3);
            this.btnSaveJB.Name = "btnSaveJB";
            this.btnSaveJB.TabIndex = 3;
            this.btnSaveJB.Text = "保存脚本";
            this.btnSaveJB.Click += new System.EventHandler(this.btnSaveJB_Click);
            // 
            // panel12
            // 
            this.panel12.Controls.Add(this.label3);
            this.panel12.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel12.Location = new System.Drawing.Point(0, 0);
            this.panel12.Name = "panel12";
            this.panel12.Size = new System.Drawing.Size(370, 24);
            this.panel12.TabIndex = 2;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 8);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(136, 17);
            this.label3.TabIndex = 0;
            this.label3.Text = "所选搜索条件的脚本：";
            // 
            // splitter1
            // 
            this.splitter1.BackColor = System.Drawing.Color.Wheat;
            this.splitter1.Location = new System.Drawing.Point(200, 0);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(4, 499);
            this.splitter1.TabIndex = 2;
            this.splitter1.TabStop = false;
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.panelTiaoJian);
            this.panel4.Controls.Add(this.splitter2);
            this.panel4.Controls.Add(this.panelBlock);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel4.Location = new System.Drawing.Point(0, 0);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(200, 499);
            this.panel4.TabIndex = 0;
            // 
            // panelTiaoJian
            // 
            this.panelTiaoJian.BackColor = System.Drawing.Color.FloralWhite;
            this.panelTiaoJian.Controls.Add(this.trvtj);
            this.panelTiaoJian.Controls.Add(this.panel11);
            this.panelTiaoJian.Controls.Add(this.panel10);
            this.panelTiaoJian.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelTiaoJian.Location = new System.Drawing.Point(0, 178);
            this.panelTiaoJian.Name = "panelTiaoJian";
            this.panelTiaoJian.Size = new System.Drawing.Size(200, 321);
            this.panelTiaoJian.TabIndex = 7;
            // 
            // trvtj
            // 
            this.trvtj.Cursor = System.Windows.Forms.Cursors.Hand;
            this.trvtj.Dock = System.Windows.Forms.DockStyle.Fill;
            this.trvtj.HideSelection = false;
            this.trvtj.HotTracking = true;
            this.trvtj.ImageIndex = -1;
            this.trvtj.Location = new System.Drawing.Point(0, 24);
            this.trvtj.Name = "trvtj";
            this.trvtj.SelectedImageIndex = -1;
            this.trvtj.Size = new System.Drawing.Size(200, 268);
            this.trvtj.TabIndex = 4;
            this.trvtj.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.trvtj_AfterSelect);
            // 
            // panel11
            // 
            this.panel11.Controls.Add(this.btnTJGL);
            this.panel11.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel11.Location = new System.Drawing.Point(0, 292);
            this.panel11.Name = "panel11";
            this.panel11.Size = new System.Drawing.Size(200, 29);
            this.panel11.TabIndex = 7;
            // 
            // btnTJGL
            // 
            this.btnTJGL.BackColor = System.Drawing.Color.Wheat;
            this.btnTJGL.Location = new System.Drawing.Point(110, 3);
            this.btnTJGL.Name = "btnTJGL";
            this.btnTJGL.Size = new System.Drawing.Size(80, 23);
            this.btnTJGL.TabIndex = 0;
            this.btnTJGL.Text = "条件管理...";
            this.btnTJGL.Click += new System.EventHandler(this.btnTJGL_Click);
            // 
            // panel10
            // 
            this.panel10.Controls.Add(this.label2);
            this.panel10.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel10.Location = new System.Drawing.Point(0, 0);
            this.panel10.Name = "panel10";
            this.panel10.Size = new System.Drawing.Size(200, 24);
            this.panel10.TabIndex = 6;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(8, 8);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(121, 17);
            this.label2.TabIndex = 0;
            this.label2.Text = "2.选择搜索条件：";
            // 
            // splitter2
            // 
            this.splitter2.BackColor = System.Drawing.Color.Orange;
            this.splitter2.Dock = System.Windows.Forms.DockStyle.Top;
            this.splitter2.Location = new System.Drawing.Point(0, 176);
            this.splitter2.Name = "splitter2";
            this.splitter2.Size = new System.Drawing.Size(200, 2);
            this.splitter2.TabIndex = 6;
            this.splitter2.TabStop = false;
            // 
            // panelBlock
            // 
            this.panelBlock.BackColor = System.Drawing.Color.FloralWhite;
            this.panelBlock.Controls.Add(this.trv);
            this.panelBlock.Controls.Add(this.panel9);
            this.panelBlock.Controls.Add(this.panel8);
            this.panelBlock.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelBlock.Location = new System.Drawing.Point(0, 0);
            this.panelBlock.Name = "panelBlock";
            this.panelBlock.Size = new System.Drawing.Size(200, 176);
            this.panelBlock.TabIndex = 5;
            // 
            // trv
            // 
            this.trv.CheckBoxes = true;
            this.trv.Cursor = System.Windows.Forms.Cursors.Hand;
            this.trv.Dock = System.Windows.Forms.DockStyle.Fill;
            this.trv.HideSelection = false;
            this.trv.HotTracking = true;
            this.trv.ImageIndex = -1;
            this.trv.Location = new System.Drawing.Point(0, 24);
            this.trv.Name = "trv";
            this.trv.SelectedImageIndex = -1;
            this.trv.Size = new System.Drawing.Size(200, 123);
            this.trv.TabIndex = 3;
            this.trv.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.trv_AfterCheck);
            // 
            // panel9
            // 
            this.panel9.BackColor = System.Drawing.Color.FloralWhite;
            this.panel9.Controls.Add(this.btnSearchSet);
            this.panel9.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel9.Location = new System.Drawing.Point(0, 147);
            this.panel9.Name = "panel9";
            this.panel9.Size = new System.Drawing.Size(200, 29);
            this.panel9.TabIndex = 6;
            // 
            // btnSearchSet
            // 
            this.btnSearchSet.BackColor = System.Drawing.Color.Wheat;
            this.btnSearchSet.Location = new System.Drawing.Point(110, 3);
            this.btnSearchSet.Name = "btnSearchSet";
            this.btnSearchSet.Size = new System.Drawing.Size(80, 23);
            this.btnSearchSet.TabIndex = 4;
            this.btnSearchSet.Text = "设置...";
            this.btnSearchSet.Click += new System.EventHandler(this.btnSearchSet_Click);
            // 
            // panel8
            // 
            this.panel8.Controls.Add(this.label1);
            this.panel8.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel8.Location = new System.Drawing.Point(0, 0);
            this.panel8.Name = "panel8";
            this.panel8.Size = new System.Drawing.Size(200, 24);
            this.panel8.TabIndex = 5;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(8, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(121, 17);
            this.label1.TabIndex = 0;
            this.label1.Text = "1.设置搜索范围：";
            // 
            // tabPage2
            // 
            this.tabPage2.BackColor = System.Drawing.Color.PapayaWhip;
            this.tabPage2.Controls.Add(this.picZB);
            this.tabPage2.Location = new System.Drawing.Point(4, 21);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Size = new System.Drawing.Size(578, 503);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "K 线";
            // 
            // picZB
            // 
            this.picZB.BeginNo = 1;
            this.picZB.CooWidth = 40;
            this.picZB.Dock = System.Windows.Forms.DockStyle.Fill;
            this.picZB.Location = new System.Drawing.Point(0, 0);
            this.picZB.Name = "picZB";
            this.picZB.Size = new System.Drawing.Size(578, 503);
            this.picZB.TabIndex = 0;
            this.picZB.ViewDays = 100;
            // 
            // frmSearch
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.BackColor = System.Drawing.Color.PapayaWhip;
            this.ClientSize = new System.Drawing.Size(774, 528);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.panelLeft);
            this.KeyPreview = true;
            this.MinimizeBox = false;
            this.Name = "frmSearch";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "股海搜索--高级脚本版";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmSearch_KeyDown);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.frmSearch_Closing);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.frmSearch_KeyPress);
            this.Load += new System.EventHandler(this.frmSearch_Load);
            this.panelLeft.ResumeLayout(false);
            this.panelResult.ResumeLayout(false);
            this.panel7.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panelCommand.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.panelAll.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel5.ResumeLayout(false);
            this.panelXinXi.ResumeLayout(false);
            this.panel17.ResumeLayout(false);
            this.panel15.ResumeLayout(false);
            this.panelScript.ResumeLayout(false);
            this.panel14.ResumeLayout(false);
            this.panel12.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.panelTiaoJian.ResumeLayout(false);
            this.panel11.ResumeLayout(false);
            this.panel10.ResumeLayout(false);
            this.panelBlock.ResumeLayout(false);
            this.panel9.ResumeLayout(false);
            this.panel8.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

		/// <summary>
		/// Switching to tab 1 also enables btnShowSearch through tabControl1_SelectedIndexChanged.
		/// The chart is given the item's int Tag.
		/// </summary>
		private void lsvSearch_Click(object sender, System.EventArgs e)
		{
			if(lsvSearch.SelectedItems.Count>0)
			{
				tabControl1.SelectedIndex =1;
				picZB.SetStock((int)lsvSearch.SelectedItems[0].Tag);
			}
		}

		private void nAddBlock_Click(object sender, System.EventArgs e)
		{
			Search.AddResultToBlock(lsvSearch);
		}

		/// <summary>
		/// Builds three levels in trvtj: a root for system or user scripts, one node per .script
		/// file named without its extension, and one leaf per search element's trimmed name. Only
		/// the system root is expanded.
		/// </summary>
		private void ReadSearch()		// 阅读所有条件
		{
			trvtj.Nodes.Clear();
			TreeNode nd=trvtj.Nodes.Add(Search.SysScript);
			string[] files=System.IO.Directory.GetFiles(Search.SysScriptPath(),"*.script");
			for(int i=0; i<files.Length; i++)
			{
				TreeNode cnd=nd.Nodes.Add(System.IO.Path.GetFileNameWithoutExtension(files[i]));
				XmlDocument xmlDoc=new XmlDocument();
				xmlDoc.XmlResolver=null;
				xmlDoc.Load(files[i]);
				XmlNodeList xmlnodelist=xmlDoc.GetElementsByTagName("search");
				foreach(XmlNode xmlnode in xmlnodelist)
					cnd.Nodes.Add(xmlnode.SelectSingleNode("name").InnerText.Trim());
			}

			nd=trvtj.Nodes.Add(Search.UserScript);
			files=System.IO.Directory.GetFiles(Search.UserScriptPath(),"*.script");
			for(int i=0; i<files.Length; i++)
			{
				TreeNode cnd=nd.Nodes.Add(System.IO.Path.GetFileNameWithoutExtension(files[i]));
				XmlDocument xmlDoc=new XmlDocument();
				xmlDoc.XmlResolver=null;
				xmlDoc.Load(files[i]);
				XmlNodeList xmlnodelist=xmlDoc.GetElementsByTagName("search");
				foreach(XmlNode xmlnode in xmlnodelist)
					cnd.Nodes.Add(xmlnode.SelectSingleNode("name").InnerText.Trim());
			}
			trvtj.Nodes[0].ExpandAll();
		}

		/// <summary>
		/// Requires a selected node at leaf level, because its grandparent's text decides whether
		/// the system folder or the user folder is used. The trimmed txtjb text replaces the script
		/// element of the first search with the same name.
		/// </summary>
		private void SaveJB()
		{
			string fname="";
			if(trvtj.SelectedNode.Parent.Parent.Text==Search.SysScript)
				fname =Search.SysScriptPath()+trvtj.SelectedNode.Parent.Text+".script";
			else
				fname =Search.UserScriptPath()+trvtj.SelectedNode.Parent.Text+".script";
			XmlDocument xmlDoc=new XmlDocument();
			xmlDoc.XmlResolver=null;
			xmlDoc.Load(fname);
			XmlNodeList xmlnodelist=xmlDoc.GetElementsByTagName("search");
			foreach(XmlNode xmlnode in xmlnodelist)
				if(xmlnode.SelectSingleNode("name").InnerText==trvtj.SelectedNode.Text)
				{
					xmlnode.SelectSingleNode("script").InnerText=txtjb.Text.Trim();
					break;
				}
			xmlDoc.Save(fname);
		}

		private void tabControl1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			btnShowSearch.Enabled =!(tabControl1.SelectedIndex ==0);
		}

		/// <summary>
		/// Checking a category sets every child to the same state. Checking a child makes its
		/// parent checked when at least one sibling is checked. For example, unchecking the last
		/// checked child of a category with three children gives a count of 0 and unchecks the
		/// parent.
		/// </summary>
		private void trv_AfterCheck(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
		   if(IsAreaLoaded)
		   {
				if(e.Node.Parent==null)
				{
					if(!IsClickSon)
					{
						IsClickClass=true;
						for(int i=0;i<e.Node.Nodes.Count;i++)
							e.Node.Nodes[i].Checked=e.Node.Checked;
						IsClickClass=false;
					}
				}
				else								//  子点击
				{
					if(!IsClickClass)
					{
						IsClickSon=true;
						TreeNode tn=e.Node.Parent;			// 选择的节点
						int iClickIndex=0;
						for(int i=0;i<tn.Nodes.Count;i++)
							if(tn.Nodes[i].Checked)
								iClickIndex++;
						tn.ForeColor=Color.Black;
						if(iClickIndex !=0)
							tn.Checked=true;
						else
							tn.Checked=false;
						IsClickSon=false;
					}
				}
		   }
		}

		/// <summary>
		/// Root and file-level nodes clear the panes and disable the buttons. A leaf loads its
		/// details and script from the matching file.
		/// </summary>
		private void trvtj_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			if(e.Node.Parent==null||e.Node.Parent.Parent==null)
			{
				btnSaveAsJB.Enabled=false;
				btnSaveJB.Enabled=false;
				btnEditInfo.Enabled=false;
				btnUndoJB.Enabled=false;
				txtjb.Text="";
				txtbz.Text="";
			}
			else
			{
				btnUndoJB.Enabled=true;
				btnSaveAsJB.Enabled=true;
				string fname="";
				if(e.Node.Parent.Parent.Text ==Search.SysScript)
					fname =Search.SysScriptPath()+e.Node.Parent.Text+".script";
				else
					fname =Search.UserScriptPath()+e.Node.Parent.Text+".script";
				XmlDocument xmlDoc=new XmlDocument();
				xmlDoc.XmlResolver=null;
				xmlDoc.Load(fname);
				XmlNodeList xmlnodelist=xmlDoc.GetElementsByTagName("search");
				foreach(XmlNode xmlnode in xmlnodelist)
					if(xmlnode.SelectSingleNode("name").InnerText.Trim()==e.Node.Text)
					{
						string content=xmlnode.SelectSingleNode("type").InnerText.Trim();
						this.gb_sys=content.Trim()=="系统";
						// The five lines built here must stay in this order with their
						// three-character labels, because btnEditInfo_Click and btnSaveAsJB_Click
						// read them by line index. The date comes from the data element.
						content="属性："+content
							+"\r\n作者："+xmlnode.SelectSingleNode("author").InnerText.Trim()
							+"\r\n版本："+xmlnode.SelectSingleNode("version").InnerText.Trim()
							+"\r\n日期："+xmlnode.SelectSingleNode("data").InnerText.Trim()
							+"\r\n说明："+xmlnode.SelectSingleNode("memo").InnerText.Trim();
						this.txtbz.Text=content;
						GetScript(xmlnode.SelectSingleNode("script").InnerText.Trim());
						this.gs_jb=this.txtjb.Text;
						break;
					}
				this.btnSaveJB.Enabled=false;
				this.btnEditInfo.Enabled =!gb_sys;
			}
		}

		/// <summary>
		/// Any keystroke marks the script as changed, enabling Save for non-system conditions,
		/// except while txtjb is read-only.
		/// </summary>
		private void txtjb_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if(this.trvtj.SelectedNode!=null)
			{
				if(!gb_sys&&trvtj.SelectedNode.Parent!=null)
					this.btnSaveJB.Enabled=true;
				if(this.txtjb.ReadOnly)
					this.btnSaveJB.Enabled=false;
			}
		}

		/// <summary>
		/// A script containing the markers "//{{Lock" (8 characters) and "//{{UnLock" (10
		/// characters) is locked. The text between the markers is passed to STPub.UncrypKey, and
		/// txtjb shows only the text outside them around a fixed asterisk block. For example, a
		/// script with the first marker at index 5 and the second at 20 keeps Substring(0,5),
		/// decrypts Substring(13,7), and resumes at index 30.
		/// </summary>
		private void GetScript(string sScript)
		{
			this.gs_Script=sScript;
			int ip=sScript.IndexOf("//{{Lock");
			int ip1=sScript.IndexOf("//{{UnLock");
			if(ip >=0 && ip1 >0)
			{
				string t_1=sScript.Substring(0,ip);
				string t_2="//以下内容被加密，不能显示\r\n";
				t_2+="****************************************\r\n"+
					"****************************************\r\n"+
					"****************************************\r\n//加密结束";
				string t_3=sScript.Substring(ip1+10,sScript.Length-ip1-10);
				this.txtjb.Text=t_1+t_2+t_3;
				string s4=STPub.UncrypKey(sScript.Substring(ip+8,ip1-ip-8).Trim(),STPub.csScriptKey);
				this.gs_Script=t_1+s4+t_3;
				this.txtjb.ReadOnly=true;
				this.btnSaveAsJB.Enabled=false;
				this.btnUndoJB.Enabled=false;
				this.btnEditInfo.Enabled=false;
			}
			else
			{
				this.txtjb.Text=sScript;
				this.txtjb.ReadOnly=false;
				this.btnSaveAsJB.Enabled=true;
				this.btnUndoJB.Enabled=true;
				this.btnEditInfo.Enabled=true;
			}
		}

		/// <summary>
		/// The first leaf in trvtj is selected last, which fires trvtj_AfterSelect and fills the
		/// script pane. The three-level check avoids indexing empty roots or files.
		/// </summary>
		private void frmSearch_Load(object sender, System.EventArgs e)
		{
            this.Icon = new System.Drawing.Icon(System.Windows.Forms .Application.StartupPath+"\\stock.ico");
			Search.ReadSearchArea(trv);
			STPub.SetParentSelect(trv);
			ReadSearch();
			// IsAreaLoaded is set only after the initial load, so restoring saved checks does not
			// trigger the cascade.
			IsAreaLoaded=true;
			if(trvtj.Nodes.Count >0 && trvtj.Nodes[0].Nodes.Count >0 && trvtj.Nodes[0].Nodes[0].Nodes.Count>0)
				trvtj.SelectedNode=trvtj.Nodes[0].Nodes[0].Nodes[0];
		}

		/// <summary>
		/// KeyPreview is set, so the form sees Escape (character 27) before any control and closes
		/// with Cancel.
		/// </summary>
		private void frmSearch_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if(e.KeyChar==27)
                this.DialogResult=DialogResult.Cancel;
		}

		/// <summary>
		/// Saves the current trv checks, so the next load of the form restores them through
		/// Search.ReadSearchArea.
		/// </summary>
		private void frmSearch_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			Search.WriteSearchArea(trv);
		}

		private void frmSearch_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if(e.KeyCode==System.Windows.Forms.Keys.F1)
				STPub.ExecuteFile("http://www.stockhelp.example/help.htm");
		}

    } // end of public class frmSearch : System.Windows.Forms.Form
}
