/*
 * The main window. Each menu handler opens a modal dialog. Only two handlers act on the dialog's
 * result: the stock-search handler shows its results in lsvStock, and the data-source handler
 * starts a new instance of the program and closes this window.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SelmeTra
{
	/// <summary>
	/// frmIndex 主窗口：由菜单打开各项功能，列表中显示选股结果
	/// </summary>
	public class frmIndex : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mnuMain;
		private System.Windows.Forms.MenuItem mnuSystem;
		private System.Windows.Forms.MenuItem mnuLinkData;
		private System.Windows.Forms.MenuItem mnuExit;
		private System.Windows.Forms.MenuItem mnuFunction;
		private System.Windows.Forms.MenuItem mnuBlockManage;
		private System.Windows.Forms.MenuItem mnuSearch;
		private System.Windows.Forms.MenuItem mnuSearchManage;
		private System.Windows.Forms.MenuItem mnuSearchCondManage;
		private System.Windows.Forms.MenuItem mnuStockOrder;
		private System.Windows.Forms.MenuItem mnuWarn;
		private System.Windows.Forms.MenuItem mnuZHPG;
		private System.Windows.Forms.MenuItem mnuTool;
		private System.Windows.Forms.MenuItem mnuFun;
		private System.Windows.Forms.MenuItem mnuTestExp;
		/// <summary>
		/// The list is public and is filled by Search.SetCloseShow after a search.
		/// </summary>
		public System.Windows.Forms.ListView lsvStock;
		private System.Windows.Forms.ColumnHeader colCode;
		private System.Windows.Forms.ColumnHeader colName;

		public frmIndex()
		{
			InitializeComponent();
			this.Icon=new Icon(Application.StartupPath+"\\stock.ico");
		}

		#region Windows 窗体设计器生成的代码
		private void InitializeComponent()
		{
			this.mnuMain = new System.Windows.Forms.MainMenu();
			this.mnuSystem = new System.Windows.Forms.MenuItem();
			this.mnuLinkData = new System.Windows.Forms.MenuItem();
			this.mnuExit = new System.Windows.Forms.MenuItem();
			this.mnuFunction = new System.Windows.Forms.MenuItem();
			this.mnuBlockManage = new System.Windows.Forms.MenuItem();
			this.mnuSearch = new System.Windows.Forms.MenuItem();
			this.mnuSearchManage = new System.Windows.Forms.MenuItem();
			this.mnuSearchCondManage = new System.Windows.Forms.MenuItem();
			this.mnuStockOrder = new System.Windows.Forms.MenuItem();
			this.mnuWarn = new System.Windows.Forms.MenuItem();
			this.mnuZHPG = new System.Windows.Forms.MenuItem();
			this.mnuTool = new System.Windows.Forms.MenuItem();
			this.mnuFun = new System.Windows.Forms.MenuItem();
			this.mnuTestExp = new System.Windows.Forms.MenuItem();
			this.lsvStock = new System.Windows.Forms.ListView();
			this.colCode = new System.Windows.Forms.ColumnHeader();
			this.colName = new System.Windows.Forms.ColumnHeader();
			this.SuspendLayout();
			// 
			// mnuMain
			// 
			this.mnuMain.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					this.mnuSystem,
																					this.mnuFunction,
																					this.mnuTool});
			// 
			// mnuSystem
			// 
			this.mnuSystem.Index = 0;
			this.mnuSystem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.mnuLinkData,
																					  this.mnuExit});
			this.mnuSystem.Text = "系统(&S)";
			// 
			// mnuLinkData
			// 
			this.mnuLinkData.Index = 0;
			this.mnuLinkData.Text = "数据源配置";
			this.mnuLinkData.Click += new System.EventHandler(this.mnuLinkData_Click);
			// 
			// mnuExit
			// 
			this.mnuExit.Index = 1;
			this.mnuExit.Text = "退出(&X)";
			this.mnuExit.Click += new System.EventHandler(this.mnuExit_Click);
			// 
			// mnuFunction
			// 
			this.mnuFunction.Index = 1;
			this.mnuFunction.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						this.mnuSearch,
																						this.mnuSearchManage,
																						this.mnuSearchCondManage,
																						this.mnuBlockManage,
																						this.mnuStockOrder,
																						this.mnuWarn,
																						this.mnuZHPG});
			this.mnuFunction.Text = "功能(&F)";
			// 
			// mnuSearch
			// 
			this.mnuSearch.Index = 0;
			this.mnuSearch.Text = "条件选股";
			this.mnuSearch.Click += new System.EventHandler(this.mnuSearch_Click);
			// 
			// mnuSearchManage
			// 
			this.mnuSearchManage.Index = 1;
			this.mnuSearchManage.Text = "条件管理";
			this.mnuSearchManage.Click += new System.EventHandler(this.mnuSearchManage_Click);
			// 
			// mnuSearchCondManage
			// 
			this.mnuSearchCondManage.Index = 2;
			this.mnuSearchCondManage.Text = "条件公式管理";
			this.mnuSearchCondManage.Click += new System.EventHandler(this.mnuSearchCondManage_Click);
			// 
			// mnuBlockManage
			// 
			this.mnuBlockManage.Index = 3;
			this.mnuBlockManage.Text = "板块管理";
			this.mnuBlockManage.Click += new System.EventHandler(this.mnuBlockManage_Click);
			// 
			// mnuStockOrder
			// 
			this.mnuStockOrder.Index = 4;
			this.mnuStockOrder.Text = "股市排行";
			this.mnuStockOrder.Click += new System.EventHandler(this.mnuStockOrder_Click);
			// 
			// mnuWarn
			// 
			this.mnuWarn.Index = 5;
			this.mnuWarn.Text = "预警管理";
			this.mnuWarn.Click += new System.EventHandler(this.mnuWarn_Click);
			// 
			// mnuZHPG
			// 
			this.mnuZHPG.Index = 6;
			this.mnuZHPG.Text = "综合评估";
			this.mnuZHPG.Click += new System.EventHandler(this.mnuZHPG_Click);
			// 
			// mnuTool
			// 
			this.mnuTool.Index = 2;
			this.mnuTool.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					this.mnuFun,
																					this.mnuTestExp});
			this.mnuTool.Text = "工具(&T)";
			// 
			// mnuFun
			// 
			this.mnuFun.Index = 0;
			this.mnuFun.Text = "脚本编译运行";
			this.mnuFun.Click += new System.EventHandler(this.mnuFun_Click);
			// 
			// mnuTestExp
			// 
			this.mnuTestExp.Index = 1;
			this.mnuTestExp.Text = "表达式计算";
			this.mnuTestExp.Click += new System.EventHandler(this.mnuTestExp_Click);
			// 
			// lsvStock
			// 
			this.lsvStock.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																					   this.colCode,
																					   this.colName});
			this.lsvStock.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lsvStock.FullRowSelect = true;
			this.lsvStock.Name = "lsvStock";
			this.lsvStock.TabIndex = 0;
			this.lsvStock.View = System.Windows.Forms.View.Details;
			// 
			// colCode
			// 
			this.colCode.Text = "代码";
			this.colCode.Width = 80;
			// 
			// colName
			// 
			this.colName.Text = "名称";
			this.colName.Width = 120;
			// 
			// frmIndex
			// 
			this.ClientSize = new System.Drawing.Size(640, 440);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.lsvStock});
			this.Menu = this.mnuMain;
			this.Name = "frmIndex";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "股票狙击手";
			this.ResumeLayout(false);
		}
		#endregion

		private void mnuLinkData_Click(object sender, System.EventArgs e)
		{
			frmLinkData fld=new frmLinkData();
			fld.ShowDialog();
			// 数据源更改后重新启动程序
			if(fld.gb_OK)
			{
				// gb_OK is set only after a valid folder was saved. In that case the executable
				// named by STPub.gsSysName in the startup folder is started with the argument "R",
				// and this window closes.
				System.Diagnostics.Process.Start(Application.StartupPath+"\\"+STPub.gsSysName,"R");
				this.Close();
			}
		}

		private void mnuExit_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void mnuSearch_Click(object sender, System.EventArgs e)
		{
			frmSearch frm=new frmSearch();
			// 退出并显示：选股结果显示在主窗口的列表中
			if(frm.ShowDialog()==DialogResult.Yes && frm.gs_Kind=="Show")
				Search.SetCloseShow(lsvStock);
		}

		private void mnuSearchManage_Click(object sender, System.EventArgs e)
		{
			new frmSearchManage().ShowDialog();
		}

		private void mnuSearchCondManage_Click(object sender, System.EventArgs e)
		{
			new frmSearchCondManage().ShowDialog();
		}

		private void mnuBlockManage_Click(object sender, System.EventArgs e)
		{
			new frmBlockManage().ShowDialog();
		}

		private void mnuStockOrder_Click(object sender, System.EventArgs e)
		{
			// The stock-ranking form is opened with an empty string argument.
			new frmStockOrder("").ShowDialog();
		}

		private void mnuWarn_Click(object sender, System.EventArgs e)
		{
			new frmWarn().ShowDialog();
		}

		private void mnuZHPG_Click(object sender, System.EventArgs e)
		{
			new frmZHPG().ShowDialog();
		}

		private void mnuFun_Click(object sender, System.EventArgs e)
		{
			// The script tool and the expression tool are both forms from the BrariTia.Compile
			// library.
			new BrariTia.Compile.frmFun().ShowDialog();
		}

		private void mnuTestExp_Click(object sender, System.EventArgs e)
		{
			new BrariTia.Compile.frmTestExp().ShowDialog();
		}
	}
}
