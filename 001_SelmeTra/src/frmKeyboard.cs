/*
 * A modal stock picker that filters the code table by what the user types. On load it copies each
 * entry of STData.CodeTable into parallel lists and fills the list box with the entries whose code
 * or PY starts with the upper-cased text. Each edit of the text box repeats that filter and
 * selects the first match. Enter or a double-click copies the selected entry into gi_No, gs_Code,
 * gs_Kind and gs_Name and sets DialogResult to OK, which closes the dialog. Keys pressed while the
 * list has focus are sent back into the text box.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace SelmeTra
{
	public class frmKeyboard : System.Windows.Forms.Form
	{
		/// <summary>
		/// Keeps TextChanged from filtering until Load has built the lists and run the first filter
		/// itself.
		/// </summary>
		private bool bFirstShow=true;
		private System.Windows.Forms.TextBox txtPut;
		private System.Windows.Forms.ListBox lsbStock;
		private System.ComponentModel.Container components = null;

		public int 		gi_No=0;
		public string 	gs_Code="";
		public string 	gs_Kind="";
		public string 	gs_Name="";
		private string 	gs_Text="";

		/// <summary>
		/// These lists run in parallel: index i in each refers to code-table entry i.
		/// </summary>
		private ArrayList	aID;
		private ArrayList	aName;
		private ArrayList	aKind;
		private ArrayList	aPY;
		private ArrayList	aAll;
		private ArrayList	aNo;
		

		public frmKeyboard(int iLeft,int iTop,string sText)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// The pair (-1,-1) centres the dialog on its parent; any other pair places it at those
			// coordinates, because the designer sets StartPosition to Manual.
			if(iLeft==-1 && iTop==-1)
				StartPosition=FormStartPosition.CenterParent;
			else
			{
				Left=iLeft;
				Top=iTop;
			}

			gs_Text=sText;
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

		private void frmKeyboard_Load(object sender, System.EventArgs e)
		{
			int i;
			string exeFullPath;
            string		csKind="";
			string		csID, csName, csPY;

			exeFullPath=Application.StartupPath+"\\stock.ico";
			this.Icon=new System.Drawing.Icon(exeFullPath);

			aID=new ArrayList();
			aName=new ArrayList();
			aKind=new ArrayList();
			aPY=new ArrayList();
			aAll=new ArrayList();
			aNo=new ArrayList();

			for(i=0;i<STData.CodeTable.TotleNumber;i++)
			{
				csID=STData.CodeTable.GetCodeOfNo(i);
				aID.Add(csID);
				csName=STData.CodeTable.GetNameOfNo(i);
				aName.Add(csName);				
				if(STData.CodeTable.GetIsShangHaiOfNo(i))
					csKind="上证";
				else
					csKind="深证";
				aKind.Add(csKind);

				csPY=STData.CodeTable.GetPYOfNo(i);
				aPY.Add(csPY);

				// GetResult finds the entry by searching for this exact line, so if two entries
				// built identical lines, the first would be returned.
				aAll.Add(csID+"   "+csName+"   "+csPY+"   "+csKind);
				aNo.Add(i);
			}

			txtPut.Text=gs_Text;
			string s=txtPut.Text.ToUpper();

			lsbStock.Items.Clear();
			lsbStock.BeginUpdate();
			// Prefix match: typing "60" keeps code "600000". Empty text keeps every entry, because
			// IndexOf("") is 0.
			for(i=0;i<aID.Count;i++)
				if(aID[i].ToString().IndexOf(s)==0 || aPY[i].ToString().IndexOf(s)==0)
					lsbStock.Items.Add(aAll[i].ToString());
			lsbStock.EndUpdate();

			if(lsbStock.Items.Count>0)
				lsbStock.SelectedIndex=0;

			if(txtPut.Text.Length>0)
				txtPut.SelectionStart=txtPut.Text.Length;
			txtPut.SelectionLength=0;

			bFirstShow=false;
		}

		private void GetResult()
		{
			int i;

			// With no selection, as when nothing matches, the fields and DialogResult stay
			// unchanged and the dialog stays open.
			if(lsbStock.SelectedIndex>=0)
			{
				i=aAll.IndexOf(lsbStock.Items[lsbStock.SelectedIndex]);
				gs_Code=aID[i].ToString();
				gs_Name=aName[i].ToString();
				gs_Kind=aKind[i].ToString();
				gi_No=(int)aNo[i];
				DialogResult=DialogResult.OK;
			}
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.txtPut = new System.Windows.Forms.TextBox();
			this.lsbStock = new System.Windows.Forms.ListBox();
			this.SuspendLayout();
			// 
			// txtPut
			// 
			this.txtPut.Location = new System.Drawing.Point(3, 7);
			this.txtPut.Name = "txtPut";
			this.txtPut.Size = new System.Drawing.Size(232, 21);
			this.txtPut.TabIndex = 0;
			this.txtPut.Text = "";
			this.txtPut.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtPut_KeyDown);
			this.txtPut.TextChanged += new System.EventHandler(this.txtPut_TextChanged);
			// 
			// lsbStock
			// 
			this.lsbStock.ItemHeight = 12;
			this.lsbStock.Location = new System.Drawing.Point(3, 31);
			this.lsbStock.Name = "lsbStock";
			this.lsbStock.Size = new System.Drawing.Size(232, 184);
			this.lsbStock.TabIndex = 1;
			this.lsbStock.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.lsbStock_KeyPress);
			this.lsbStock.DoubleClick += new System.EventHandler(this.lsbStock_DoubleClick);
			// 
			// frmKeyboard
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(240, 219);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.lsbStock,
																		  this.txtPut});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Location = new System.Drawing.Point(100, 100);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmKeyboard";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "智能键盘";
			this.Load += new System.EventHandler(this.frmKeyboard_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void lsbStock_DoubleClick(object sender, System.EventArgs e)
		{
			GetResult();
		}

		private void lsbStock_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Character 13 is Enter.
			if(e.KeyChar==13)
			{
				GetResult();
				return;
			}

			txtPut.Focus();
			// Any other key is typed into the text box, which refilters the list, and the caret
			// goes to the end so typing keeps appending. Backspace deletes the last character;
			// other control keys add nothing.
			if(e.KeyChar==8)
			{
				if(txtPut.Text.Length>0)
					txtPut.Text=txtPut.Text.Substring(0,txtPut.Text.Length-1);
			}
			else if(!char.IsControl(e.KeyChar))
				txtPut.Text=txtPut.Text+e.KeyChar;
			if(txtPut.Text.Length>0)
				txtPut.SelectionStart=txtPut.Text.Length;
			txtPut.SelectionLength=0;
		}

		private void txtPut_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if(e.KeyCode==Keys.Enter)
			{
				GetResult();
				return;
			}

			// Filtering has already selected row 0, so Down moves focus to the list and steps
			// straight to row 1.
			if(e.KeyCode==Keys.Down)
			{
				lsbStock.Focus();
				if(lsbStock.Items.Count>1)
					lsbStock.SelectedIndex=1;
			}

		}

		private void txtPut_TextChanged(object sender, System.EventArgs e)
		{
			int i;
			// Uses the same prefix filter as Load and reselects the first match after each edit.
			if(!bFirstShow)
			{
				lsbStock.Items.Clear();

				string s=txtPut.Text.ToUpper();
				lsbStock.BeginUpdate();
				for(i=0;i<aID.Count;i++)
					if(aID[i].ToString().IndexOf(s)==0 || aPY[i].ToString().IndexOf(s)==0)
						lsbStock.Items.Add(aAll[i].ToString());
				lsbStock.EndUpdate();

				if(lsbStock.Items.Count>0)
					lsbStock.SelectedIndex=0;
			}
		}
	}
}
