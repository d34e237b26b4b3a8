namespace BrariTia.ScriptRun
{
	/// <summary>
	/// 函数脚本类型枚举
	/// </summary>
	public enum EFunLibType
	{ 
		/// <summary>
		/// Only File scripts can be saved to disk; Null is the unset value.
		/// </summary>
		Null = 0,
		Internal,//内部函数
		System,//系统函数
		File//可存盘的函数脚本文件
	}
}
