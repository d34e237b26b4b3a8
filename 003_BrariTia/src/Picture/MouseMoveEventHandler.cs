using System.Windows.Forms;

namespace BrariTia.Picture
{
	/// <summary>
	///　Form中的鼠标移动事件委托
	///</summary>
	public delegate void MouseMoveEventHandler(
		object sender,MouseEventArgs e);
}
