/*
 * Dialog that adds a warning condition to Config.warn under STPub.WarnPath(). On confirm it
 * requires a name and a script, loads the XML file and rejects a name that an existing warn entry
 * already uses. It then appends a warn element with name, memo, script and empty SH and SZ
 * children, and saves the file. The new name and memo are returned in gs_Name and gs_Memo, with
 * DialogResult.Yes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace SelmeTra
{
	/// <summary>
	/// frmWarnAdd 新增预警条件：名称、说明与预警脚本（定义 __IsSearched()，对当前股票返回是否预警），
	/// 个股池为空，追加到 Warn\Config.warn
	/// </summary>
	public class frmWarnAdd : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblName;
		private System.Windows.Forms.TextBox txtName;
		private System.Windows.Forms.Label lblMemo;
		private System.Windows.Forms.TextBox txtMemo;
		private System.Windows.Forms.Label lblScript;
		private System.Windows.Forms.TextBox txtScript;
		private System.Windows.Forms.Button btnEnter;
		private System.Windows.Forms.Button btnCancel;

		/// <summary>
		/// 新预警条件的名称与说明
		/// </summary>
		public string gs_Name="";
		public string gs_Memo="";

		public frmWarnAdd()
		{
			InitializeComponent();
			this.Icon=new Icon(Application.StartupPath+"\\stock.ico");
		}

		#region Windows 窗体设计器生成的代码
		private void InitializeComponent()
		{
			this.lblName = new System.Windows.Forms.Label();
			this.txtName = new System.Windows.Forms.TextBox();
			this.lblMemo = new System.Windows.Forms.Label();
			this.txtMemo = new System.Windows.Forms.TextBox();
			this.lblScript = new System.Windows.Forms.Label();
			this.txtScript = new System.Windows.Forms.TextBox();
			this.btnEnter = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblName
			// 
			this.lblName.Location = new System.Drawing.Point(8, 12);
			this.lblName.Name = "lblName";
			this.lblName.Size = new System.Drawing.Size(40, 16);
			this.lblName.TabIndex = 0;
			this.lblName.Text = "名称：";
			// 
			// txtName
			// 
			this.txtName.Location = new System.Drawing.Point(52, 8);
			this.txtName.Name = "txtName";
			this.txtName.Size = new System.Drawing.Size(300, 21);
			this.txtName.TabIndex = 1;
			// 
			// lblMemo
			// 
			this.lblMemo.Location = new System.Drawing.Point(8, 40);
			this.lblMemo.Name = "lblMemo";
			this.lblMemo.Size = new System.Drawing.Size(40, 16);
			this.lblMemo.TabIndex = 2;
			this.lblMemo.Text = "说明：";
			// 
			// txtMemo
			// 
			this.txtMemo.Location = new System.Drawing.Point(52, 36);
			this.txtMemo.Name = "txtMemo";
			this.txtMemo.Size = new System.Drawing.Size(300, 21);
			this.txtMemo.TabIndex = 3;
			// 
			// lblScript
			// 
			this.lblScript.Location = new System.Drawing.Point(8, 68);
			this.lblScript.Name = "lblScript";
			this.lblScript.Size = new System.Drawing.Size(40, 16);
			this.lblScript.TabIndex = 4;
			this.lblScript.Text = "脚本：";
			// 
			// txtScript
			// 
			this.txtScript.AcceptsReturn = true;
			this.txtScript.AcceptsTab = true;
			this.txtScript.Location = new System.Drawing.Point(52, 64);
			this.txtScript.Multiline = true;
			this.txtScript.Name = "txtScript";
			this.txtScript.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.txtScript.Size = new System.Drawing.Size(300, 120);
			this.txtScript.TabIndex = 5;
			this.txtScript.Text = "// 对当前股票返回是否预警\r\nint __IsSearched()\r\n{\r\n\treturn close() > open();\r\n}";
			this.txtScript.WordWrap = false;
			// 
			// btnEnter
			// 
			this.btnEnter.Location = new System.Drawing.Point(196, 192);
			this.btnEnter.Name = "btnEnter";
			this.btnEnter.TabIndex = 6;
			this.btnEnter.Text = "确定";
			this.btnEnter.Click += new System.EventHandler(this.btnEnter_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(276, 192);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 7;
			this.btnCancel.Text = "取消";
			// 
			// frmWarnAdd
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(360, 224);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnEnter);
			this.Controls.Add(this.txtScript);
			this.Controls.Add(this.lblScript);
			this.Controls.Add(this.txtMemo);
			this.Controls.Add(this.lblMemo);
			this.Controls.Add(this.txtName);
			this.Controls.Add(this.lblName);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmWarnAdd";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "新增预警条件";
			this.ResumeLayout(false);
		}
		#endregion

		private void btnEnter_Click(object sender, System.EventArgs e)
		{
			string sName=txtName.Text.Trim();
			// Both checks use trimmed text; the script box starts with a sample __IsSearched
			// function, so it is empty only if the user clears it.
			if(sName=="" || txtScript.Text.Trim()=="")
			{
				STPub.Prompt("名称与脚本都不能为空！","新增预警条件");
				return;
			}
			string sFile=STPub.WarnPath()+"Config.warn";
			XmlDocument Doc=new XmlDocument();
			// A null resolver keeps Load from fetching external DTDs or entities.
			Doc.XmlResolver=null;
			Doc.Load(sFile);
			// Names are compared exactly after trimming, so the match is case-sensitive.
			foreach(XmlNode node in Doc.GetElementsByTagName("warn"))
				if(node.SelectSingleNode("name").InnerText.Trim()==sName)
				{
					STPub.Prompt("已有同名的预警条件，请重新输入！","新增预警条件");
					return;
				}
			// The new entry goes at the end of the root element, so entries in the file follow the
			// order in which they were created.
			XmlNode Warn=Doc.DocumentElement.AppendChild(Doc.CreateElement("warn"));
			Warn.AppendChild(Doc.CreateElement("name")).InnerText=sName;
			Warn.AppendChild(Doc.CreateElement("memo")).InnerText=txtMemo.Text.Trim();
			Warn.AppendChild(Doc.CreateElement("script")).InnerText=txtScript.Text.Trim();
			Warn.AppendChild(Doc.CreateElement("SH"));
			Warn.AppendChild(Doc.CreateElement("SZ"));
			// The file is written only after every check passes, so an empty or duplicate name
			// leaves it unchanged.
			Doc.Save(sFile);
			gs_Name=sName;
			gs_Memo=txtMemo.Text.Trim();
			this.DialogResult=DialogResult.Yes;
		}
	}
}
