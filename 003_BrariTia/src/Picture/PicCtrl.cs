/*
 * A Windows Forms user control that shows two black drawing surfaces side by side: a main picture
 * filling the left and a narrower picture docked on the right behind a draggable splitter. Each
 * picture is backed by an off-screen bitmap, and the Graphics for each bitmap is handed to Coo.
 * Both bitmaps are rebuilt whenever either panel resizes. Drawing is delegated to the attached
 * m_Fun library: ShowPic runs its Compute function, then clears the bitmaps and runs Draw. Mouse
 * moves and leaves on the main picture, and splitter drags that change the right panel's width,
 * are re-raised as this control's own events.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;

namespace BrariTia.Picture
{
  public class PicCtrl : System.Windows.Forms.UserControl
  {
    //定义的常数
    private const int MIN_WIDTH_PNLBACK = 30;    //pnlback的最小宽度
    private const int MIN_WIDTH_PNLCOO = 10;
    private const int MAX_WIDTH_PNLCOO = 300;    //头尾的最大宽度
    private const int MIN_WIDTH = 50;
    private const int MIN_HEIGHT = 30;
    /// <summary>
    /// Names of the functions that Run asks m_Fun to execute.
    /// </summary>
    private const string FunNameOfCompute = "Compute";
    private const string FunNameOfDraw = "Draw";

    //定义的事件
    public event EventHandler CooWidthChanged;
    /// <summary>
    /// 鼠标移动的事件
    /// </summary>
    public event MouseMoveEventHandler PicMouseMove;
    public event EventHandler     PicMouseLeave;

    //定义的变量
    private int m_pnlCoo_Width;
    /// <summary>
    /// Replaced by ReCreatePicImage on every panel resize, so outside code should read this field
    /// again rather than keep an earlier Graphics.
    /// </summary>
    public System.Drawing.Graphics m_graBack;
    private System.Drawing.Graphics m_graCoo;
    public BrariTia.Runtime.CFunLib m_Fun = null;
    public string  m_PicName = null;
    public CPicCoo Coo;
    public CPicMouse Mouse;
    ///<summary>
    /// 雇本畫面
    ///</summary>
    public System.Windows.Forms.PictureBox picBack;
    /// <summary>
    /// 頭尾畫面
    /// </summary>
    private System.Windows.Forms.PictureBox picCoo;
    /// <summary>
    /// 雇本PANEL
    /// </summary>
    private System.Windows.Forms.Panel pnlBack;
    /// <summary>
    /// 頭尾PANEL
    /// </summary>
    private System.Windows.Forms.Panel pnlCoo;
    /// <summary>
    /// 頭尾與雇本的分隔
    /// </summary>
    private System.Windows.Forms.Splitter splCoo;
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;

    public PicCtrl()
    {
      // This call is required by the Windows.Forms Designer.
      InitializeComponent();
      // Must follow InitializeComponent, because the bitmaps take their sizes from the
      // designer-set picture sizes.
      CreatePicImage();
    }

    /// <summary>
    /// Clean up any resources being used.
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

    #region INITIAL
     #region COMPONENT DESIGNER 
      /// <summary>
      /// Required method for Designer support - do not modify
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
        this.picBack = new System.Windows.Forms.PictureBox();
        this.picCoo = new System.Windows.Forms.PictureBox();
        this.pnlBack = new System.Windows.Forms.Panel();
        this.splCoo = new System.Windows.Forms.Splitter();
        this.pnlCoo = new System.Windows.Forms.Panel();
        this.pnlBack.SuspendLayout();
        this.pnlCoo.SuspendLayout();
        this.SuspendLayout();
        // 
        // picBack
        // 
        this.picBack.BackColor = System.Drawing.Color.Black;
        this.picBack.Name = "picBack";
        this.picBack.Size = new System.Drawing.Size(352, 288);
        this.picBack.TabIndex = 0;
        this.picBack.TabStop = false;
        this.picBack.MouseMove += new System.Windows.Forms.MouseEventHandler(this.picBack_MouseMove);
        this.picBack.MouseLeave += new System.EventHandler(this.picBack_MouseLeave);
        // 
        // picCoo
        // 
        this.picCoo.BackColor = System.Drawing.Color.Black;
        this.picCoo.Name = "picCoo";
        this.picCoo.Size = new System.Drawing.Size(112, 232);
        this.picCoo.TabIndex = 1;
        this.picCoo.TabStop = false;
        // 
        // pnlBack
        // 
        this.pnlBack.BackColor = System.Drawing.Color.Black;
        this.pnlBack.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                            this.picBack});
        this.pnlBack.Dock = System.Windows.Forms.DockStyle.Fill;
        this.pnlBack.Name = "pnlBack";
        this.pnlBack.Size = new System.Drawing.Size(496, 408);
        this.pnlBack.TabIndex = 2;
        this.pnlBack.Resize += new System.EventHandler(this.pnlBack_Resize);
        // 
        // splCoo
        // 
        this.splCoo.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(128)), ((System.Byte)(64)), ((System.Byte)(0)));
        this.splCoo.Dock = System.Windows.Forms.DockStyle.Right;
        this.splCoo.Location = new System.Drawing.Point(492, 0);
        this.splCoo.Name = "splCoo";
        this.splCoo.Size = new System.Drawing.Size(4, 408);
        this.splCoo.TabIndex = 3;
        this.splCoo.TabStop = false;
        this.splCoo.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splCoo_SplitterMoved);
        this.splCoo.MouseDown += new System.Windows.Forms.MouseEventHandler(this.splCoo_MouseDown);
        // 
        // pnlCoo
        // 
        this.pnlCoo.BackColor = System.Drawing.Color.Black;
        this.pnlCoo.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                           this.picCoo});
        this.pnlCoo.Dock = System.Windows.Forms.DockStyle.Right;
        this.pnlCoo.Location = new System.Drawing.Point(496, 0);
        this.pnlCoo.Name = "pnlCoo";
        this.pnlCoo.Size = new System.Drawing.Size(184, 408);
        this.pnlCoo.TabIndex = 4;
        this.pnlCoo.Resize += new System.EventHandler(this.pnlCoo_Resize);
        // 
        // PicCtrl
        // 
        this.BackColor = System.Drawing.Color.Black;
        this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                    this.splCoo,
                                                                    this.pnlBack,
                                                                    this.pnlCoo});
        this.Name = "PicCtrl";
        this.Size = new System.Drawing.Size(680, 408);
        this.Resize += new System.EventHandler(this.PicCtrl_Resize);
        this.Load += new System.EventHandler(this.PicCtrl_Load);
        this.pnlBack.ResumeLayout(false);
        this.pnlCoo.ResumeLayout(false);
        this.ResumeLayout(false);

      }
     #endregion 
      private void PicCtrl_Load(object sender, System.EventArgs e)
      {
      }
    #endregion
    private void CreatePicImage()
    {
      Bitmap bitBack,bitMouse,bitCoo;

      bitBack = new Bitmap(picBack.Width,picBack.Height,picBack.CreateGraphics());
      m_graBack = Graphics.FromImage(bitBack);
      picBack.Image = bitBack;

      // The mouse marker bitmap is one pixel wide and as tall as the main picture.
      bitMouse = new Bitmap(1,picBack.Height);

      bitCoo = new Bitmap(picCoo.Width,picCoo.Height,picCoo.CreateGraphics());
      m_graCoo = Graphics.FromImage(bitCoo);
      picCoo.Image = bitCoo;

      // Coo receives the bitmap height before the width.
      Coo   = new CPicCoo(m_graBack,m_graCoo,bitBack.Height,bitBack.Width);
      Mouse = new CPicMouse(Coo,picBack,bitMouse);

    }

    /// <summary>
    /// Called on every panel resize. New bitmaps and Graphics objects replace the old ones, which
    /// are released, and Coo is resized in place, so anything holding Coo keeps a valid reference
    /// while m_graBack changes. Mouse is rebuilt against the new bitmap.
    /// </summary>
    private void ReCreatePicImage()
    {
      Bitmap bitBack,bitMouse,bitCoo;
      Image oldBack=picBack.Image,oldCoo=picCoo.Image;
      m_graBack.Dispose();
      m_graCoo.Dispose();
      Mouse.Dispose();

      using (Graphics g=picBack.CreateGraphics())
        bitBack = new Bitmap(picBack.Width,picBack.Height,g);
      m_graBack = Graphics.FromImage(bitBack);
      picBack.Image = bitBack;
      oldBack.Dispose();
      
      bitMouse = new Bitmap(1,picBack.Height);

      using (Graphics g=picCoo.CreateGraphics())
        bitCoo = new Bitmap(picCoo.Width,picCoo.Height,g);
      m_graCoo = Graphics.FromImage(bitCoo);
      picCoo.Image = bitCoo;
      oldCoo.Dispose();

      Coo.Resize(m_graBack,m_graCoo,bitBack.Height,bitBack.Width);

      Mouse = new CPicMouse(Coo,picBack,bitMouse);
    }

    //*******************  >> UserControl
    private void PicCtrl_Resize(object sender, System.EventArgs e)
    {
      int iWidth,iHeight;

      iWidth  = this.Width;
      iHeight = this.Height;

      if (iWidth < MIN_WIDTH) iWidth =MIN_WIDTH;
      // A height below the minimum is raised to MIN_HEIGHT.
      if (iHeight < MIN_HEIGHT) iHeight = MIN_HEIGHT;

      // When a clamp changes the size, this assignment raises Resize again. The second pass finds
      // both values in range and leaves the size as it is.
      this.Size = new Size(iWidth,iHeight);
    }

    //******************** >> public funtion

    public void Clear()
    {
      // Only the off-screen bitmaps are cleared. Nothing reaches the screen until the pictures are
      // refreshed, as ReshowPic does.
      m_graBack.Clear(Color.Black);
      m_graCoo.Clear(Color.Black);
    }

    public int BeginNo
    {
      set
      {
        // Only the upper bound is enforced. For example, with TotleDays 100, setting 150 stores
        // 100, while 40 is stored unchanged.
        if (value > Coo.TotleDays)
        {
          Coo.BeginNo = Coo.TotleDays;
        }
        else
        {
          Coo.BeginNo = value;
        }
      }
      get
      {
        return Coo.BeginNo;
      }
    }

    public int TotleDays
    {
      get
      {
        return Coo.TotleDays;
      }
    }

    public int ViewDays
    {
      get
      {
        return Coo.ViewDays;
      }
      set         
      {
        Coo.ViewDays=value;
      }
    }

    private void Compute()
    {
      Run(FunNameOfCompute); 
    }

    /// <summary>
    /// The mouse marker is hidden before clearing so it is not drawn into the new image. The two
    /// pictures are refreshed themselves to push the drawn bitmaps to the screen: Mono's Refresh
    /// of this control repaints its panels but not the pictures inside them.
    /// </summary>
    public void ReshowPic()
    {
      Mouse.Visible = false;
      Clear();
      // If no library has been attached, Run does nothing, so the pictures are left cleared to
      // black.
      Run(FunNameOfDraw);
      picBack.Refresh();
      picCoo.Refresh();

    }

    public void ShowPic()
    {
        // Compute runs before drawing so that Draw works on freshly computed values.
        Compute();
        ReshowPic();
    }

    /// <summary>
    /// DLL
    /// </summary>
    /// <param name="aFunLib"></param>
    public void SetPic(BrariTia.Runtime.CFunLib aFunLib)
    {
      // Attaching a library does not redraw anything. Call ShowPic afterwards.
      m_Fun = aFunLib;
    }

    #region PNL EVENT
    private void pnlBack_Resize(object sender, System.EventArgs e)
    {
      int iWidth,iHeight;
      iWidth=picBack.Width;
      iHeight=picBack.Height;
      // A panel narrower than 30 or shorter than MIN_HEIGHT keeps the picture's previous
      // dimension. For example, a 20-pixel-wide panel leaves the picture at its old width. The
      // bitmaps are rebuilt in both cases.
      if (pnlBack.Width >= MIN_WIDTH_PNLBACK) iWidth = pnlBack.Width;
      if (pnlBack.Height >= MIN_HEIGHT) iHeight = pnlBack.Height;

      picBack.Size = new Size(iWidth,iHeight);
      ReCreatePicImage();
    }


    private void pnlCoo_Resize(object sender, System.EventArgs e)
    {
      int iWidth,iHeight;
      iWidth=picCoo.Width;
      iHeight=picCoo.Height;
      if (pnlCoo.Width >= MIN_WIDTH_PNLCOO) iWidth = pnlCoo.Width;
      if (pnlCoo.Height >= MIN_HEIGHT) iHeight = pnlCoo.Height;

      picCoo.Size = new Size(iWidth,iHeight);

      // Resizing either panel rebuilds both bitmaps, not only this panel's.
      ReCreatePicImage();
    }

    private void splCoo_SplitterMoved(object sender, System.Windows.Forms.SplitterEventArgs e)
    {
      // The width recorded at MouseDown is the baseline, so a drag that ends at the starting width
      // raises no event.
      if (m_pnlCoo_Width != pnlCoo.Width)
      {
        OnCooWidthChanged();
      }
    }

    private void splCoo_MouseDown(object sender,MouseEventArgs e)
    {
      m_pnlCoo_Width = pnlCoo.Width;
    }
    #endregion

    private void picBack_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
    {
      // Re-raised with this control as the sender, and the coordinates are those of the main
      // picture.
      OnPicMouseMove(e);
    }

    public void MouseMoveToX(int X)
    {
      // Moves the marker held by Mouse. This is separate from any redraw done through m_Fun.
      Mouse.ToX = X;
    }



    public int CooWidth
    {
      set
      {
        int iWidth;
        // The width is clamped to the range 10 to 300. For example, 500 becomes 300 and 4 becomes
        // 10.
        if (value > MAX_WIDTH_PNLCOO)
        {
          iWidth=MAX_WIDTH_PNLCOO;
        }
        else if (value < MIN_WIDTH_PNLCOO)
        {
          iWidth=MIN_WIDTH_PNLCOO;
        }
        else
        {
          iWidth = value;
        }

        // The stored baseline is updated first, so a width set in code does not later count as a
        // splitter change.
        m_pnlCoo_Width=iWidth;
        // A real change in width fires pnlCoo_Resize, which rebuilds the bitmaps.
        pnlCoo.Width=iWidth;
      }
      get
      {
        return pnlCoo.Width;
      }
    }




    #region PRIVATE

    private void Run(string FunName)
    {
      if (m_Fun !=null)
      {
        // The named function is looked up and executed by the library.
        m_Fun.Run(FunName);
      }
    }

    #endregion

    protected virtual void OnCooWidthChanged()
    {
      // Raised only from a finished splitter drag, not when CooWidth is set in code.
      if (CooWidthChanged != null)
        CooWidthChanged(this,EventArgs.Empty);
    }

    /// <summary>
    /// 鼠標經過周邊
    /// </summary>
    protected virtual void OnPicMouseMove(MouseEventArgs e)
    {
      if(PicMouseMove != null)
        PicMouseMove(this, e);
    }

    protected virtual void OnPicMouseLeave()
    {
      if (PicMouseLeave!=null)
        PicMouseLeave(this,EventArgs.Empty);
    }

    private void picBack_MouseLeave(object sender, System.EventArgs e)
    {
      OnPicMouseLeave();
    }

  }
}
