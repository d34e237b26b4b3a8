/*
 * User control for one indicator pane: a name label and a text strip docked above a PicCtrl chart.
 * InitEnvironment is needed first, because it stores the CEnvironment that SetZhiBiao hands to the
 * indicator library and that SetStock requires. It also registers this control as Env.CtrlZhiBiao.
 * Mouse and width events from the chart are raised again with this control as sender. Wheel,
 * double-click and key input become the ZoomIn, ZoomOut, ZoomReset and DateChanged events.
 * ShowDataClear and ShowDataText draw the value strip from left to right.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using STData;
using BrariTia.Runtime;

namespace BrariTia.Picture
{
	/// <summary>
	/// 指标图形窗格：上方为指标名与数值条，下方为PicCtrl图形，
	/// 指标脚本通过环境中的CtrlZhiBiao对其绘图
	/// </summary>
	public class PicCtrlZhiBiao : System.Windows.Forms.UserControl
	{
		public event MouseMoveEventHandler PicMouseMove;
		public event EventHandler PicMouseLeave;
		public event EventHandler CooWidthChanged;
		public event EventHandler ZoomIn;
		public event EventHandler ZoomOut;
		public event EventHandler ZoomReset;
		public event EventHandler DateChanged;

		public BrariTia.Picture.PicCtrl Pic;
		public System.Drawing.Font fontShow;
		private System.Windows.Forms.PictureBox picText;
		private System.Windows.Forms.Label lblName;

		/// <summary>
		/// Null until InitEnvironment runs; SetStock returns false while it is null.
		/// </summary>
		private CEnvironment m_Environment = null;
		/// <summary>
		/// Pixel x at which the next ShowDataText piece starts.
		/// </summary>
		private int m_TextX = 0;

		public PicCtrlZhiBiao(int PicNo)
		{
			InitializeComponent();
			// The strip draws into a fixed 1000 by 16 bitmap, so text beyond 1000 pixels is
			// clipped.
			picText.Image = new Bitmap(1000, 16);
		}

		#region 
		private void InitializeComponent()
		{
			this.fontShow = new System.Drawing.Font("宋体", 9F);
			this.Pic = new BrariTia.Picture.PicCtrl();
			this.picText = new System.Windows.Forms.PictureBox();
			this.lblName = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lblName
			// 
			this.lblName.BackColor = System.Drawing.Color.Black;
			this.lblName.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblName.Font = this.fontShow;
			this.lblName.ForeColor = System.Drawing.Color.White;
			this.lblName.Name = "lblName";
			this.lblName.Size = new System.Drawing.Size(456, 16);
			this.lblName.TabIndex = 0;
			// 
			// picText
			// 
			this.picText.BackColor = System.Drawing.Color.Black;
			this.picText.Dock = System.Windows.Forms.DockStyle.Top;
			this.picText.Name = "picText";
			this.picText.Size = new System.Drawing.Size(456, 16);
			this.picText.TabIndex = 1;
			this.picText.TabStop = false;
			// 
			// Pic
			// 
			this.Pic.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Pic.Name = "Pic";
			this.Pic.TabIndex = 2;
			this.Pic.PicMouseMove += new MouseMoveEventHandler(this.Pic_PicMouseMove);
			this.Pic.PicMouseLeave += new System.EventHandler(this.Pic_PicMouseLeave);
			this.Pic.CooWidthChanged += new System.EventHandler(this.Pic_CooWidthChanged);
			this.Pic.picBack.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picBack_MouseDown);
			// 点击图形后焦点在Pic上，滚轮与按键都由Pic接收
			this.Pic.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.Pic_MouseWheel);
			this.Pic.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.Pic_PreviewKeyDown);
			this.Pic.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Pic_KeyDown);
			this.Pic.picBack.DoubleClick += new System.EventHandler(this.picBack_DoubleClick);
			// 
			// PicCtrlZhiBiao
			// 
			this.BackColor = System.Drawing.Color.Black;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.Pic,
																		  this.picText,
																		  this.lblName});
			this.Name = "PicCtrlZhiBiao";
			this.Size = new System.Drawing.Size(456, 132);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// 绑定运行环境，指标脚本经此找到本窗格
		/// </summary>
		public void InitEnvironment(CEnvironment Env)
		{
			m_Environment = Env;
			Env.CtrlZhiBiao = this;
			// If an indicator is already loaded, its library is pointed at the new environment as
			// well.
			if(Pic.m_Fun != null) { Pic.m_Fun.Environment = Env; }
		}

		/// <summary>
		/// 装入指标，先找系统指标，再找用户指标
		/// </summary>
		public bool SetZhiBiao(string ZhiBiaoName)
		{
			// A name found by the first lookup wins; the second lookup runs only when the first
			// returns null.
			ZhiBiaoManage.CZhiBiao ZhiBiao = ZhiBiaoManage.GetZhiBiao(ZhiBiaoName,false);
			if(ZhiBiao == null) { ZhiBiao = ZhiBiaoManage.GetZhiBiao(ZhiBiaoName,true); }
			if(ZhiBiao == null) { return false; }
			// The library receives this pane's environment before PicCtrl takes it.
			ZhiBiao.FunLib.Environment = m_Environment;
			Pic.SetPic(ZhiBiao.FunLib);
			NameText(ZhiBiao.Name);
			return true;
		}

		/// <summary>
		/// 设置当前股票，显示最近的日线
		/// </summary>
		public bool SetStock(int StockNo)
		{
			if(m_Environment == null) { return false; }
			bool flag = m_Environment.SetCurrentStock(StockNo);
			// On failure the environment's stock number is set to -1 and the chart is given zero
			// days.
			if(!flag) { m_Environment.m_StockNo = -1; }
			Pic.Coo.TotleDays = flag ? AllDayLine.DayLine(StockNo).DayCount : 0;
			// BeginNo is TotleDays minus ViewDays plus 20; for example, 500 days with 100 in view
			// gives 420.
			Pic.BeginNo = Pic.TotleDays - Pic.ViewDays + 20;
			return flag;
		}

		public void ShowPic()
		{
			Pic.ShowPic();
		}

		public void ReshowPic()
		{
			Pic.ReshowPic();
		}

		public void NameText(string Name)
		{
			lblName.Text = Name;
		}

		public void ShowDataClear()
		{
			Graphics g = Graphics.FromImage(picText.Image);
			g.Clear(Color.Black);
			g.Dispose();
			// Clearing also resets the write position, so the next text starts at the left edge.
			m_TextX = 0;
			picText.Refresh();
		}

		public void ShowDataText(string Text, Brush TextBrush)
		{
			Graphics g = Graphics.FromImage(picText.Image);
			g.DrawString(Text, fontShow, TextBrush, m_TextX, 1);
			// The cursor advances by the measured width plus a 4 pixel gap; for example, texts 30
			// and 45 pixels wide put the third at x 83.
			m_TextX += (int)g.MeasureString(Text, fontShow).Width + 4;
			g.Dispose();
			// Drawing into Image does not repaint the PictureBox, hence the Refresh.
			picText.Refresh();
		}

		public int BeginNo
		{
			get { return Pic.BeginNo; }
			set { Pic.BeginNo = value; }
		}

		public int ViewDays
		{
			get { return Pic.ViewDays; }
			set { Pic.ViewDays = value; }
		}

		public int TotleDays
		{
			get { return Pic.TotleDays; }
		}

		public int CooWidth
		{
			get { return Pic.CooWidth; }
			set { Pic.CooWidth = value; }
		}

		public void ChangeView(int BeginNo, int ViewDays)
		{
			// ViewDays is set before BeginNo, so BeginNo is applied with the new view size already
			// in place.
			Pic.ViewDays = ViewDays;
			Pic.BeginNo = BeginNo;
		}

		/// <summary>
		/// 移动鼠标光标，并由指标的ShowData函数更新数值条
		/// </summary>
		public void MouseMoveToX(int X)
		{
			Pic.MouseMoveToX(X);
			// Runs the indicator's ShowData function after the cursor moves.
			if(Pic.m_Fun != null) { Pic.m_Fun.Run("ShowData"); }
		}

		private void Pic_PicMouseMove(object sender, MouseEventArgs e)
		{
			if(PicMouseMove != null) { PicMouseMove(this, e); }
		}

		private void Pic_PicMouseLeave(object sender, EventArgs e)
		{
			if(PicMouseLeave != null) { PicMouseLeave(this, e); }
		}

		private void Pic_CooWidthChanged(object sender, EventArgs e)
		{
			if(CooWidthChanged != null) { CooWidthChanged(this, e); }
		}

		private void picBack_MouseDown(object sender, MouseEventArgs e)
		{
			this.Focus();
		}

		private void Pic_MouseWheel(object sender, MouseEventArgs e)
		{
			// A positive wheel delta raises ZoomIn; zero or negative raises ZoomOut.
			OnZoom(e.Delta > 0 ? ZoomIn : ZoomOut);
		}

		private void picBack_DoubleClick(object sender, EventArgs e)
		{
			OnZoom(ZoomReset);
		}

		/// <summary>
		/// 上下键缩放，Home复原，左右键移动一屏的十分之一
		/// </summary>
		private void Pic_KeyDown(object sender, KeyEventArgs e)
		{
			switch(e.KeyCode)
			{
				case Keys.Up:
					OnZoom(ZoomIn);
					break;
				case Keys.Down:
					OnZoom(ZoomOut);
					break;
				case Keys.Home:
					OnZoom(ZoomReset);
					break;
				case Keys.Left:
				case Keys.Right:
					// The shift is a tenth of the view and at least 1; for example, 95 days in
					// view move 9, and 5 days move 1.
					int Step = Math.Max(1, ViewDays / 10);
					// BeginNo is changed here directly, and DateChanged is raised afterwards.
					BeginNo = BeginNo + (e.KeyCode == Keys.Left ? -Step : Step);
					OnZoom(DateChanged);
					break;
			}
		}

		private void Pic_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			// Marks every key as an input key so that arrows and Home reach KeyDown instead of
			// moving focus.
			e.IsInputKey = true;
		}

		private void OnZoom(EventHandler Handler)
		{
			// Raises the given event only when it has subscribers; DateChanged also goes through
			// here.
			if(Handler != null) { Handler(this, EventArgs.Empty); }
		}
	}
}
