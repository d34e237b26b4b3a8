/*
 * Runs every warning rule listed in the Config.warn XML file against stocks and shows the hits in
 * two trees, one grouped by rule and one grouped by stock. Shortly after the form opens, a single
 * timer tick calls RunWarn. RunWarn compiles and runs each rule's script and records every hit in
 * the parallel lists iNo and sName. The tick handler then groups those hits per stock into
 * STPub.WarnList, fills the stock tree and appends hit counts to both trees' top nodes. Selecting
 * a stock node shows its chart in picZB, and selecting a rule node shows that rule's memo.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using BrariTia.Runtime;

namespace SelmeTra
{
    public class frmWarnResult : System.Windows.Forms.Form
    { 
        private Label label1;
        private ProgressBar proF;
        private ProgressBar proZ;
        private Button btnClose;
        private Label label2;
        private Panel panPro;
        private Panel panel1;
        private Panel panel2;
        private TabControl tabControl1;
        private TabPage tabPage1;
        private TabPage tabPage2;
        private Timer timer1;
        private TreeView trvtj;
        private TreeView trvCode;
        private TextBox txtMemo;
        private Splitter splitter1;
        private BrariTia.Picture.PicZhiBiao picZB;
        private Label label3;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Compiled script of the rule being run; btnClose_Click sets m_Break on its Environment.
        /// </summary>
        private CFunLib FunLib = null;
        /// <summary>
        /// iNo and sName are parallel lists: each hit adds a stock number here and the rule name to
        /// sName at the same index, and timer1_Tick pairs them by index.
        /// </summary>
        private ArrayList iNo = new ArrayList();
        private ArrayList sName = new ArrayList();
        /// <summary>
        /// Set by btnClose_Click; RunWarn checks it between rules and while listing hits.
        /// </summary>
        private bool bStop = false;

        public frmWarnResult()
        {
            //
            // Windows 窗体设计器支持所必需的
            //
            InitializeComponent();
        }

        private void btnClose_Click(object sender, System.EventArgs e)
        {
            // Stops RunWarn at its next check, and m_Break = 1 signals the running script through
            // its environment.
            bStop = true;
            FunLib.Environment.m_Break = 1;
        }

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void frmWarnResult_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // Character code 27 is Escape; when the form is shown with ShowDialog, setting
            // DialogResult closes it.
            if (e.KeyChar == 27)
                DialogResult = DialogResult.Cancel;
        }

        private void frmWarnResult_Load(object sender, System.EventArgs e)
        {
            this.Icon = new Icon(System.Windows.Forms.Application.StartupPath+ "\\stock.ico");

            // The progress panel fills panel2 while the rules run, and the trees stay disabled
            // until timer1_Tick enables them after RunWarn returns.
            panPro.Dock = System.Windows.Forms.DockStyle.Fill;
            tabControl1.Enabled = false;
        }

        /// <summary>
        /// Reloads Config.warn on every call and returns the trimmed memo of the first warn element
        /// whose trimmed name equals Name exactly, or an empty string when none matches.
        /// </summary>
        private string GetMemoByName(string Name)
        {
            string sFileName = STPub.WarnPath()+"Config.warn";

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(sFileName);  
            foreach (XmlNode xn in xmlDoc.GetElementsByTagName("warn")) 
            {
                if (xn.SelectSingleNode("name").InnerText.Trim()==Name)
                {
                    return xn.SelectSingleNode("memo").InnerText.Trim();
                }
            }
            return "";
        }

	    #region Windows Form Designer generated code
	    /// <summary>
	    /// timer1 is created enabled with a 10 ms interval, so its first tick starts the run soon
	    /// after the form is shown.
	    /// </summary>
	    private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panel1 = new System.Windows.Forms.Panel();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.trvtj = new System.Windows.Forms.TreeView();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.trvCode = new System.Windows.Forms.TreeView();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panPro = new System.Windows.Forms.Panel();
            this.label3 = new System.Windows.Forms.Label();
            this.btnClose = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.proZ = new System.Windows.Forms.ProgressBar();
            this.proF = new System.Windows.Forms.ProgressBar();
            this.txtMemo = new System.Windows.Forms.TextBox();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.picZB = new BrariTia.Picture.PicZhiBiao();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.panel1.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panPro.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.tabControl1);
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(208, 418);
            this.panel1.TabIndex = 3;
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.ItemSize = new System.Drawing.Size(48, 17);
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Multiline = true;
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(208, 330);
            this.tabControl1.TabIndex = 3;
            // 
            // tabPage1
            // 
            this.tabPage1.BackColor = System.Drawing.SystemColors.Window;
            this.tabPage1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.tabPage1.Controls.Add(this.trvtj);
            this.tabPage1.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
            this.tabPage1.Location = new System.Drawing.Point(4, 21);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Size = new System.Drawing.Size(200, 305);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "按条件查看";
            // 
            // trvtj
            // 
            this.trvtj.Cursor = System.Windows.Forms.Cursors.Hand;
            this.trvtj.Dock = System.Windows.Forms.DockStyle.Fill;
            this.trvtj.HideSelection = false;
            this.trvtj.HotTracking = true;
            this.trvtj.ImageIndex = -1;
            this.trvtj.Location = new System.Drawing.Point(0, 0);
            this.trvtj.Name = "trvtj";
            this.trvtj.SelectedImageIndex = -1;
            this.trvtj.Size = new System.Drawing.Size(196, 301);
            this.trvtj.TabIndex = 5;
            this.trvtj.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.trvtj_AfterSelect);
            // 
            // tabPage2
            // 
            this.tabPage2.BackColor = System.Drawing.Color.PapayaWhip;
            this.tabPage2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.tabPage2.Controls.Add(this.trvCode);
            this.tabPage2.Location = new System.Drawing.Point(4, 21);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Size = new System.Drawing.Size(200, 305);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "按股票查看";
            this.tabPage2.Visible = false;
            // 
            // trvCode
            // 
            this.trvCode.Cursor = System.Windows.Forms.Cursors.Hand;
            this.trvCode.Dock = System.Windows.Forms.DockStyle.Fill;
            this.trvCode.HideSelection = false;
            this.trvCode.HotTracking = true;
            this.trvCode.ImageIndex = -1;
            this.trvCode.Location = new System.Drawing.Point(0, 0);
            this.trvCode.Name = "trvCode";
            this.trvCode.SelectedImageIndex = -1;
            this.trvCode.Size = new System.Drawing.Size(196, 301);
            this.trvCode.TabIndex = 5;
            this.trvCode.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.trvCode_AfterSelect);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.panPro);
            this.panel2.Controls.Add(this.txtMemo);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(0, 330);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(208, 88);
            this.panel2.TabIndex = 4;
            // 
            // panPro
            // 
            this.panPro.Controls.Add(this.label3);
            this.panPro.Controls.Add(this.btnClose);
            this.panPro.Controls.Add(this.label2);
            this.panPro.Controls.Add(this.label1);
            this.panPro.Controls.Add(this.proZ);
            this.panPro.Controls.Add(this.proF);
            this.panPro.Location = new System.Drawing.Point(8, 8);
            this.panPro.Name = "panPro";
            this.panPro.Size = new System.Drawing.Size(200, 80);
            this.panPro.TabIndex = 1;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(8, 62);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(97, 17);
            this.label3.TabIndex = 5;
            this.label3.Text = "正在运行预警...";
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(118, 57);
            this.btnClose.Name = "btnClose";
            this.btnClose.TabIndex = 4;
            this.btnClose.Text = "终止";
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(8, 40);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(54, 17);
            this.label2.TabIndex = 3;
            this.label2.Text = "总进度：";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(8, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(54, 17);
            this.label1.TabIndex = 2;
            this.label1.Text = "分进度：";
            // 
            // proZ
            // 
            this.proZ.Location = new System.Drawing.Point(65, 37);
            this.proZ.Name = "proZ";
            this.proZ.Size = new System.Drawing.Size(128, 15);
            this.proZ.TabIndex = 1;
            // 
            // proF
            // 
            this.proF.Location = new System.Drawing.Point(65, 13);
            this.proF.Name = "proF";
            this.proF.Size = new System.Drawing.Size(128, 15);
            this.proF.TabIndex = 0;
            // 
            // txtMemo
            // 
            this.txtMemo.Location = new System.Drawing.Point(104, 8);
            this.txtMemo.Multiline = true;
            this.txtMemo.Name = "txtMemo";
            this.txtMemo.ReadOnly = true;
            this.txtMemo.Size = new System.Drawing.Size(184, 24);
            this.txtMemo.TabIndex = 0;
            this.txtMemo.Text = "";
            this.txtMemo.Visible = false;
            // 
            // splitter1
            // 
            this.splitter1.Location = new System.Drawing.Point(208, 0);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(3, 418);
            this.splitter1.TabIndex = 4;
            this.splitter1.TabStop = false;
            // 
            // picZB
            // 
            this.picZB.BeginNo = 1;
            this.picZB.CooWidth = 40;
            this.picZB.Dock = System.Windows.Forms.DockStyle.Fill;
            this.picZB.Location = new System.Drawing.Point(211, 0);
            this.picZB.Name = "picZB";
            this.picZB.Size = new System.Drawing.Size(383, 418);
            this.picZB.TabIndex = 5;
            this.picZB.ViewDays = 100;
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 10;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // frmWarnResult
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.ClientSize = new System.Drawing.Size(594, 418);
            this.Controls.Add(this.picZB);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.panel1);
            this.KeyPreview = true;
            this.MinimizeBox = false;
            this.Name = "frmWarnResult";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "预警结果显示";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.frmWarnResult_KeyPress);
            this.Load += new System.EventHandler(this.frmWarnResult_Load);
            this.panel1.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panPro.ResumeLayout(false);
            this.ResumeLayout(false);

        }
	    #endregion
        /// <summary>
        /// For each warn element, adds a top node named after the rule, builds the stock set,
        /// compiles and runs the rule's script, and adds one child node per selected stock; proZ
        /// advances once for each rule that completes.
        /// </summary>
        public void RunWarn()
        {
            // Clearing both lists together keeps their indexes paired.
            sName.Clear();
            iNo.Clear();

            trvtj.Nodes.Clear();
            string sFileName = STPub.WarnPath()+"Config.warn";
            if (System.IO.File.Exists(sFileName))
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(sFileName);  
                XmlNodeList xnl = xmlDoc.GetElementsByTagName("warn");
                proZ.Maximum = xnl.Count;
                foreach (XmlNode xn in xnl) 
                {
                    // Breaking here ends RunWarn normally, so timer1_Tick still builds the trees
                    // from the hits gathered so far.
                    if (bStop) break;
                    System.Windows.Forms.TreeNode Node = trvtj.Nodes.Add(xn.SelectSingleNode("name").InnerText.Trim());
                    string sh = xn.SelectSingleNode("SH").InnerText.Trim();
                    string sz = xn.SelectSingleNode("SZ").InnerText.Trim();
                    // The SH and SZ codes are resolved with markets "1" and "2", and the two
                    // selections are OR-ed into sel_0, the set the script starts from.
                    STData.CSelection sel_sh = BlockFun.GetAllStock(sh,"1");
                    STData.CSelection sel_sz = BlockFun.GetAllStock(sz,"2");
                    STData.CSelection sel_0 = new STData.CSelection();
                    sel_0.OrSelection(sel_sh);
                    sel_0.OrSelection(sel_sz);

                    string sFile0  = xn.SelectSingleNode("script").InnerText.Trim();
                    
                    sFile0 = Search.GetMain() + sFile0;

                    string sNew="";
                    string sFile="";

                    Search.GetScript(sFile0, ref sNew, ref sFile);
                    bool bIsNew = (sNew!=sFile);

                    BrariTia.Runtime.Run.Err.ClearErr();
                    FunLib = BrariTia.Runtime.Run.CompileFile(sFile);
                    // A compile error shows the message with its row and column and returns, which
                    // skips all remaining rules.
                    if (BrariTia.Runtime.Run.Err.IsErr())
                    {
                        string sErrText = "编译错误！\r\n";
                        sErrText = sErrText + "错误信息：" + BrariTia.Runtime.Run.Err.ErrMsg+ "\r\n";
                        sErrText = sErrText + "位置：行 "+ BrariTia.Runtime.Run.Err.ErrRow.ToString()+ " ,列 " + BrariTia.Runtime.Run.Err.ErrCol.ToString();
                        frmSearchError frmError = new frmSearchError(sErrText,sNew);
                        frmError.ShowDialog();
                        frmError.Dispose();
                        return;
                    }
                    // Each rule gets a fresh environment whose begin block is sel_0; timer1_Tick
                    // has already pointed RunProgressBarScript at proF and btnClose before this
                    // run.
                    BrariTia.Runtime.CEnvironment env = new BrariTia.Runtime.CEnvironment();
                    env.SetBeginBlock(sel_0);
                    FunLib.Environment = env;
                    FunLib.Environment.m_IsUseProgBar = true;
                    FunLib.Environment.m_IsCtrlProgBar = true;
                    BrariTia.Runtime.CVar Result = BrariTia.Runtime.Run.RunProgBarFun(FunLib);
                    // A null result adds no children, but proZ still advances.
                    if (Result!=null)
                    {
                        // Scans every stock number from 0 to TotleNumber - 1 and keeps those the
                        // script left selected in ResultBlock.
                        for (int si = 0; si<STData.CodeTable.TotleNumber; si++)
                        {
                            if (bStop) return;
                            if (FunLib.Environment.ResultBlock.IsSelected(si))
                            {
                                if (bStop) return;
                                System.Windows.Forms.TreeNode NewNode = new System.Windows.Forms.TreeNode(STData.CodeTable.GetCodeOfNo(si)+" "+STData.CodeTable.GetNameOfNo(si));
                                // The stock number in Tag is what trvtj_AfterSelect passes to
                                // picZB.SetStock.
                                NewNode.Tag=si;
                                Node.Nodes.Add(NewNode);
                                sName.Add(xn.SelectSingleNode("name").InnerText.Trim());
                                iNo.Add(si);
                            }
                        }
                    }
                     
                    proZ.Value = proZ.Value + 1;
                } 
            }         
        }

        /// <summary>
        /// Appends each top node's direct child count, so a rule with 3 hits named "X" becomes
        /// "X(3)"; calling it again would append a second count.
        /// </summary>
        private void SetTreeViewNum()
        {
            for (int i=0;i<trvtj.Nodes.Count;i++)
            {
                trvtj.Nodes[i].Text = trvtj.Nodes[i].Text+"("+trvtj.Nodes[i].GetNodeCount(false).ToString()+")";
            }
            for (int i=0;i<trvCode.Nodes.Count;i++)
            {
                trvCode.Nodes[i].Text = trvCode.Nodes[i].Text+"("+trvCode.Nodes[i].GetNodeCount(false).ToString()+")";
            }
        }

        private void timer1_Tick(object sender, System.EventArgs e)
        {
            // Disabling the timer first makes this handler run only once; RunWarn then runs on the
            // UI thread.
            timer1.Enabled = false;
            BrariTia.Windows.RunProgressBarScript.ProgressBar = proF;
            BrariTia.Windows.RunProgressBarScript.btnBreak = btnClose;
            RunWarn();
            panPro.Visible = false;
            txtMemo.Dock = System.Windows.Forms.DockStyle.Fill;
            txtMemo.Visible = true;
            tabControl1.Enabled = true;

            trvCode.Nodes.Clear();
            
            // WarnList is sized to the stock count only when it is shorter. A long enough array is
            // reused as is, and the loop below nulls every slot so matches from an earlier run do
            // not remain.
            if (STPub.WarnList.Length<STData.CodeTable.TotleNumber)
            {
                STPub.WarnList=null;
                STPub.WarnList = new ArrayList[STData.CodeTable.TotleNumber];
            }
            for (int i=0;i<STData.CodeTable.TotleNumber;i++) STPub.WarnList[i]=null;
            // Groups the hits by stock; for example, iNo = [5, 5, 9] and sName = [A, B, A] give
            // WarnList[5] = {A, B} and WarnList[9] = {A}.
            for (int i=0;i<iNo.Count;i++)
            {
                if (STPub.WarnList[(int)iNo[i]]==null) STPub.WarnList[(int)iNo[i]] = new ArrayList();
                STPub.WarnList[(int)iNo[i]].Add(sName[i]);
            }
            // Adds one top node per stock that has at least one hit, in stock-number order, with
            // one child per matching rule name.
            for (int i=0;i<STPub.WarnList.Length;i++)
            {
                if (STPub.WarnList[i]!=null && STPub.WarnList[i].Count>0)
                {
                    System.Windows.Forms.TreeNode Node = new System.Windows.Forms.TreeNode(STData.CodeTable.GetCodeOfNo(i)+" "+STData.CodeTable.GetNameOfNo(i));
                    Node.Tag = i;
                    trvCode.Nodes.Add(Node);
                    for (int j=0;j<STPub.WarnList[i].Count;j++)
                    {
                        Node.Nodes.Add(STPub.WarnList[i][j].ToString());
                    }
                }
            }
            // Runs after both trees are filled, so both sets of top nodes get their counts.
            SetTreeViewNum();
        }

        /// <summary>
        /// A top node is a stock, so its chart is shown. A second-level node is a rule name, which
        /// keeps its plain text because only top nodes get counts, and its memo is shown.
        /// </summary>
        private void trvCode_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            if (e.Node==null) return;
            if (e.Node.Parent==null)
            {
                picZB.SetStock((int)e.Node.Tag);
                return;
            }
            else
            {
                if (e.Node.Parent.Parent==null)
                {
                    txtMemo.Text = e.Node.Text+"："+GetMemoByName(e.Node.Text);
                }
            }   
        }

        /// <summary>
        /// A top node is a rule whose text ends in the "(n)" count, so RemoveBracket strips it
        /// before the memo lookup; a child node carries a stock number in Tag for the chart.
        /// </summary>
        private void trvtj_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            if (e.Node==null) return;
            if (e.Node.Parent==null)
            {
                string sTitle = STPub.RemoveBracket(e.Node.Text);
                txtMemo.Text = sTitle+"："+GetMemoByName(sTitle);
                return;
            }
            else
            {
                if (e.Node.Parent.Parent==null)
                {
                    picZB.SetStock((int)e.Node.Tag);
                }
            }          
        }
    }
}
