/*
 * Starts the program: without a data source it asks for configuration and may relaunch itself with
 * argument "R"; otherwise it shows the splash form, then either the main form or, when no codes
 * were loaded while reading was on, an offer to reconfigure.
 */
using System;
using System.Windows.Forms;
using STData;

namespace SelmeTra
{
	/// <summary>
	/// 说明：主程序文件
	/// </summary>
	public class RunShenTan
	{
		/// <summary>
		/// The constructor is private, so the class is never created and only holds Main.
		/// </summary>
		private RunShenTan()
		{
		}
		[STAThread]
		static void Main()
		{
            if (!STPub.ExistsDataSource()) 
            {
                String sClipboard="Show";
                Clipboard.SetDataObject(sClipboard);
                STPub.Prompt("欢迎使用股票狙击手\r\n\r\n本软件需要借助于其它股票软件的数据，需要进行“数据源配置”！", "股票狙击手");

                frmLinkData fld=new frmLinkData();
                fld.ShowDialog();
                if(fld.gb_OK)    //是否要重新启动程序
                    System.Diagnostics.Process.Start(Application.StartupPath+"\\"+STPub.gsSysName,"R");
            } 
            else 
            {
                new frmFlash().ShowDialog();
                // Taken only when the code table holds no entries and gbReadData is set; otherwise
                // frmIndex opens.
                if (STData.CodeTable.TotleNumber < 1 && STPub.gbReadData) 
                {
                   String sTemp="读文件时出现错误，可能原因如下：\r\n";
                   if (STPub.Confirm(sTemp+"1.如有其它股票在运行，请将其关闭，并单击“否”直接退出本软件\r\n2.数据连接有错误，请按“是”按钮进行“数据源配置”",
                                     "错误") ) 
                   {
                      frmLinkData fld = new frmLinkData();
                      fld.ShowDialog();
                      if (fld.gb_OK)   
                         System.Diagnostics.Process.Start(Application.StartupPath+"\\"+STPub.gsSysName,"R");                         //是否重新启动程序 
                   }
                } 
                else
                   new frmIndex().ShowDialog();
            }
		}
	}
}
