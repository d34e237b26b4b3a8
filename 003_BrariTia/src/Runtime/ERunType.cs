namespace BrariTia.Runtime
{
	/// <summary>
	/// 运行类型枚举
	/// </summary>
	public enum ERunType
	{ 
		/// <summary>
		/// Unknown=0 is what an unset run type holds.
		/// </summary>
		Unknown=0,
		Search,
		Control,
		List
	}
}
