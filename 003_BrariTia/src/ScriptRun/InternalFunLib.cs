/*
 * Holds the signatures of the built-in script functions in a static table indexed by EInternalFun,
 * and resolves a call to one of them. The static constructor calls SetFun once per built-in, and
 * SetFun parses a declaration string into a name, a return type and a parameter list. GetLikeFunNo
 * picks an entry by name, then by argument count, then by an exact type match, and last by a match
 * where an int argument widens to a double parameter. Several entries share a name, such as the
 * Ref, delete and Session_Set overloads, and only this search tells them apart.
 */
using System;
using BrariTia.Var;

namespace BrariTia.ScriptRun
{
	/// <summary>
	/// 内部函数库
	/// </summary>
	internal class InternalFunLib
	{
		/// <summary>
		/// One built-in signature. ParaVar stays null when the declaration has no parameters, and
		/// FunDeclare keeps the full declaration text.
		/// </summary>
		public struct SInternalFun
		{
			public string		FunDeclare;
			public	string		FunName;
			public	CVarInfoList	ParaVar;
			public	EVarType	ReturnType;
		};

		/// <summary>
		/// Fixed at 142 slots. SetFun writes Fun[(int)FunNo], so an enum value of 142 or more would
		/// throw. Slots that no SetFun call reaches keep a null FunName and match no search.
		/// </summary>
		public static	SInternalFun[] Fun = new SInternalFun[142];

		private InternalFunLib()
		{
		}

		/// <summary>
		/// Runs before the class is first used, so the table is full before GetLikeFunNo reads it.
		/// </summary>
		static InternalFunLib()
		{
			SetAllFun();
		}

		/// <summary>
		/// Each call writes its own enum slot, so the order of the calls doesn't matter.
		/// GetLikeFunNo scans slots in index order, and that order decides which of several widened
		/// matches wins.
		/// </summary>
		private static void	SetAllFun()
		{
			//数组及括号相关
			SetFun(EInternalFun.NewInt,			"int[] newint(int n)");
			SetFun(EInternalFun.NewDouble,		"double[] newdouble(int n)");
			SetFun(EInternalFun.NewString,		"string[] newstring(int n)");
			// The three delete entries differ only by array type; arrays never widen, so an array
			// of another kind gets -3.
			SetFun(EInternalFun.DeleteInt,		"void delete(int[] array)");
			SetFun(EInternalFun.DeleteDouble,		"void delete(double[] array)");
			SetFun(EInternalFun.DeleteString,		"void delete(string[] array)");
			SetFun(EInternalFun.IsNullInt,		"int IsNull(int v)");
			SetFun(EInternalFun.IsNullDouble,		"int IsNull(double v)");
			SetFun(EInternalFun.IsNullString,		"int IsNull(string v)");

			//全局变量
			SetFun(EInternalFun.Session_SetInt,		"int Session_Set(string VarName,int AutoVar)");
			// Session_Set("a", 5) matches the int overload exactly; a double second argument picks
			// this double overload instead.
			SetFun(EInternalFun.Session_SetDouble,	"int Session_Set(string VarName,double AutoVar)");
			SetFun(EInternalFun.Session_SetString,	"int Session_Set(string VarName,string AutoVar)");
			SetFun(EInternalFun.Session_SetIntArray, "int Session_Set(string VarName,int[] AutoArrayVar)");
			SetFun(EInternalFun.Session_SetDoubleArray, "int Session_Set(string VarName,double[] AutoArrayVar)");
			SetFun(EInternalFun.Session_SetStringArray, "int Session_Set(string VarName,string[] AutoArrayVar)");
			SetFun(EInternalFun.Session_GetInt,		"int Session_GetInt(string VarName)");
			SetFun(EInternalFun.Session_GetDouble,	"double Session_GetDouble(string VarName)");
			SetFun(EInternalFun.Session_GetString,	"string Session_GetString(string VarName)");
			SetFun(EInternalFun.Session_GetIntArray, "int[] Session_GetIntArray(string VarName)");
			SetFun(EInternalFun.Session_GetDoubleArray, "double[] Session_GetDoubleArray(string VarName)");
			SetFun(EInternalFun.Session_GetStringArray, "string[] Session_GetStringArray(string VarName)");
			
			//数组相关
			SetFun(EInternalFun.ArrayLengthInt,	"int ArrayLength(int[] Array)");
			SetFun(EInternalFun.ArrayLengthDouble,	"int ArrayLength(double[] Array)");
			SetFun(EInternalFun.ArrayLengthString,"int ArrayLength(string[] Array)");
			// ArraySum, ArrayMax and ArrayMin take only double[]; an int[] argument finds the name
			// and the count but returns -3.
			SetFun(EInternalFun.ArraySum,			"double ArraySum(double[] Array,int Offset,int Count)");
			SetFun(EInternalFun.ArrayMax,			"double ArrayMax(double[] Array,int Offset,int Count)");
			SetFun(EInternalFun.ArrayMin,			"double ArrayMin(double[] Array,int Offset,int Count)");
			SetFun(EInternalFun.ArrayLet,			"void ArrayLet(double[] Array,int Offset,int Count,double Value)");
			SetFun(EInternalFun.ArrayLetInt,		"void ArrayLet(int[] Array,int Offset,int Count,int Value)");

			// STD(5, 10) with two ints finds no exact match, and the first argument widens to the
			// double parameter X.
			SetFun(EInternalFun.STD,				"double STD(double X,int n)");
			SetFun(EInternalFun.AddDate,			"int AddDate(int Date,int AddDays)");

			//字符串相关
			SetFun(EInternalFun.Chr,				"string chr(int asc)");
			SetFun(EInternalFun.Substring,		"string Substring(string s,int start,int length)");
			// ToString(5) and ToString(2.5) are told apart by exact type; ToString(2.5, "0.00") is
			// the only two-argument entry.
			SetFun(EInternalFun.ToStringInt,		"string ToString(int n)");
			SetFun(EInternalFun.ToStringDouble,	"string ToString(double d)");
			SetFun(EInternalFun.ToStringDoubleFormat,	"string ToString(double d,string format)");
			SetFun(EInternalFun.ToInt,			"int ToInt(string s)");//2007.7.4
			SetFun(EInternalFun.ToDouble,		"double ToDouble(string s)");
			SetFun(EInternalFun.Trim,				"string Trim(string s)");

			//文件相关
			SetFun(EInternalFun.FExists,			"int fexists(string path)");
			SetFun(EInternalFun.FOpenRead,		"int fopenRead(string path)");
			SetFun(EInternalFun.FClose,			"void fclose(int FileNo)");
			SetFun(EInternalFun.FLength,			"int flength(int FileNo)");
			SetFun(EInternalFun.FSeek,			"int fseek(int fileNo,int n)");
			SetFun(EInternalFun.FRead,			"int fread(int FileNo,int[] buffer,int bytes)");
			SetFun(EInternalFun.FReadInt,			"int freadint(int fileNo)");
			SetFun(EInternalFun.FReadString,		"string freadstring(int fileNo,int bytes)");
			SetFun(EInternalFun.FReadFloat,		"double freadfloat(int fileNo)");

			//环境变量相关	2007.9.16
			SetFun(EInternalFun.GetRootPath,		"string GetRootPath()");

			//Windows相关
			SetFun(EInternalFun.MessageBox,		"void MessageBox(string Msg)");

			//进度条相关
			SetFun(EInternalFun.Win_Input,		"string Win_Input(string Info,string Title,string DefaultValue)");
			SetFun(EInternalFun.Win_ProgressBar_Show,	"void Win_ProgressBar_Show(string Info,string Title,string Msg,string ButtonText,int IsButtonEnabled)");
			SetFun(EInternalFun.Win_ProgressBar_IsBreaked,"int Win_ProgressBar_IsBreaked()");
			SetFun(EInternalFun.Win_ProgressBar_SetValue,"void Win_ProgressBar_SetValue(int Value,string Msg)");

			//股票数据文件相关
			SetFun(EInternalFun.CodeTable_SetStockNumber,	"void CodeTable_SetStockNumber(int StockNumber)");
			SetFun(EInternalFun.CodeTable_SetStock,		"void CodeTable_SetStock(int StockNo,string Code,string Name,int IsShangHai)");
			SetFun(EInternalFun.CodeTable_SetFinished,	"void CodeTable_SetFinished()");
			SetFun(EInternalFun.DayLine_SetReaded,		"void DayLine_SetReaded(int StockNo)");
			SetFun(EInternalFun.DayLine_IsReaded,			"int DayLine_IsReaded(int StockNo)");
			SetFun(EInternalFun.DayLine_SetStockNumber,	"void DayLine_SetStockNumber()");
			// The two literals are joined before SetFun sees them; the second one starts right
			// after a comma, because the parser allows no space there.
			SetFun(EInternalFun.DayLine_SetDayLine,		"void DayLine_SetDayLine(int StockNo,int[] Date,double[] Open," +
															"double[] High,double[] Low,double[] Close,double[] Vol)");
			SetFun(EInternalFun.DayLine_SetFinished,		"void DayLine_SetFinished()");
			SetFun(EInternalFun.DayLine_GetTotleDays,		"int DayLine_GetTotleDays()");

			//股票系统函数
			SetFun(EInternalFun.Stock_GetNumber,			"int Stock_GetNumber()");
			SetFun(EInternalFun.Stock_IsShanghai,			"int Stock_IsShanghai(int StockNo)");
			SetFun(EInternalFun.Stock_GetCode,			"string Stock_GetCode(int StockNo)");
			SetFun(EInternalFun.Stock_GetName,			"string Stock_GetName(int StockNo)");
			SetFun(EInternalFun.Stock_GetNo,				"int Stock_GetNo(string Name)");
			SetFun(EInternalFun.Stock_GetNoSHCode,		"int Stock_GetNo(string SH,string Code)");
			SetFun(EInternalFun.SetCurrentStock,			"int SetCurrentStock(int StockNo)");
			SetFun(EInternalFun.Result_SetStock,			"void Result_SetStock(int StockNo,int trueORfalse)");
			SetFun(EInternalFun.IsInBeginBlock,			"int IsInBeginBlock(int StockNo)");
			SetFun(EInternalFun.GetNowStockNo,			"int GetNowStockNo()");

			//取得“引用后移”变量数据--- 过去的
			SetFun(EInternalFun.RefInt,			"int Ref(int Val,int n)");
			// Each Ref, AbsRef and RefStock family has six entries with the same argument count,
			// so only the argument types choose among them.
			SetFun(EInternalFun.RefDouble,			"double Ref(double Val,int n)");
			SetFun(EInternalFun.RefString,			"string Ref(string Val,int n)");
			SetFun(EInternalFun.RefIntArray,		"int[] Ref(int[] Val,int n)");
			SetFun(EInternalFun.RefDoubleArray,	"double[] Ref(double[] Val,int n)");
			SetFun(EInternalFun.RefStringArray,	"string[] Ref(string[] Val,int n)");
			//取得“绝对引用”变量数据--- 今天的
			SetFun(EInternalFun.AbsRefInt,		"int AbsRef(int Val,int DayNo)");
			SetFun(EInternalFun.AbsRefDouble,		"double AbsRef(double Val,int DayNo)");
			SetFun(EInternalFun.AbsRefString,		"string AbsRef(string Val,int DayNo)");
			SetFun(EInternalFun.AbsRefIntArray,	"int[] AbsRef(int[] Val,int DayNo)");
			SetFun(EInternalFun.AbsRefDoubleArray, "double[] AbsRef(double[] Val,int DayNo)");
			SetFun(EInternalFun.AbsRefStringArray, "string[] AbsRef(string[] Val,int DayNo)");

			//取得“任意股票引用变量数据”
			SetFun(EInternalFun.RefStockInt,		"int RefStock(int StockNo,int Date,int Value)");
			SetFun(EInternalFun.RefStockDouble,	"double RefStock(int StockNo,int Date,double Value)");
			SetFun(EInternalFun.RefStockString,	"string RefStock(int StockNo,int Date,string Value)");
			SetFun(EInternalFun.RefStockIntArray,	"int[] RefStock(int StockNo,int Date,int[] Value)");
			SetFun(EInternalFun.RefStockDoubleArray,	"double[] RefStock(int StockNo,int Date,double[] Value)");
			SetFun(EInternalFun.RefStockStringArray,	"string[] RefStock(int StockNo,int Date,string[] Value)");

			//量价数据函数
			SetFun(EInternalFun.Open,	"double open()");
			SetFun(EInternalFun.High,	"double high()");
			SetFun(EInternalFun.Low,		"double low()");
			SetFun(EInternalFun.Close,	"double close()");
			SetFun(EInternalFun.Vol	,	"double vol()");
			SetFun(EInternalFun.Date,		"int date()");

			// open() and open(int n) share a name but differ in count, so the count filter alone
			// picks one.
			SetFun(EInternalFun.OpenN,	"double open(int n)");
			SetFun(EInternalFun.HighN,	"double high(int n)");
			SetFun(EInternalFun.LowN,		"double low(int n)");
			SetFun(EInternalFun.CloseN,	"double close(int n)");
			SetFun(EInternalFun.VolN	,	"double vol(int n)");
			SetFun(EInternalFun.DateN,	"int date(int n)");
			SetFun(EInternalFun.Up,		"double Up(int n)");
			SetFun(EInternalFun.Dayno,	"int dayno()");
			SetFun(EInternalFun.Count ,	"int Count(int X,int n)");

			//移动计算函数
			SetFun(EInternalFun.MoveSum,		"double MoveSum(double Value,int n)");
			SetFun(EInternalFun.MoveMax,		"double MoveMax(double Value,int n)");
			SetFun(EInternalFun.MoveMin,		"double MoveMin(double Value,int n)");
			SetFun(EInternalFun.MoveFindMin,	"int MoveFindMin(double Value,int n)");
			SetFun(EInternalFun.MoveFindMax,	"int MoveFindMax(double Value,int n)");
			SetFun(EInternalFun.MoveFind,		"int MoveFind(int X,int n)");
			SetFun(EInternalFun.MoveFindNo,	"int MoveFindNo(int X,int n,int No)");
			SetFun(EInternalFun.MoveMaxHigh,	"double MoveMaxHigh(int n1,int n2)");
			SetFun(EInternalFun.MoveMinLow,	"double MoveMinLow(int n1,int n2)");

			// MA(10) leaves only MA(int n) after the count filter. MA(3, 10) with two ints finds
			// no exact MA and widens 3 to the double parameter of MADouble.
			SetFun(EInternalFun.MA,			"double MA(int n)");
			SetFun(EInternalFun.MADouble,		"double MA(double Value,int n)");
			SetFun(EInternalFun.RSI,			"double RSI(int n)");

			//图形控制函数	2007.10.19
			SetFun(EInternalFun.Pic_SetCooType,	"int Pic_SetCooType(int CooType)");
			SetFun(EInternalFun.Pic_SetCooBottomTop,"int Pic_SetCooBottomTop(double Bottom,double Top)");
			SetFun(EInternalFun.Pic_DrawCooLine,	"int Pic_DrawCooLine(double CooY)");
			// With all five arguments int, Pic_DrawLineInt matches exactly. A double y1 or y2
			// fails that match and widens into this entry instead.
			SetFun(EInternalFun.Pic_DrawLine,		"int Pic_DrawLine(int x1,double y1,int x2,double y2,int color)");
			SetFun(EInternalFun.Pic_DrawLineInt,	"int Pic_DrawLine(int x1,int y1,int x2,int y2,int color)");
			SetFun(EInternalFun.Pic_BeginViewDayNo,"int Pic_BeginViewDayNo()");
			SetFun(EInternalFun.Pic_MouseDayNo,	"int Pic_MouseDayNo()");
			SetFun(EInternalFun.Pic_ViewDays,		"int Pic_ViewDays()");
			SetFun(EInternalFun.Pic_ViewWidth,		"int Pic_ViewWidth()");
			SetFun(EInternalFun.Pic_ViewHeight,	"int Pic_ViewHeight()");
			SetFun(EInternalFun.PicText_Clear,	"void PicText_Clear()");
			SetFun(EInternalFun.PicText_Show,		"void PicText_Show(string Text,int color)");
			SetFun(EInternalFun.Pic_SetName,		"void Pic_SetName(string Text)");

			//图形坐标换算函数
			SetFun(EInternalFun.Pic_GetPointY,	"int Pic_GetPointY(double Y)");
			SetFun(EInternalFun.Pic_GetCooY,		"double Pic_GetCooY(int Y)");
			SetFun(EInternalFun.Pic_GetMidPointX,	"double Pic_GetMidPointX(int DayNo)");

			SetFun(EInternalFun.Pic_TextWidth,	"int Pic_TextWidth(string Text)");
			SetFun(EInternalFun.Pic_DrawText,		"void Pic_DrawText(string Text,int x,int y,int color)");
			SetFun(EInternalFun.Pic_DrawBox,		"int Pic_DrawBox(int x1,double y1,int x2,double y2,int color)");
			SetFun(EInternalFun.Pic_DrawFillBox,	"int Pic_DrawFillBox(int x1,double y1,int x2,double y2,int color)");
			SetFun(EInternalFun.Pic_DrawCircle,	"int Pic_DrawCircle(int x,double y,int r,int color)");
			
			//高手函数
			SetFun(EInternalFun.GP_Forecast,		"int GP_Forecast(int DayNo)");	//预测门函数
		}

		/// <summary>
		/// Parses a declaration of the form "type name(type name,type name)". The return type is
		/// the text before the first space, and the name runs from there to '('. Each parameter
		/// starts just after '(' or a comma; its type ends at the next space, and its name ends at
		/// the next comma, or at ')' for the last one. There must be one space between each type
		/// and name and none after commas, since a space right after a comma gives an empty type
		/// text and EVarType.Null.
		/// </summary>
		private static void	SetFun(EInternalFun FunNo, string FunString)
		{
			int	nospace;
			int	nobracket1;
			int	nobracket2;
			int	varnospace;
			int	varnocomma;

			nospace = FunString.IndexOf(' ');
			nobracket1 = FunString.IndexOf('(');
			nobracket2 = FunString.IndexOf(')');

			// For "int fseek(int fileNo,int n)", nospace is 3 and nobracket1 is 9, so the name is
			// the 5 characters from index 4, "fseek".
			Fun[(int)FunNo].FunName = FunString.Substring(nospace+1,nobracket1-nospace-1);
			Fun[(int)FunNo].ReturnType = GetVarType(FunString.Substring(0,nospace));

			// A ')' right after '(' means no parameters and leaves ParaVar null; "int dayno()"
			// takes this path.
			if (nobracket2-nobracket1>1)	//有参数
			{
				Fun[(int)FunNo].ParaVar = new CVarInfoList();
				// Tracing "int fseek(int fileNo,int n)": from i = 9, the space is at 13 and the
				// comma at 20, giving int fileNo. From i = 20, the space is at 24 and no comma
				// follows, so the end is ')' at 26, giving int n. Then i = 26 ends the loop.
				for (int	i=nobracket1;i<nobracket2-1;)	//有参数，逐一读入函数参数
				{
					varnospace = FunString.IndexOf(' ',i+1);
					varnocomma = FunString.IndexOf(',',varnospace+1);
					if (varnocomma<0)
						varnocomma = nobracket2;
					Fun[(int)FunNo].ParaVar.AddVar(NewVar(GetVarType(FunString.Substring(i+1,varnospace-i-1)),
						FunString.Substring(varnospace+1,varnocomma-varnospace-1)));
					i = varnocomma;
				}
			}

			Fun[(int)FunNo].FunDeclare = FunString;
		}

		/// <summary>
		/// Maps declaration type text to EVarType; any text not listed gives EVarType.Null.
		/// </summary>
		private static EVarType	GetVarType(string VarType)
		{
			switch	(VarType)
			{
				case	"void":
					return EVarType.Void;

				case	"int":
					return EVarType.Int;

				case	"double":
					return EVarType.Double;

				case	"string":
					return EVarType.String;

				case	"int[]":
					return EVarType.IntArray;

				case	"double[]":
					return EVarType.DoubleArray;

				case	"string[]":
					return EVarType.StringArray;

			}
			return EVarType.Null;
		}

		private static CVarInfo	NewVar(EVarType VarType,string VarName)
		{
			CVarInfo var;
			
			var = new	CVarInfo();
			var.VarType = VarType;
			var.VarName	= VarName;

			return	var;
		}

		//---------------
		//获取相似函数，如果参数类型一样则返回，否则，判断是否为类型扩展，
		//有相似则返回，否则，-3；有多于一个只返回一个
		//如果参数数量不一样，返回-2，如果函数不存在，返回-1
		//---------------
		public static int	GetLikeFunNo(string	FunName,CVarInfoList	ParaList)
		{
			System.Collections.ArrayList	AllLikeFunName = new	System.Collections.ArrayList();
			System.Collections.ArrayList	Hit = new	System.Collections.ArrayList();

			// The scan starts at slot 1, so slot 0 is never returned.
			for (int	i=1;i<142;i++)
			{
				if (InternalFunLib.Fun[i].FunName == FunName)
					AllLikeFunName.Add(i);
			}

			if (AllLikeFunName.Count == 0)
				return	-1;	//函数不存在

			//判断参数数量是否与函数相同
			for (int	i=0;i<AllLikeFunName.Count;i++)
			{
				// A table entry with a null ParaVar counts as having zero parameters.
				if ((InternalFunLib.Fun[(int)AllLikeFunName[i]].ParaVar == null && ParaList.GetVarNumber() == 0)
					||(InternalFunLib.Fun[(int)AllLikeFunName[i]].ParaVar != null && InternalFunLib.Fun[(int)AllLikeFunName[i]].ParaVar.GetVarNumber() == ParaList.GetVarNumber()))
					Hit.Add(AllLikeFunName[i]);
			}

			if (Hit.Count == 0)
				return	-2;	//参数正确的函数不存	，没有参数数量正确的函数。

			//判断哪个函数参数类型匹配
			for (int	i=0;i<Hit.Count;i++)
			{
				// Exact matches are tried over all candidates before any widened match, so an
				// exact overload wins even when a widened one has a lower index.
				if (IsTheSameFun((int)Hit[i],ParaList))
					return	(int)Hit[i];
			}

			// When several widened matches exist, the one with the lowest table index is returned.
			for(int	i=0;i<Hit.Count;i++)
			{
				if (IsTheLikeFun((int)Hit[i],ParaList))
					return (int)Hit[i];
			}
			
			return	-3; //没有类型匹配的函数
		}

		//--------------------
		//精确匹配函数，剧烈程度2，参数数量必须相同
		//--------------------
		public	static	bool	IsTheSameFun(int	No,CVarInfoList	ParaList)
		{
			int	num;

			// Compares types position by position up to the argument count, so the caller must
			// make sure the counts agree, as GetLikeFunNo does. With zero arguments it returns
			// true without reading ParaVar.
			num = ParaList.GetVarNumber();
			for (int	i=0;i<num;i++)
			{
				if (InternalFunLib.Fun[No].ParaVar.GetVarType(i) != ParaList.GetVarType(i))
					return	false;
			}
            return true;
		}

		//-------------------
		//粗略匹配函数，参数数量必须一样
		//剧烈程度1，可能会匹配几个函数
		//--------------------
		private	static	bool	IsTheLikeFun(int	No,CVarInfoList	ParaList)
		{
			int num;
			EVarType	SampleVarType;
			EVarType	NewVarType;

			num = ParaList.GetVarNumber();
			for (int	i=0;i<num;i++)
			{
				SampleVarType = InternalFunLib.Fun[No].ParaVar.GetVarType(i);
				NewVarType = ParaList.GetVarType(i);

				// A void argument never matches any parameter.
				if (NewVarType == EVarType.Void)
					return	false;

				//类型不匹配，进一步判断可否转换
				if (SampleVarType != NewVarType)
				{
					// Only int widens, and only into a double parameter; every other type must
					// equal the parameter type exactly.
					switch	(SampleVarType)
					{
						case	EVarType.Int:
							if (NewVarType != EVarType.Int)
								return	false;
							break;
						case	EVarType.Double:
							if (NewVarType != EVarType.Int && NewVarType != EVarType.Double)
								return	false;
							break;
						case	EVarType.String:
							if (NewVarType != EVarType.String)
								return	false;
							break;
						case	EVarType.IntArray:
							if (NewVarType != EVarType.IntArray)
								return	false;
							break;
						case	EVarType.DoubleArray:
							if (NewVarType != EVarType.DoubleArray)
								return	false;
							break;
						case	EVarType.StringArray:
							if (NewVarType != EVarType.StringArray)
								return	false;
							break;
					}

				}
			}
			return	true;	//匹配
		}
	
	}
}
