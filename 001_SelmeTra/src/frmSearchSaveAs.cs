/*
 * A dialog that saves a search script into a user category file. The caller first passes the
 * script details and the known categories to SetValue, then shows the form. On confirm, a search
 * element is appended to the category's .script file, which is created if it is missing. A
 * duplicate name in the same category is refused, and the dialog returns Yes with gs_Kind and
 * gs_Name set.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace SelmeTra
{
	/// <summary>
	/// frmSearchSaveAs 把选股脚本另存为用户脚本：选择或输入用户类别与名称，
	/// 写入 Search\UserScript\类别.script
	/// </summary>
	public class frmSearchSaveAs : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblKind;
		private System.Windows.Forms.ComboBox cboKind;
		private System.Windows.Forms.Label lblName;
		private System.Windows.Forms.TextBox txtName;
		private System.Windows.Forms.Button btnEnter;
		private System.Windows.Forms.Button btnCancel;

		/// <summary>
		/// 保存到的类别与名称
		/// </summary>
		public string gs_Kind="";
		public string gs_Name="";
		/// <summary>
		/// These private fields keep the values from SetValue until btnEnter_Click writes them to
		/// the file.
		/// </summary>
		private string gs_Author="";
		private string gs_Version="";
		private string gs_Memo="";
		private string gs_Script="";

		public frmSearchSaveAs()
		{
			InitializeComponent();
			this.Icon=new Icon(Application.StartupPath+"\\stock.ico");
		}

		#region Windows 窗体设计器生成的代码
		private void InitializeComponent()
		{
			this.lblKind = new System.Windows.Forms.Label();
			this.cboKind = new System.Windows.Forms.ComboBox();
			this.lblName = new System.Windows.Forms.Label();
			this.txtName = new System.Windows.Forms.TextBox();
			this.btnEnter = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblKind
			// 
			this.lblKind.Location = new System.Drawing.Point(8, 12);
			this.lblKind.Name = "lblKind";
			this.lblKind.Size = new System.Drawing.Size(64, 16);
			this.lblKind.TabIndex = 0;
			this.lblKind.Text = "用户类别：";
			// 
			// cboKind
			// 
			this.cboKind.Location = new System.Drawing.Point(76, 8);
			this.cboKind.Name = "cboKind";
			this.cboKind.Size = new System.Drawing.Size(192, 20);
			this.cboKind.TabIndex = 1;
			// 
			// lblName
			// 
			this.lblName.Location = new System.Drawing.Point(8, 40);
			this.lblName.Name = "lblName";
			this.lblName.Size = new System.Drawing.Size(64, 16);
			this.lblName.TabIndex = 2;
			this.lblName.Text = "条件名称：";
			// 
			// txtName
			// 
			this.txtName.Location = new System.Drawing.Point(76, 36);
			this.txtName.Name = "txtName";
			this.txtName.Size = new System.Drawing.Size(192, 21);
			this.txtName.TabIndex = 3;
			// 
			// btnEnter
			// 
			this.btnEnter.Location = new System.Drawing.Point(112, 68);
			this.btnEnter.Name = "btnEnter";
			this.btnEnter.TabIndex = 4;
			this.btnEnter.Text = "确定";
			this.btnEnter.Click += new System.EventHandler(this.btnEnter_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(192, 68);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 5;
			this.btnCancel.Text = "取消";
			// 
			// frmSearchSaveAs
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(276, 100);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnEnter);
			this.Controls.Add(this.txtName);
			this.Controls.Add(this.lblName);
			this.Controls.Add(this.cboKind);
			this.Controls.Add(this.lblKind);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmSearchSaveAs";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "另存为";
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Kinds 为已有的用户类别，以逗号分隔
		/// </summary>
		public void SetValue(string Name,string Author,string Version,string Memo,string Script,string Kinds)
		{
			txtName.Text=Name;
			gs_Author=Author;
			gs_Version=Version;
			gs_Memo=Memo;
			gs_Script=Script;
			// Empty entries, such as those from a trailing comma, are skipped. The first category
			// is preselected when any exist.
			foreach(string Kind in Kinds.Split(','))
				if(Kind!="") cboKind.Items.Add(Kind);
			if(cboKind.Items.Count>0) cboKind.SelectedIndex=0;
		}

		private void btnEnter_Click(object sender, System.EventArgs e)
		{
			// cboKind.Text is read instead of the selected item, so a newly typed category name
			// creates a new file.
			string sKind=cboKind.Text.Trim();
			string sName=txtName.Text.Trim();
			if(sKind=="" || sName=="")
			{
				STPub.Prompt("类别与名称都不能为空！","另存为");
				return;
			}
			string sFile=Search.UserScriptPath()+sKind+".script";
			XmlDocument Doc=new XmlDocument();
			Doc.XmlResolver=null;
			if(File.Exists(sFile))
				Doc.Load(sFile);
			else
				Doc.LoadXml("<?xml version='1.0' encoding='utf-8' ?><root></root>");
			// Duplicate names are checked by trimmed name only inside this category's file.
			foreach(XmlNode node in Doc.GetElementsByTagName("search"))
				if(node.SelectSingleNode("name").InnerText.Trim()==sName)
				{
					STPub.Prompt("该类别中已有同名的条件，请重新输入！","另存为");
					return;
				}
			XmlNode Search1=Doc.DocumentElement.AppendChild(Doc.CreateElement("search"));
			// The array order sets the order of the child elements. The type is always "用户", and
			// the "data" element holds today's date as yyyy-MM-dd.
			string[][] Fields={new string[]{"name",sName},new string[]{"type","用户"},new string[]{"author",gs_Author},
				new string[]{"version",gs_Version},new string[]{"data",DateTime.Now.ToString("yyyy-MM-dd")},
				new string[]{"memo",gs_Memo},new string[]{"script",gs_Script}};
			foreach(string[] Field in Fields)
				Search1.AppendChild(Doc.CreateElement(Field[0])).InnerText=Field[1];
			Doc.Save(sFile);
			gs_Kind=sKind;
			gs_Name=sName;
			// The dialog returns Yes, not OK, which callers must test for.
			this.DialogResult=DialogResult.Yes;
		}
	}
}
