namespace BrariTia.Picture
{

	/// <summary>
	/// 坐标类型枚举
	/// </summary>
	public enum ECooType
	{ 
		/// <summary>
		/// Log is 0, so it is the default value of this type.
		/// </summary>
		Log,//对数坐标
		Range,//区间，即从左往右一段一段的区间除去区间之外的部分
		BottomFixed//底部固定，从坐标的底部往上扩展区间
	}

}
