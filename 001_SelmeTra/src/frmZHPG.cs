/*
 * A progress dialog that runs each "warn" entry of Config.warn as a stock selection script and
 * writes the results as HTML pages. Load reads the list template and starts the timer, and the
 * tick handler stops it so the work runs once. The tick passes the progress bar and skip button to
 * RunProgressBarScript, calls RunWarn, then WriteLeftHTML and WriteTimeHTML, and finally closes
 * and opens index.htm. RunWarn writes one numbered page per entry through WriteListHTML, collects
 * left-frame links in sLeftList and rebuilds STPub.WarnList, which maps stock numbers to the entry
 * names that selected them. The skip button sets bStop and the script break flag, which end the
 * run early.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using STData;
using BrariTia;
using System.IO;
using System.Text;
using BrariTia.Runtime;
using BrariTia.Windows;

namespace SelmeTra 
{
	/// <summary>
	/// Progress dialog that builds the combined evaluation web pages.
	/// </summary>
	public class frmZHPG : System.Windows.Forms.Form
	{
		/// <summary>
		/// Set by the skip button. RunWarn checks it between entries and stocks and returns, which
		/// leaves pages already written in place and skips the WarnList rebuild.
		/// </summary>
		private bool bStop=false;
		private System.Windows.Forms.ProgressBar progressBar1;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.TextBox textBox1;
		/// <summary>
		/// Compiled script of the entry now running, replaced for each entry. It stays null until
		/// RunWarn compiles the first one.
		/// </summary>
		private BrariTia.Runtime.CFunLib FunLib=null;
		/// <summary>
		/// Left-frame link rows, one per entry. They are appended over the whole run and never
		/// cleared.
		/// </summary>
		private StringBuilder sLeftList=new StringBuilder();
		/// <summary>
		/// Parallel to sName: iNo[k] is a stock number and sName[k] is the name of the entry that
		/// selected it. Both are always appended together, so their lengths match.
		/// </summary>
		private ArrayList iNo=new ArrayList();
		private ArrayList sName=new ArrayList();
		/// <summary>
		/// Table rows of the current entry, emptied at the start of each entry.
		/// </summary>
		private StringBuilder sList=new StringBuilder();
		private string sListTitle="";
		private System.Windows.Forms.Timer timer1;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Content of templet_list.htm, read once at load and reused for every list page.
		/// </summary>
		private string sTempletList="";

		public frmZHPG()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		private void btnClose_Click(object sender, System.EventArgs e)
		{
			bStop=true;
			// Asks the running script to break out, while bStop ends RunWarn's own loops.
			FunLib.Environment.m_Break=1;
			this.Close();
		}

		/// <summary>
		/// Clean up any resources being used.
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

		private void frmZHPG_Load(object sender, System.EventArgs e)
		{
			this.Icon=new Icon(Application.StartupPath+@"\stock.ico");
			// The work starts on a timer tick rather than in Load, so it runs after the load
			// handler has returned.
			timer1.Enabled=true;
			// This must be read before the tick, because WriteListHTML fills this template for
			// every entry.
			sTempletList=GetTempletList();
		}
		private string GetTempletList()
		{
			FileStream MyFileStream=new FileStream(STPub.WarnWebPath()+@"templet_list.htm",FileMode.Open,FileAccess.Read);
			StreamReader MyStreamReader=new StreamReader(MyFileStream,Encoding.Default);
			MyStreamReader.BaseStream.Seek(0,SeekOrigin.Begin);
			string s=MyStreamReader.ReadToEnd();
			MyStreamReader.Close();
			return s;
		}
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.progressBar1 = new System.Windows.Forms.ProgressBar();
			this.btnClose = new System.Windows.Forms.Button();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// textBox1
			// 
			this.textBox1.BackColor = System.Drawing.SystemColors.Control;
			this.textBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBox1.Location = new System.Drawing.Point(8, 16);
			this.textBox1.Name = "textBox1";
			this.textBox1.ReadOnly = true;
			this.textBox1.Size = new System.Drawing.Size(179, 14);
			this.textBox1.TabIndex = 5;
			this.textBox1.Text = "";
			// 
			// progressBar1
			// 
			this.progressBar1.Location = new System.Drawing.Point(8, 32);
			this.progressBar1.Name = "progressBar1";
			this.progressBar1.Size = new System.Drawing.Size(171, 14);
			this.progressBar1.TabIndex = 4;
			// 
			// btnClose
			// 
			this.btnClose.Location = new System.Drawing.Point(192, 24);
			this.btnClose.Name = "btnClose";
			this.btnClose.TabIndex = 3;
			this.btnClose.Text = "略过";
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// timer1
			// 
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// frmZHPG
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(274, 56);
			this.Controls.Add(this.textBox1);
			this.Controls.Add(this.progressBar1);
			this.Controls.Add(this.btnClose);
			this.MaximizeBox = false;
			this.Name = "frmZHPG";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "综合评估";
			this.Load += new System.EventHandler(this.frmZHPG_Load);
			this.ResumeLayout(false);

		}
		#endregion
		private void RunWarn()
		{
			progressBar1.Value=0;
			sName.Clear();
			iNo.Clear();
			string sPath=STPub.WarnPath()+"Config.warn";
			// With no config file, no list pages are written and WarnList is left as it was. The
			// tick still writes left.htm and time.htm.
			if(!File.Exists(sPath)) return;
			XmlDocument xDoc = new XmlDocument();   
			xDoc.Load(sPath);
			XmlNodeList xNodelist=xDoc.GetElementsByTagName("warn");
			// Numbers pages from 1, so the first entry becomes zhpg/1.htm and its left-frame link
			// points there.
			int i=1;
			foreach(XmlNode xn in xNodelist)
			{
				#region 设定进度和网页基础文件
				if(bStop) return;
				string sWarnName=xn.SelectSingleNode("name").InnerText.Trim();
				sListTitle=sWarnName;
				if(i%2==0) 
					sLeftList.Append(@"<tr><td width='100%'><a href='zhpg/"+i+".htm'>"+sWarnName+@"</a></td></tr>");
				else
					sLeftList.Append(@"<tr><td width='100%'><a href='zhpg/"+i+".htm'>"+sWarnName+@"</a></td></tr>");
				#endregion

				#region 找出要预警的股票
				string sSH=xn.SelectSingleNode("SH").InnerText.Trim();
				string sSZ=xn.SelectSingleNode("SZ").InnerText.Trim();
				CSelection selSH=BlockFun.GetAllStock(sSH,"1");
				CSelection selSZ=BlockFun.GetAllStock(sSZ,"2");

				// The union of both selections is the block the script starts from.
				CSelection sel=new CSelection();
				sel.OrSelection(selSH);
				sel.OrSelection(selSZ);
				#endregion

				#region 编译脚本
				//处理脚本文件
				string sFile=xn.SelectSingleNode("script").InnerText.Trim();
				sFile=Search.GetMain()+sFile;
				string sPath1="",sPath2="";
				Search.GetScript(sFile,ref sPath1,ref sPath2);

				//是否要加入预编译指示
				bool isXMLP=sPath1!=sPath2;

				//解释选股公式
				Run.Err.ClearErr();
				FunLib=Run.CompileFile(sPath2);
				// A compile error ends the whole run, so later entries get no page and WarnList is
				// not rebuilt.
				if(Run.Err.IsErr()) return;
				//设定选股公式的环境
				CEnvironment Env=new CEnvironment();
				Env.SetBeginBlock(sel);
				FunLib.Environment=Env;
				FunLib.Environment.m_IsUseProgBar=true;
				FunLib.Environment.m_IsCtrlProgBar=true;
				#endregion

				#region 选股
				sList.Remove(0,sList.Length);
				//计算选股结果
				int iCount=2;
				// If the script returns null, the page is still written, with no rows and a count
				// of 0.
				if(Run.RunProgBarFun(FunLib)!=null)
				{
					//生成选出的股票的网页
					for(int j=0;j<CodeTable.TotleNumber;j++)
					{
						if(bStop) return;
						// A stock without day lines has no prices to list.
						if(FunLib.Environment.ResultBlock.IsSelected(j) && AllDayLine.DayLine(j)!=null)
						{
							if(bStop) return;
							// Even counts get a grey background and odd counts white, so rows
							// alternate starting with grey.
							if(iCount%2==0)
							{
								// Each price column is read at index DayCount of this stock's day
								// lines.
								int iMax=AllDayLine.DayLine(j).DayCount;
								sList.Append(@"<tr><td bgcolor='#E0E0E0'>"+(iCount-1).ToString()+@"</td>");
								sList.Append(@"<td bgcolor='#E0E0E0'><a href='http://quote.stockstar.com/proquote/external_quote.asp?code="+CodeTable.GetCodeOfNo(j)+@"' target=_blank>"+CodeTable.GetCodeOfNo(j)+@"</a></td>");
								sList.Append(@"<td bgcolor='#E0E0E0'><a href='http://quote.stockstar.com/proquote/external_quote.asp?code="+CodeTable.GetCodeOfNo(j)+@"' target=_blank>"+CodeTable.GetNameOfNo(j)+@"</a></td>");
								sList.Append(@"<td bgcolor='#E0E0E0'>"+AllDayLine.DayLine(j).GetOpen(iMax)+@"</td>");
								sList.Append(@"<td bgcolor='#E0E0E0'>"+AllDayLine.DayLine(j).GetHigh(iMax)+@"</td>");
								sList.Append(@"<td bgcolor='#E0E0E0'>"+AllDayLine.DayLine(j).GetLow(iMax)+@"</td>");
								sList.Append(@"<td bgcolor='#E0E0E0'>"+AllDayLine.DayLine(j).GetClose(iMax)+@"</td>");
								sList.Append(@"<td bgcolor='#E0E0E0'>"+AllDayLine.DayLine(j).GetVolume(iMax)+@"</td></tr>");
							}
							else
							{
								int iMax=AllDayLine.DayLine(j).DayCount;
								sList.Append(@"<tr><td bgcolor='#FFFFFF'>"+(iCount-1).ToString()+@"</td>");
								sList.Append(@"<td bgcolor='#FFFFFF'><a href='http://quote.stockstar.com/proquote/external_quote.asp?code="+CodeTable.GetCodeOfNo(j)+@"' target=_blank>"+CodeTable.GetCodeOfNo(j)+@"</a></td>");
								sList.Append(@"<td bgcolor='#FFFFFF'><a href='http://quote.stockstar.com/proquote/external_quote.asp?code="+CodeTable.GetCodeOfNo(j)+@"' target=_blank>"+CodeTable.GetNameOfNo(j)+@"</a></td>");
								sList.Append(@"<td bgcolor='#FFFFFF'>"+AllDayLine.DayLine(j).GetOpen(iMax)+@"</td>");
								sList.Append(@"<td bgcolor='#FFFFFF'>"+AllDayLine.DayLine(j).GetHigh(iMax)+@"</td>");
								sList.Append(@"<td bgcolor='#FFFFFF'>"+AllDayLine.DayLine(j).GetLow(iMax)+@"</td>");
								sList.Append(@"<td bgcolor='#FFFFFF'>"+AllDayLine.DayLine(j).GetClose(iMax)+@"</td>");
								sList.Append(@"<td bgcolor='#FFFFFF'>"+AllDayLine.DayLine(j).GetVolume(iMax)+@"</td></tr>");
							}
							iCount++;
							// Records this stock under the entry's name for the WarnList table
							// built after the loop.
							sName.Add(xn.SelectSingleNode("name").InnerText.Trim());
							iNo.Add(j);
						}
					}
				}
				// The title gets the finish time and the number of listed stocks.
				sListTitle+="（生成时间："+DateTime.Now+"）----"+(iCount-2)+" 只个股";
				WriteListHTML(i.ToString(),sListTitle,sList.ToString());
				i++;
				#endregion
			}
			#region 预警结果的股票对照表
			// The array is only reallocated when shorter than the code table. Otherwise the existing
			// one is reused and every slot is cleared below, so results from earlier runs never remain.
			if(STPub.WarnList.Length<CodeTable.TotleNumber)
			{
				STPub.WarnList=null;
				STPub.WarnList=new ArrayList[CodeTable.TotleNumber];
			}
			// Slots beyond TotleNumber in a longer array are not touched.
			for(int k=0;k<CodeTable.TotleNumber;k++) STPub.WarnList[k]=null;
			for(int k=0;k<iNo.Count;k++)
			{
				// A stock picked by several entries collects all their names, in entry order.
				if(STPub.WarnList[(int)iNo[k]]==null) STPub.WarnList[(int)iNo[k]]=new ArrayList();
				STPub.WarnList[(int)iNo[k]].Add(sName[k]);
			}
			#endregion
		}

		private void timer1_Tick(object sender, System.EventArgs e)
		{
			// Disabling first makes the tick run only once.
			timer1.Enabled=false;
			RunProgressBarScript.ProgressBar=progressBar1;
			RunProgressBarScript.btnBreak=btnClose;
			textBox1.Text="下面正在生成综合评估网页...";
			bStop=false;
			RunWarn();
			textBox1.Text="生成综合评估网页完毕！";
			WriteLeftHTML();
			WriteTimeHTML();
			this.Close();
			// index.htm is opened only after the dialog closes, and this happens even if the run
			// was skipped.
			STPub.ExecuteFile(STPub.WarnWebPath()+@"index.htm");
		}

		private void WriteLeftHTML()
		{
			FileStream MyFileStream=new FileStream(STPub.WarnWebPath()+@"templet_left.htm",FileMode.Open,FileAccess.Read);
			StreamReader MyStreamReader=new StreamReader(MyFileStream,Encoding.Default);
			MyStreamReader.BaseStream.Seek(0,SeekOrigin.Begin);
			string s=MyStreamReader.ReadToEnd();
			MyStreamReader.Close();

			// The collected link rows replace the marker in the left template.
			s=s.Replace("<!--插入预警名称-->",sLeftList.ToString());

			StreamWriter MyStreamWriter=new StreamWriter(STPub.WarnWebPath()+@"left.htm",false,Encoding.Default);
			MyStreamWriter.Write(s);
			MyStreamWriter.Close();
		}
		private void WriteListHTML(string HTMLName,string HTMLTitle,string HTMLText)
		{
			// Both markers are replaced in a copy, so sTempletList stays intact for the next
			// entry.
			string s=sTempletList.Replace("<!--插入股票-->",HTMLText).Replace("<!--插入预警名称-->",HTMLTitle);

			// Writes to the zhpg folder under the name the left-frame link uses, overwriting any
			// older page.
			StreamWriter MyStreamWriter=new StreamWriter(STPub.WarnWebPath()+@"zhpg\"+HTMLName+@".htm",false,Encoding.Default);
			MyStreamWriter.Write(s);
			MyStreamWriter.Close();
		}
		private void WriteTimeHTML()
		{
			StreamWriter MyStreamWriter=new StreamWriter(STPub.WarnWebPath()+@"time.htm",false,Encoding.Default);
			// time.htm holds only the current time, written as text.
			MyStreamWriter.Write(DateTime.Now);
			MyStreamWriter.Close();
		}

	}
}
