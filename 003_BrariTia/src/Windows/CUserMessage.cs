/*
 * Wraps a modal input dialog in one static call that returns the typed text, or null when the
 * dialog's IsOK is false.
 */
namespace BrariTia.Windows
{
	using System.Windows.Forms;

	/// <summary>
	/// CUserMessage 的摘要说明。
	/// 弹出输入等接口类
	/// </summary>
	public class CUserMessage
	{
		public CUserMessage()
		{
		}

		/// <summary>
		/// 输入对话框
		/// </summary>
		/// <param name="Info">输入对话框内显示的提示信息内容</param>
		/// <param name="Title">输入对话框的标题内容</param>
		/// <param name="DefaultValue">输入对话框输入框内默认缺省值</param>
		public static string InputBox(string Info, string Title, string DefaultValue)
		{
			string str=null;
			WInputBox wInputBox=new WInputBox();
			// A null argument keeps the dialog's own title, prompt or input text.
			if(Title!=null) wInputBox.Text=Title;
			if(Info!=null) wInputBox.txtInfo.Text=Info;
			if(DefaultValue!=null) wInputBox.txtInput.Text=DefaultValue;
			// ShowDialog blocks until the dialog is closed, so the input is read only after that.
			wInputBox.ShowDialog();
			if(wInputBox==null)return null;
			if(wInputBox.IsOK) str=wInputBox.txtInput.Text;
			wInputBox.Close();
			return str;
		}

	}
}
