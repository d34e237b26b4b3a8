/*
 * Stacks three PicCtrlZhiBiao panes vertically, each in its own panel with its own CEnvironment,
 * and keeps them in step as one chart view. Every pane's mouse, zoom, date and width events go to
 * shared handlers. Those handlers apply the change to all three panes and then redraw, so the
 * start number, visible day count and coordinate width stay equal across panes. SetStock and
 * SetZhiBiao load content, ShowPic does a full refresh and ReshowPic only redraws. Resizing splits
 * the height by fixed shares, and a splitter drag resizes only the two panes beside that splitter.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BrariTia.Global;
using STData;
using STData.Global;
using BrariTia.Runtime;
using BrariTia.ScriptRun;

namespace BrariTia.Picture
{
	public class PicZhiBiao : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.Panel pnlPic1;
		private System.Windows.Forms.Panel pnlPic2;
		private System.Windows.Forms.Panel pnlPic3;
		private BrariTia.Picture.PicCtrlZhiBiao Pic1;
		private BrariTia.Picture.PicCtrlZhiBiao Pic2;
		private BrariTia.Picture.PicCtrlZhiBiao Pic3;
		private System.Windows.Forms.Splitter splitter2;
		/// <summary> 
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Set only through the CooWidth setter, so it stays 0 until that setter runs, even though
		/// the designer gives each pane 184.
		/// </summary>
		private int m_CooWidth;

		/// <summary>
		/// Number of panes that CooWidth, ShowPic and ReshowPic touch; BeginNo, ViewDays, mouse
		/// moves and zooms update all three regardless. Nothing here changes it from 3.
		/// </summary>
		private int m_ShowNumber = 3;
		private int m_StockNo;
		private CEnvironment Environment1 = new CEnvironment();
		private CEnvironment Environment2 = new CEnvironment();
		private CEnvironment Environment3 = new CEnvironment();


		public PicZhiBiao()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
			
			// Must follow InitializeComponent, which creates Pic1 to Pic3; the three SetZhiBiao
			// calls then load and show a default script in each pane.
			Init();
			SetZhiBiao(1,"直观信息");
			SetZhiBiao(2,"成交量");
			SetZhiBiao(3,"MACD");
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
		#region 

		/// <summary>
		/// Each pane raises seven events, all wired to the same handlers, so whichever pane the
		/// user acts on, the result is pushed to all three.
		/// </summary>
		private void InitializeComponent()
		{
			this.pnlPic1 = new System.Windows.Forms.Panel();
			this.Pic1 = new BrariTia.Picture.PicCtrlZhiBiao(0);
			this.pnlPic2 = new System.Windows.Forms.Panel();
			this.Pic2 = new BrariTia.Picture.PicCtrlZhiBiao(1);
			this.pnlPic3 = new System.Windows.Forms.Panel();
			this.Pic3 = new BrariTia.Picture.PicCtrlZhiBiao(2);
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.splitter2 = new System.Windows.Forms.Splitter();
			this.pnlPic1.SuspendLayout();
			this.pnlPic2.SuspendLayout();
			this.pnlPic3.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlPic1
			// 
			this.pnlPic1.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                  this.Pic1});
			this.pnlPic1.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlPic1.Name = "pnlPic1";
			this.pnlPic1.Size = new System.Drawing.Size(548, 164);
			this.pnlPic1.TabIndex = 0;
			// 
			// Pic1
			// 
			this.Pic1.BeginNo = 1;
			this.Pic1.CooWidth = 184;
			this.Pic1.Name = "Pic1";
			this.Pic1.Size = new System.Drawing.Size(456, 132);
			this.Pic1.TabIndex = 0;
			this.Pic1.ViewDays = 100;
			this.Pic1.PicMouseLeave += new System.EventHandler(this.Pic_PicMouseLeave);
			this.Pic1.PicMouseMove += new MouseMoveEventHandler(this.Pic_PicMouseMove);
			this.Pic1.ZoomReset += new System.EventHandler(this.Pic_ZoomReset);
			this.Pic1.ZoomIn += new System.EventHandler(this.Pic_ZoomIn);
			this.Pic1.ZoomOut += new System.EventHandler(this.Pic_ZoomOut);
			this.Pic1.DateChanged += new System.EventHandler(this.Pic_DateChanged);
			this.Pic1.CooWidthChanged += new System.EventHandler(this.Pic_CooWidthChanged);
			// 
			// pnlPic2
			// 
			this.pnlPic2.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                  this.Pic2});
			this.pnlPic2.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlPic2.Location = new System.Drawing.Point(0, 168);
			this.pnlPic2.Name = "pnlPic2";
			this.pnlPic2.Size = new System.Drawing.Size(548, 160);
			this.pnlPic2.TabIndex = 1;
			// 
			// Pic2
			// 
			this.Pic2.BeginNo = 1;
			this.Pic2.CooWidth = 184;
			this.Pic2.Name = "Pic2";
			this.Pic2.Size = new System.Drawing.Size(456, 112);
			this.Pic2.TabIndex = 0;
			this.Pic2.ViewDays = 100;
			this.Pic2.PicMouseLeave += new System.EventHandler(this.Pic_PicMouseLeave);
			this.Pic2.PicMouseMove += new MouseMoveEventHandler(this.Pic_PicMouseMove);
			this.Pic2.ZoomReset += new System.EventHandler(this.Pic_ZoomReset);
			this.Pic2.ZoomIn += new System.EventHandler(this.Pic_ZoomIn);
			this.Pic2.ZoomOut += new System.EventHandler(this.Pic_ZoomOut);
			this.Pic2.DateChanged += new System.EventHandler(this.Pic_DateChanged);
			this.Pic2.CooWidthChanged += new System.EventHandler(this.Pic_CooWidthChanged);
			// 
			// pnlPic3
			// 
			this.pnlPic3.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                  this.Pic3});
			this.pnlPic3.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlPic3.Location = new System.Drawing.Point(0, 332);
			this.pnlPic3.Name = "pnlPic3";
			this.pnlPic3.Size = new System.Drawing.Size(548, 108);
			this.pnlPic3.TabIndex = 2;
			// 
			// Pic3
			// 
			this.Pic3.BeginNo = 1;
			this.Pic3.CooWidth = 184;
			this.Pic3.Name = "Pic3";
			this.Pic3.Size = new System.Drawing.Size(460, 100);
			this.Pic3.TabIndex = 0;
			this.Pic3.ViewDays = 100;
			this.Pic3.PicMouseLeave += new System.EventHandler(this.Pic_PicMouseLeave);
			this.Pic3.PicMouseMove += new MouseMoveEventHandler(this.Pic_PicMouseMove);
			this.Pic3.ZoomReset += new System.EventHandler(this.Pic_ZoomReset);
			this.Pic3.ZoomIn += new System.EventHandler(this.Pic_ZoomIn);
			this.Pic3.ZoomOut += new System.EventHandler(this.Pic_ZoomOut);
			this.Pic3.DateChanged += new System.EventHandler(this.Pic_DateChanged);
			this.Pic3.CooWidthChanged += new System.EventHandler(this.Pic_CooWidthChanged);
			// 
			// splitter1
			// 
			this.splitter1.Dock = System.Windows.Forms.DockStyle.Top;
			this.splitter1.Location = new System.Drawing.Point(0, 164);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(548, 4);
			this.splitter1.TabIndex = 3;
			this.splitter1.TabStop = false;
			this.splitter1.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitter1_SplitterMoved);
			// 
			// splitter2
			// 
			this.splitter2.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.splitter2.Location = new System.Drawing.Point(0, 328);
			this.splitter2.Name = "splitter2";
			this.splitter2.Size = new System.Drawing.Size(548, 4);
			this.splitter2.TabIndex = 5;
			this.splitter2.TabStop = false;
			this.splitter2.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitter2_SplitterMoved);
			// 
			// PicZhiBiao
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          this.pnlPic2,
                                                                          this.splitter2,
                                                                          this.pnlPic3,
                                                                          this.splitter1,
                                                                          this.pnlPic1});
			this.Name = "PicZhiBiao";
			this.Size = new System.Drawing.Size(548, 440);
			this.SizeChanged += new System.EventHandler(this.PicZhiBiao_SizeChanged);
			this.pnlPic1.ResumeLayout(false);
			this.pnlPic2.ResumeLayout(false);
			this.pnlPic3.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		private void Init()
		{
			Pic1.InitEnvironment(Environment1);
			Pic2.InitEnvironment(Environment2);
			Pic3.InitEnvironment(Environment3);

		}

		/// <summary>
		/// Height shares of pnlPic1, pnlPic2 and pnlPic3, adding up to 1.0.
		/// </summary>
		private double[] m_PicHeightPercent = { 0.5, 0.23, 0.27 };
		private void Pic_CooWidthChanged(System.Object sender, System.EventArgs e)
		{
			// Takes the width from the pane that changed and lets the setter copy it to the others
			// and redraw.
			CooWidth = ((PicCtrlZhiBiao)sender).CooWidth;
		}

		private void Pic_DateChanged(System.Object sender, System.EventArgs e)
		{
			// The BeginNo setter does not redraw, so the redraw is done here.
			BeginNo = ((PicCtrlZhiBiao)sender).BeginNo;
			ReshowPic();
		}

		public int CooWidth
		{				// 设置坐标宽度
			get
			{
				return m_CooWidth;
			}
			set
			{
				Pic1.CooWidth = value;
				if(m_ShowNumber>1) { Pic2.CooWidth = value; }
				if(m_ShowNumber>2) { Pic3.CooWidth = value; }
			
				// Stores what Pic1 holds after the assignment, not the raw value passed in.
				m_CooWidth = Pic1.CooWidth;				
				ReshowPic();
			}
		}
		
		public int BeginNo
		{
			get
			{
				return Pic1.BeginNo;
			}
			set
			{
				Pic1.BeginNo = value;
				Pic2.BeginNo = value;
				Pic3.BeginNo = value;
			}
		}

		public int ViewDays
		{
			get
			{
				return Pic1.ViewDays;
			}
			set
			{
				Pic1.ViewDays = value;
				Pic2.ViewDays = value;
				Pic3.ViewDays = value;
			}
		}

		public int TotleDays
		{
			get
			{
				return Pic1.TotleDays;
			}
		}

		/// <summary>
		/// Height the panels were last proportioned for; starting at 0 makes the first real resize
		/// proportion them.
		/// </summary>
		private int m_Height=0;

		/// <summary>
		/// 设置当前显示的股票
		/// </summary>
		/// <returns>是否返回成功</returns>
		public bool SetStock(int StockNo)		// 选择一只股票
		{
			bool  flag = true;
			// All three panes are asked even after one fails; the result is false if any fails,
			// and the stock number is stored and a full refresh done either way.
			if(!Pic1.SetStock(StockNo)) { flag=false; }
			if(!Pic2.SetStock(StockNo)) { flag=false; }
			if(!Pic3.SetStock(StockNo)) { flag=false; }
			
			m_StockNo = StockNo;

			ShowPic();
			return flag;
		}
		
		public bool SetZhiBiao(int PicNo,string ZhiBiaoName)
		{
			bool flag;
			// PicNo counts from 1; any other value returns false without touching a pane. A pane
			// is redrawn even when its SetZhiBiao returns false.
			switch(PicNo)
			{
				case 1:
					flag = Pic1.SetZhiBiao(ZhiBiaoName);
					Pic1.ShowPic();
					break;
				case 2:
					flag=Pic2.SetZhiBiao(ZhiBiaoName);
					Pic2.ShowPic();
					break;
				case 3:
					flag=Pic3.SetZhiBiao(ZhiBiaoName);
					Pic3.ShowPic();
					break;
				default:
					return false;
			}
			return flag;
		}

		public void ShowPic()				// 显示当前的图形，是完全更新，更新数据，计算，刷新
		{
			Pic1.ShowPic();
			if(m_ShowNumber>1) 
			{ Pic2.ShowPic(); }
			if(m_ShowNumber>2)
			{ Pic3.ShowPic(); }
		}

		private void ReshowPic()				// 重新绘制图形
		{
			Pic1.ReshowPic();
			if(m_ShowNumber>1) { Pic2.ReshowPic(); }
			if(m_ShowNumber>2) { Pic3.ReshowPic(); }
		}

		private void Pic_PicMouseMove(System.Object sender, System.Windows.Forms.MouseEventArgs e)
		{
			MouseMoveToX(e.X);
		}
		
		private void MouseMoveToX(int X)
		{
			// The same X goes to every pane, including panes beyond m_ShowNumber.
			Pic1.MouseMoveToX(X);
			Pic2.MouseMoveToX(X);
			Pic3.MouseMoveToX(X);
		}

		private void PicZhiBiao_SizeChanged(System.Object sender, System.EventArgs e)
		{
			if(this.Height<40) { return; }			// 特殊情况下被调试过程的设计代码调用 所以被忽略掉
			if(this.Height!=m_Height)				// 我发现Vs2003在drag时SizeChanged会抢在DosplitterMoved前出来
			{
				// The shares are of the height left beside the two splitters.
				int iHeight = this.Height - splitter1.Height - splitter2.Height;
				// Example: Height 440 leaves 432 after the two 4-pixel splitters, giving 216, 116
				// and 99 pixels for panels 1, 3 and 2; truncation loses one pixel.
				pnlPic1.Height = (int)(iHeight*m_PicHeightPercent[0]);
				pnlPic3.Height = (int)(iHeight*m_PicHeightPercent[2]);
				pnlPic2.Height = (int)(iHeight*m_PicHeightPercent[1]);
				m_Height = this.Height;
			}
			// Runs even when the height is unchanged, so width-only changes still resize the panes
			// to their panels.
			ResizePic(true,true,true);
		}
		
		private void ResizePic(bool p1,bool p2,bool p3)
		{
			if(p1) { Pic1.Size = pnlPic1.Size; }
			if(p2) { Pic2.Size = pnlPic2.Size; }
			if(p3) { Pic3.Size = pnlPic3.Size; }
		}

		private void splitter1_SplitterMoved(System.Object sender, System.Windows.Forms.SplitterEventArgs e)
		{
			// splitter1 sits between the first and second panels, so only those two panes change.
			ResizePic(true,true,false);
		}

		private void splitter2_SplitterMoved(System.Object sender, System.Windows.Forms.SplitterEventArgs e)
		{
			// splitter2 sits between the second and third panels.
			ResizePic(false,true,true);
		}

		private void Pic_ZoomOut(System.Object sender, System.EventArgs e)
		{
			int ChangeViewDays,ChangeBeginNo;
			// Stops once the view already spans at least 1.2 times TotleDays and at least 100
			// days.
			if(ViewDays>=TotleDays*1.2 && ViewDays>=100) { return; }
			ChangeViewDays =(int)(ViewDays*1.5);
			ChangeBeginNo = ChangeViewDays - ViewDays;
			// The start moves back by as many days as are added, so the last shown day stays put:
			// ViewDays 100 at BeginNo 401 becomes 150 days from 351, still ending at 500.
			int NewBeginNo = BeginNo-ChangeBeginNo;
			Pic1.ChangeView(NewBeginNo,ChangeViewDays);
			Pic2.ChangeView(NewBeginNo,ChangeViewDays);
			Pic3.ChangeView(NewBeginNo,ChangeViewDays);
			ReshowPic();
		}

		private void Pic_ZoomIn(System.Object sender, System.EventArgs e)
		{
			int ChangeViewDays,ChangeBeginNo;
			// Stops at 20 visible days or fewer.
			if(ViewDays<=20) { return; }
			ChangeViewDays =(int)(ViewDays/1.5);
			ChangeBeginNo = ViewDays-ChangeViewDays;
			// Mirror of zoom out with the last shown day fixed: ViewDays 100 at BeginNo 401
			// becomes 66 days from 435, still ending at 500.
			int NewBeginNo = BeginNo+ChangeBeginNo;

			Pic1.ChangeView(NewBeginNo,ChangeViewDays);
			Pic2.ChangeView(NewBeginNo,ChangeViewDays);
			Pic3.ChangeView(NewBeginNo,ChangeViewDays);
			ReshowPic();
		}

		private void Pic_ZoomReset(System.Object sender, System.EventArgs e)
		{
			int SetDays=100;
			// Shows 100 days starting 80 before TotleDays, so the window runs 20 positions past
			// it; with TotleDays 1000 the start is 920.
			int NewBeginNo = TotleDays-SetDays+20;
			Pic1.ChangeView(NewBeginNo,SetDays);
			Pic2.ChangeView(NewBeginNo,SetDays);
			Pic3.ChangeView(NewBeginNo,SetDays);		
			ReshowPic();
		}

		private void Pic_PicMouseLeave(System.Object sender, System.EventArgs e)
		{
			// Leaving any one pane hides the Mouse element in all three.
			Pic1.Pic.Mouse.Visible=false;
			Pic2.Pic.Mouse.Visible=false;
			Pic3.Pic.Mouse.Visible=false;
		}		


	}
}
