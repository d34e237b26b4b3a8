/*
 * Edits the list of stocks attached to a warning, as a modal dialog. When built with IsOne true,
 * Load finds the warning's SH and SZ code strings in Config.warn and fills the list view with the
 * matching stocks in code-table order. Stocks are added by typing into the textbox, which opens a
 * keyboard lookup dialog, or by choosing a block file. Both of those paths call StockExists first,
 * so they do not add a code-and-market pair twice. Confirming rebuilds gs_s1 and gs_s2 as
 * comma-terminated code strings split by market, for the caller to read after DialogResult.OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using STData;
using BrariTia;
namespace SelmeTra
{
	/// <summary>
	/// 预警功能.添加股票
	/// </summary>
	public class frmWarnAddStock : System.Windows.Forms.Form
	{
		#region 变量声明

		/// <summary>
		/// 是否为一个预警
		/// </summary>
		private bool gb_IsOne = false;

		/// <summary>
		/// 预警名称
		/// </summary>
		private string gs_Name = "";

		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.Button btnDelStock;
		private System.Windows.Forms.Button btnEnter;
		private System.Windows.Forms.Button btnOpenStock;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ListView lsvStock;
		private System.Windows.Forms.TextBox txtStock;
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// 上证代码
        /// </summary>
        public string gs_s1 = "";

        /// <summary>
        /// 深证代码
        /// </summary>
        public string gs_s2 = "";
        #endregion

        #region 热键处理


        /// <summary>
        /// KeyPress 事件
        /// </summary>
        private void frmWarnAddStock_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // 27 is Escape. KeyPreview lets the form see it even while the textbox has focus, and
            // setting DialogResult closes the modal dialog; the key is handled here, so the textbox
            // does not open the keyboard popup for it.
            if (e.KeyChar == (char)27)
            {
                e.Handled = true;
                this.DialogResult = DialogResult.Cancel;
            }
        }
        #endregion
        /// <summary>
        /// IsOne decides whether Load reloads existing stocks from the config file, and Name is
        /// compared against each warning's trimmed name element there.
        /// </summary>
        public frmWarnAddStock(bool IsOne,string Name)
		{
			InitializeComponent();
            gb_IsOne = IsOne;
            gs_Name = Name;


        }

		#region 按钮处理

		/// <summary>
		/// 删除已经存在的股票记录
		/// </summary>
		private void btnDelStock_Click(object sender, System.EventArgs e)
		{
			// The loop runs backward because removing an item shifts later indices down, and a
			// forward loop would skip the item after each one removed.
			for (int i=lsvStock.Items.Count-1;i>-1;i--)
			{
				if (lsvStock.Items[i].Selected)
				{
					lsvStock.Items[i].Remove();
				}
			}	
		}

		/// <summary>
		/// 添加被选择股票
		/// </summary>
		private void btnEnter_Click(object sender, System.EventArgs e)
		{
            // Both strings are reset so they reflect only the current list. Example: rows 600000
            // 上证, 000001 深证 and 600036 上证 give gs_s1 "600000,600036," and gs_s2 "000001,".
            gs_s1 = "";gs_s2="";
			for (int i=0;i<lsvStock.Items.Count;i++)
			{
                //----------------1：上证
                if (lsvStock.Items[i].SubItems[2].Text == "上证")
                {
                    gs_s1 = gs_s1 + lsvStock.Items[i].Text+",";
                }
                else {
                    // Any category text other than 上证 lands in the second string.
                    gs_s2 = gs_s2 + lsvStock.Items[i].Text + ",";
                }
				 
			}
			this.DialogResult=DialogResult.OK;
		}

		#endregion	

		/// <summary>
		/// 打开自选股关联按钮事件
		/// </summary>
		private void btnOpenStock_Click(object sender, System.EventArgs e)
		{
			string s_FileName="";
			string s_RefBlockNote="";
            // The file name and note are filled in and used only when ShowSelBlock returns true;
            // otherwise the list is left unchanged.
            if (BlockFun.ShowSelBlock(-1, -1, true, false, ref s_FileName, ref s_RefBlockNote))
            {

                CSelection cs = new CSelection();
                // The block file path is the block folder plus the chosen name plus ".block", and
                // ReadCodes marks the selected stocks in cs by code-table index.
                BlockFun.ReadCodes(STPub.BlockPath() + s_FileName + ".block", s_RefBlockNote, ref cs);

                // BeginUpdate and EndUpdate suppress repainting while many rows may be added.
                lsvStock.BeginUpdate();
                // Every code-table index is scanned, so new rows follow table order rather than
                // the order in the block.
                for (int j = 0; j < CodeTable.TotleNumber; j++)
                {
                    if (cs.IsSelected(j))
                    {
                        string code = CodeTable.GetCodeOfNo(j);
                        string kind = CodeTable.GetIsShangHaiOfNo(j) ? "上证" : "深证";
                        if (!StockExists(code, kind))
                        {
                            ListViewItem lvi = new ListViewItem(code);
                            lvi.SubItems.Add(CodeTable.GetNameOfNo(j));
                            lvi.SubItems.Add(kind);
                            lsvStock.Items.Add(lvi);
                        }
                    }
                }
                lsvStock.EndUpdate();
            }
		}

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
		/// 窗体装载时
		/// </summary>
		private void frmWarnAddStock_Load(object sender, System.EventArgs e)
		{
            // The icon is read from stock.ico in the startup folder; the Icon constructor throws
            // if that file cannot be loaded.
            this.Icon = new System.Drawing.Icon(System.Windows.Forms.Application.StartupPath + "\\stock.ico");
            //-------显示已有的列表---------------
            if (gb_IsOne)
            {
                string sMen = "", sGeRen = "";
                string sXmlFile = STPub.WarnPath() + "Config.warn";
                System.Xml.XmlDocument myXmlDoc = new System.Xml.XmlDocument();
                // A null resolver stops the document from fetching external DTDs or entities.
                myXmlDoc.XmlResolver = null;
                myXmlDoc.Load(sXmlFile);
                System.Xml.XmlNodeList myNode = myXmlDoc.GetElementsByTagName("warn");
                foreach (System.Xml.XmlNode node in myNode)
                {
                    // If several warn nodes share the name, the last one wins; if none match, both
                    // strings stay empty.
                    if (node.SelectSingleNode("name").InnerText.Trim() == gs_Name)
                    {
                        sMen = node.SelectSingleNode("SH").InnerText.Trim();
                        sGeRen = node.SelectSingleNode("SZ").InnerText.Trim();
                    }
                }
                // The SH and SZ strings are each expanded into a selection, then OR'd together so
                // a stock found in either appears once.
                CSelection myC = BlockFun.GetAllStock(sMen,"1");
                CSelection myC1 = BlockFun.GetAllStock(sGeRen,"2");
                //-------------------------合并两个-----------------
                CSelection myAddC = new CSelection();
                myAddC.OrSelection(myC);
                myAddC.OrSelection(myC1);
                // The list is cleared before filling, so rows added earlier do not remain.
                lsvStock.Items.Clear();
                for (int j = 0; j < CodeTable.TotleNumber; j++)
                {
                    if (myAddC.IsSelected(j))
                    {
                        ListViewItem lvi = new ListViewItem(CodeTable.GetCodeOfNo(j));
                        lvi.SubItems.Add(CodeTable.GetNameOfNo(j));
                        lvi.SubItems.Add(CodeTable.GetIsShangHaiOfNo(j) ? "上证" : "深证");
                        lsvStock.Items.Add(lvi);
                    }
                }
            }

        }
		/// <summary>
		/// 判断该股票是否已经存在
		/// </summary>
		/// <param name="Code">代码</param>
        /// <param name="Kind">类别</param>
		/// <returns></returns>
        private bool StockExists(string Code,string Kind)
        {
            for (int i = 0; i < lsvStock.Items.Count; i++)
            {
                // Both the code and the category column must match, so the same code under the
                // other market counts as a different stock.
                if ((lsvStock.Items[i].Text == Code) && (lsvStock.Items[i].SubItems[2].Text == Kind))
                    return true;
            }
            return false;
        }

		private void txtStock_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Places the lookup popup in screen coordinates. Example: with the form at (100,50),
			// groupBox1 at (5,4) and the button's left at 165, the popup opens at left 270 and top
			// 84.
			int left=this.Left+groupBox1.Left+btnOpenStock.Left;
			int top=this.Top+groupBox1.Top+30;
            // Handling the key keeps the typed character out of the textbox; it seeds the lookup
            // dialog instead.
            e.Handled = true;
            SelmeTra.frmKeyboard frmService2 = new SelmeTra.frmKeyboard(left, top, e.KeyChar.ToString());
            frmService2.ShowDialog();
            if (frmService2.DialogResult == DialogResult.OK)
            {
                // A duplicate only raises an alert, and the list is left unchanged.
                if (this.StockExists(frmService2.gs_Code,frmService2.gs_Kind))
                {
                    STPub.Alert("该股票已添加！","添加");
                }
                else
                {
                    ListViewItem lvi = new ListViewItem(frmService2.gs_Code);
                    lvi.SubItems.Add(frmService2.gs_Name);
                    lvi.SubItems.Add(frmService2.gs_Kind);
                    this.lsvStock.Items.Add(lvi);
                }
            }
            // The popup is disposed only after its gs_ fields have been read.
            frmService2.Dispose();
		}
        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lsvStock = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.txtStock = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btnOpenStock = new System.Windows.Forms.Button();
            this.btnDelStock = new System.Windows.Forms.Button();
            this.btnEnter = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lsvStock
            // 
            this.lsvStock.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3});
            this.lsvStock.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lsvStock.FullRowSelect = true;
            this.lsvStock.GridLines = true;
            this.lsvStock.HideSelection = false;
            this.lsvStock.Location = new System.Drawing.Point(3, 45);
            this.lsvStock.Name = "lsvStock";
            this.lsvStock.Size = new System.Drawing.Size(266, 128);
            this.lsvStock.TabIndex = 9;
            this.lsvStock.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "代码";
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "名称";
            this.columnHeader2.Width = 70;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "类别";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.txtStock);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.btnOpenStock);
            this.groupBox1.Controls.Add(this.lsvStock);
            this.groupBox1.Location = new System.Drawing.Point(5, 4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(272, 176);
            this.groupBox1.TabIndex = 10;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "添加";
            // 
            // txtStock
            // 
            this.txtStock.Location = new System.Drawing.Point(95, 15);
            this.txtStock.Name = "txtStock";
            this.txtStock.Size = new System.Drawing.Size(63, 21);
            this.txtStock.TabIndex = 10;
            this.txtStock.Text = "";
            this.txtStock.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtStock_KeyPress);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(7, 23);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(103, 17);
            this.label1.TabIndex = 12;
            this.label1.Text = "输入代码或拼音：";
            // 
            // btnOpenStock
            // 
            this.btnOpenStock.Location = new System.Drawing.Point(165, 14);
            this.btnOpenStock.Name = "btnOpenStock";
            this.btnOpenStock.Size = new System.Drawing.Size(99, 23);
            this.btnOpenStock.TabIndex = 11;
            this.btnOpenStock.Text = "加入更多股票";
            this.btnOpenStock.Click += new System.EventHandler(this.btnOpenStock_Click);
            // 
            // btnDelStock
            // 
            this.btnDelStock.Location = new System.Drawing.Point(35, 185);
            this.btnDelStock.Name = "btnDelStock";
            this.btnDelStock.TabIndex = 11;
            this.btnDelStock.Text = "删除股票";
            this.btnDelStock.Click += new System.EventHandler(this.btnDelStock_Click);
            // 
            // btnEnter
            // 
            this.btnEnter.Location = new System.Drawing.Point(115, 185);
            this.btnEnter.Name = "btnEnter";
            this.btnEnter.TabIndex = 13;
            this.btnEnter.Text = "确定";
            this.btnEnter.Click += new System.EventHandler(this.btnEnter_Click);
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(195, 185);
            this.btnClose.Name = "btnClose";
            this.btnClose.TabIndex = 12;
            this.btnClose.Text = "取消";
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            // 
            // frmWarnAddStock
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.ClientSize = new System.Drawing.Size(282, 210);
            this.Controls.Add(this.btnDelStock);
            this.Controls.Add(this.btnEnter);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.groupBox1);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmWarnAddStock";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "添加个股";
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.frmWarnAddStock_KeyPress);
            this.Load += new System.EventHandler(this.frmWarnAddStock_Load);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion


    }
}
