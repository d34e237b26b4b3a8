/*
 * Manages the user's search conditions as a three-level tree: one root node, one node per category
 * and one node per condition. Each category is a .script XML file in Search.UserScriptPath(), and
 * each condition node shows the trimmed <name> of one <search> element in that file. ReadSearch
 * builds the tree on load. The button handlers then change the files and the tree together, so the
 * two stay in step without a reload. trvtj_AfterSelect enables only the buttons that fit the
 * selected level, and the handlers rely on that to know what SelectedNode is.
 */
using System;
using System.Drawing;
using System.IO;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;

namespace SelmeTra
{
	/// <summary>
	/// frmSearchManage 的摘要说明。
	/// </summary>
	public class frmSearchManage : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button btnAddKind;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.Button btnDelKind;
		private System.Windows.Forms.Button btnDelTJ;
		private System.Windows.Forms.Button btnEditKind;
		private System.Windows.Forms.Button btnHelp;
		private System.Windows.Forms.Button btnInputTJ;
		private System.Windows.Forms.Button btnOutTJ;
		/// <summary>
		/// Import and export share this dialog, so each of them sets CheckFileExists before showing
		/// it.
		/// </summary>
		private System.Windows.Forms.OpenFileDialog openFD;
		private System.Windows.Forms.TreeView trvtj;
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public frmSearchManage()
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
				if (components != null) 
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
			this.trvtj = new System.Windows.Forms.TreeView();
			this.btnEditKind = new System.Windows.Forms.Button();
			this.btnDelKind = new System.Windows.Forms.Button();
			this.btnAddKind = new System.Windows.Forms.Button();
			this.btnInputTJ = new System.Windows.Forms.Button();
			this.btnDelTJ = new System.Windows.Forms.Button();
			this.openFD = new System.Windows.Forms.OpenFileDialog();
			this.btnClose = new System.Windows.Forms.Button();
			this.btnOutTJ = new System.Windows.Forms.Button();
			this.btnHelp = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// trvtj
			// 
			this.trvtj.Cursor = System.Windows.Forms.Cursors.Hand;
			this.trvtj.Dock = System.Windows.Forms.DockStyle.Left;
			this.trvtj.HideSelection = false;
			this.trvtj.HotTracking = true;
			this.trvtj.ImageIndex = -1;
			this.trvtj.Location = new System.Drawing.Point(0, 0);
			this.trvtj.Name = "trvtj";
			this.trvtj.SelectedImageIndex = -1;
			this.trvtj.Size = new System.Drawing.Size(200, 264);
			this.trvtj.TabIndex = 5;
			this.trvtj.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.trvtj_AfterSelect);
			// 
			// btnEditKind
			// 
			this.btnEditKind.Location = new System.Drawing.Point(208, 36);
			this.btnEditKind.Name = "btnEditKind";
			this.btnEditKind.Size = new System.Drawing.Size(80, 23);
			this.btnEditKind.TabIndex = 6;
			this.btnEditKind.Text = "编辑类别...";
			this.btnEditKind.Click += new System.EventHandler(this.btnEditKind_Click);
			// 
			// btnDelKind
			// 
			this.btnDelKind.Location = new System.Drawing.Point(208, 9);
			this.btnDelKind.Name = "btnDelKind";
			this.btnDelKind.Size = new System.Drawing.Size(80, 23);
			this.btnDelKind.TabIndex = 7;
			this.btnDelKind.Text = "删除类别";
			this.btnDelKind.Click += new System.EventHandler(this.btnDelKind_Click);
			// 
			// btnAddKind
			// 
			this.btnAddKind.Location = new System.Drawing.Point(208, 64);
			this.btnAddKind.Name = "btnAddKind";
			this.btnAddKind.Size = new System.Drawing.Size(80, 23);
			this.btnAddKind.TabIndex = 8;
			this.btnAddKind.Text = "新增类别...";
			this.btnAddKind.Click += new System.EventHandler(this.btnAddKind_Click);
			// 
			// btnInputTJ
			// 
			this.btnInputTJ.Location = new System.Drawing.Point(208, 104);
			this.btnInputTJ.Name = "btnInputTJ";
			this.btnInputTJ.Size = new System.Drawing.Size(80, 23);
			this.btnInputTJ.TabIndex = 9;
			this.btnInputTJ.Text = "导入条件...";
			this.btnInputTJ.Click += new System.EventHandler(this.btnInputTJ_Click);
			// 
			// btnDelTJ
			// 
			this.btnDelTJ.Location = new System.Drawing.Point(208, 132);
			this.btnDelTJ.Name = "btnDelTJ";
			this.btnDelTJ.Size = new System.Drawing.Size(80, 23);
			this.btnDelTJ.TabIndex = 10;
			this.btnDelTJ.Text = "删除条件";
			this.btnDelTJ.Click += new System.EventHandler(this.btnDelTJ_Click);
			// 
			// openFD
			// 
			this.openFD.CheckFileExists = false;
			this.openFD.DefaultExt = "script";
			this.openFD.Filter = "脚本文件(*.script)|*.script|所有文件(*.*)|*.*";
			// 
			// btnClose
			// 
			this.btnClose.Location = new System.Drawing.Point(208, 230);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(80, 23);
			this.btnClose.TabIndex = 11;
			this.btnClose.Text = "退出";
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// btnOutTJ
			// 
			this.btnOutTJ.Location = new System.Drawing.Point(208, 160);
			this.btnOutTJ.Name = "btnOutTJ";
			this.btnOutTJ.Size = new System.Drawing.Size(80, 23);
			this.btnOutTJ.TabIndex = 12;
			this.btnOutTJ.Text = "导出条件...";
			this.btnOutTJ.Click += new System.EventHandler(this.btnOutTJ_Click);
			// 
			// btnHelp
			// 
			this.btnHelp.Location = new System.Drawing.Point(208, 202);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size(80, 23);
			this.btnHelp.TabIndex = 13;
			this.btnHelp.Text = "帮助";
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			// 
			// frmSearchManage
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(298, 264);
			this.Controls.Add(this.btnHelp);
			this.Controls.Add(this.btnOutTJ);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.btnDelTJ);
			this.Controls.Add(this.btnInputTJ);
			this.Controls.Add(this.btnAddKind);
			this.Controls.Add(this.btnDelKind);
			this.Controls.Add(this.btnEditKind);
			this.Controls.Add(this.trvtj);
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmSearchManage";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "条件管理";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmSearchManage_KeyDown);
			this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.frmSearchManage_KeyPress);
			this.Load += new System.EventHandler(this.frmSearchManage_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void frmSearchManage_Load(object sender, System.EventArgs e)
		{
			this.Icon=new Icon(Application.StartupPath+"\\stock.ico");
			ReadSearch();
		}

		private void frmSearchManage_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Character 27 is Escape. KeyPreview lets the form see it before the focused control
			// does, and setting DialogResult closes the modal form.
			if (e.KeyChar==(char)27) this.DialogResult=DialogResult.Cancel;	
		}
			
		/// <summary>
		/// Rebuilds the tree from disk: one category per *.script file, named by the file name
		/// without its extension, with one child per &lt;search&gt; element. A file that is not
		/// well-formed XML, or a &lt;search&gt; with no &lt;name&gt;, throws here and stops the
		/// load.
		/// </summary>
		private void ReadSearch()
		{
			trvtj.Nodes.Clear();
			TreeNode tn=trvtj.Nodes.Add(Search.UserScript);
			string[] b=Directory.GetFiles(Search.UserScriptPath(),"*.script");
			for (int i=0;i<b.Length;i++)
			{
				TreeNode tn1=tn.Nodes.Add(Path.GetFileNameWithoutExtension(b[i]));
				XmlDocument oXmlDom=new XmlDocument();
				oXmlDom.Load(b[i]);
				XmlNodeList aNodes = oXmlDom.GetElementsByTagName("search"); 
				foreach (XmlNode aNode in aNodes)
					tn1.Nodes.Add(aNode.SelectSingleNode("name").InnerText.Trim());
			}
			trvtj.Nodes[0].ExpandAll();

		}
			

		private void btnAddKind_Click(object sender, System.EventArgs e)
		{
				
			frmSearchManageKindEdit fm=new frmSearchManageKindEdit("","新增类别");
			fm.ShowDialog();
			if (fm.DialogResult==DialogResult.OK)
			{
				// Add is only enabled on the root, so these children are the categories. Names are
				// compared without regard to case, as file names are on Windows.
				for (int i=0;i<trvtj.SelectedNode.Nodes.Count;i++)
					if (trvtj.SelectedNode.Nodes[i].Text.ToUpper()==fm.gs_Name.ToUpper())
					{
					    STPub.Prompt("类别名称相同，请重新输入！","新增类别");
						return;
					}

				// The name is joined to the path with no separator added, so the file lands in the
				// folder only if UserScriptPath() ends in one.
				string file=Search.UserScriptPath()+fm.gs_Name+".script";

				string sRoot="<?xml version='1.0' encoding='utf-8' ?><root></root>";
				XmlDocument xdSer=new XmlDocument();
				xdSer.LoadXml(sRoot);
				xdSer.Save(file);

				trvtj.SelectedNode.Nodes.Add(fm.gs_Name);

			}


		}

		/// <summary>
		/// Siblings other than the node itself are checked, so keeping the name, or changing only
		/// its case, passes the check.
		/// </summary>
		private void btnEditKind_Click(object sender, System.EventArgs e)
		{

			frmSearchManageKindEdit fm=new frmSearchManageKindEdit(trvtj.SelectedNode.Text,"编辑类别");
			fm.ShowDialog();
			if (fm.DialogResult==DialogResult.OK)
			{
				TreeNodeCollection kinds=trvtj.SelectedNode.Parent!=null ? trvtj.SelectedNode.Parent.Nodes : trvtj.Nodes;
				for (int i=0;i<kinds.Count;i++)
					if (kinds[i]!=trvtj.SelectedNode)
						if (kinds[i].Text.ToUpper()==fm.gs_Name.ToUpper())
					{
					    STPub.Prompt("类别名称相同，请重新输入！","编辑");
						return;
					}

				// This path is built from the old node text, so it must come before the text is
				// replaced below.
				string file=Search.UserScriptPath()+trvtj.SelectedNode.Text+".script";

				//改名
				string fn=Search.UserScriptPath()+fm.gs_Name+".script";
				File.Move(file,fn);

				trvtj.SelectedNode.Text=fm.gs_Name;
			}
		}

		/// <summary>
		/// Delete is enabled only for a category with no conditions, so removing the file loses no
		/// entries.
		/// </summary>
		private void btnDelKind_Click(object sender, System.EventArgs e)
		{

			string file=Search.UserScriptPath()+trvtj.SelectedNode.Text+".script";
			File.Delete(file);

			trvtj.SelectedNode.Remove();
		}

		/// <summary>
		/// Imports one condition into the selected category. It copies the fields of the file's
		/// first &lt;search&gt; into a new entry that is appended to the category file and the
		/// tree.
		/// </summary>
		private void btnInputTJ_Click(object sender, System.EventArgs e)
		{
			
			openFD.CheckFileExists=true;
			if (openFD.ShowDialog()!=DialogResult.OK) return;
			
			string Name="",Author="",Version="",Data="",Memo="",Script="";
			XmlDocument oXmlDom2=new XmlDocument();
			oXmlDom2.XmlResolver=null;
			// A <search> that lacks any of the six children makes SelectSingleNode return null and
			// throw, which aborts the import. A file with no <search> leaves every field empty and
			// carries on.
			try
			{
				oXmlDom2.Load(openFD.FileName);
				XmlNodeList aNodes = oXmlDom2.GetElementsByTagName("search"); 
				foreach (XmlNode aNode in aNodes)
				{
					Name=aNode.SelectSingleNode("name").InnerText.Trim();
					Author=aNode.SelectSingleNode("author").InnerText.Trim();
					Version=aNode.SelectSingleNode("version").InnerText.Trim();
					Data=aNode.SelectSingleNode("data").InnerText.Trim();
					Memo=aNode.SelectSingleNode("memo").InnerText.Trim();
					Script=aNode.SelectSingleNode("script").InnerText.Trim();
					break;
				}
			}
			catch
			{
				STPub.Alert("文件格式不正确，不能导入！","导入");
				return;
			}
			
			string file=Search.UserScriptPath()+trvtj.SelectedNode.Text+".script";
			// Loops until the name matches no condition in the category, or until the user
			// cancels, which ends the import with nothing written.
			while (ExistsName(Name)) //判断是否存在该名称
			{
					frmSearchManageKindEdit fm=new frmSearchManageKindEdit(Name,"条件名称重复");
					fm.ShowDialog();
					if (fm.DialogResult==DialogResult.OK)
						Name=fm.gs_Name;
					else
						return;	
			}

			// Loading the category file into the same XmlDocument discards the imported content,
			// whose values are already held in the locals.
			oXmlDom2.Load(file);
            
			XmlNode xn=oXmlDom2.SelectSingleNode("//root");
			XmlElement xe=oXmlDom2.CreateElement("search");

			XmlElement xe1=oXmlDom2.CreateElement("name");
			xe1.InnerText=Name;
			xe.AppendChild(xe1);

			// The type is always written as the fixed user text, whatever the imported file held.
			XmlElement xe2=oXmlDom2.CreateElement("type");
			xe2.InnerText="用户";
			xe.AppendChild(xe2);

			XmlElement xe3=oXmlDom2.CreateElement("author");
			xe3.InnerText=Author;
			xe.AppendChild(xe3);
        
			XmlElement xe4=oXmlDom2.CreateElement("version");
			xe4.InnerText=Version;
			xe.AppendChild(xe4);

			XmlElement xe5=oXmlDom2.CreateElement("data");
			xe5.InnerText=Data;
			xe.AppendChild(xe5);

			XmlElement xe6=oXmlDom2.CreateElement("memo");
			xe6.InnerText=Memo;
			xe.AppendChild(xe6);

			XmlElement xe7=oXmlDom2.CreateElement("script");
			xe7.InnerText=Script;
			xe.AppendChild(xe7);

			xn.AppendChild(xe);
			oXmlDom2.Save(file);
			
			trvtj.SelectedNode.Nodes.Add(Name);
			
			STPub.Prompt("文件导入成功！","导入");

		}

		/// <summary>
		/// Exports the selected condition to a single-entry file, using the first &lt;search&gt; in
		/// the parent category whose trimmed name equals the node text. If none matches, an entry
		/// with empty values is written.
		/// </summary>
		private void btnOutTJ_Click(object sender, System.EventArgs e)
		{

			openFD.CheckFileExists=false;
			if (openFD.ShowDialog()==DialogResult.OK)
			{
				string Name="",Author="",Version="",Data="",Memo="",Script="";
				
				XmlDocument oXmlDom2=new XmlDocument();
				oXmlDom2.Load(Search.UserScriptPath()+trvtj.SelectedNode.Parent.Text+".script");
				XmlNodeList aNodes = oXmlDom2.GetElementsByTagName("search"); 
				foreach (XmlNode aNode in aNodes)
					if (aNode.SelectSingleNode("name").InnerText.Trim()==trvtj.SelectedNode.Text)
					{
						Name=trvtj.SelectedNode.Text;
						Author=aNode.SelectSingleNode("author").InnerText.Trim();
						Version=aNode.SelectSingleNode("version").InnerText.Trim();
						Data=aNode.SelectSingleNode("data").InnerText.Trim();
						Memo=aNode.SelectSingleNode("memo").InnerText.Trim();
						Script=aNode.SelectSingleNode("script").InnerText.Trim();
						break;
					}

				// SecurityElement.Escape turns characters such as < and & into entities before the
				// string is parsed. The script is passed through STPub.StrToXmlStr instead.
				string sRoot="<?xml version='1.0' encoding='utf-8' ?><root><search><name>"+
					System.Security.SecurityElement.Escape(Name)+"</name><type>用户</type><author>"+System.Security.SecurityElement.Escape(Author)+"</author><version>"+
					System.Security.SecurityElement.Escape(Version)+"</version><data>"+System.Security.SecurityElement.Escape(Data)+"</data><memo>"+System.Security.SecurityElement.Escape(Memo)+"</memo><script>"
					+STPub.StrToXmlStr(Script)+"</script></search></root>";

				oXmlDom2.LoadXml(sRoot);
				oXmlDom2.Save(openFD.FileName);

				STPub.Prompt("文件导出完成！","导出");
			}
		}

		/// <summary>
		/// Removes the selected condition's first matching &lt;search&gt; from its category file
		/// and then removes its node.
		/// </summary>
		private void btnDelTJ_Click(object sender, System.EventArgs e)
		{	
			string file=Search.UserScriptPath()+trvtj.SelectedNode.Parent.Text+".script";
			XmlDocument oXmlDom2=new XmlDocument();
			oXmlDom2.Load(file);
			
			XmlNodeList aNodes=oXmlDom2.GetElementsByTagName("search"); 
			XmlNode xn=oXmlDom2.SelectSingleNode("//root");
			foreach (XmlNode aNode in aNodes)
				if (aNode.SelectSingleNode("name").InnerText.Trim()==trvtj.SelectedNode.Text)
				{
					xn.RemoveChild(aNode);
					// Stopping at the first match removes one entry even when names repeat. It
					// also ends the loop over the live GetElementsByTagName list right after that
					// list changed.
					break;
				}

			oXmlDom2.Save(file);
			// The entry is removed from its own category (Mono's top-level collection ignores a
			// deeper node), and selecting the category sets the buttons as a click does.
			TreeNode kind=trvtj.SelectedNode.Parent;
			trvtj.SelectedNode.Remove();
			trvtj.SelectedNode=kind;
		}

		private void btnClose_Click(object sender, System.EventArgs e)
		{
			this.DialogResult=DialogResult.Cancel;
		}

		/// <summary>
		/// Clears every action, then enables by depth: the root can add a category, and a category
		/// can be edited and imported into, and also deleted if it has no children. A condition can
		/// be deleted or exported, and with no selection nothing is enabled.
		/// </summary>
		private void trvtj_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{

			btnDelKind.Enabled=false;
			btnEditKind.Enabled=false;
			btnInputTJ.Enabled=false;
			btnDelTJ.Enabled=false;
			btnAddKind.Enabled=false;
			btnOutTJ.Enabled=false;

			if (e.Node!=null)
			if (e.Node.Parent==null)
				btnAddKind.Enabled=true; //根节点
			else
			if (e.Node.Parent.Parent==null)		//类别节点
			{
				btnEditKind.Enabled=true;
				btnInputTJ.Enabled=true;
				if (e.Node.GetNodeCount(false)<1)
					btnDelKind.Enabled=true;
			}
			else
				if (e.Node.Parent.Parent.Parent==null)		//条件节点
					{
						btnDelTJ.Enabled=true;
						btnOutTJ.Enabled=true;
					}



		}

		/// <summary>
		/// Compares exact, case-sensitive text against the selected node's children. During import
		/// the selection is a category, so "abc" and "ABC" count as different conditions there,
		/// although category names are compared without regard to case.
		/// </summary>
		private bool ExistsName(string Name)
		{
			for (int i=0;i<trvtj.SelectedNode.Nodes.Count;i++)
			{
				if (trvtj.SelectedNode.Nodes[i].Text==Name) return true;
			}
			return false;
		}

		private void btnHelp_Click(object sender, System.EventArgs e)
		{
			STPub.ExecuteFile("http://www.stockhelp.example/help.htm");
		}

		private void frmSearchManage_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if(e.KeyCode==Keys.F1) STPub.ExecuteFile("http://www.stockhelp.example/help.htm");
		}
	}
}
