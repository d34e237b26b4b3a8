/*
 * Evaluates an arithmetic expression and measures how many evaluations run per second.
 * btnExp_Click scans the text, lists every token, compiles the tokens into an expression tree,
 * computes it once and keeps the CExpression in Exp. btnSpeed_Click then evaluates that stored
 * tree repeatedly and reports the rate, so it depends on a prior compile. Errors are shown in
 * txtToken, with the caret moved to the error's character offset in txtExp.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using BrariTia.Var;
using BrariTia.Runtime;

/* 这个程序的目的是：
 * 1．实现一个计算表达式计算机程序
 * 2．检查一下计算机的速度是不是很快，每秒运行算术表达式的总数是多少
 */

namespace BrariTia.Compile
{
	/// <summary>
	/// frmTestExp 计算表达式的测试界面
	/// </summary>
	public class frmTestExp : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox txtExp;
		private System.Windows.Forms.Button btnExp;
		private System.Windows.Forms.TextBox txtToken;
		private System.Windows.Forms.Button btnSpeed;
		private System.Windows.Forms.TextBox txtNumber;
		private System.Windows.Forms.Label label1;
		/// <summary>
		/// Set by btnExp_Click before its error check, so it can hold an expression that failed to
		/// compile.
		/// </summary>
		private CExpression Exp=null;
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// 构造函数
		/// </summary>
		public frmTestExp()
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
			this.txtExp = new System.Windows.Forms.TextBox();
			this.btnExp = new System.Windows.Forms.Button();
			this.txtToken = new System.Windows.Forms.TextBox();
			this.btnSpeed = new System.Windows.Forms.Button();
			this.txtNumber = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// txtExp
			// 
			this.txtExp.Location = new System.Drawing.Point(20, 16);
			this.txtExp.Multiline = true;
			this.txtExp.Name = "txtExp";
			this.txtExp.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.txtExp.Size = new System.Drawing.Size(380, 180);
			this.txtExp.TabIndex = 0;
			this.txtExp.Text = "1 + 2 * ( 5 - 1)";
			this.txtExp.WordWrap = false;
			// 
			// btnExp
			// 
			this.btnExp.Location = new System.Drawing.Point(36, 220);
			this.btnExp.Name = "btnExp";
			this.btnExp.Size = new System.Drawing.Size(88, 23);
			this.btnExp.TabIndex = 1;
			this.btnExp.Text = "分析并计算";
			this.btnExp.Click += new System.EventHandler(this.btnExp_Click);
			// 
			// txtToken
			// 
			this.txtToken.Location = new System.Drawing.Point(416, 16);
			this.txtToken.Multiline = true;
			this.txtToken.Name = "txtToken";
			this.txtToken.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.txtToken.Size = new System.Drawing.Size(224, 244);
			this.txtToken.TabIndex = 2;
			this.txtToken.Text = "";
			// 
			// btnSpeed
			// 
			this.btnSpeed.Location = new System.Drawing.Point(296, 224);
			this.btnSpeed.Name = "btnSpeed";
			this.btnSpeed.TabIndex = 3;
			this.btnSpeed.Text = "速度测试";
			this.btnSpeed.Click += new System.EventHandler(this.btnSpeed_Click);
			// 
			// txtNumber
			// 
			this.txtNumber.Location = new System.Drawing.Point(180, 224);
			this.txtNumber.Name = "txtNumber";
			this.txtNumber.Size = new System.Drawing.Size(52, 21);
			this.txtNumber.TabIndex = 4;
			this.txtNumber.Text = "10";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(232, 228);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(56, 23);
			this.label1.TabIndex = 5;
			this.label1.Text = "（万次）";
			// 
			// frmTestExp
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(660, 273);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.label1,
																		  this.txtNumber,
																		  this.btnSpeed,
																		  this.txtToken,
																		  this.btnExp,
																		  this.txtExp});
			this.Name = "frmTestExp";
			this.Text = "frmTestExp";
			this.ResumeLayout(false);

		}
		#endregion

		#region 表达式的词法分析和编译
		private void btnExp_Click(object sender, System.EventArgs e)
		{
			btnSpeed.Enabled=false;
			CFunctionScript Script=new CFunctionScript(txtExp.Text);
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
			CToken T;
			// Tokens form a linked list through Next, ending at null; each token's text goes on
			// its own line.
			for(T=Script.GetBeginToken();T!=null;T=T.Next)
			{
				txtToken.AppendText(T.TokenString+"\r\n");
			}
			CVar a;
			if(Script.Err.IsErr())
			{
				txtToken.AppendText("词法分析扫描到错误！\n错误信息："+Script.Err.ErrMsg+"\n位置：行 "+Script.Err.ErrRow+" ,列 "+Script.Err.ErrCol+"\r\n");
				txtExp.Focus();
				txtExp.Select(Script.Err.ErrCharNo,0);
				return;
			}
			//编译成树形表达式
			Exp=new CExpression(Script.GetBeginToken(),Script.GetEndToken(),null,null,false);
			if(Exp.Err.IsErr())
			{
				MessageBox.Show("表达式编译错误！","编译错误",MessageBoxButtons.OK,MessageBoxIcon.Warning);
				txtToken.AppendText("\r\n\r\n表达式编译错误！\r\n错误信息："+Exp.Err.ErrMsg+"\r\n位置：行 "+Exp.Err.ErrRow +" ,列 "+Exp.Err.ErrCol);
				txtExp.Focus();
				txtExp.Select(Exp.Err.ErrCharNo,0);
				return;
			}
			txtToken.AppendText("表达式编译成功：正确！\r\n");
			//计算
			a=RunTime.Compute(Exp.GetExpTree());
			// A null result from Compute is reported and stops here, so btnSpeed stays disabled.
			if(a==null)
			{
				MessageBox.Show("编译结果为空");
				return;
			}
			txtToken.AppendText("结果类型："+a.Type+"\r\n");
			txtToken.AppendText("int="+a.IntValue+"\r\n");
			txtToken.AppendText("double="+a.DoubleValue+"\r\n");
			txtToken.AppendText("string="+a.StringValue+"\r\n");
			btnSpeed.Enabled=true;
			return;
		}
		#endregion
		#region 表达式的运行速度测试
		private void btnSpeed_Click(object sender, System.EventArgs e)
		{
			int count;
			int i;
			try
			{
				// Input is in units of 10,000 runs; the default 10 gives 100,000 evaluations. A count
				// that overflows, or is not positive, is a format error.
				count=checked(Convert.ToInt32(txtNumber.Text)*10000);
				if(count<=0)
					throw new FormatException();
			}
			catch
			{
				MessageBox.Show("运行次数格式有误！");
				return;
			}
			// Caps the count at 10,000,000 runs, which means any input above 1000 is refused.
			if(count>10000000)
			{
				MessageBox.Show("运行次数太多了！");
				return;
			}
			// Exp is checked for errors as well as for null, because a failed compile still leaves
			// Exp assigned.
			if(Exp==null||Exp.Err.IsErr())
			{
				MessageBox.Show("表达式有误！等编译通过再测试速度。");
				return;
			}
			// A Stopwatch measures runs shorter than the clock's tick.
			System.Diagnostics.Stopwatch t=System.Diagnostics.Stopwatch.StartNew();
			//运行测试
			for(i=0;i<count;i++)
				RunTime.ComputeValue(Exp.GetExpTree());
			double speed=t.Elapsed.TotalSeconds;
			// The rate is given in units of 10,000 per second; for example, 100,000 runs in 0.5
			// seconds is 200,000 per second, shown as 20.
			txtToken.AppendText("\r\n"+(count/speed/10000.0)+"万次/秒"); 
			return;
		}
		#endregion

	}
}
