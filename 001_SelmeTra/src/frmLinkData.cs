/*
 * A dialog for choosing another program's data folder. A folder is accepted only if it contains
 * codes.dat. On acceptance the path is written to DataSourcePath.dat and to the DataSource key in
 * Sys.ini, and gb_OK is set. Callers check gb_OK after ShowDialog, because the form closes without
 * setting a DialogResult.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace SelmeTra
{
	/// <summary>
	/// frmLinkData 数据源配置：选择其它股票软件的数据文件夹
	/// </summary>
	public class frmLinkData : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblInfo;
		private System.Windows.Forms.TextBox txtPath;
		private System.Windows.Forms.Button btnBrowse;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;

		/// <summary>
		/// 数据源配置完成，需要重新启动程序
		/// </summary>
		public bool gb_OK=false;

		public frmLinkData()
		{
			InitializeComponent();
			this.Icon=new Icon(Application.StartupPath+"\\stock.ico");
			// When a data source already exists, the text box is prefilled with the saved path.
			if(STPub.ExistsDataSource())
				txtPath.Text=File.ReadAllText(STPub.SystemPath()+"DataSourcePath.dat").Trim();
		}

		#region Windows 窗体设计器生成的代码
		private void InitializeComponent()
		{
			this.lblInfo = new System.Windows.Forms.Label();
			this.txtPath = new System.Windows.Forms.TextBox();
			this.btnBrowse = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblInfo
			// 
			this.lblInfo.Location = new System.Drawing.Point(12, 12);
			this.lblInfo.Name = "lblInfo";
			this.lblInfo.Size = new System.Drawing.Size(400, 32);
			this.lblInfo.TabIndex = 0;
			this.lblInfo.Text = "请选择股票软件的数据文件夹（含代码表文件 codes.dat 及日线文件）：";
			// 
			// txtPath
			// 
			this.txtPath.Location = new System.Drawing.Point(12, 48);
			this.txtPath.Name = "txtPath";
			this.txtPath.Size = new System.Drawing.Size(312, 21);
			this.txtPath.TabIndex = 1;
			// 
			// btnBrowse
			// 
			this.btnBrowse.Location = new System.Drawing.Point(332, 47);
			this.btnBrowse.Name = "btnBrowse";
			this.btnBrowse.Size = new System.Drawing.Size(80, 23);
			this.btnBrowse.TabIndex = 2;
			this.btnBrowse.Text = "浏览...";
			this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(244, 84);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(80, 23);
			this.btnOK.TabIndex = 3;
			this.btnOK.Text = "确定";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(332, 84);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(80, 23);
			this.btnCancel.TabIndex = 4;
			this.btnCancel.Text = "取消";
			// 
			// frmLinkData
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(424, 120);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.btnCancel,
																		  this.btnOK,
																		  this.btnBrowse,
																		  this.txtPath,
																		  this.lblInfo});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmLinkData";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "数据源配置";
			this.ResumeLayout(false);
		}
		#endregion

		private void btnBrowse_Click(object sender, System.EventArgs e)
		{
			FolderBrowserDialog fbd=new FolderBrowserDialog();
			fbd.Description="选择股票软件的数据文件夹";
			if(txtPath.Text.Trim()!="") fbd.SelectedPath=txtPath.Text.Trim();
			if(fbd.ShowDialog()==DialogResult.OK) txtPath.Text=fbd.SelectedPath;
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			string sPath=txtPath.Text.Trim();
			// Path.Combine inserts a separator only when needed, so both "D:\data" and "D:\data\"
			// find codes.dat.
			if(sPath=="" || !File.Exists(Path.Combine(sPath,"codes.dat")))
			{
				STPub.Alert("该文件夹中没有代码表文件 codes.dat，请重新选择！","数据源配置");
				return;
			}
			// The path is stored in both places before gb_OK is set. If either write throws, gb_OK
			// stays false.
			File.WriteAllText(STPub.SystemPath()+"DataSourcePath.dat",sPath);
			new IniFile(STPub.SystemPath()+"Sys.ini").WriteString("main","DataSource",sPath);
			gb_OK=true;
			this.Close();
		}
	}
}
