/*
 * Debug form that compiles the source in txtFun into a function library and then runs and times
 * one function from it. btnCompile_Click scans the text with CFunctionScript, compiles its tokens
 * with CFileScript and keeps the resulting CFunLib in FunLib. btnSpeed_Click reads that FunLib, so
 * it can do nothing useful until a compile has succeeded. Errors in either stage are written to
 * txtToken and put the caret at the reported character offset in txtFun.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using BrariTia.Var;
using BrariTia.Runtime;

namespace BrariTia.Compile
{
	/// <summary>
	/// frmFun 调试CFunction编译软件的界面
	/// </summary>
	public class frmFun : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox txtFun;
		private System.Windows.Forms.TextBox txtToken;
		private System.Windows.Forms.Button btnCompile;
		private System.Windows.Forms.TextBox txtNumber;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button btnSpeed;
		/// <summary>
		/// Library from the last successful compile; stays null until one succeeds and is what
		/// btnSpeed_Click runs.
		/// </summary>
		private CFunLib FunLib = null;
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// 构造函数
		/// </summary>
		public frmFun()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
			// Run.Err is shared runtime error state, so an error already set elsewhere is shown as
			// soon as the form opens.
			if (Run.Err.IsErr())
				MessageBox.Show(Run.Err.ErrMsg + "。位置：行" + Run.Err.ErrRow + "，列" + Run.Err.ErrCol);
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
			this.txtFun = new System.Windows.Forms.TextBox();
			this.txtToken = new System.Windows.Forms.TextBox();
			this.btnCompile = new System.Windows.Forms.Button();
			this.txtNumber = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.btnSpeed = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// txtFun
			// 
			this.txtFun.Location = new System.Drawing.Point(12, 12);
			this.txtFun.Multiline = true;
			this.txtFun.Name = "txtFun";
			this.txtFun.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.txtFun.Size = new System.Drawing.Size(336, 180);
			this.txtFun.TabIndex = 1;
			this.txtFun.Text = "int main() {return 10;}";
			this.txtFun.WordWrap = false;
			this.txtFun.TextChanged += new System.EventHandler(this.txtFun_TextChanged);
			// 
			// txtToken
			// 
			this.txtToken.Location = new System.Drawing.Point(364, 8);
			this.txtToken.Multiline = true;
			this.txtToken.Name = "txtToken";
			this.txtToken.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.txtToken.Size = new System.Drawing.Size(180, 244);
			this.txtToken.TabIndex = 3;
			this.txtToken.Text = "";
			this.txtToken.TextChanged += new System.EventHandler(this.txtToken_TextChanged);
			// 
			// btnCompile
			// 
			this.btnCompile.Location = new System.Drawing.Point(20, 224);
			this.btnCompile.Name = "btnCompile";
			this.btnCompile.Size = new System.Drawing.Size(88, 23);
			this.btnCompile.TabIndex = 4;
			this.btnCompile.Text = "分析";
			this.btnCompile.Click += new System.EventHandler(this.btnCompile_Click);
			// 
			// txtNumber
			// 
			this.txtNumber.Location = new System.Drawing.Point(200, 224);
			this.txtNumber.Name = "txtNumber";
			this.txtNumber.Size = new System.Drawing.Size(52, 21);
			this.txtNumber.TabIndex = 5;
			this.txtNumber.Text = "0";
			this.txtNumber.TextChanged += new System.EventHandler(this.txtNumber_TextChanged);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(148, 228);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(56, 23);
			this.label1.TabIndex = 6;
			this.label1.Text = "函数号：";
			this.label1.Click += new System.EventHandler(this.label1_Click);
			// 
			// btnSpeed
			// 
			this.btnSpeed.Location = new System.Drawing.Point(264, 224);
			this.btnSpeed.Name = "btnSpeed";
			this.btnSpeed.TabIndex = 7;
			this.btnSpeed.Text = "速度测试";
			this.btnSpeed.Click += new System.EventHandler(this.btnSpeed_Click);
			// 
			// frmFun
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(552, 273);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.btnSpeed,
																		  this.txtNumber,
																		  this.label1,
																		  this.btnCompile,
																		  this.txtToken,
																		  this.txtFun});
			this.Name = "frmFun";
			this.Text = "frmFun";
			this.ResumeLayout(false);

		}
		#endregion
		#region 进行词法分析和语法编译
		private void btnCompile_Click(object sender, System.EventArgs e)
		{
			// The test button is disabled for the whole compile and is enabled again only on the
			// success path below.
			btnSpeed.Enabled = false;
			CFunctionScript Script=new CFunctionScript(txtFun.Text);
			txtToken.Clear();
			//词法分析
			if(Script.Err.IsErr())
			{
				MessageBox.Show("词法分析错误！","扫描到错误",MessageBoxButtons.OK,MessageBoxIcon.Warning);
			}
			else
			{
				txtToken.AppendText("词法分析：正确！\r\n");
			}
			Script.GetBeginToken();
			CFileScript File;
			// Any scan error stops here: the details go to txtToken and the caret moves to the
			// error's character offset in the source.
			if(Script.Err.IsErr())
			{
				txtToken.AppendText("词法分析扫描到错误！\n错误信息："+Script.Err.ErrMsg+"\n位置：行 "+Script.Err.ErrRow+" ,列 "+Script.Err.ErrCol+"\r\n");
				txtFun.Focus();
				txtFun.Select(Script.Err.ErrCharNo,0);
				return;
			}
			//语法编译
			File=new CFileScript(Script.GetBeginToken(),true);
			if(File.Err.IsErr())
			{
				MessageBox.Show("编译错误！","编译错误",MessageBoxButtons.OK,MessageBoxIcon.Warning);
				txtToken.AppendText("\r\n\r\n编译错误！\r\n错误信息："+File.Err.ErrMsg+"\r\n位置：行 "+File.Err.ErrRow +" ,列 "+File.Err.ErrCol);
				txtFun.Focus();
				txtFun.Select(File.Err.ErrCharNo,0);
				return;
			}
			txtToken.AppendText("编译成功：正确！\r\n");
			//取出生成的函数库
			FunLib=File.FunLib;
			btnSpeed.Enabled=true;
		}
		#endregion

		private void btnSpeed_Click(object sender, System.EventArgs e)
		{
			int FunNumber;
			try
			{
				FunNumber=Convert.ToInt32(txtNumber.Text);
			}
			catch
			{
				MessageBox.Show("文本格式有误！");
				return;
			}
			if(FunLib==null)
			{
				MessageBox.Show("函数有误！等编译通过再测试速度。");
				return;
			}     
			// Valid numbers run from 0 to FunLib.FunNumber minus 1; with one compiled function
			// only 0 passes this check.
			if(FunNumber>=FunLib.FunNumber)
			{
				MessageBox.Show("数太大了！");
				return;
			}
			//运行测试
			CEnvironment Env=new CEnvironment();
			// Each test run gets a new CEnvironment, so state from an earlier run is not carried
			// into this one.
			FunLib.Environment=Env;
			DateTime t1,t2;
			TimeSpan t;
			t1=DateTime.Now;
			CVar ret=Run.RunFileFun(FunLib,FunNumber);
			if(ret==null)
			{
				MessageBox.Show("无结果返回");
				return;
			}
			// The end time is read only after the null check, so the elapsed time covers just the
			// RunFileFun call.
			t2=DateTime.Now;
			t=t2-t1;
			double speed=t.TotalSeconds;
			txtToken.AppendText("\r\n"+speed+"秒");
			txtToken.AppendText("\r\n结果类型："+ret.Type+"\r\n");
			txtToken.AppendText("int="+ret.IntValue+"\r\n");
			txtToken.AppendText("double="+ret.DoubleValue+"\r\n");
			txtToken.AppendText("string="+ret.StringValue+"\r\n");

			return;
		}

		private void txtToken_TextChanged(object sender, System.EventArgs e)
		{
		
		}

		private void label1_Click(object sender, System.EventArgs e)
		{
		
		}

		private void txtNumber_TextChanged(object sender, System.EventArgs e)
		{
		
		}

		private void txtFun_TextChanged(object sender, System.EventArgs e)
		{
		}



	}
}
