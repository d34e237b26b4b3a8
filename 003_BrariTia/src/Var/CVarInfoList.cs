namespace BrariTia.Var
{
	/// <summary>
	/// CVarInfoList 的摘要说明。
	/// 变量信息列表类
	/// </summary>
	public class CVarInfoList
	{
		/// <summary>
		/// Count of used slots; always at most MAX_NUMBER, and only the first VarNumber entries of
		/// VarInfo are valid.
		/// </summary>
		private int VarNumber=0;
		private CVarInfo[] VarInfo=null;
		private int MAX_NUMBER=0;

		public CVarInfoList()
		{
		}
		
		/// <summary>
		/// 添加新的变量信息
		/// </summary>
		/// <param name="TheVarInfo">指定的变量的信息</param>
		public void AddVar(CVarInfo TheVarInfo)
		{
			// Must run before the store so the slot at VarNumber exists; the first call allocates
			// from null.
			AutoAddVarSpace();
			VarInfo[VarNumber++]=TheVarInfo;
		}

		/// <summary>
		/// 获得指定名称的变量序号
		/// </summary>
		/// <param name="VarName">指定的变量名称</param>
		public int GetVarNo(string VarName)
		{
			// Linear search returns the first match, so a duplicate name added later is never
			// found.
			for(int i=0;i<VarNumber;i++)
				if(VarInfo[i].VarName==VarName) return i;
			return -1;
		}
		
		/// <summary>
		/// 获得指定序号的变量名称
		/// </summary>
		/// <param name="VarNo">指定的变量序号</param>
		public string GetVarName(int VarNo)
		{
			// Out-of-range numbers give null instead of throwing.
			if(VarNo>=VarNumber || VarNo<0) return null;
			return VarInfo[VarNo].VarName;
		}

		/// <summary>
		/// 获得保存的变量数量
		/// </summary>
		public int GetVarNumber()
		{
			return VarNumber;
		}

		/// <summary>
		/// 获得指定序号变量的数据类型
		/// </summary>
		/// <param name="VarNo">指定的变量序号</param>
		public EVarType GetVarType(int VarNo)
		{
			if(VarNo>=VarNumber || VarNo<0) return EVarType.Null;
			return VarInfo[VarNo].VarType;
		}

		//自动增加变量信息保存空间
		private void AutoAddVarSpace()
		{
			if(VarNumber<MAX_NUMBER) return;
			// Grows by ten slots each time, e.g. adding the 11th variable makes capacity 20 and
			// copies ten entries.
			MAX_NUMBER+=10;
			CVarInfo [] Temp = new CVarInfo[MAX_NUMBER];
			for(int i=0;i<VarNumber;i++) 
				Temp[i]=VarInfo[i];
			VarInfo=Temp;
		}
	}
}
