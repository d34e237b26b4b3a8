/*
 * Evaluates the expression trees built from script source, one CExpNode at a time. Compute
 * dispatches on the node type and, for operators and built-ins, on RunNo; ComputeValue wraps it
 * and turns array-element references into plain values. Handlers evaluate their child nodes
 * through these two and mostly give null for missing, mistyped or failed values. Operators write
 * their result into an operand marked temporary or into a fresh buffer. Built-ins reach day-line
 * market data, the chart control, the session and open files through the static CurrentFunLib and
 * its Environment, and day-based functions move Environment.m_DayNo, evaluate their expression
 * argument, then put the day back.
 */
using System;
using System.Drawing;
using BrariTia.Compile;
using BrariTia.Var;
using BrariTia.Global;
using BrariTia.ScriptRun;

namespace BrariTia.Runtime
{
	/// <summary>
	/// 运算器，用于运行二叉运算解释树
	/// </summary>
	internal partial class RunTime
	{
		/// <summary>
		/// All members are static; the private constructor keeps code outside the class from
		/// creating instances.
		/// </summary>
		private RunTime()
		{
		}
		// 未赋值对象
		public static double ArrayNull = -1e21;
		/// <summary>
		/// Double values and double array slots below this threshold count as unassigned.
		/// ComputeValue and FunIsNull report such a slot as null, ArraySum skips it, ArrayMin
		/// passes over it once a valid value is held, and MyEvaluate makes a variable Null when
		/// handed one. ArrayNull, at -1e21, lies below the threshold, so a slot filled with
		/// ArrayNull reads back as empty. Any real value under -1e20 stored in a double array also
		/// reads back as missing.
		/// </summary>
		public static double ArrayMinValue = -1e20;
		// 当前函数库
		public static CFunLib CurrentFunLib = null;
		/// <summary>
		/// Returns the unresolved result of a node: for a Var node the variable's own CVar from
		/// VarStack, for [] an ArrayElement reference. Assignments, [] and FunIsNull call it
		/// directly because they need that storage or that reference; code that wants a plain value
		/// calls ComputeValue instead. A null tree, an unlisted node type or an unlisted RunNo all
		/// yield null, which callers treat as a missing value.
		/// </summary>
		public static CVar Compute(CExpNode ComputeTree)
		{
			if(ComputeTree == null)
				return(null);
			// Operators and internal functions dispatch on RunNo, not on a symbol: the compiler
			// gives the node its EOperator or EInternalFun value.
			switch(ComputeTree.Type)
			{
				// The node's own CVar object is returned, not a copy, so the same object comes
				// back on every evaluation of this node.
				case EExpNodeType.Const:
					// 常量，直接取值
					return(ComputeTree.Value);
				// The CVar taken from VarStack is the variable's storage itself; when this node is
				// the left side of an assignment, MyEvaluate writes the new value straight into
				// it.
				case EExpNodeType.Var:
					// 变量
					return(BrariTia.ScriptRun.VarStack.Peek(true,ComputeTree.VarNo));
				case EExpNodeType.Sign:
					// 符号
					switch((EOperator)ComputeTree.RunNo)
					{
						case EOperator.Plus:
							//加号
							return(MyPlus(ComputeTree));
						case EOperator.Minus:
							// 减号
							return(MyMinus(ComputeTree));
						case EOperator.Multiply:
							// 乘号
							return(MyMultiply(ComputeTree));
						case EOperator.Divide:
							// 除号
							return(MyDivide(ComputeTree));
						case EOperator.Remainder:
							// 取模除号
							return(MyRemainder(ComputeTree));
						case EOperator.Power:
							// 乘方号
							return(MyPower(ComputeTree));
						case EOperator.PlusPlus:
							// ++
							return(MyPlusPlus(ComputeTree));
						case EOperator.MinusMinus:
							// --
							return(MyMinusMinus(ComputeTree));
						case EOperator.Negative:
							// -号
							return(MyNegative(ComputeTree));
						case EOperator.Equal:
							// 等于号
							return(MyEqual(ComputeTree));
						case EOperator.Great:
							// 大于号
							return(MyGreat(ComputeTree));
						case EOperator.Little:
							// 小于号
							return(MyLittle(ComputeTree));
						case EOperator.GreatEqual:
							// 大于等于
							return(MyGreatEqual(ComputeTree));
						case EOperator.LittleEqual:
							// 小于等于
							return(MyLittleEqual(ComputeTree));
						case EOperator.UnEqual:
							// 不等于
							return(MyUnEqual(ComputeTree));
						case EOperator.And:
							// &&
							return(MyAnd(ComputeTree));
						case EOperator.Or:
							// ||
							return(MyOr(ComputeTree));
						case EOperator.Not:
							// !
							return(MyNot(ComputeTree));
						case EOperator.ArrayElement:
							// []
							return(MyArrayElement(ComputeTree));
						case EOperator.Evaluate:
							// =
							return(MyEvaluate(ComputeTree));
						case EOperator.PlusEval:
							// +=
							return(MyPlusEval(ComputeTree));
						case EOperator.MinusEval:
							// -=
							return(MyMinusEval(ComputeTree));
						case EOperator.MultiplyEval:
							// *=
							return(MyMultiplyEval(ComputeTree));
						case EOperator.DivideEval:
							// /=
							return(MyDivideEval(ComputeTree));
						case EOperator.RemainderEval:
							// %=
							return(MyRemainderEval(ComputeTree));
						case EOperator.PowerEval:
							// **=
							return(MyPowerEval(ComputeTree));
						case EOperator.ToInt:
							// (int)
							return(MyToInt(ComputeTree));
						case EOperator.ToDouble:
							// (double)
							return(MyToDouble(ComputeTree));
					}
					// An operator code with no case above gives null rather than an error.
					return(null);
				case EExpNodeType.InternalFunction:
					// 系统内部函数
					switch((EInternalFun)ComputeTree.RunNo)
					{
						case EInternalFun.NewInt:
							return(FunNewInt(ComputeTree));
						case EInternalFun.NewDouble:
							return(FunNewDouble(ComputeTree));
						case EInternalFun.NewString:
							return(FunNewString(ComputeTree));
						case EInternalFun.DeleteInt:
							return(FunDeleteInt(ComputeTree));
						case EInternalFun.DeleteDouble:
							return(FunDeleteDouble(ComputeTree));
						case EInternalFun.DeleteString:
							return(FunDeleteString(ComputeTree));
						case EInternalFun.IsNullInt:
							// The three IsNull codes share one handler, which looks at the runtime
							// type of its argument, so the int, double and string variants behave
							// alike here.
							return(FunIsNull(ComputeTree));
						case EInternalFun.IsNullDouble:
							return(FunIsNull(ComputeTree));
						case EInternalFun.IsNullString:
							return(FunIsNull(ComputeTree));
						case EInternalFun.Session_SetInt:
							// All six Session_Set codes share FunSession_Set, which stores
							// whatever value type it is given; only the typed getters below check
							// the stored type.
							return(FunSession_Set(ComputeTree));
						case EInternalFun.Session_SetDouble:
							return(FunSession_Set(ComputeTree));
						case EInternalFun.Session_SetString:
							return(FunSession_Set(ComputeTree));
						case EInternalFun.Session_SetIntArray:
							return(FunSession_Set(ComputeTree));
						case EInternalFun.Session_SetDoubleArray:
							return(FunSession_Set(ComputeTree));
						case EInternalFun.Session_SetStringArray:
							return(FunSession_Set(ComputeTree));
						case EInternalFun.Session_GetInt:
							return(FunSession_GetInt(ComputeTree));
						case EInternalFun.Session_GetDouble:
							return(FunSession_GetDouble(ComputeTree));
						case EInternalFun.Session_GetString:
							return(FunSession_GetString(ComputeTree));
						case EInternalFun.Session_GetIntArray:
							return(FunSession_GetIntArray(ComputeTree));
						case EInternalFun.Session_GetDoubleArray:
							return(FunSession_GetDoubleArray(ComputeTree));
						case EInternalFun.Session_GetStringArray:
							return(FunSession_GetStringArray(ComputeTree));
						case EInternalFun.ArrayLengthInt:
							return(FunArrayLengthInt(ComputeTree));
						case EInternalFun.ArrayLengthDouble:
							return(FunArrayLengthDouble(ComputeTree));
						case EInternalFun.ArrayLengthString:
							return(FunArrayLengthString(ComputeTree));
						case EInternalFun.ArraySum:
							return(FunArraySum(ComputeTree));
						case EInternalFun.ArrayMax:
							return(FunArrayMax(ComputeTree));
						case EInternalFun.ArrayMin:
							return(FunArrayMin(ComputeTree));
						case EInternalFun.ArrayLet:
							return(FunArrayLet(ComputeTree));
						case EInternalFun.ArrayLetInt:
							return(FunArrayLetInt(ComputeTree));
						case EInternalFun.STD:
							return(FunSTD(ComputeTree));
						case EInternalFun.AddDate:
							return(FunAddDate(ComputeTree));
						case EInternalFun.Chr:
							return(FunChr(ComputeTree));
						case EInternalFun.Substring:
							return(FunSubstring(ComputeTree));
						case EInternalFun.ToStringInt:
							return(FunToStringInt(ComputeTree));
						case EInternalFun.ToStringDouble:
							return(FunToStringDouble(ComputeTree));
						case EInternalFun.ToStringDoubleFormat:
							return(FunToStringDoubleFormat(ComputeTree));
						case EInternalFun.ToInt:
							return(FunToInt(ComputeTree));
						case EInternalFun.ToDouble:
							return(FunToDouble(ComputeTree));
						case EInternalFun.Trim:
							return(FunTrim(ComputeTree));
						case EInternalFun.FExists:
							return(FunFExists(ComputeTree));
						case EInternalFun.FOpenRead:
							return(FunFOpenRead(ComputeTree));
						case EInternalFun.FClose:
							return(FunFClose(ComputeTree));
						case EInternalFun.FLength:
							return(FunFLength(ComputeTree));
						case EInternalFun.FSeek:
							return(FunFSeek(ComputeTree));
						case EInternalFun.FRead:
							return(FunFRead(ComputeTree));
						case EInternalFun.FReadInt:
							return(FunFReadInt(ComputeTree));
						case EInternalFun.FReadString:
							return(FunFReadString(ComputeTree));
						case EInternalFun.FReadFloat:
							return(FunFReadFloat(ComputeTree));
						case EInternalFun.GetRootPath:
							return(FunGetRootPath(ComputeTree));
						case EInternalFun.MessageBox:
							return(FunMessageBox(ComputeTree));

						case EInternalFun.Win_Input:
							return(FunWin_Input(ComputeTree));
						case EInternalFun.Win_ProgressBar_Show:
							return(FunWin_ProgressBar_Show(ComputeTree));
						case EInternalFun.Win_ProgressBar_IsBreaked:
							return(FunWin_ProgressBar_IsBreaked(ComputeTree));
						case EInternalFun.Win_ProgressBar_SetValue:
							return(FunWin_ProgressBar_SetValue(ComputeTree));

						case EInternalFun.CodeTable_SetStockNumber:
							return(FunCodeTable_SetStockNumber(ComputeTree));
						case EInternalFun.CodeTable_SetStock:
							return(FunCodeTable_SetStock(ComputeTree));
						case EInternalFun.CodeTable_SetFinished:
							return(FunCodeTable_SetFinished(ComputeTree));

						case EInternalFun.DayLine_SetReaded:
							return(FunDayLine_SetReaded(ComputeTree));
						case EInternalFun.DayLine_IsReaded:
							return(FunDayLine_IsReaded(ComputeTree));
						case EInternalFun.DayLine_SetStockNumber:
							return(FunDayLine_SetStockNumber(ComputeTree));
						case EInternalFun.DayLine_SetDayLine:
							return(FunDayLine_SetDayLine(ComputeTree));
						case EInternalFun.DayLine_SetFinished:
							return(FunDayLine_SetFinished(ComputeTree));

						case EInternalFun.DayLine_GetTotleDays:
							return(FunDayLine_GetTotleDays(ComputeTree));

						case EInternalFun.Stock_GetNumber:
							return(FunStock_GetNumber(ComputeTree));
						case EInternalFun.Stock_IsShanghai:
							return(FunStock_IsShanghai(ComputeTree));
						case EInternalFun.Stock_GetCode:
							return(FunStock_GetCode(ComputeTree));
						case EInternalFun.Stock_GetName:
							return(FunStock_GetName(ComputeTree));
						case EInternalFun.Stock_GetNo:
							return(FunStock_GetNo(ComputeTree));
						case EInternalFun.Stock_GetNoSHCode:
							return(FunStock_GetNoSHCode(ComputeTree));
						case EInternalFun.SetCurrentStock:
							return(FunSetCurrentStock(ComputeTree));

						case EInternalFun.Result_SetStock:
							return(FunResult_SetStock(ComputeTree));
						case EInternalFun.IsInBeginBlock:
							return(FunIsInBeginBlock(ComputeTree));

						case EInternalFun.GetNowStockNo:
							return(FunGetNowStockNo(ComputeTree));
						case EInternalFun.RefInt:
							// The six Ref codes share FunRef, which shifts the current day and
							// evaluates its first argument; the result type is whatever that
							// expression yields.
							return(FunRef(ComputeTree));
						case EInternalFun.RefDouble:
							return(FunRef(ComputeTree));
						case EInternalFun.RefString:
							return(FunRef(ComputeTree));
						case EInternalFun.RefIntArray:
							return(FunRef(ComputeTree));
						case EInternalFun.RefDoubleArray:
							return(FunRef(ComputeTree));
						case EInternalFun.RefStringArray:
							return(FunRef(ComputeTree));
						case EInternalFun.AbsRefInt:
							// The AbsRef codes share FunAbsRef, which moves to an absolute day
							// number instead of an offset.
							return(FunAbsRef(ComputeTree));
						case EInternalFun.AbsRefDouble:
							return(FunAbsRef(ComputeTree));
						case EInternalFun.AbsRefString:
							return(FunAbsRef(ComputeTree));
						case EInternalFun.AbsRefIntArray:
							return(FunAbsRef(ComputeTree));
						case EInternalFun.AbsRefDoubleArray:
							return(FunAbsRef(ComputeTree));
						case EInternalFun.AbsRefStringArray:
							return(FunAbsRef(ComputeTree));
						case EInternalFun.RefStockInt:
							// The RefStock codes share FunRefStock, which switches both stock and
							// date before evaluating the expression.
							return(FunRefStock(ComputeTree));
						case EInternalFun.RefStockDouble:
							return(FunRefStock(ComputeTree));
						case EInternalFun.RefStockString:
							return(FunRefStock(ComputeTree));
						case EInternalFun.RefStockIntArray:
							return(FunRefStock(ComputeTree));
						case EInternalFun.RefStockDoubleArray:
							return(FunRefStock(ComputeTree));
						case EInternalFun.RefStockStringArray:
							return(FunRefStock(ComputeTree));

						case EInternalFun.Open:
							return(FunOpen(ComputeTree));
						case EInternalFun.High:
							return(FunHigh(ComputeTree));
						case EInternalFun.Low:
							return(FunLow(ComputeTree));
						case EInternalFun.Close:
							return(FunClose(ComputeTree));
						case EInternalFun.Vol:
							return(FunVol(ComputeTree));
						case EInternalFun.Date:
							return(FunDate(ComputeTree));

						case EInternalFun.OpenN:
							return(FunOpenN(ComputeTree));
						case EInternalFun.HighN:
							return(FunHighN(ComputeTree));
						case EInternalFun.LowN:
							return(FunLowN(ComputeTree));
						case EInternalFun.CloseN:
							return(FunCloseN(ComputeTree));
						case EInternalFun.VolN:
							return(FunVolN(ComputeTree));
						case EInternalFun.DateN:
							return(FunDateN(ComputeTree));

						case EInternalFun.Up:
							return(FunUp(ComputeTree));
						case EInternalFun.Dayno:
							return(FunDayno(ComputeTree));
						
						case EInternalFun.Count:
							return(FunCount(ComputeTree));
						case EInternalFun.MoveSum:
							return(FunMoveSum(ComputeTree));
						case EInternalFun.MoveMax:
							return(FunMoveMax(ComputeTree));
						case EInternalFun.MoveMin:
							return(FunMoveMin(ComputeTree));
						case EInternalFun.MoveFindMin:
							return(FunMoveFindMin(ComputeTree));
						case EInternalFun.MoveFindMax:
							return(FunMoveFindMax(ComputeTree));
						case EInternalFun.MoveFind:
							return(FunMoveFind(ComputeTree));
						case EInternalFun.MoveFindNo:
							return(FunMoveFindNo(ComputeTree));
						case EInternalFun.MoveMaxHigh:
							return(FunMoveMaxHigh(ComputeTree));
						case EInternalFun.MoveMinLow:
							return(FunMoveMinLow(ComputeTree));

						case EInternalFun.MA:
							return(FunMA(ComputeTree));
						case EInternalFun.MADouble:
							return(FunMADouble(ComputeTree));
						case EInternalFun.RSI:
							return(FunRSI(ComputeTree));

						case EInternalFun.Pic_SetCooType:
							return(FunPic_SetCooType(ComputeTree));
						case EInternalFun.Pic_SetCooBottomTop:
							return(FunPic_SetCooBottomTop(ComputeTree));
						case EInternalFun.Pic_DrawCooLine:
							return(FunPic_DrawCooLine(ComputeTree));
						case EInternalFun.Pic_DrawLine:
							return(FunPic_DrawLine(ComputeTree));
						case EInternalFun.Pic_DrawLineInt:
							return(FunPic_DrawLineInt(ComputeTree));
						case EInternalFun.Pic_BeginViewDayNo:
							return(FunPic_BeginViewDayNo(ComputeTree));
						case EInternalFun.Pic_ViewDays:
							return(FunPic_ViewDays(ComputeTree));
						case EInternalFun.Pic_MouseDayNo:
							return(FunPic_MouseDayNo(ComputeTree));
						case EInternalFun.Pic_ViewWidth:
							return(FunPic_ViewWidth(ComputeTree));
						case EInternalFun.Pic_ViewHeight:
							return(FunPic_ViewHeight(ComputeTree));

						case EInternalFun.PicText_Clear:
							return(FunPicText_Clear(ComputeTree));
						case EInternalFun.PicText_Show:
							return(FunPicText_Show(ComputeTree));
						case EInternalFun.Pic_SetName:
							return(FunPic_SetName(ComputeTree));
						case EInternalFun.Pic_GetPointY:
							return(FunPic_GetPointY(ComputeTree));
						case EInternalFun.Pic_GetCooY:
							return(FunPic_GetCooY(ComputeTree));
						case EInternalFun.Pic_GetMidPointX:
							return(FunPic_GetMidPointX(ComputeTree));
						case EInternalFun.Pic_TextWidth:
							return(FunPic_TextWidth(ComputeTree));
						case EInternalFun.Pic_DrawText:
							return(FunPic_DrawText(ComputeTree));
						case EInternalFun.Pic_DrawBox:
							return(FunPic_DrawBox(ComputeTree));
						case EInternalFun.Pic_DrawFillBox:
							return(FunPic_DrawFillBox(ComputeTree));
						case EInternalFun.Pic_DrawCircle:
							return(FunPic_DrawCircle(ComputeTree));

						case EInternalFun.GP_Forecast:
							return(FunGP_Forecast(ComputeTree));
					}
					// An internal function code with no case above gives null.
					return(null);
				case EExpNodeType.SystemFunction:
					// 系统函数
					return(RunSysFun(ComputeTree));
				case EExpNodeType.FunctionScript:
					// 脚本语言编写的函数
					return(RunFileFun(ComputeTree));
			}
			// Any other node type yields null.
			return(null);
		}

		/// <summary>
		/// Calls a function from the system library. A break record holding the current
		/// VarStack.FunSP is pushed first, then every argument is evaluated left to right and
		/// pushed on VarStack, and only then is the library function run. Run takes no parameters,
		/// so the arguments reach it only through VarStack; a nested call inside an argument pushes
		/// its own record and values in between.
		/// </summary>
		private static CVar RunSysFun(CExpNode ComputeTree)
		{
			CExpNode	TmpNode;

			TmpNode = ComputeTree.Son;
			BrariTia.ScriptRun.SFunBreak FB;
			// FunSP is read before any argument of this call is pushed, so the record holds the
			// value it had before these arguments went on the stack.
			FB.FunSP = BrariTia.ScriptRun.VarStack.FunSP;
			BrariTia.ScriptRun.FunBreakStack.Push(FB);
			while(TmpNode != null)
			{
				// Arguments go through ComputeValue, so an array element arrives as a plain value;
				// an argument that fails to evaluate is still pushed, as null, and the call goes
				// ahead.
				CVar Tmp = ComputeValue(TmpNode);
				// A named variable or constant is passed as a copy, so the callee's writes to its
				// parameter stay its own; arrays still share their elements. Clearing Temp stops a
				// later operator from reusing this pushed argument as its result buffer while it
				// sits on the stack.
				if(Tmp != null && Tmp.Temp != 1)
					Tmp = Tmp.Clone();
				if(Tmp != null)
					Tmp.Temp = 0;
				BrariTia.ScriptRun.VarStack.Push(Tmp);
				TmpNode = TmpNode.Next;
			}
			// RunNo is used as a direct index into the system library's function table, so it must
			// lie within FunLib.Fun.
			return(BrariTia.ScriptRun.SystemFunLib.FunLib.Fun[ComputeTree.RunNo].Run());
		}

		/// <summary>
		/// Same calling sequence as RunSysFun, but the function is looked up in CurrentFunLib, so
		/// script functions resolve against whichever library is current at call time, and
		/// CurrentFunLib has to be set before such a node runs.
		/// </summary>
		private static CVar RunFileFun(CExpNode ComputeTree)
		{
			CExpNode	TmpNode;
			TmpNode = ComputeTree.Son;
			BrariTia.ScriptRun.SFunBreak FB;
			FB.FunSP = BrariTia.ScriptRun.VarStack.FunSP;
			BrariTia.ScriptRun.FunBreakStack.Push(FB);
			while(TmpNode != null)
			{
				CVar Tmp = ComputeValue(TmpNode);
				if(Tmp != null && Tmp.Temp != 1)
					Tmp = Tmp.Clone();
				if(Tmp != null)
					Tmp.Temp = 0;
				BrariTia.ScriptRun.VarStack.Push(Tmp);
				TmpNode = TmpNode.Next;
			}
			return(RunTime.CurrentFunLib.Fun[ComputeTree.RunNo].Run());
		}
		/// <summary>
		/// 将树中的运算结果置入栈中
		/// </summary>
		public static CVar ComputeValue(CExpNode ComputeTree)
		{
			CVar		Tmp;
			int			Sub;
			CArrayVar	VT;
			CVar		V;

			// Compute does the work; the only case handled here is an ArrayElement reference,
			// which is turned into the element's value. Every other result, a Null-typed variable
			// included, passes through unchanged.
			Tmp = Compute(ComputeTree);
			if(Tmp == null)
				return(null);

			switch(Tmp.Type)
			{
				// ArrayElement is the lvalue form made by the [] operator: it holds an array and an
				// index, not a value.
				case EVarType.ArrayElement:
					// A negative index, a missing array or an index at or past the end gives null
					// rather than an exception, so scripts see an out-of-range read as a missing
					// value.
					Sub = Tmp.ArraySub;
					if(Sub < 0)
						return(null);
					VT = Tmp.ArrayVar;
					if(VT == null)
						return(null);
					// The reference CVar itself is overwritten with the element's value and
					// retyped, so no new object is needed; the value cases below no longer read
					// its index or array.
					V = Tmp;
					switch(VT.Type)
					{
						case EArrayVarType.Int:
							if(VT.IntArray == null || Sub >= VT.IntArray.Length)
								return(null);
							// Int arrays have no unassigned marker: every in-range int slot is a
							// value, zero included.
							V.IntValue = VT.IntArray[Sub];
							V.Type = EVarType.Int;
							return(V);
						case EArrayVarType.Double:
							if(VT.DoubleArray == null || Sub >= VT.DoubleArray.Length)
								return(null);
							V.DoubleValue = VT.DoubleArray[Sub];
							// A double slot below ArrayMinValue, such as one filled with ArrayNull
							// by FunArrayLet, is unassigned and resolves to null.
							if(V.DoubleValue < ArrayMinValue)
								return(null);
							V.Type = EVarType.Double;
							return(V);
						case EArrayVarType.String:
							if(VT.StringArray == null || Sub >= VT.StringArray.Length)
								return(null);
							// A string slot holding null still comes back as a String value with
							// null text, not as a null result; FunIsNull is what treats that slot
							// as empty.
							V.StringValue = VT.StringArray[Sub];
							V.Type = EVarType.String;
							return(V);
					}
					return(null);
			}
			return(Tmp);
		}
		// 加
		private static CVar MyPlus(CExpNode ComputeTree)
		{
			CVar Return;
			CVar V1 = ComputeValue(ComputeTree.Son);
			CVar V2 = ComputeValue(ComputeTree.Son.Next);
			if(V1 == null || V2 == null)
				return(null);

			// Result buffer choice shared by most operators: the left operand is reused if it is a
			// temporary (Temp 1), otherwise the right one, otherwise a fresh buffer from
			// GetVarTempNull. Variables, which carry Temp 0, are never written by arithmetic this
			// way.
			if(V1.Temp == 1)
				Return = V1;
			else if(V2.Temp == 1)
				Return = V2;
			else
				Return = CVar.GetVarTempNull();
			// Both operands must have the same type and there is no promotion: 1 + 2 gives 3 and
			// "ab" + "c" gives "abc", but 1 + 2.0 gives null. The left operand's type picks the
			// case.
			switch(V1.Type)
			{
				case EVarType.Int:
					if(V2.Type != EVarType.Int)
						return(null);
					Return.Type = EVarType.Int;
					Return.IntValue = V1.IntValue + V2.IntValue;
					return(Return);
				case EVarType.Double:
					if(V2.Type != EVarType.Double)
						return(null);
					Return.Type = EVarType.Double;
					Return.DoubleValue = V1.DoubleValue + V2.DoubleValue;
					return(Return);
				case EVarType.String:
					if(V2.Type != EVarType.String)
						return(null);
					Return.Type = EVarType.String;
					Return.StringValue = V1.StringValue + V2.StringValue;
					return(Return);
			}
			return(null);
		}
		// 减
		private static CVar MyMinus(CExpNode ComputeTree)
		{
			CVar Return;
			CVar V1 = ComputeValue(ComputeTree.Son);
			CVar V2 = ComputeValue(ComputeTree.Son.Next);
			if(V1 == null || V2 == null)
				return(null);

			if(V1.Temp == 1)
				Return = V1;
			else if(V2.Temp == 1)
				Return = V2;
			else
				Return = CVar.GetVarTempNull();

			// Same buffer and type rules as MyPlus, but only int and double are accepted, so
			// subtracting strings gives null.
			switch(V1.Type)
			{
				case EVarType.Int:
					if(V2.Type != EVarType.Int)
						return(null);
					Return.Type = EVarType.Int;
					Return.IntValue = V1.IntValue - V2.IntValue;
					return(Return);
				case EVarType.Double:
					if(V2.Type != EVarType.Double)
						return(null);
					Return.Type = EVarType.Double;
					Return.DoubleValue = V1.DoubleValue - V2.DoubleValue;
					return(Return);
			}
			return(null);
		}
		// 乘
		private static CVar MyMultiply(CExpNode ComputeTree)
		{
			CVar Return;
			CVar V1 = ComputeValue(ComputeTree.Son);
			CVar V2 = ComputeValue(ComputeTree.Son.Next);
			if(V1 == null || V2 == null)
				return(null);

			if(V1.Temp == 1)
				Return = V1;
			else if(V2.Temp == 1)
				Return = V2;
			else
				Return = CVar.GetVarTempNull();

			// Int and double only, with matching operand types; a string or a mixed pair gives
			// null.
			switch(V1.Type)
			{
				case EVarType.Int:
					if(V2.Type != EVarType.Int)
						return(null);
					Return.Type = EVarType.Int;
					Return.IntValue = V1.IntValue * V2.IntValue;
					return(Return);
				case EVarType.Double:
					if(V2.Type != EVarType.Double)
						return(null);
					Return.Type = EVarType.Double;
					Return.DoubleValue = V1.DoubleValue * V2.DoubleValue;
					return(Return);
			}
			return(null);
		}
		// 除
		private static CVar MyDivide(CExpNode ComputeTree)
		{
			CVar Return;
			CVar V1 = ComputeValue(ComputeTree.Son);
			CVar V2 = ComputeValue(ComputeTree.Son.Next);
			if(V1 == null || V2 == null)
				return(null);

			if(V1.Temp == 1)
				Return = V1;
			else if(V2.Temp == 1)
				Return = V2;
			else
				Return = CVar.GetVarTempNull();

			// Int division truncates toward zero: 7 / 2 gives 3 and -7 / 2 gives -3. An int
			// divisor of zero throws DivideByZeroException, caught below so the result is null;
			// double division by zero does not throw and yields infinity or NaN, which is
			// returned.
			try
			{
				switch(V1.Type)
				{
					case EVarType.Int:
						if(V2.Type != EVarType.Int)
							return(null);
						Return.Type = EVarType.Int;
						Return.IntValue = V1.IntValue / V2.IntValue;
						return(Return);
					case EVarType.Double:
						if(V2.Type != EVarType.Double)
							return(null);
						Return.Type = EVarType.Double;
						Return.DoubleValue = V1.DoubleValue / V2.DoubleValue;
						return(Return);
				}
				return(null);
			}
			catch
			{
			}
			// Reached only when the division threw; the chosen buffer may already be retyped, but
			// null is returned.
			return(null);
		}
		// 取模
		private static CVar MyRemainder(CExpNode ComputeTree)
		{
			CVar Return;
			CVar V1 = ComputeValue(ComputeTree.Son);
			CVar V2 = ComputeValue(ComputeTree.Son.Next);
			if(V1 == null || V2 == null)
				return(null);

			if(V1.Temp == 1)
				Return = V1;
			else if(V2.Temp == 1)
				Return = V2;
			else
				Return = CVar.GetVarTempNull();

			// The int remainder takes the sign of the dividend: 7 % 3 gives 1 and -7 % 3 gives -1.
			// An int divisor of zero throws and is caught, giving null; a double divisor of zero
			// yields NaN instead.
			try
			{
				switch(V1.Type)
				{
					case EVarType.Int:
						if(V2.Type != EVarType.Int)
							return(null);
						Return.Type = EVarType.Int;
						Return.IntValue = V1.IntValue % V2.IntValue;
						return(Return);
					case EVarType.Double:
						if(V2.Type != EVarType.Double)
							return(null);
						Return.Type = EVarType.Double;
						Return.DoubleValue = V1.DoubleValue % V2.DoubleValue;
						return(Return);
				}
				return(null);
			}
			catch
			{
			}
			return(null);
		}
		// 次方
		private static CVar MyPower(CExpNode ComputeTree)
		{
			CVar Return;
			CVar V1 = ComputeValue(ComputeTree.Son);
			CVar V2 = ComputeValue(ComputeTree.Son.Next);
			if(V1 == null || V2 == null)
				return(null);

			if(V1.Temp == 1)
				Return = V1;
			else if(V2.Temp == 1)
				Return = V2;
			else
				Return = CVar.GetVarTempNull();

			switch(V1.Type)
			{
				case EVarType.Int:
					if(V2.Type != EVarType.Int)
						return(null);
					Return.Type = EVarType.Int;
					// Int powers go through Math.Pow on doubles and are truncated back to int: 2
					// ** 10 gives 1024, while 2 ** -1 gives 0.5 and so 0.
					Return.IntValue = (int)System.Math.Pow(V1.IntValue,V2.IntValue);
					return(Return);
				case EVarType.Double:
					if(V2.Type != EVarType.Double)
						return(null);
					Return.Type = EVarType.Double;
					Return.DoubleValue = System.Math.Pow(V1.DoubleValue,V2.DoubleValue);
					return(Return);
			}
			return(null);
		}
		// 负
		private static CVar MyNegative(CExpNode ComputeTree)
		{
			CVar Return;
			CVar V1 = ComputeValue(ComputeTree.Son);
			if(V1 == null)
				return(null);

			if(V1.Temp == 1)
				Return = V1;
			else
				Return = CVar.GetVarTempNull();

			// Only numbers can be negated; a string or any other type gives null.
			switch(V1.Type)
			{
				case EVarType.Int:
					Return.Type = EVarType.Int;
					Return.IntValue = - V1.IntValue;
					return(Return);
				case EVarType.Double:
					Return.Type = EVarType.Double;
					Return.DoubleValue = - V1.DoubleValue;
					return(Return);
			}
			return(null);
		}
		// 等于
		private static CVar MyEqual(CExpNode ComputeTree)
		{
			CVar Return;
			CVar V1 = ComputeValue(ComputeTree.Son);
			CVar V2 = ComputeValue(ComputeTree.Son.Next);
			if(V1 == null || V2 == null)
				return(null);

			if(V1.Temp == 1)
				Return = V1;
			else if(V2.Temp == 1)
				Return = V2;
			else
				Return = CVar.GetVarTempNull();

			// Comparisons yield int 1 or 0 whatever the operand type. The left operand's type
			// picks which field is compared, and the right operand's field of that same type is
			// read without checking its type. Strings are compared here with ==, an ordinal
			// comparison.
			switch(V1.Type)
			{
				case EVarType.Int:
					Return.Type = EVarType.Int;
					if(V1.IntValue == V2.IntValue)
						Return.IntValue = 1;
					else
						Return.IntValue = 0;
					return(Return);
				case EVarType.Double:
					Return.Type = EVarType.Int;
					if(V1.DoubleValue == V2.DoubleValue)
						Return.IntValue = 1;
					else
						Return.IntValue = 0;
					return(Return);
				case EVarType.String:
					Return.Type = EVarType.Int;
					if(V1.StringValue == V2.StringValue)
						Return.IntValue = 1;
					else
						Return.IntValue = 0;
					return(Return);
			}
			return(null);
		}
		// 大于
		private static CVar MyGreat(CExpNode ComputeTree)
		{
			CVar Return;
			CVar V1 = ComputeValue(ComputeTree.Son);
			CVar V2 = ComputeValue(ComputeTree.Son.Next);
			if(V1 == null || V2 == null)
				return(null);

			if(V1.Temp == 1)
				Return = V1;
			else if(V2.Temp == 1)
				Return = V2;
			else
				Return = CVar.GetVarTempNull();

			switch(V1.Type)
			{
				case EVarType.Int:
					Return.Type = EVarType.Int;
					if(V1.IntValue > V2.IntValue)
						Return.IntValue = 1;
					else
						Return.IntValue = 0;
					return(Return);
				case EVarType.Double:
					Return.Type = EVarType.Int;
					if(V1.DoubleValue > V2.DoubleValue)
						Return.IntValue = 1;
					else
						Return.IntValue = 0;
					return(Return);
				case EVarType.String:
					Return.Type = EVarType.Int;
					// Strings are ordered with String.Compare, which is culture-sensitive, unlike
					// the ordinal == in MyEqual.
					if(String.Compare(V1.StringValue,V2.StringValue) > 0)
						Return.IntValue = 1;
					else
						Return.IntValue = 0;
					return(Return);
			}
			return(null);
		}
		// 小于
		private static CVar MyLittle(CExpNode ComputeTree)
		{
			CVar Return;
			CVar V1 = ComputeValue(ComputeTree.Son);
			CVar V2 = ComputeValue(ComputeTree.Son.Next);
			if(V1 == null || V2 == null)
				return(null);

			if(V1.Temp == 1)
				Return = V1;
			else if(V2.Temp == 1)
				Return = V2;
			else
				Return = CVar.GetVarTempNull();

			switch(V1.Type)
			{
				case EVarType.Int:
					Return.Type = EVarType.Int;
					if(V1.IntValue < V2.IntValue)
						Return.IntValue = 1;
					else
						Return.IntValue = 0;
					return(Return);
				case EVarType.Double:
					Return.Type = EVarType.Int;
					if(V1.DoubleValue < V2.DoubleValue)
						Return.IntValue = 1;
					else
						Return.IntValue = 0;
					return(Return);
				case EVarType.String:
					Return.Type = EVarType.Int;
					if(String.Compare(V1.StringValue,V2.StringValue) < 0)
						Return.IntValue = 1;
					else
						Return.IntValue = 0;
					return(Return);
			}
			return(null);
		}
		// 大于等于
		private static CVar MyGreatEqual(CExpNode ComputeTree)
		{
			CVar Return;
			CVar V1 = ComputeValue(ComputeTree.Son);
			CVar V2 = ComputeValue(ComputeTree.Son.Next);
			if(V1 == null || V2 == null)
				return(null);

			if(V1.Temp == 1)
				Return = V1;
			else if(V2.Temp == 1)
				Return = V2;
			else
				Return = CVar.GetVarTempNull();

			switch(V1.Type)
			{
				case EVarType.Int:
					Return.Type = EVarType.Int;
					if(V1.IntValue >= V2.IntValue)
						Return.IntValue = 1;
					else
						Return.IntValue = 0;
					return(Return);
				case EVarType.Double:
					Return.Type = EVarType.Int;
					if(V1.DoubleValue >= V2.DoubleValue)
						Return.IntValue = 1;
					else
						Return.IntValue = 0;
					return(Return);
				case EVarType.String:
					Return.Type = EVarType.Int;
					// Written as not-less-than: a Compare result below zero gives 0, anything else
					// 1.
					if(String.Compare(V1.StringValue,V2.StringValue) < 0)
						Return.IntValue = 0;
					else
						Return.IntValue = 1;
					return(Return);
			}
			return(null);
		}
		// 小于等于
		private static CVar MyLittleEqual(CExpNode ComputeTree)
		{
			CVar Return;
			CVar V1 = ComputeValue(ComputeTree.Son);
			CVar V2 = ComputeValue(ComputeTree.Son.Next);
			if(V1 == null || V2 == null)
				return(null);

			if(V1.Temp == 1)
				Return = V1;
			else if(V2.Temp == 1)
				Return = V2;
			else
				Return = CVar.GetVarTempNull();

			switch(V1.Type)
			{
				case EVarType.Int:
					Return.Type = EVarType.Int;
					if(V1.IntValue <= V2.IntValue)
						Return.IntValue = 1;
					else
						Return.IntValue = 0;
					return(Return);
				case EVarType.Double:
					Return.Type = EVarType.Int;
					if(V1.DoubleValue <= V2.DoubleValue)
						Return.IntValue = 1;
					else
						Return.IntValue = 0;
					return(Return);
				case EVarType.String:
					Return.Type = EVarType.Int;
					// Written as not-greater-than: a Compare result above zero gives 0, anything
					// else 1.
					if(String.Compare(V1.StringValue,V2.StringValue) > 0)
						Return.IntValue = 0;
					else
						Return.IntValue = 1;
					return(Return);
			}
			return(null);
		}
		// 不等于
		private static CVar MyUnEqual(CExpNode ComputeTree)
		{
			CVar Return;
			CVar V1 = ComputeValue(ComputeTree.Son);
			CVar V2 = ComputeValue(ComputeTree.Son.Next);
			if(V1 == null || V2 == null)
				return(null);

			if(V1.Temp == 1)
				Return = V1;
			else if(V2.Temp == 1)
				Return = V2;
			else
				Return = CVar.GetVarTempNull();

			switch(V1.Type)
			{
				case EVarType.Int:
					Return.Type = EVarType.Int;
					if(V1.IntValue != V2.IntValue)
						Return.IntValue = 1;
					else
						Return.IntValue = 0;
					return(Return);
				case EVarType.Double:
					Return.Type = EVarType.Int;
					if(V1.DoubleValue != V2.DoubleValue)
						Return.IntValue = 1;
					else
						Return.IntValue = 0;
					return(Return);
				case EVarType.String:
					Return.Type = EVarType.Int;
					// Inequality of strings goes through the culture-sensitive String.Compare
					// rather than the == used by MyEqual.
					if(String.Compare(V1.StringValue,V2.StringValue) != 0)
						Return.IntValue = 1;
					else
						Return.IntValue = 0;
					return(Return);
			}
			return(null);
		}
		// 与
		private static CVar MyAnd(CExpNode ComputeTree)
		{
			CVar Return;
			CVar V1 = ComputeValue(ComputeTree.Son);
			// A missing or Null left side gives null before the right side is touched.
			if(V1 == null || V1.Type == EVarType.Null)
				return(null);
			// Short circuit only for an int zero: the right side is not evaluated, so any
			// assignment or call inside it does not happen. A double 0.0 on the left does not
			// short-circuit; the right side is still evaluated and the result is then 0.
			if(V1.Type == EVarType.Int && V1.IntValue == 0)
			{
				if(V1.Temp == 1)
					Return = V1;
				else
					Return = CVar.GetVarFalse();
				return(Return);
			}
			CVar V2 = ComputeValue(ComputeTree.Son.Next);
			if(V2 == null)
				return(null);
			if(V1.Temp == 1)
				Return = V1;
			else if(V2.Temp == 1)
				Return = V2;
			else
				Return = CVar.GetVarTempNull();
			// A Null right side makes the whole && null even when the left side was true.
			if(V2.Type == EVarType.Null)
				return(null);
			// Any nonzero int or double counts as true. A string on the right counts as false,
			// while a string on the left falls through every case and gives null.
			switch(V1.Type)
			{
				case EVarType.Int:
					Return.Type = EVarType.Int;
					if(V1.IntValue != 0)
					{
						if(V2.Type == EVarType.Int && V2.IntValue != 0)
							Return.IntValue = 1;
						else if(V2.Type == EVarType.Double && V2.DoubleValue != 0.0)
							Return.IntValue = 1;
						else
							Return.IntValue = 0;
					}
					else
						Return.IntValue = 0;
					return(Return);
				case EVarType.Double:
					Return.Type = EVarType.Int;
					if(V1.DoubleValue != 0.0)
					{
						if(V2.Type == EVarType.Int && V2.IntValue != 0)
							Return.IntValue = 1;
						else if(V2.Type == EVarType.Double && V2.DoubleValue != 0.0)
							Return.IntValue = 1;
						else
							Return.IntValue = 0;
					}
					else
						Return.IntValue = 0;
					return(Return);
			}
			return(null);
		}
		// 或
		private static CVar MyOr(CExpNode ComputeTree)
		{
			CVar Return;
			CVar V1 = ComputeValue(ComputeTree.Son);
			if(V1 == null || V1.Type == EVarType.Null)
				return(null);
			// Short circuit only for a nonzero int: the right side is skipped. A nonzero double on
			// the left still evaluates the right side before the result becomes 1.
			if(V1.Type == EVarType.Int && V1.IntValue != 0)
			{
				// A temporary nonzero int is reused as the result, set to 1.
				if(V1.Temp == 1)
					Return = V1;
				else
					Return = CVar.GetVarTrue();
				Return.IntValue = 1;
				return(Return);
			}
			CVar V2 = ComputeValue(ComputeTree.Son.Next);
			if(V2 == null)
				return(null);
			if(V1.Temp == 1)
				Return = V1;
			else if(V2.Temp == 1)
				Return = V2;
			else
				Return = CVar.GetVarTempNull();
			// A Null right side gives null, even when the left side is a nonzero double.
			if(V2.Type == EVarType.Null)
				return(null);
			switch(V1.Type)
			{
				case EVarType.Int:
					Return.Type = EVarType.Int;
					if(V1.IntValue == 0)
					{
						if(V2.Type == EVarType.Int && V2.IntValue != 0)
							Return.IntValue = 1;
						else if(V2.Type == EVarType.Double && V2.DoubleValue != 0.0)
							Return.IntValue = 1;
						else
							Return.IntValue = 0;
					}
					else
						Return.IntValue = 1;
					return(Return);
				case EVarType.Double:
					Return.Type = EVarType.Int;
					if(V1.DoubleValue == 0.0)
					{
						if(V2.Type == EVarType.Int && V2.IntValue != 0)
							Return.IntValue = 1;
						else if(V2.Type == EVarType.Double && V2.DoubleValue != 0.0)
							Return.IntValue = 1;
						else
							Return.IntValue = 0;
					}
					else
						Return.IntValue = 1;
					return(Return);
			}
			return(null);
		}
		// 非
		private static CVar MyNot(CExpNode ComputeTree)
		{
			CVar Return;
			CVar V1 = ComputeValue(ComputeTree.Son);
			if(V1 == null)
				return(null);

			if(V1.Temp == 1)
				Return = V1;
			else
				Return = CVar.GetVarTempNull();

			// Logical not of a number: nonzero gives 0 and zero gives 1, always as an int; strings
			// and other types give null.
			switch(V1.Type)
			{
				case EVarType.Int:
					Return.Type = EVarType.Int;
					if(V1.IntValue != 0)
						Return.IntValue = 0;
					else
						Return.IntValue = 1;
					return(Return);
				case EVarType.Double:
					Return.Type = EVarType.Int;
					if(V1.DoubleValue != 0.0)
						Return.IntValue = 0;
					else
						Return.IntValue = 1;
					return(Return);
			}
			return(null);
		}
		// (int)
		private static CVar MyToInt(CExpNode ComputeTree)
		{
			CVar Return;
			CVar V1 = ComputeValue(ComputeTree.Son);
			if(V1 == null)
				return(null);

			if(V1.Temp == 1)
				Return = V1;
			else
				Return = CVar.GetVarTempNull();

			switch(V1.Type)
			{
				case EVarType.Int:
					Return.Type = EVarType.Int;
					Return.IntValue = V1.IntValue;
					return(Return);
				case EVarType.Double:
					// The cast truncates toward zero: 3.9 becomes 3 and -3.9 becomes -3.
					Return.IntValue = (int)V1.DoubleValue;
					Return.Type = EVarType.Int;
					return(Return);
			}
			return(null);
		}
		// 数组取变量
		private static CVar MyArrayElement(CExpNode ComputeTree)
		{
			CVar Return;
			// The array side is computed without resolving, so V1 is the array variable's own
			// CVar; the index side is resolved to a plain value.
			CVar V1 = Compute(ComputeTree.Son);
			CVar V2 = ComputeValue(ComputeTree.Son.Next);
			if(V1 == null || V2 == null)
				return(null);

			if(V2.Temp == 1)
				Return = V2;
			else
				Return = CVar.GetVarTempNull();
			// Only an array held in a variable (Temp 0) can be indexed, so indexing an array held
			// in a temporary result gives null, and the index must be an int. Bounds are not
			// checked here; ComputeValue, MyEvaluate and FunIsNull check them when the reference
			// is used.
			if(V1.Temp != 0 || V2.Type != EVarType.Int)
				return(null);
			Return.Type = EVarType.ArrayElement;
			Return.ArraySub = V2.IntValue;
			// The reference keeps the CArrayVar object itself, so a write through it changes the
			// array that every variable sharing that object sees.
			Return.ArrayVar = V1.ArrayVar;
			return(Return);
		}
		// 赋值
		private static CVar MyEvaluate(CExpNode ComputeTree)
		{
			// The left side is evaluated without resolving, so that an ArrayElement reference or the
			// named variable itself can be written to.
			CVar V1 = Compute(ComputeTree.Son);
			// The right side is evaluated after the left and resolved to a value, so arr[i] on the
			// right becomes the element's value and an unassigned element becomes null.
			CVar V2 = ComputeValue(ComputeTree.Son.Next);
			if(V1 == null)
				return(null);
			// Assigning a missing value unassigns a variable: x = arr[99] with an out-of-range
			// index makes x Null and the assignment itself yields null. An array element target is
			// left unchanged in that case.
			if(V2 == null || V2.Type == EVarType.Null)
			{
				if(V1.Temp == 0)
					V1.Type = EVarType.Null;
				return(null);
			}

			// Temp 0 marks a variable's own storage, which is written in place.
			if(V1.Temp == 0)
			{
				// A Null variable takes the type of its first value, so an untyped variable
				// becomes typed on its first assignment.
				if(V1.Type == EVarType.Null)
					V1.Type = V2.Type;
				// The variable's type, not the value's, picks the field copied; the matching field
				// of V2 is read without a type check.
				switch(V1.Type)
				{
					case EVarType.Int:
						V1.IntValue = V2.IntValue;
						// The right-hand value is the expression's result, so in a = b = 3 the
						// inner assignment hands 3 on to the outer one.
						return(V2);
					case EVarType.Double:
						// A double below ArrayMinValue is treated as unassigned, so the variable
						// becomes Null instead of holding it.
						if(V2.DoubleValue < ArrayMinValue)
						{
							V1.Type = EVarType.Null;
							return(null);
						}
						V1.DoubleValue = V2.DoubleValue;
						return(V2);
					case EVarType.String:
						V1.StringValue = V2.StringValue;
						return(V2);
					case EVarType.IntArray:
						// Array assignment copies the reference, not the elements: after a = b
						// both variables share one CArrayVar, so element writes or a Delete call
						// through either one are seen through both.
						V1.ArrayVar = V2.ArrayVar;
						return(V2);
					case EVarType.DoubleArray:
						V1.ArrayVar = V2.ArrayVar;
						return(V2);
					case EVarType.StringArray:
						V1.ArrayVar = V2.ArrayVar;
						return(V2);
				}
				return(null);
			}

			// An element target needs an in-range index and a value of exactly the array's element
			// type; storing an int into a double array gives null and writes nothing.
			if(V1.Type == EVarType.ArrayElement)
			{
				CArrayVar VT = V1.ArrayVar;
				if(VT == null)
					return(null);
				switch(VT.Type)
				{
					case EArrayVarType.Int:
						if(V1.ArraySub < 0 || VT.IntArray == null || V1.ArraySub >= VT.IntArray.Length)
							return(null);
						if(V2.Type != EVarType.Int)
							return(null);
						VT.IntArray[V1.ArraySub] = V2.IntValue;
						return(V2);
					case EArrayVarType.Double:
						if(V1.ArraySub < 0 || VT.DoubleArray == null || V1.ArraySub >= VT.DoubleArray.Length)
							return(null);
						if(V2.Type != EVarType.Double)
							return(null);
						// No ArrayMinValue check is made here, so a value below it is stored and
						// afterwards reads back as unassigned.
						VT.DoubleArray[V1.ArraySub] = V2.DoubleValue;
						return(V2);
					case EArrayVarType.String:
						if(V1.ArraySub < 0 || VT.StringArray == null || V1.ArraySub >= VT.StringArray.Length)
							return(null);
						if(V2.Type != EVarType.String)
							return(null);
						VT.StringArray[V1.ArraySub] = V2.StringValue;
						return(V2);
				}
				return(null);
			}
			// Any other left side, such as a constant or a computed value, cannot be assigned and
			// gives null.
			return(null);
		}
		// **=
		private static CVar MyPowerEval(CExpNode ComputeTree)
		{
			// Compound **= handles its sides as MyEvaluate does: the target is computed
			// unresolved, the value is resolved, and a missing value makes a variable target Null.
			CVar V1 = Compute(ComputeTree.Son);
			CVar V2 = ComputeValue(ComputeTree.Son.Next);
			if(V1 == null)
				return(null);
			if(V2 == null || V2.Type == EVarType.Null)
			{
				if(V1.Temp == 0)
					V1.Type = EVarType.Null;
				return(null);
			}

			if(V1.Temp == 0)
			{
				// An unassigned variable takes the value's type and starts from zero, so x **= 2
				// on a Null x gives 0 ** 2, that is 0.
				if(V1.Type == EVarType.Null)
				{
					V1.Type = V2.Type;
					V1.IntValue = 0;
					V1.DoubleValue = 0.0;
				}
				switch(V1.Type)
				{
					case EVarType.Int:
						V1.IntValue = (int)System.Math.Pow(V1.IntValue,V2.IntValue);
						// Unlike MyEvaluate, the variable's own CVar is returned as the result
						// rather than the right-hand value.
						return(V1);
					case EVarType.Double:
						V1.DoubleValue = System.Math.Pow(V1.DoubleValue,V2.DoubleValue);
						return(V1);
				}
				return(null);
			}
			if(V1.Type == EVarType.ArrayElement)
			{
				CVar		V;
				// The element case needs its own result buffer, reusing the value operand if it is
				// temporary, because the element reference itself is never turned into a value
				// here.
				if(V2.Temp == 1)
					V = V2;
				else
					V = CVar.GetVarTempNull();
				CArrayVar		VT;
				VT = V1.ArrayVar;
				switch(VT.Type)
				{
					case EArrayVarType.Int:
						if(V1.ArraySub < 0 || VT.IntArray == null || V1.ArraySub >= VT.IntArray.Length)
							return(null);
						if(V2.Type != EVarType.Int)
							return(null);
						// The slot is raised in place and its new value copied into the result: a
						// slot holding 3 with exponent 2 becomes 9, and 9 is returned.
						VT.IntArray[V1.ArraySub] = (int)System.Math.Pow(VT.IntArray[V1.ArraySub],V2.IntValue);
						V.Type = EVarType.Int;
						V.IntValue = VT.IntArray[V1.ArraySub];
						return(V);
					case EArrayVarType.Double:
						if(V1.ArraySub < 0 || VT.DoubleArray == null || V1.ArraySub >= VT.DoubleArray.Length)
							return(null);
						if(V2.Type != EVarType.Double)
							return(null);
						VT.DoubleArray[V1.ArraySub] = System.Math.Pow(VT.DoubleArray[V1.ArraySub],V2.DoubleValue);
						V.Type = EVarType.Double;
						V.DoubleValue = VT.DoubleArray[V1.ArraySub];
						return(V);
				}
				return(null);
			}
			return(null);
		}
		// (double)
		private static CVar MyToDouble(CExpNode ComputeTree)
		{
			CVar Return;
			CVar V1 = ComputeValue(ComputeTree.Son);
			if(V1 == null)
				return(null);

			if(V1.Temp == 1)
				Return = V1;
			else
				Return = CVar.GetVarTempNull();

			// An int widens to double exactly and a double passes through; any other type gives
			// null.
			switch(V1.Type)
			{
				case EVarType.Int:
					Return.Type = EVarType.Double;
					Return.DoubleValue = V1.IntValue;
					return(Return);
				case EVarType.Double:
					Return.DoubleValue = V1.DoubleValue;
					Return.Type = EVarType.Double;
					return(Return);
			}
			return(null);
		}
		// FunNewInt
		private static CVar FunNewInt(CExpNode ComputeTree)
		{
			CVar	Return,V;
			V = ComputeValue(ComputeTree.Son);
			if(V == null)
				return(null);
			if(V.Temp == 1)
				Return = V;
			else
				Return = CVar.GetVarTempNull();
			if(V.Type != EVarType.Int)
				return(null);
			int Length = V.IntValue;
			// The length may be 0 up to MAX_ARRAY_SIZE inclusive, so a zero length yields an empty
			// array; a negative or oversized length gives null and allocates nothing.
			if(Length < 0 || Length > BrariTia.Global.FunGlobal.MAX_ARRAY_SIZE)
				return(null);
			Return.Type = EVarType.IntArray;
			// The result carries a freshly allocated CArrayVar, written into the length operand's
			// buffer when that operand was temporary.
			Return.ArrayVar = new CArrayVar(EArrayVarType.Int,Length);
			return(Return);
		}
		// FunNewDouble
		private static CVar FunNewDouble(CExpNode ComputeTree)
		{
			CVar	Return,V;
			V = ComputeValue(ComputeTree.Son);
			if(V == null)
				return(null);
			if(V.Temp == 1)
				Return = V;
			else
				Return = CVar.GetVarTempNull();
			if(V.Type != EVarType.Int)
				return(null);
			int Length = V.IntValue;
			if(Length < 0 || Length > BrariTia.Global.FunGlobal.MAX_ARRAY_SIZE)
				return(null);
			Return.Type = EVarType.DoubleArray;
			Return.ArrayVar = new CArrayVar(EArrayVarType.Double,Length);
			return(Return);
		}
		// FunNewString
		private static CVar FunNewString(CExpNode ComputeTree)
		{
			CVar	Return,V;
			V = ComputeValue(ComputeTree.Son);
			if(V == null)
				return(null);
			if(V.Temp == 1)
				Return = V;
			else
				Return = CVar.GetVarTempNull();
			if(V.Type != EVarType.Int)
				return(null);
			int Length = V.IntValue;
			// String arrays have their own size limit, MAX_STRING_ARRAY_SIZE, instead of
			// MAX_ARRAY_SIZE.
			if(Length < 0 || Length > BrariTia.Global.FunGlobal.MAX_STRING_ARRAY_SIZE)
				return(null);
			Return.Type = EVarType.StringArray;
			Return.ArrayVar = new CArrayVar(EArrayVarType.String,Length);
			return(Return);
		}

		// FunDeleteInt
		private static CVar FunDeleteInt(CExpNode ComputeTree)
		{
			CVar	V;
			V = ComputeValue(ComputeTree.Son);
			if(V == null || V.Type != EVarType.IntArray)
				return(null);
			if(V.ArrayVar != null)
				V.ArrayVar.Clear();
			return(null);
		}
		// FunDeleteDouble
		private static CVar FunDeleteDouble(CExpNode ComputeTree)
		{
			CVar	V;
			V = ComputeValue(ComputeTree.Son);
			if(V == null || V.Type != EVarType.DoubleArray)
				return(null);
			if(V.ArrayVar != null)
				V.ArrayVar.Clear();
			return(null);
		}
		// FunDeleteString
		private static CVar FunDeleteString(CExpNode ComputeTree)
		{
			CVar	V;
			V = ComputeValue(ComputeTree.Son);
			if(V == null || V.Type != EVarType.StringArray)
				return(null);
			if(V.ArrayVar != null)
				V.ArrayVar.Clear();
			return(null);
		}
		// FunIsNull
		private static CVar FunIsNull(CExpNode ComputeTree)
		{
			CVar	V;
			// Compute, not ComputeValue, is used so that a Null variable and an ArrayElement
			// reference can be inspected before resolution would turn them into null.
			V = Compute(ComputeTree.Son);
			if(V == null)
				return(CVar.GetVarTrue());
			// True for a Null value or an unusable element: negative or out-of-range index,
			// missing array, unassigned double, or null string. Every other value, any in-range
			// int element included, gives false.
			switch(V.Type)
			{
				case EVarType.Null:
					return(CVar.GetVarTrue());
				case EVarType.ArrayElement:
					int Sub = V.ArraySub;
					if(Sub < 0)
						return(CVar.GetVarTrue());
					CArrayVar VT = V.ArrayVar;
					if(VT == null)
						return(CVar.GetVarTrue());
					switch(VT.Type)
					{
						case EArrayVarType.Int:
							if(VT.IntArray == null || Sub >= VT.IntArray.Length)
								return(CVar.GetVarTrue());
							return(CVar.GetVarFalse());
						case EArrayVarType.Double:
							if(VT.DoubleArray == null || Sub >= VT.DoubleArray.Length)
								return(CVar.GetVarTrue());
							if(VT.DoubleArray[Sub] < ArrayMinValue)
								return(CVar.GetVarTrue());
							return(CVar.GetVarFalse());
						case EArrayVarType.String:
							if(VT.StringArray == null || Sub >= VT.StringArray.Length)
								return(CVar.GetVarTrue());
							if(VT.StringArray[Sub] == null)
								return(CVar.GetVarTrue());
							return(CVar.GetVarFalse());
					}
					return(CVar.GetVarTrue());
			}
			return(CVar.GetVarFalse());
		}
		// FunSession_Set
		private static CVar FunSession_Set(CExpNode ComputeTree)
		{
			CVar	V;
			CVar	V1,V2;
			V1 = ComputeValue(ComputeTree.Son);
			V2 = ComputeValue(ComputeTree.Son.Next);
			if(V1 == null || V2 == null)
				return(null);
			// The key must be a string: a non-string key or a missing environment gives false,
			// while a missing key or value argument gives null.
			if(V1.Type != EVarType.String)
				return(CVar.GetVarFalse());
			if(CurrentFunLib == null || CurrentFunLib.Environment == null)
				return(CVar.GetVarFalse());
			// The value object is handed to the session as it is, whatever its type; the typed
			// getters below reject it when the type differs.
			CurrentFunLib.Environment.Session.SetVar(V1.StringValue,V2);
			
			V = CVar.GetVarTrue();
			return(V);
		}
		// FunSession_GetInt
		private static CVar FunSession_GetInt(CExpNode ComputeTree)
		{
			CVar	V,V1;
			V1 = ComputeValue(ComputeTree.Son);
			if(V1 == null || V1.Type != EVarType.String)
				return(null);
			if(CurrentFunLib == null || CurrentFunLib.Environment == null)
				return(null);
			// A getter returns the stored CVar object only when its type matches the getter; a
			// missing key or another type gives null.
			V = CurrentFunLib.Environment.Session.GetVar(V1.StringValue);
			if(V == null || V.Type != EVarType.Int)
				return(null);
			return(V);
		}
		// FunSession_GetDouble
		private static CVar FunSession_GetDouble(CExpNode ComputeTree)
		{
			CVar	V,V1;
			V1 = ComputeValue(ComputeTree.Son);
			if(V1 == null || V1.Type != EVarType.String)
				return(null);
			if(CurrentFunLib == null || CurrentFunLib.Environment == null)
				return(null);
			V = CurrentFunLib.Environment.Session.GetVar(V1.StringValue);
			if(V == null || V.Type != EVarType.Double)
				return(null);
			return(V);
		}
		// FunSession_GetString
		private static CVar FunSession_GetString(CExpNode ComputeTree)
		{
			CVar	V,V1;
			V1 = ComputeValue(ComputeTree.Son);
			if(V1 == null || V1.Type != EVarType.String)
				return(null);
			if(CurrentFunLib == null || CurrentFunLib.Environment == null)
				return(null);
			V = CurrentFunLib.Environment.Session.GetVar(V1.StringValue);
			if(V == null || V.Type != EVarType.String)
				return(null);
			return(V);
		}
		// FunSession_GetIntArray
		private static CVar FunSession_GetIntArray(CExpNode ComputeTree)
		{
			CVar	V,V1;
			V1 = ComputeValue(ComputeTree.Son);
			if(V1 == null || V1.Type != EVarType.String)
				return(null);
			if(CurrentFunLib == null || CurrentFunLib.Environment == null)
				return(null);
			V = CurrentFunLib.Environment.Session.GetVar(V1.StringValue);
			if(V == null || V.Type != EVarType.IntArray)
				return(null);
			return(V);
		}
		// FunSession_GetDoubleArray
		private static CVar FunSession_GetDoubleArray(CExpNode ComputeTree)
		{
			CVar	V,V1;
			V1 = ComputeValue(ComputeTree.Son);
			if(V1 == null || V1.Type != EVarType.String)
				return(null);
			if(CurrentFunLib == null || CurrentFunLib.Environment == null)
				return(null);
			V = CurrentFunLib.Environment.Session.GetVar(V1.StringValue);
			if(V == null || V.Type != EVarType.DoubleArray)
				return(null);
			return(V);
		}
		// FunSession_GetStringArray
		private static CVar FunSession_GetStringArray(CExpNode ComputeTree)
		{
			CVar	V,V1;
			V1 = ComputeValue(ComputeTree.Son);
			if(V1 == null || V1.Type != EVarType.String)
				return(null);
			if(CurrentFunLib == null || CurrentFunLib.Environment == null)
				return(null);
			V = CurrentFunLib.Environment.Session.GetVar(V1.StringValue);
			if(V == null || V.Type != EVarType.StringArray)
				return(null);
			return(V);
		}
		// FunArrayLengthInt
		private static CVar FunArrayLengthInt(CExpNode ComputeTree)
		{
			CVar	V;
			int[]	IArray;

			V = ComputeValue(ComputeTree.Son);
			if(V == null || V.Type != EVarType.IntArray)
				return(null);
			// A non-array argument gives null, but an array variable with no storage yields the
			// GetVarFalse result untouched rather than null.
			CVar	V1 = CVar.GetVarFalse();
			if(V.ArrayVar == null)
				return(V1);
			IArray = V.ArrayVar.IntArray;
			if(IArray == null)
				return(V1);
			V1.IntValue = IArray.Length;
			return(V1);
		}
		// FunArrayLengthDouble
		private static CVar FunArrayLengthDouble(CExpNode ComputeTree)
		{
			CVar	V;
			double[]	DArray;

			V = ComputeValue(ComputeTree.Son);
			if(V == null || V.Type != EVarType.DoubleArray)
				return(null);
			CVar	V1 = CVar.GetVarFalse();
			if(V.ArrayVar == null)
				return(V1);
			DArray = V.ArrayVar.DoubleArray;
			if(DArray == null)
				return(V1);
			V1.IntValue = DArray.Length;
			return(V1);
		}
		// FunArrayLengthString
		private static CVar FunArrayLengthString(CExpNode ComputeTree)
		{
			CVar	V;
			string[]	SArray;

			V = ComputeValue(ComputeTree.Son);
			if(V == null || V.Type != EVarType.StringArray)
				return(null);
			CVar	V1 = CVar.GetVarFalse();
			if(V.ArrayVar == null)
				return(V1);
			SArray = V.ArrayVar.StringArray;
			if(SArray == null)
				return(V1);
			V1.IntValue = SArray.Length;
			return(V1);
		}
		// FunArraySum
		private static CVar FunArraySum(CExpNode ComputeTree)
		{
			CVar	V1,V2,V3;
 
			CVar	V;
			int		Length;
			int		Count;
			double[]	DArray;
			double	fValue;
			double	Return;

			V1 = ComputeValue(ComputeTree.Son);
			V2 = ComputeValue(ComputeTree.Son.Next);
			V3 = ComputeValue(ComputeTree.Son.Next.Next);
			if(V1 == null || V1.Type != EVarType.DoubleArray)
				return(null);
			if(V2 == null || V2.Type != EVarType.Int ||
				V3 == null || V3.Type != EVarType.Int)
				return(null);
			if(V1.ArrayVar == null)
				return(null);
			DArray = V1.ArrayVar.DoubleArray;
			if(DArray == null)
				return(null);
			Length = DArray.Length;
			// A start at or past the end, or before the start, gives null.
			if(V2.IntValue >= Length || V2.IntValue < 0)
				return(null);
			Return = 0.0;
			// Sums count slots from the start index, stopping at the array end and skipping
			// unassigned slots. For slots [1, ArrayNull, 3, 4] with start 1 and count 5, positions
			// 1 to 3 are read, the ArrayNull slot is skipped, and the sum is 7. A count of zero or
			// less gives 0.0.
			for(Count = 0;Count < V3.IntValue && V2.IntValue + Count < Length;Count ++)
			{
				fValue = DArray[V2.IntValue + Count];
				if(fValue >= ArrayMinValue)
					Return += fValue;
			}
			// The start operand's buffer is reused for the double result when it is temporary.
			if(V2.Temp == 1)
				V = V2;
			else
				V = CVar.GetVarTempNull();
			V.DoubleValue = Return;
			V.Type = EVarType.Double;
			return(V);
		}
		// FunArrayMax
		private static CVar FunArrayMax(CExpNode ComputeTree)
		{
			CVar	V1,V2,V3;
 
			CVar	V;
			int		Length;
			int		Count;
			double[]	DArray;
			double	fValue;
			double	Return;

			V1 = ComputeValue(ComputeTree.Son);
			V2 = ComputeValue(ComputeTree.Son.Next);
			V3 = ComputeValue(ComputeTree.Son.Next.Next);
			if(V1 == null || V1.Type != EVarType.DoubleArray)
				return(null);
			if(V2 == null || V2.Type != EVarType.Int ||
				V3 == null || V3.Type != EVarType.Int)
				return(null);
			if(V1.ArrayVar == null)
				return(null);
			DArray = V1.ArrayVar.DoubleArray;
			if(DArray == null)
				return(null);
			Length = DArray.Length;
			if(V2.IntValue >= Length || V2.IntValue < 0)
				return(null);
			// Starting from ArrayNull means any real value replaces it; if the range holds only
			// ArrayNull slots or count is not positive, the result is ArrayNull itself, the
			// unassigned marker, as a double. For [2, ArrayNull, 5] with start 0 and count 3, the
			// result is 5.
			Return = ArrayNull;
			for(Count = 0;Count < V3.IntValue && V2.IntValue + Count < Length;Count ++)
			{
				fValue = DArray[V2.IntValue + Count];
				if(Return < fValue)
					Return = fValue;
			}
			if(V2.Temp == 1)
				V = V2;
			else
				V = CVar.GetVarTempNull();
			V.DoubleValue = Return;
			V.Type = EVarType.Double;
			return(V);
		}
		// FunArrayMin
		private static CVar FunArrayMin(CExpNode ComputeTree)
		{
			CVar	V1,V2,V3;
 
			CVar	V;
			int		Length;
			int		Count;
			double[]	DArray;
			double	fValue;
			double	Return;

			V1 = ComputeValue(ComputeTree.Son);
			V2 = ComputeValue(ComputeTree.Son.Next);
			V3 = ComputeValue(ComputeTree.Son.Next.Next);
			if(V1 == null || V1.Type != EVarType.DoubleArray)
				return(null);
			if(V2 == null || V2.Type != EVarType.Int ||
				V3 == null || V3.Type != EVarType.Int)
				return(null);
			if(V1.ArrayVar == null)
				return(null);
			DArray = V1.ArrayVar.DoubleArray;
			if(DArray == null)
				return(null);
			Length = DArray.Length;
			if(V2.IntValue >= Length || V2.IntValue < 0)
				return(null);
			Return = ArrayNull;
			for(Count = 0;Count < V3.IntValue && V2.IntValue + Count < Length;Count ++)
			{
				fValue = DArray[V2.IntValue + Count];
				// A slot is taken while the held value is still unassigned; after that a slot
				// replaces it only when it is valid and smaller. For [ArrayNull, 4, 2] with start
				// 0 and count 3: ArrayNull is taken, 4 replaces it because the held value is still
				// unassigned, then 2 wins, giving 2. An all-unassigned range gives ArrayNull.
				if(Return < ArrayMinValue || (Return > fValue && fValue >= ArrayMinValue))
					Return = fValue;
			}
			if(V2.Temp == 1)
				V = V2;
			else
				V = CVar.GetVarTempNull();
			V.DoubleValue = Return;
			V.Type = EVarType.Double;
			return(V);
		}
		// FunArrayLet
		private static CVar FunArrayLet(CExpNode ComputeTree)
		{
			CVar	V1,V2,V3,V4;
 
			int		Length;
			int		Count;
			double[]	DArray;
			double	fValue;

			V1 = ComputeValue(ComputeTree.Son);
			V2 = ComputeValue(ComputeTree.Son.Next);
			V3 = ComputeValue(ComputeTree.Son.Next.Next);
			V4 = ComputeValue(ComputeTree.Son.Next.Next.Next);
			if(V1 == null || V1.Type != EVarType.DoubleArray)
				return(null);
			if(V2 == null || V2.Type != EVarType.Int ||
				V3 == null || V3.Type != EVarType.Int)
				return(null);
			if(V1.ArrayVar == null)
				return(null);
			DArray = V1.ArrayVar.DoubleArray;
			if(DArray == null)
				return(null);
			Length = DArray.Length;
			if(V2.IntValue >= Length || V2.IntValue < 0)
				return(null);
			// A missing or non-double fill value fills with ArrayNull, which marks the slots
			// unassigned, so ArrayLet(arr, 2, 3) clears slots 2 to 4. The fill stops at the array
			// end, and the call returns null in every case.
			if(V4 != null && V4.Type == EVarType.Double)
				fValue = V4.DoubleValue;
			else
				fValue = ArrayNull;
			for(Count = 0;Count < V3.IntValue && V2.IntValue + Count < Length;Count ++)
				DArray[V2.IntValue + Count] = fValue;
			return(null);
		}
		// FunArrayLetInt
		private static CVar FunArrayLetInt(CExpNode ComputeTree)
		{
			CVar	V1,V2,V3,V4;
 
			int		Length;
			int		Count;
			int[]	IArray;
			int		IValue;

			V1 = ComputeValue(ComputeTree.Son);
			V2 = ComputeValue(ComputeTree.Son.Next);
			V3 = ComputeValue(ComputeTree.Son.Next.Next);
			V4 = ComputeValue(ComputeTree.Son.Next.Next.Next);
			if(V1 == null || V1.Type != EVarType.IntArray)
				return(null);
			if(V2 == null || V2.Type != EVarType.Int ||
				V3 == null || V3.Type != EVarType.Int)
				return(null);
			if(V1.ArrayVar == null)
				return(null);
			IArray = V1.ArrayVar.IntArray;
			if(IArray == null)
				return(null);
			Length = IArray.Length;
			if(V2.IntValue >= Length || V2.IntValue < 0)
				return(null);
			// A missing or non-int fill value fills with 0, since int slots have no unassigned
			// marker.
			if(V4 != null && V4.Type == EVarType.Int)
				IValue = V4.IntValue;
			else
				IValue = 0;
			for(Count = 0;Count < V3.IntValue && V2.IntValue + Count < Length;Count ++)
				IArray[V2.IntValue + Count] = IValue;
			return(null);
		}
		// FunSTD
		private static CVar FunSTD(CExpNode ComputeTree)
		{
			// The first argument is an expression evaluated again for each day, not a single
			// value; the second is the day count N, which must be a positive int.
			CVar	V1,V2;
			if(CurrentFunLib == null || CurrentFunLib.Environment == null)
				return(null);

			V2 = ComputeValue(ComputeTree.Son.Next);
			if(V2 == null)
				return(null);
			if(V2.Type != EVarType.Int)
				return(null);
			if(V2.IntValue <= 0)
				return(null);
			if(CurrentFunLib.Environment.m_StockNo >= 0 && CurrentFunLib.Environment.m_DayNo > 0)
			{
				STData.CDayLine				DayLine;
				int		DayNo;

				DayLine = STData.AllDayLine.DayLine(CurrentFunLib.Environment.m_StockNo);
				DayNo = CurrentFunLib.Environment.m_DayNo;

				// N must not exceed the current day number, so the oldest day read, DayNo - N + 1,
				// is at least day 1.
				if(DayLine != null && DayNo <= DayLine.DayCount && V2.IntValue <= DayNo)
				{
					double[]	Arr = new double[V2.IntValue];
					double		Sum = 0.0;

					for(int i = 0;i < V2.IntValue;i ++)
					{
						// Each pass evaluates the expression on the current m_DayNo and then steps
						// one day back; a non-double result aborts with null after the day is
						// restored.
						V1 = ComputeValue(ComputeTree.Son);
						if(V1 == null || V1.Type != EVarType.Double)
						{
							CurrentFunLib.Environment.m_DayNo = DayNo;
							return(null);
						}
						Sum += (Arr[i] = V1.DoubleValue);
						CurrentFunLib.Environment.m_DayNo --;
					}
					// m_DayNo is restored before the deviation is computed, so the caller's day is
					// unchanged afterwards.
					CurrentFunLib.Environment.m_DayNo = DayNo;

					double	AvgValue = Sum / V2.IntValue;
					Sum = 0.0;
					for(int i = 0;i < V2.IntValue;i ++)
					{
						double	fT = Arr[i] - AvgValue;
						Sum += fT * fT;
					}
					CVar	Return = CVar.GetVarTempNull();
					// Population standard deviation, dividing by N: for values 2, 4, 4, 4, 5, 5,
					// 7, 9 the mean is 5, the squared deviations sum to 32, 32 / 8 is 4, and the
					// result is 2.
					Return.DoubleValue = System.Math.Sqrt(Sum / V2.IntValue);
					Return.Type = EVarType.Double;
					return(Return);
				}
			}
			return(null);
		}
		// FunAddDate
		private static CVar FunAddDate(CExpNode ComputeTree)
		{
			CVar	V1,V2;
			V1 = ComputeValue(ComputeTree.Son);
			V2 = ComputeValue(ComputeTree.Son.Next);
			if(V1 == null || V1.Type != EVarType.Int ||
				V2 == null || V2.Type != EVarType.Int)
				return(null);
			CVar	Return;
			if(V2.Temp == 1)
				Return = V2;
			else
				Return = CVar.GetVarFalse();


			// The first argument is read as a yyyymmdd number: dividing by 10000 gives the year,
			// the next two digits the month and the last two the day. The result is rebuilt in the
			// same form after adding V2 days, which may be negative.
			int iYear,iMonth,iDay;
			iYear = V1.IntValue / 10000;
			iDay = V1.IntValue % 10000;
			iMonth = iDay / 100;
			iDay = iDay % 100;
			System.DateTime t;
			// A month or day that does not exist, such as month 2 day 30, or a result outside
			// DateTime's range, throws and gives null.
			try
			{
				System.DateTime d = new System.DateTime(iYear,iMonth,iDay);
				t = d.AddDays(V2.IntValue);
			}
			catch
			{
				return(null);
			}
			Return.IntValue = t.Year * 10000 + t.Month * 100 + t.Day;
			return(Return);
		}
		// Fun Chr
		private static CVar FunChr(CExpNode ComputeTree)
		{
			CVar	V;
			V = ComputeValue(ComputeTree.Son);
			if(V == null || V.Type != EVarType.Int)
				return(null);
			CVar	Return;
			if(V.Temp == 1)
				Return = V;
			else
				Return = CVar.GetVarTempNull();
			try
			{
				// Convert.ToChar reads the int as a UTF-16 code unit, so 65 gives "A"; a value
				// outside 0 to 65535 throws OverflowException and gives null.
				Return.StringValue = Convert.ToChar(V.IntValue).ToString();
				Return.Type = EVarType.String;
				return(Return);
			}
			catch
			{
			}
			return(null);
		}
		// FunSubStr
		private static CVar FunSubstring(CExpNode ComputeTree)
		{
			CVar V1,V2,V3,V;
			V1 = ComputeValue(ComputeTree.Son);
			V2 = ComputeValue(ComputeTree.Son.Next);
			V3 = ComputeValue(ComputeTree.Son.Next.Next);
			// No argument types are checked: the text, start and length fields are read as they
			// are.
			if(V1 == null || V2 == null || V3 == null)
				return(null);
			if(V2.Temp == 1)
				V = V2;
			else if(V3.Temp == 1)
				V = V3;
			else
				V = CVar.GetVarTempNull();
			try
			{
				V.Type = EVarType.String;
				// Substring takes a start and a length, so ("abcdef", 2, 3) gives "cde". A
				// negative number, a range past the end or null text throws and gives null.
				V.StringValue = V1.StringValue.Substring(V2.IntValue,V3.IntValue);
				return(V);
			}
			catch
			{
				return(null);
			}
		}
		// FunToStringInt
		private static CVar FunToStringInt(CExpNode ComputeTree)
		{
			CVar V1;
			V1 = ComputeValue(ComputeTree.Son);
			if(V1 == null || V1.Type != EVarType.Int)
				return(null);
			CVar	V;
			if(V1.Temp == 1)
				V = V1;
			else
				V = CVar.GetVarTempNull();
			try
			{
				V.StringValue = V1.IntValue.ToString();
				V.Type = EVarType.String;
				return(V);
			}
			catch
			{
				return(null);
			}
		}
		// FunToStringDouble
		private static CVar FunToStringDouble(CExpNode ComputeTree)
		{
			CVar V1;
			V1 = ComputeValue(ComputeTree.Son);
			if(V1 == null || V1.Type != EVarType.Double)
				return(null);
			CVar	V;
			if(V1.Temp == 1)
				V = V1;
			else
				V = CVar.GetVarTempNull();
			try
			{
				// Double.ToString without a format uses the current culture, so the decimal
				// separator follows system settings.
				V.StringValue = V1.DoubleValue.ToString();
				V.Type = EVarType.String;
				return(V);
			}
			catch
			{
				return(null);
			}
		}
		// FunToStringDoubleFormat
		private static CVar FunToStringDoubleFormat(CExpNode ComputeTree)
		{
			CVar V1,V2;
			V1 = ComputeValue(ComputeTree.Son);
			V2 = ComputeValue(ComputeTree.Son.Next);
			if(V1 == null || V2 == null || V1.Type != EVarType.Double)
				return(null);
			CVar	V;
			if(V1.Temp == 1)
				V = V1;
			else if(V2.Temp == 1)
				V = V2;
			else
				V = CVar.GetVarTempNull();
			try
			{
				// The second argument is a .NET numeric format string, so 3.14159 with "0.00"
				// gives "3.14". Its type is not checked, and an invalid format throws
				// FormatException and gives null.
				V.StringValue = V1.DoubleValue.ToString(V2.StringValue);
				V.Type = EVarType.String;
				return(V);
			}
			catch
			{
				return(null);
			}
		}
		// FunToInt
		private static CVar FunToInt(CExpNode ComputeTree)
		{
			CVar V1;
			V1 = ComputeValue(ComputeTree.Son);
			if(V1 == null || V1.Type != EVarType.String)
				return(null);
			// The int result comes from GetVarFalse with only IntValue set, so the string
			// operand's buffer is never reused.
			CVar V = CVar.GetVarFalse();
			try
			{
				// Text that is not an int, or that overflows, throws and gives null; null text
				// makes Convert.ToInt32 return 0.
				V.IntValue = Convert.ToInt32(V1.StringValue);
				return(V);
			}
			catch
			{
				return(null);
			}
		}
		// FunToDouble
		private static CVar FunToDouble(CExpNode ComputeTree)
		{
			CVar V1;
			V1 = ComputeValue(ComputeTree.Son);
			if(V1 == null || V1.Type != EVarType.String)
				return(null);
			CVar V = CVar.GetVarTempNull();
			try
			{
				V.DoubleValue = Convert.ToDouble(V1.StringValue);
				V.Type = EVarType.Double;
				return(V);
			}
			catch
			{
				return(null);
			}
		}
		// FunTrim
		private static CVar FunTrim(CExpNode ComputeTree)
		{
			CVar V1;
			V1 = ComputeValue(ComputeTree.Son);
			if(V1 == null || V1.Type != EVarType.String)
				return(null);
			CVar V = CVar.GetVarTempNull();
			try
			{
				// Null text makes Trim throw, which is caught and gives null.
				V.StringValue = V1.StringValue.Trim();
				V.Type = EVarType.String;
				return(V);
			}
			catch
			{
				return(null);
			}
		}
		// 文件是否存在
		private static CVar FunFExists(CExpNode ComputeTree)
		{
			// The argument's type is not checked and its StringValue is used as the path; a
			// missing argument or any exception counts as false.
			CVar	V1;
			V1 = ComputeValue(ComputeTree.Son);
			if(V1 == null)
				return(CVar.GetVarFalse());
			try
			{
				if(System.IO.File.Exists(V1.StringValue))
					return(CVar.GetVarTrue());
				else
					return(CVar.GetVarFalse());
			}
			catch
			{
				return(CVar.GetVarFalse());
			}
		}
		// 打开只读文件
		private static CVar FunFOpenRead(CExpNode ComputeTree)
		{
			CVar			V1;
			V1 = ComputeValue(ComputeTree.Son);
			if(V1 == null)
				return(CVar.GetVarFalse());

			CVar	V = CVar.GetVarFalse();
			try
			{
				System.IO.FileStream	fs = System.IO.File.OpenRead(V1.StringValue);
				if(fs == null)
					return(null);
				// The opened stream is registered in FileStack, and the script gets back the int
				// handle FileStack.Add returns; FClose, FLength, FSeek and the read functions take
				// that handle. A missing argument gives false, while a failed open gives null.
				V.IntValue = BrariTia.ScriptRun.FileStack.Add(fs);
				return(V);
			}
			catch
			{
				return(null);
			}
		}
		// 关闭文件
		private static CVar FunFClose(CExpNode ComputeTree)
		{
			CVar			V1;
			V1 = ComputeValue(ComputeTree.Son);
			if(V1 == null)
				return(null);
			// The stream behind the handle is closed through FileStack; the result is always null.
			BrariTia.ScriptRun.FileStack.Close(V1.IntValue);
			return(null);
		}
		// 得到文件大小
		private static CVar FunFLength(CExpNode ComputeTree)
		{
			CVar			V1;
			V1 = ComputeValue(ComputeTree.Son);
			if(V1 == null)
				return(null);
			System.IO.FileStream	fs = BrariTia.ScriptRun.FileStack.GetFileStream(V1.IntValue);
			if(fs == null)
				return(null);
			CVar V = CVar.GetVarFalse();
			// The stream's long length is cast to int.
			V.IntValue = (int)fs.Length;
			return(V);
		}
		// 指针偏移
		private static CVar FunFSeek(CExpNode ComputeTree)
		{
			CVar	V1,V2,V;
			V1 = ComputeValue(ComputeTree.Son);
			V2 = ComputeValue(ComputeTree.Son.Next);
			if(V1 == null || V2 == null)
				return(null);

			System.IO.FileStream	fs = BrariTia.ScriptRun.FileStack.GetFileStream(V1.IntValue);
			V = CVar.GetVarFalse();
			try
			{
				// Seeks to an absolute offset from the start and returns the new position. An
				// unknown handle leaves fs null, and the exception that follows is caught together
				// with any seek error, giving null.
				V.IntValue = (int)fs.Seek((long)V2.IntValue,System.IO.SeekOrigin.Begin);
				return(V);
			}
			catch
			{
				return(null);
			}
		}
		// 读取文件
		private static CVar FunFRead(CExpNode ComputeTree)
		{
			CVar	V1,V2,V3;
			V1 = ComputeValue(ComputeTree.Son);
			V2 = ComputeValue(ComputeTree.Son.Next);
			V3 = ComputeValue(ComputeTree.Son.Next.Next);
			if(V1 == null || V2 == null || V3 == null)
				return(null);
			System.IO.FileStream	fs = BrariTia.ScriptRun.FileStack.GetFileStream(V1.IntValue);
			if(fs == null)
				return(null);
			// The second argument must hold an int array; each byte read is stored in one int slot
			// as 0 to 255.
			if(V2.ArrayVar == null || V2.ArrayVar.IntArray == null)
				return(null);
			int	Length;
			Length = V2.ArrayVar.IntArray.Length;
			// The requested count may not exceed the array length, so the copy below stays inside
			// the array.
			if(Length < V3.IntValue)
				return(null);
			byte[]	BArray = new byte[Length];
			CVar	V;
			if(V1.Temp == 1)
				V = V1;
			else
				V = CVar.GetVarFalse();
			// Read may return fewer bytes than asked near the end of the file; only that many
			// slots are written, and that count is the result.
			V.IntValue = fs.Read(BArray,0,V3.IntValue);
			for(int i = 0;i < V.IntValue;i ++)
				V2.ArrayVar.IntArray[i] = BArray[i];
			return(V);
		}
		// 读取4个字节
		private static CVar FunFReadInt(CExpNode ComputeTree)
		{
			CVar	V1;
			V1 = ComputeValue(ComputeTree.Son);
			if(V1 == null)
				return(null);
			System.IO.FileStream	fs = BrariTia.ScriptRun.FileStack.GetFileStream(V1.IntValue);
			if(fs == null)
				return(null);
			byte[]	BArray = new byte[4];
			// The number of bytes actually read is not checked; slots Read leaves unfilled stay
			// zero, since the buffer is new.
			fs.Read(BArray,0,4);
			CVar	V;
			if(V1.Temp == 1)
				V = V1;
			else
				V = CVar.GetVarFalse();
			// Little-endian assembly: bytes 1, 2, 0, 0 give 2 * 256 + 1 = 513.
			V.IntValue = (((BArray[3] * 256 + BArray[2]) * 256 + BArray[1]) * 256 + BArray[0]);
			return(V);
		}
		// 读取字符串
		// FunFReadString
		private static CVar FunFReadString(CExpNode ComputeTree)
		{
			CVar	V1,V2;
			V1 = ComputeValue(ComputeTree.Son);
			V2 = ComputeValue(ComputeTree.Son.Next);
			if(V1 == null || V2 == null || V1.Type != EVarType.Int)
				return(null);
			// A non-int length is treated as 0, which reads nothing and yields an empty string; a
			// negative length gives null.
			if(V2.Type != EVarType.Int)
				V2.IntValue = 0;
			if(V2.IntValue < 0)
				return(null);
			System.IO.FileStream	fs = BrariTia.ScriptRun.FileStack.GetFileStream(V1.IntValue);
			if(fs == null)
				return(null);
			byte[]	ArrayV = new byte[V2.IntValue];
			int		Length;
			Length = fs.Read(ArrayV,0,V2.IntValue);
			
			CVar	V;
			if(V1.Temp == 1)
				V = V1;
			else
				V = CVar.GetVarNull();
			// Bytes are decoded with Encoding.Default, the system's default code page, and only
			// the bytes actually read are used.
			V.StringValue = System.Text.Encoding.Default.GetString(ArrayV,0,Length);
			V.Type = EVarType.String;
			return(V);
		}
		// 读取单精度浮点数
		private static CVar FunFReadFloat(CExpNode ComputeTree)
		{
			CVar	V1;
			V1 = ComputeValue(ComputeTree.Son);
			if(V1 == null)
				return(null);
			System.IO.FileStream	fs = BrariTia.ScriptRun.FileStack.GetFileStream(V1.IntValue);
			if(fs == null)
				return(null);
			// ReadSingle reads four little-endian bytes as a float, widened to double. The reader
			// is not disposed, since disposing a BinaryReader also closes the stream it wraps,
			// which FileStack still holds.
			System.IO.BinaryReader	br = new System.IO.BinaryReader(fs);
			CVar	V;
			if(V1.Temp == 1)
				V = V1;
			else
				V = CVar.GetVarFalse();
			V.Type = EVarType.Double;
			V.DoubleValue = br.ReadSingle();
			return(V);
		}
		// 得到应用程序根路径
		// FunGetRootPath
		private static CVar FunGetRootPath(CExpNode ComputeTree)
		{
			CVar	V = CVar.GetVarTempNull();
			V.Type = EVarType.String;
			// Application.StartupPath is the folder of the running executable.
			V.StringValue = System.Windows.Forms.Application.StartupPath;
			return(V);
		}

		// 消息窗口
		private static CVar FunMessageBox(CExpNode ComputeTree)
		{
			// A missing or non-string argument still shows a box, with fixed fallback text; the
			// result is always null.
			CVar	V1 = ComputeValue(ComputeTree.Son);
			if(V1 == null || V1.Type != EVarType.String)
				System.Windows.Forms.MessageBox.Show("没有要显示的内容","股市神探",System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Information);
			else
				System.Windows.Forms.MessageBox.Show(V1.StringValue,"股市神探",System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Information);
			return(null);
		}
		// 输入框
		private static CVar FunWin_Input(CExpNode ComputeTree)
		{
			CVar	V1 = ComputeValue(ComputeTree.Son);
			CVar	V2 = ComputeValue(ComputeTree.Son.Next);
			CVar	V3 = ComputeValue(ComputeTree.Son.Next.Next);
			// Non-string arguments become null strings rather than errors, and the text the input
			// box returns comes back as a script string.
			string	Title = null,Message = null,Value = null;
			if(V1 != null && V1.Type == EVarType.String)
				Title = V1.StringValue;
			if(V2 != null && V2.Type == EVarType.String)
				Message = V2.StringValue;
			if(V3 != null && V3.Type == EVarType.String)
				Value = V3.StringValue;
			return(CVar.GetVarString(BrariTia.Windows.CUserMessage.InputBox(Title,Message,Value)));
		}
		
		// 进度条
		private static CVar FunWin_ProgressBar_Show(CExpNode ComputeTree)
		{
			CVar	V1 = ComputeValue(ComputeTree.Son);
			CVar	V2 = ComputeValue(ComputeTree.Son.Next);
			CVar	V3 = ComputeValue(ComputeTree.Son.Next.Next);
			CVar	V4 = ComputeValue(ComputeTree.Son.Next.Next.Next);
			CVar	V5 = ComputeValue(ComputeTree.Son.Next.Next.Next.Next);

			string	Title = null,Message = null,Value = null,Result = null;
			bool	b = false;
			if(V1 != null && V1.Type == EVarType.String)
				Title = V1.StringValue;
			if(V2 != null && V2.Type == EVarType.String)
				Message = V2.StringValue;
			if(V3 != null && V3.Type == EVarType.String)
				Value = V3.StringValue;
			if(V4 != null && V4.Type == EVarType.String)
				Result = V4.StringValue;
			// The fifth argument is a flag: any nonzero int passes true, anything else false.
			if(V5 != null && V5.Type == EVarType.Int)
				if(V5.IntValue != 0)
					b = true;
			BrariTia.Windows.RunProgressBarScript.ProgressBar_Show(Title,Message,Value,Result,b);
			return(null);
		}
		// 进度条是否终止
		private static CVar FunWin_ProgressBar_IsBreaked(CExpNode ComputeTree)
		{
			if(CurrentFunLib == null || CurrentFunLib.Environment == null)
				return(CVar.GetVarFalse());
			// A nonzero m_Break reports true; without an environment the answer is always false.
			if(CurrentFunLib.Environment.m_Break != 0)
				return(CVar.GetVarTrue());
			return(CVar.GetVarFalse());
		}
		// 设置进度条
		private static CVar FunWin_ProgressBar_SetValue(CExpNode ComputeTree)
		{
			CVar	V1 = ComputeValue(ComputeTree.Son);
			CVar	V2 = ComputeValue(ComputeTree.Son.Next);
			int		iValue = 0;
			string	Message = null;
			if(V1 != null && V1.Type == EVarType.Int)
				iValue = V1.IntValue;
			if(V2 != null && V2.Type == EVarType.String)
				Message = V2.StringValue;
			BrariTia.Windows.RunProgressBarScript.ProgressBar_SetValue(iValue,Message);
			return(null);
		}

		// 代码表选股程序 开始
		private static CVar FunCodeTable_SetStockNumber(CExpNode ComputeTree)
		{
			CVar	V;
			V = ComputeValue(ComputeTree.Son);
			if(V == null || V.Type != EVarType.Int)
				return(null);
			STData.CodeTable.Script_SetStockNumber(V.IntValue);
			return(null);
		}
		// Fun_CodeTable_SetStock
		private static CVar FunCodeTable_SetStock(CExpNode ComputeTree)
		{
			CVar	V1,V2,V3,V4;

			V1 = ComputeValue(ComputeTree.Son);
			V2 = ComputeValue(ComputeTree.Son.Next);
			V3 = ComputeValue(ComputeTree.Son.Next.Next);
			V4 = ComputeValue(ComputeTree.Son.Next.Next.Next);
			if(V1 == null || V2 == null || V3 == null || V4 == null)
				return(null);
			// No argument types are checked; the fourth argument's IntValue becomes a bool, zero
			// for false and anything else true.
			if(V4.IntValue == 0)
				STData.CodeTable.Script_SetStock(V1.IntValue,V2.StringValue,V3.StringValue,false);
			else
				STData.CodeTable.Script_SetStock(V1.IntValue,V2.StringValue,V3.StringValue,true);
			return(null);
		}
		// Fun_CodeTable_SetFinished
		private static CVar FunCodeTable_SetFinished(CExpNode ComputeTree)
		{
			STData.CodeTable.Script_SetFinished();
			return(null);
		}
		// 代码表选股程序 结束

		// 历史行情 开始
		// Fun_DayLine_SetReaded
		private static CVar FunDayLine_SetReaded(CExpNode ComputeTree)
		{
			CVar	V1;
			V1 = ComputeValue(ComputeTree.Son);
			if(V1 == null || V1.Type != EVarType.Int)
				return(null);
			STData.AllDayLine.Script_SetReaded(V1.IntValue);
			return(null);
		}
		// Fun_DayLine_IsReaded
		private static CVar FunDayLine_IsReaded(CExpNode ComputeTree)
		{
			CVar	V1;
			V1 = ComputeValue(ComputeTree.Son);
			if(V1 == null || V1.Type != EVarType.Int)
				return(null);
			CVar	V;
			if(V1.Temp == 1)
				V = V1;
			else
				V = CVar.GetVarFalse();
			// The stock number operand is reused as the int result when it is temporary.
			if(STData.AllDayLine.IsReaded(V1.IntValue))
				V.IntValue = 1;
			else
				V.IntValue = 0;
			return(V);
		}
		// Fun_DayLine_SetStockNumber
		private static CVar FunDayLine_SetStockNumber(CExpNode ComputeTree)
		{
			STData.AllDayLine.Script_SetStockNumber();
			return(null);
		}
		// Fun_DayLine_SetDayLine
		private static CVar FunDayLine_SetDayLine(CExpNode ComputeTree)
		{
			CVar	V1,V2,V3,V4,V5,V6,V7;
			V1 = ComputeValue(ComputeTree.Son);
			V2 = ComputeValue(ComputeTree.Son.Next);
			V3 = ComputeValue(ComputeTree.Son.Next.Next);
			V4 = ComputeValue(ComputeTree.Son.Next.Next.Next);
			V5 = ComputeValue(ComputeTree.Son.Next.Next.Next.Next);
			V6 = ComputeValue(ComputeTree.Son.Next.Next.Next.Next.Next);
			V7 = ComputeValue(ComputeTree.Son.Next.Next.Next.Next.Next.Next);
			if(V1 == null || V1.Type != EVarType.Int)
				return(null);
			// The second argument must be an int array and the next five double arrays; the raw
			// .NET arrays inside their CArrayVar objects are passed on, with no copy made here.
			if(V2 == null || V2.Type != EVarType.IntArray || V2.ArrayVar == null)
				return(null);
			if(V3 == null || V3.Type != EVarType.DoubleArray || V3.ArrayVar == null)
				return(null);
			if(V4 == null || V4.Type != EVarType.DoubleArray || V4.ArrayVar == null)
				return(null);
			if(V5 == null || V5.Type != EVarType.DoubleArray || V5.ArrayVar == null)
				return(null);
			if(V6 == null || V6.Type != EVarType.DoubleArray || V6.ArrayVar == null)
				return(null);
			if(V7 == null || V7.Type != EVarType.DoubleArray || V7.ArrayVar == null)
				return(null);
			STData.AllDayLine.Script_SetDayLine(V1.IntValue,V2.ArrayVar.IntArray,
				V3.ArrayVar.DoubleArray,V4.ArrayVar.DoubleArray,V5.ArrayVar.DoubleArray,
				V6.ArrayVar.DoubleArray,V7.ArrayVar.DoubleArray);
			return(null);
		}
		// Fun_DayLine_SetFinished
		private static CVar FunDayLine_SetFinished(CExpNode ComputeTree)
		{
			STData.AllDayLine.Script_SetFinished();
			return(null);
		}

		// FunDayLine_GetTotleDays
		private static CVar FunDayLine_GetTotleDays(CExpNode ComputeTree)
		{
			if(CurrentFunLib == null || CurrentFunLib.Environment == null)
				return(null);
			STData.CDayLine	DayLine = STData.AllDayLine.DayLine(CurrentFunLib.Environment.m_StockNo);
			// No environment gives null, while a stock without day-line data returns the
			// GetVarFalse result unchanged.
			CVar	V = CVar.GetVarFalse();
			if(DayLine == null)
				return(V);
			V.IntValue = DayLine.DayCount;
			return(V);
		}
		// 历史行情 结束

		// Stock 代码表类 开始
		// Fun_Stock_GetNumber
		private static CVar FunStock_GetNumber(CExpNode ComputeTree)
		{
			CVar	V = CVar.GetVarFalse();
			V.IntValue = STData.CodeTable.TotleNumber;
			return(V);
		}
		// Fun_Stock_IsShanghai
		private static CVar FunStock_IsShanghai(CExpNode ComputeTree)
		{
			CVar	V, V1;
			V1 = ComputeValue(ComputeTree.Son);
			if(V1 == null || V1.Type != EVarType.Int)
				return(null);
			if(V1.Temp == 1)
				V = V1;
			else
				V = CVar.GetVarFalse();
			if(STData.CodeTable.GetIsShangHaiOfNo(V1.IntValue))
				V.IntValue = 1;
			else
				V.IntValue = 0;
			return(V);
		}
		// Fun_Stock_GetCode
		private static CVar FunStock_GetCode(CExpNode ComputeTree)
		{
			CVar	V, V1;
			V1 = ComputeValue(ComputeTree.Son);
			if(V1 == null || V1.Type != EVarType.Int)
				return(null);
			if(V1.Temp == 1)
				V = V1;
			else
				V = CVar.GetVarTempNull();
			V.StringValue = STData.CodeTable.GetCodeOfNo(V1.IntValue);
			V.Type = EVarType.String;
			return(V);
		}
		// Fun_Stock_GetName
		private static CVar FunStock_GetName(CExpNode ComputeTree)
		{
			CVar	V,V1;
			V1 = ComputeValue(ComputeTree.Son);
			if(V1 == null || V1.Type != EVarType.Int)
				return(null);

			if(V1.Temp == 1)
				V = V1;
			else
				V = CVar.GetVarTempNull();
			V.StringValue = STData.CodeTable.GetNameOfNo(V1.IntValue);
			V.Type = EVarType.String;
			return(V);
		}
		// Fun_Stock_GetNo
		private static CVar FunStock_GetNo(CExpNode ComputeTree)
		{
			CVar	V,V1;
			V1 = ComputeValue(ComputeTree.Son);
			if(V1 != null && V1.Temp == 1)
				V = V1;
			else
				V = CVar.GetVarFalse();
			// A missing or non-string name gives -1 as an int.
			if(V1 == null || V1.Type != EVarType.String)
			{
				V.Type = EVarType.Int;
				V.IntValue = -1;
				return(V);
			}
			V.IntValue = STData.CodeTable.GetNoOfName(V1.StringValue);
			V.Type = EVarType.Int;
			return(V);
		}
		// Fun_Stock_GetNoSHCode
		private static CVar FunStock_GetNoSHCode(CExpNode ComputeTree)
		{
			CVar	V,V1,V2;
			V1 = ComputeValue(ComputeTree.Son);
			V2 = ComputeValue(ComputeTree.Son.Next);
			if(V1 != null && V1.Temp == 1)
				V = V1;
			else
				V = CVar.GetVarFalse();
			string	SH;
			// A missing or non-string first argument defaults to "0"; the second argument must be
			// a string, otherwise the result is -1.
			if(V1 == null || V1.Type != EVarType.String)
				SH = "0";
			else
				SH = V1.StringValue;
			V.Type = EVarType.Int;
			if(V2 == null || V2.Type != EVarType.String)
			{
				V.IntValue = -1;
				return(V);
			}
			V.IntValue = STData.CodeTable.GetNoOfCode(SH,V2.StringValue);
			return(V);
		}
		// FunSetCurrentStock
		private static CVar FunSetCurrentStock(CExpNode ComputeTree)
		{
			CVar	V,V1;
			if(CurrentFunLib == null || CurrentFunLib.Environment == null)
				return(null);
			V1 = ComputeValue(ComputeTree.Son);
			if(V1 == null || V1.Type != EVarType.Int)
				return(null);
			if(V1.Temp == 1)
				V = V1;
			else
				V = CVar.GetVarFalse();
			// The result is 1 or 0 according to whether Environment.SetCurrentStock accepted the
			// stock number.
			if(CurrentFunLib.Environment.SetCurrentStock(V1.IntValue))
				V.IntValue = 1;
			else
				V.IntValue = 0;
			return(V);
		}
		// 代码表类 结束

		// 与选股有关的函数 开始
		// Fun_Result_SetStock
		private static CVar FunResult_SetStock(CExpNode ComputeTree)
		{
			CVar	V1,V2;
			if(CurrentFunLib == null || CurrentFunLib.Environment == null)
				return(null);
			V1 = ComputeValue(ComputeTree.Son);
			V2 = ComputeValue(ComputeTree.Son.Next);
			if(V1 == null || V2 == null || V1.Type != EVarType.Int || V2.Type != EVarType.Int)
				return(null);
			// The result block is created on first use; the second argument being zero or nonzero
			// passes false or true.
			if(CurrentFunLib.Environment.ResultBlock == null)
				CurrentFunLib.Environment.ResultBlock = new STData.CSelection();
			if(V2.IntValue == 0)
				CurrentFunLib.Environment.ResultBlock.Set(V1.IntValue,false);
			else
				CurrentFunLib.Environment.ResultBlock.Set(V1.IntValue,true);
			return(null);
		}
		// Fun_IsInBeginBlock
		private static CVar FunIsInBeginBlock(CExpNode ComputeTree)
		{
			CVar	V,V1;
			if(CurrentFunLib == null || CurrentFunLib.Environment == null)
				return(null);
			V1 = ComputeValue(ComputeTree.Son);
			if(V1 == null || V1.Type != EVarType.Int)
				return(null);
			if(V1.Temp == 1)
				V = V1;
			else
				V = CVar.GetVarFalse();
			// Without a begin block every stock number reports 0.
			if(CurrentFunLib.Environment.m_Block == null)
			{
				V.IntValue = 0;
				return(V);
			}
			if(CurrentFunLib.Environment.m_Block.IsSelected(V1.IntValue))
				V.IntValue = 1;
			else
				V.IntValue = 0;
			return(V);
		}

		// 与选股有关的函数 结束

		// 通用行情函数 开始
		// Fun_GetNowStockNo
		private static CVar FunGetNowStockNo(CExpNode ComputeTree)
		{
			CVar		V = CVar.GetVarFalse();
			// The result starts at -1, so a missing environment reports -1 instead of null.
			V.IntValue = -1;
			if(CurrentFunLib == null || CurrentFunLib.Environment == null)
				return(V);
			V.IntValue = CurrentFunLib.Environment.GetNowStockNo();
			return(V);
		}
		// FunRefDay
		private static CVar FunRef(CExpNode ComputeTree)
		{
			CVar			V1,V2;
			// With no environment the day cannot move, so the expression is evaluated as it stands
			// and the offset argument is never evaluated.
			if(CurrentFunLib == null || CurrentFunLib.Environment == null)
				return(ComputeValue(ComputeTree.Son));
			// The offset is evaluated before the shift, so it sees the caller's day.
			V2 = ComputeValue(ComputeTree.Son.Next);
			if(V2 == null || V2.Type != EVarType.Int)
				return(null);

			int		OldDayNo = CurrentFunLib.Environment.m_DayNo;
			// The offset counts back: with m_DayNo 100, Ref(expr, 5) evaluates expr on day 95. The
			// N price functions below add their offset instead, so the signs are opposite.
			CurrentFunLib.Environment.m_DayNo -= V2.IntValue;
			V1 = ComputeValue(ComputeTree.Son);
			// The day is put back after the expression runs, so the rest of the script still sees
			// the caller's day.
			CurrentFunLib.Environment.m_DayNo = OldDayNo;
			return(V1);
		}
		// FunAbsRefDay
		private static CVar FunAbsRef(CExpNode ComputeTree)
		{
			CVar			V1,V2;
			if(CurrentFunLib == null || CurrentFunLib.Environment == null)
				return(ComputeValue(ComputeTree.Son));
			V2 = ComputeValue(ComputeTree.Son.Next);
			if(V2 == null || V2.Type != EVarType.Int)
				return(null);

			int		OldDayNo = CurrentFunLib.Environment.m_DayNo;
			// Moves to an absolute day number rather than an offset, so AbsRef(expr, 1) evaluates
			// expr on the first day. No range check is made here; the price functions give null
			// for a day outside 1 to DayCount.
			CurrentFunLib.Environment.m_DayNo = V2.IntValue;
			V1 = ComputeValue(ComputeTree.Son);
			CurrentFunLib.Environment.m_DayNo = OldDayNo;
			return(V1);
		}
		// FunRefStockDay
		private static CVar FunRefStock(CExpNode ComputeTree)
		{
			CVar			V1,V2,V;
			// Without an environment the third argument, the expression, is evaluated with no
			// switch at all.
			if(CurrentFunLib == null || CurrentFunLib.Environment == null)
				return(ComputeValue(ComputeTree.Son.Next.Next));
			V1 = ComputeValue(ComputeTree.Son);
			V2 = ComputeValue(ComputeTree.Son.Next);
			if(V1 == null || V1.Type != EVarType.Int ||
				V2 == null || V2.Type != EVarType.Int)
				return(null);

			// Stock and day are saved before either setter runs and written back directly
			// afterwards, so the caller's position is restored whether or not the switch
			// succeeded.
			int		OldDayNo = CurrentFunLib.Environment.m_DayNo;
			int		OldStockNo = CurrentFunLib.Environment.m_StockNo;
			V = null;
			// The expression runs only if both the stock switch and the date lookup succeed;
			// otherwise the result is null.
			if(CurrentFunLib.Environment.SetCurrentStock(V1.IntValue))
			{
				if(CurrentFunLib.Environment.SetNowStockDate(V2.IntValue))
				{
					V = ComputeValue(ComputeTree.Son.Next.Next);
				}
			}
			CurrentFunLib.Environment.m_StockNo = OldStockNo;
			CurrentFunLib.Environment.m_DayNo = OldDayNo;
			return(V);
		}

		// 开盘价格
		private static CVar FunOpen(CExpNode ComputeTree)
		{
			if(CurrentFunLib == null || CurrentFunLib.Environment == null)
				return(null);
			// Day numbers run from 1 to DayLine.DayCount; a day of 0 or less, a negative stock
			// number, missing data or a day past the end gives null.
			if(CurrentFunLib.Environment.m_StockNo >= 0 && CurrentFunLib.Environment.m_DayNo > 0)
			{
				STData.CDayLine				DayLine;
				int		DayNo;

				DayLine = STData.AllDayLine.DayLine(CurrentFunLib.Environment.m_StockNo);
				DayNo = CurrentFunLib.Environment.m_DayNo;

				if(DayLine != null && DayNo <= DayLine.DayCount)
				{
					CVar	Return = CVar.GetVarTempNull();
					Return.DoubleValue = DayLine.GetOpen(DayNo);
					Return.Type = EVarType.Double;
					return(Return);
				}
			}
			return(null);
		}
		// 向过去或未来分析N天的开盘价
		private static CVar FunOpenN(CExpNode ComputeTree)
		{
			if(CurrentFunLib == null || CurrentFunLib.Environment == null)
				return(null);

			CVar	V1 = ComputeValue(ComputeTree.Son);
			if(V1 == null || V1.Type != EVarType.Int)
				return(null);

			// The offset is added to the current day: at day 10, OpenN(-3) reads day 7 and
			// OpenN(2) reads day 12 if the data reaches that far. A target outside 1 to DayCount
			// gives null.
			int		NewDayNo = CurrentFunLib.Environment.m_DayNo + V1.IntValue;
			if(CurrentFunLib.Environment.m_StockNo >= 0 && NewDayNo > 0)
			{
				STData.CDayLine				DayLine;

				DayLine = STData.AllDayLine.DayLine(CurrentFunLib.Environment.m_StockNo);

				if(DayLine != null && NewDayNo <= DayLine.DayCount)
				{
					CVar	Return;
					if(V1.Temp == 1)
						Return = V1;
					else
						Return = CVar.GetVarTempNull();
					Return.DoubleValue = DayLine.GetOpen(NewDayNo);
					Return.Type = EVarType.Double;
					return(Return);
				}
			}
			return(null);
		}

		// 当日最高价
		private static CVar FunHigh(CExpNode ComputeTree)
		{
			if(CurrentFunLib == null || CurrentFunLib.Environment == null)
				return(null);
			if(CurrentFunLib.Environment.m_StockNo >= 0 && CurrentFunLib.Environment.m_DayNo > 0)
			{
				STData.CDayLine				DayLine;
				int		DayNo;

				DayLine = STData.AllDayLine.DayLine(CurrentFunLib.Environment.m_StockNo);
				DayNo = CurrentFunLib.Environment.m_DayNo;

				if(DayLine != null && DayNo <= DayLine.DayCount)
				{
					CVar	Return = CVar.GetVarTempNull();
					Return.DoubleValue = DayLine.GetHigh(DayNo);
					Return.Type = EVarType.Double;
					return(Return);
				}
			}
			return(null);
		}
		// 向过去或未来分析N天的最高价
		private static CVar FunHighN(CExpNode ComputeTree)
		{
			if(CurrentFunLib == null || CurrentFunLib.Environment == null)
				return(null);

			CVar	V1 = ComputeValue(ComputeTree.Son);
			if(V1 == null || V1.Type != EVarType.Int)
				return(null);

			int		NewDayNo = CurrentFunLib.Environment.m_DayNo + V1.IntValue;
			if(CurrentFunLib.Environment.m_StockNo >= 0 && NewDayNo > 0)
			{
				STData.CDayLine				DayLine;

				DayLine = STData.AllDayLine.DayLine(CurrentFunLib.Environment.m_StockNo);

				if(DayLine != null && NewDayNo <= DayLine.DayCount)
				{
					CVar	Return;
					if(V1.Temp == 1)
						Return = V1;
					else
						Return = CVar.GetVarTempNull();
					Return.DoubleValue = DayLine.GetHigh(NewDayNo);
					Return.Type = EVarType.Double;
					return(Return);
				}
			}
			return(null);
		}
		// 当日最低价
		private static CVar FunLow(CExpNode ComputeTree)
		{
			if(CurrentFunLib == null || CurrentFunLib.Environment == null)
				return(null);
			if(CurrentFunLib.Environment.m_StockNo >= 0 && CurrentFunLib.Environment.m_DayNo > 0)
			{
				STData.CDayLine				DayLine;
				int		DayNo;

				DayLine = STData.AllDayLine.DayLine(CurrentFunLib.Environment.m_StockNo);
				DayNo = CurrentFunLib.Environment.m_DayNo;

				if(DayLine != null && DayNo <= DayLine.DayCount)
				{
					CVar	Return = CVar.GetVarTempNull();
					Return.DoubleValue = DayLine.GetLow(DayNo);
					Return.Type = EVarType.Double;
					return(Return);
				}
			}
			return(null);
		}
		// 向过去或未来分析N天的最低价
		private static CVar FunLowN(CExpNode ComputeTree)
		{
			if(CurrentFunLib == null || CurrentFunLib.Environment == null)
				return(null);

			CVar	V1 = ComputeValue(ComputeTree.Son);
			if(V1 == null || V1.Type != EVarType.Int)
				return(null);

			int		NewDayNo = CurrentFunLib.Environment.m_DayNo + V1.IntValue;
			if(CurrentFunLib.Environment.m_StockNo >= 0 && NewDayNo > 0)
			{
				STData.CDayLine				DayLine;

				DayLine = STData.AllDayLine.DayLine(CurrentFunLib.Environment.m_StockNo);

				if(DayLine != null && NewDayNo <= DayLine.DayCount)
				{
					CVar	Return;
					if(V1.Temp == 1)
						Return = V1;
					else
						Return = CVar.GetVarTempNull();
					Return.DoubleValue = DayLine.GetLow(NewDayNo);
					Return.Type = EVarType.Double;
					return(Return);
				}
			}
			return(null);
		}
		// 收盘价
		private static CVar FunClose(CExpNode ComputeTree)
		{
			if(CurrentFunLib == null || CurrentFunLib.Environment == null)
				return(null);
			if(CurrentFunLib.Environment.m_StockNo >= 0 && CurrentFunLib.Environment.m_DayNo > 0)
			{
				STData.CDayLine				DayLine;
				int		DayNo;

				DayLine = STData.AllDayLine.DayLine(CurrentFunLib.Environment.m_StockNo);
				DayNo = CurrentFunLib.Environment.m_DayNo;

				if(DayLine != null && DayNo <= DayLine.DayCount)
				{
					CVar	Return = CVar.GetVarTempNull();
					Return.DoubleValue = DayLine.GetClose(DayNo);
					Return.Type = EVarType.Double;
					return(Return);
				}
			}
			return(null);
		}
		// 向过去或未来分析N天的收盘价
		private static CVar FunCloseN(CExpNode ComputeTree)
		{
			if(CurrentFunLib == null || CurrentFunLib.Environment == null)
				return(null);

			CVar	V1 = ComputeValue(ComputeTree.Son);
			if(V1 == null || V1.Type != EVarType.Int)
				return(null);

			int		NewDayNo = CurrentFunLib.Environment.m_DayNo + V1.IntValue;
			if(CurrentFunLib.Environment.m_StockNo >= 0 && NewDayNo > 0)
			{
				STData.CDayLine				DayLine;

				DayLine = STData.AllDayLine.DayLine(CurrentFunLib.Environment.m_StockNo);

				if(DayLine != null && NewDayNo <= DayLine.DayCount)
				{
					CVar	Return;
					if(V1.Temp == 1)
						Return = V1;
					else
						Return = CVar.GetVarTempNull();
					Return.DoubleValue = DayLine.GetClose(NewDayNo);
					Return.Type = EVarType.Double;
					return(Return);
				}
			}
			return(null);
		}
		// 成交量
		private static CVar FunVol(CExpNode ComputeTree)
		{
			if(CurrentFunLib == null || CurrentFunLib.Environment == null)
				return(null);
			if(CurrentFunLib.Environment.m_StockNo >= 0 && CurrentFunLib.Environment.m_DayNo > 0)
			{
				STData.CDayLine				DayLine;
				int		DayNo;

				DayLine = STData.AllDayLine.DayLine(CurrentFunLib.Environment.m_StockNo);
				DayNo = CurrentFunLib.Environment.m_DayNo;

				if(DayLine != null && DayNo <= DayLine.DayCount)
				{
					CVar	Return = CVar.GetVarTempNull();
					Return.DoubleValue = DayLine.GetVolume(DayNo);
					Return.Type = EVarType.Double;
					return(Return);
				}
			}
			return(null);
		}
		// 向过去或未来分析N天的成交量
		private static CVar FunVolN(CExpNode ComputeTree)
		{
			if(CurrentFunLib == null || CurrentFunLib.Environment == null)
				return(null);

			CVar	V1 = ComputeValue(ComputeTree.Son);
			if(V1 == null || V1.Type != EVarType.Int)
				return(null);

			int		NewDayNo = CurrentFunLib.Environment.m_DayNo + V1.IntValue;
			if(CurrentFunLib.Environment.m_StockNo >= 0 && NewDayNo > 0)
			{
				STData.CDayLine				DayLine;

				DayLine = STData.AllDayLine.DayLine(CurrentFunLib.Environment.m_StockNo);

				if(DayLine != null && NewDayNo <= DayLine.DayCount)
				{
					CVar	Return;
					if(V1.Temp == 1)
						Return = V1;
					else
						Return = CVar.GetVarTempNull();
					Return.DoubleValue = DayLine.GetVolume(NewDayNo);
					Return.Type = EVarType.Double;
					return(Return);
				}
			}
			return(null);
		}
		// 日期
		// FunDate
		private static CVar FunDate(CExpNode ComputeTree)
		{
			if(CurrentFunLib == null || CurrentFunLib.Environment == null)
				return(null);
			if(CurrentFunLib.Environment.m_StockNo >= 0 && CurrentFunLib.Environment.m_DayNo > 0)
			{
				STData.CDayLine				DayLine;
				int		DayNo;

				DayLine = STData.AllDayLine.DayLine(CurrentFunLib.Environment.m_StockNo);
				DayNo = CurrentFunLib.Environment.m_DayNo;

				if(DayLine != null && DayNo <= DayLine.DayCount)
				{
					CVar	Return = CVar.GetVarTempNull();
					// Unlike the price functions, the date is returned as an int rather than a
					// double.
					Return.IntValue = DayLine.GetDate(DayNo);
					Return.Type = EVarType.Int;
					return(Return);
				}
			}
			return(null);
		}
		// 向过去或未来分析N天的日期
		private static CVar FunDateN(CExpNode ComputeTree)
		{
			if(CurrentFunLib == null || CurrentFunLib.Environment == null)
				return(null);

			CVar	V1 = ComputeValue(ComputeTree.Son);
			if(V1 == null || V1.Type != EVarType.Int)
				return(null);

			int		NewDayNo = CurrentFunLib.Environment.m_DayNo + V1.IntValue;
			if(CurrentFunLib.Environment.m_StockNo >= 0 && NewDayNo > 0)
			{
				STData.CDayLine				DayLine;

				DayLine = STData.AllDayLine.DayLine(CurrentFunLib.Environment.m_StockNo);

				if(DayLine != null && NewDayNo <= DayLine.DayCount)
				{
					CVar	Return;
					if(V1.Temp == 1)
						Return = V1;
					else
						Return = CVar.GetVarTempNull();
					Return.IntValue = DayLine.GetDate(NewDayNo);
					Return.Type = EVarType.Int;
					return(Return);
				}
			}
			return(null);
		}
		// 上涨度
		private static CVar FunUp(CExpNode ComputeTree)
		{
			if(CurrentFunLib == null || CurrentFunLib.Environment == null)
				return(null);
			CVar	V1 = ComputeValue(ComputeTree.Son);
			if(V1 == null || V1.Type != EVarType.Int)
				return(null);
			if(V1.IntValue < 1)
				return(null);
			if(CurrentFunLib.Environment.m_StockNo >= 0 && CurrentFunLib.Environment.m_DayNo > 0)
			{
				STData.CDayLine				DayLine;
				int		DayNo;

				DayLine = STData.AllDayLine.DayLine(CurrentFunLib.Environment.m_StockNo);
				DayNo = CurrentFunLib.Environment.m_DayNo;

				// The span n must be at least 1 and at most the current day number.
				if(DayLine != null && DayNo <= DayLine.DayCount && V1.IntValue <= DayNo)
				{
					double	YesDay = DayLine.GetClose(DayNo);
					double	PreDay;
					// When n equals the current day there is no close n days back, since day 0
					// does not exist, so the open of day 1 serves as the base.
					if(DayNo <= V1.IntValue)
						PreDay = DayLine.GetOpen(1);
					else
						PreDay = DayLine.GetClose(DayNo - V1.IntValue);
					// A zero base would divide by zero, so it gives null.
					if(PreDay == 0.0)
						return(null);
					CVar	Return;
					if(V1.Temp == 1)
						Return = V1;
					else
						Return = CVar.GetVarTempNull();
					// Relative change: a close of 11 today against a base close of 10 gives (11 -
					// 10) / 10 = 0.1.
					Return.DoubleValue = (YesDay - PreDay) / PreDay;
					Return.Type = EVarType.Double;
					return(Return);
				}
			}
			return(null);
		}
		// 得到当前日期偏移量
		private static CVar FunDayno(CExpNode ComputeTree)
		{
			if(CurrentFunLib == null || CurrentFunLib.Environment == null)
				return(null);
			// Reports m_DayNo as it stands, including any shift made by an enclosing Ref or moving
			// function.
			int			DayNo = CurrentFunLib.Environment.m_DayNo;
			CVar	Return = CVar.GetVarFalse();
			Return.IntValue = DayNo;
			return(Return);
		}
		// 统计函数 开始
		// 计算在向前N天中指定表达式成立的天数
		private static CVar FunCount(CExpNode ComputeTree)
		{
			if(CurrentFunLib == null || CurrentFunLib.Environment == null)
				return(null);

			CVar	V1,V2;
			V2 = ComputeValue(ComputeTree.Son.Next);
			if(V2 == null || V2.Type != EVarType.Int)
				return(null);
			if(V2.IntValue <= 0)
				return(null);
			int		DayNo = CurrentFunLib.Environment.m_DayNo;
			int		Result = 0;
			// The first argument is evaluated again for each day, starting on the current day and
			// going back, for at most N days and stopping early at day 0: at day 3 with N 5, only
			// days 3, 2 and 1 are checked. Only a nonzero int result counts; a nonzero double does
			// not.
			for(int i = 0;i < V2.IntValue;i ++)
			{
				if(CurrentFunLib.Environment.m_DayNo <= 0)
					break;
				V1 = ComputeValue(ComputeTree.Son);
				if(V1 != null && V1.Type == EVarType.Int && V1.IntValue != 0)
					Result ++;
				CurrentFunLib.Environment.m_DayNo --;
			}
			CVar	Return;
			if(V2.Temp == 1)
				Return = V2;
			else
				Return = CVar.GetVarFalse();
			Return.IntValue = Result;
			// m_DayNo is restored after the loop, so the caller's day is unchanged.
			CurrentFunLib.Environment.m_DayNo = DayNo;
			return(Return);
		}

		// 计算在向前N天中指定表达式的和
		private static CVar FunMoveSum(CExpNode ComputeTree)
		{
			if(CurrentFunLib == null || CurrentFunLib.Environment == null)
				return(null);

			CVar	V1,V2;
			V2 = ComputeValue(ComputeTree.Son.Next);
			if(V2 == null || V2.Type != EVarType.Int)
				return(null);
			if(V2.IntValue < 1)
				return(null);
			int		DayNo = CurrentFunLib.Environment.m_DayNo;
			double	Result = 0.0;
			for(int i = 0;i < V2.IntValue;i ++)
			{
				if(CurrentFunLib.Environment.m_DayNo <= 0)
					break;
				V1 = ComputeValue(ComputeTree.Son);
				// Only double results are added; int or missing results are skipped, and a window
				// with none of them gives 0.0.
				if(V1 != null && V1.Type == EVarType.Double)
					Result += V1.DoubleValue;
				CurrentFunLib.Environment.m_DayNo --;
			}
			CurrentFunLib.Environment.m_DayNo = DayNo;
			CVar	Return;
			if(V2.Temp == 1)
				Return = V2;
			else
				Return = CVar.GetVarTempNull();
			Return.Type = EVarType.Double;
			Return.DoubleValue = Result;
			return(Return);
		}
		// 计算在向前N天中指定表达式的最大值
		private static CVar FunMoveMax(CExpNode ComputeTree)
		{
			if(CurrentFunLib == null || CurrentFunLib.Environment == null)
				return(null);

			CVar	V1,V2;
			V2 = ComputeValue(ComputeTree.Son.Next);
			if(V2 == null || V2.Type != EVarType.Int)
				return(null);
			if(V2.IntValue < 1)
				return(null);
			int		DayNo = CurrentFunLib.Environment.m_DayNo;
			int		Result = 0;
			double	CurrentAnalyse = 0.0;
			for(int i = 0;i < V2.IntValue;i ++)
			{
				if(CurrentFunLib.Environment.m_DayNo <= 0)
					break;
				V1 = ComputeValue(ComputeTree.Son);
				if(V1 != null && V1.Type == EVarType.Double)
				{
					// The first double result seeds the maximum, so all-negative values work;
					// Result counts how many doubles were seen, and none of them gives null.
					if(Result == 0)
						CurrentAnalyse = V1.DoubleValue;
					else
					{
						if(V1.DoubleValue > CurrentAnalyse)
							CurrentAnalyse = V1.DoubleValue;
					}
					Result ++;
				}
				CurrentFunLib.Environment.m_DayNo --;
			}
			CurrentFunLib.Environment.m_DayNo = DayNo;
			if(Result == 0)
				return(null);
			CVar	Return;
			if(V2.Temp == 1)
				Return = V2;
			else
				Return = CVar.GetVarTempNull();
			Return.Type = EVarType.Double;
			Return.DoubleValue = CurrentAnalyse;
			return(Return);
		}
		// 计算在向前N天中指定表达式的最小值
		private static CVar FunMoveMin(CExpNode ComputeTree)
		{
			if(CurrentFunLib == null || CurrentFunLib.Environment == null)
				return(null);

			CVar	V1,V2;
			V2 = ComputeValue(ComputeTree.Son.Next);
			if(V2 == null || V2.Type != EVarType.Int)
				return(null);
			if(V2.IntValue < 1)
				return(null);
			int		DayNo = CurrentFunLib.Environment.m_DayNo;
			int		Result = 0;
			double	CurrentAnalyse = 0.0;
			for(int i = 0;i < V2.IntValue;i ++)
			{
				if(CurrentFunLib.Environment.m_DayNo <= 0)
					break;
				V1 = ComputeValue(ComputeTree.Son);
				if(V1 != null && V1.Type == EVarType.Double)
				{
					// Seeded by the first double result, as in FunMoveMax; with no double results
					// the function gives null.
					if(Result == 0)
						CurrentAnalyse = V1.DoubleValue;
					else
					{
						if(V1.DoubleValue < CurrentAnalyse)
							CurrentAnalyse = V1.DoubleValue;
					}
					Result ++;
				}
				CurrentFunLib.Environment.m_DayNo --;
			}
			CurrentFunLib.Environment.m_DayNo = DayNo;
			if(Result == 0)
				return(null);
			CVar	Return;
			if(V2.Temp == 1)
				Return = V2;
			else
				Return = CVar.GetVarTempNull();
			Return.Type = EVarType.Double;
			Return.DoubleValue = CurrentAnalyse;
			return(Return);
		}
		// 计算在向前N天中指定表达式取最小值的天数
		private static CVar FunMoveFindMin(CExpNode ComputeTree)
		{
			if(CurrentFunLib == null || CurrentFunLib.Environment == null)
				return(null);

			CVar	V1,V2;
			V2 = ComputeValue(ComputeTree.Son.Next);
			if(V2 == null || V2.Type != EVarType.Int)
				return(null);
			if(V2.IntValue < 1)
				return(null);
			int		DayNo = CurrentFunLib.Environment.m_DayNo;
			int		Result = -1;
			double	CurrentAnalyse = 0.0;
			for(int i = 0;i < V2.IntValue;i ++)
			{
				if(CurrentFunLib.Environment.m_DayNo <= 0)
					break;
				V1 = ComputeValue(ComputeTree.Son);
				if(V1 != null && V1.Type == EVarType.Double)
				{
					if(Result == -1)
					{
						CurrentAnalyse = V1.DoubleValue;
						// How far m_DayNo has moved back from the start equals the loop index, 0
						// for the current day. Strict < keeps the most recent day on ties: with
						// values 5, 3, 3 for today and the two days before, the result is 1.
						Result = DayNo - CurrentFunLib.Environment.m_DayNo;
					}
					else
					{
						if(V1.DoubleValue < CurrentAnalyse)
						{
							CurrentAnalyse = V1.DoubleValue;
							Result = DayNo - CurrentFunLib.Environment.m_DayNo;
						}
					}
				}
				CurrentFunLib.Environment.m_DayNo --;
			}
			CurrentFunLib.Environment.m_DayNo = DayNo;
			CVar	Return;
			if(V2.Temp == 1)
				Return = V2;
			else
				Return = CVar.GetVarFalse();
			// If no double result was found, the result stays -1.
			Return.IntValue = Result;
			return(Return);
		}
		// 计算在向前N天中指定表达式取最大值的天数
		private static CVar FunMoveFindMax(CExpNode ComputeTree)
		{
			if(CurrentFunLib == null || CurrentFunLib.Environment == null)
				return(null);

			CVar	V1,V2;
			V2 = ComputeValue(ComputeTree.Son.Next);
			if(V2 == null || V2.Type != EVarType.Int)
				return(null);
			if(V2.IntValue < 1)
				return(null);
			int		DayNo = CurrentFunLib.Environment.m_DayNo;
			int		Result = -1;
			double	CurrentAnalyse = 0.0;
			for(int i = 0;i < V2.IntValue;i ++)
			{
				if(CurrentFunLib.Environment.m_DayNo <= 0)
					break;
				V1 = ComputeValue(ComputeTree.Son);
				if(V1 != null && V1.Type == EVarType.Double)
				{
					if(Result == -1)
					{
						CurrentAnalyse = V1.DoubleValue;
						Result = DayNo - CurrentFunLib.Environment.m_DayNo;
					}
					else
					{
						// Strict > keeps the most recent day among equal maxima.
						if(V1.DoubleValue > CurrentAnalyse)
						{
							CurrentAnalyse = V1.DoubleValue;
							Result = DayNo - CurrentFunLib.Environment.m_DayNo;
						}
					}
				}
				CurrentFunLib.Environment.m_DayNo --;
			}
			CurrentFunLib.Environment.m_DayNo = DayNo;
			CVar	Return;
			if(V2.Temp == 1)
				Return = V2;
			else
				Return = CVar.GetVarFalse();
			Return.IntValue = Result;
			return(Return);
		}
		// 计算在向前N天中指定表达式成立（非0）的最初一天的位置
		private static CVar FunMoveFind(CExpNode ComputeTree)
		{
			if(CurrentFunLib == null || CurrentFunLib.Environment == null)
				return(null);

			CVar	V1,V2;
			V2 = ComputeValue(ComputeTree.Son.Next);
			if(V2 == null || V2.Type != EVarType.Int)
				return(null);
			if(V2.IntValue < 1)
				return(null);
			int		DayNo = CurrentFunLib.Environment.m_DayNo;
			int		Result = -1;
			for(int i = 0;i < V2.IntValue;i ++)
			{
				if(CurrentFunLib.Environment.m_DayNo <= 0)
					break;
				V1 = ComputeValue(ComputeTree.Son);
				if(V1 != null && V1.Type == EVarType.Int && V1.IntValue != 0)
				{
					// Offset of the most recent day, counting 0 for today, whose result is a
					// nonzero int; -1 if none within N days. The loop breaks before stepping back,
					// and m_DayNo is restored afterwards either way.
					Result = i;
					break;
				}
				CurrentFunLib.Environment.m_DayNo --;
			}
			CurrentFunLib.Environment.m_DayNo = DayNo;
			CVar	Return;
			if(V2.Temp == 1)
				Return = V2;
			else
				Return = CVar.GetVarFalse();
			Return.IntValue = Result;
			return(Return);
		}
		// 计算在向前N天中指定表达式第几次成立（非0）的位置
		private static CVar FunMoveFindNo(CExpNode ComputeTree)
		{
			if(CurrentFunLib == null || CurrentFunLib.Environment == null)
				return(null);

			CVar	V1,V2,VNo;
			V2 = ComputeValue(ComputeTree.Son.Next);
			VNo = ComputeValue(ComputeTree.Son.Next.Next);
			if(V2 == null || V2.Type != EVarType.Int || VNo == null || VNo.Type != EVarType.Int)
				return(null);
			if(V2.IntValue < 1)
				return(null);
			if(VNo.IntValue < 1)
				return(null);
			int		DayNo = CurrentFunLib.Environment.m_DayNo;
			int		Result = 0;
			int		Position = -1;
			for(int i = 0;i < V2.IntValue;i ++)
			{
				if(CurrentFunLib.Environment.m_DayNo <= 0)
					break;
				V1 = ComputeValue(ComputeTree.Son);
				if(V1 != null && V1.Type == EVarType.Int && V1.IntValue != 0)
				{
					Result ++;
					// Counts true days going back and stops at the k-th: with true results on
					// offsets 0, 2 and 5, k = 2 gives 2. Fewer than k true days give -1.
					if(Result == VNo.IntValue)
					{
						Position = i;
						break;
					}
				}
				CurrentFunLib.Environment.m_DayNo --;
			}
			CurrentFunLib.Environment.m_DayNo = DayNo;
			CVar	Return;
			if(V2.Temp == 1)
				Return = V2;
			else
				Return = CVar.GetVarFalse();
			Return.IntValue = Position;
			return(Return);
		}
		// 计算从第i1天到第i2天的最高价中的最大值
		private static CVar FunMoveMaxHigh(CExpNode ComputeTree)
		{
			if(CurrentFunLib == null || CurrentFunLib.Environment == null)
				return(null);

			CVar	V1,V2;
			V1 = ComputeValue(ComputeTree.Son);
			V2 = ComputeValue(ComputeTree.Son.Next);
			if(V1 == null || V1.Type != EVarType.Int || V2 == null || V2.Type != EVarType.Int)
				return(null);
			// Both arguments are absolute day numbers, not offsets, and must satisfy 1 <= i1 <=
			// i2; m_DayNo plays no part here.
			if(V1.IntValue <= 0 || V1.IntValue > V2.IntValue)
				return(null);
			if(CurrentFunLib.Environment.m_StockNo >= 0)
			{
				STData.CDayLine				DayLine;

				DayLine = STData.AllDayLine.DayLine(CurrentFunLib.Environment.m_StockNo);
				
				if(DayLine != null && V1.IntValue <= DayLine.DayCount)
				{
					int	AllDayNo = DayLine.DayCount;
					double	fValue;
					CVar		V;
					if(V1.Temp == 1)
						V = V1;
					else
						V = CVar.GetVarTempNull();
					V.Type = EVarType.Double;
					V.DoubleValue = DayLine.GetHigh(V1.IntValue);
					// The range is clipped at the last day, so an i2 past DayCount is allowed; the
					// start day's high seeds the maximum.
					for(int i = V1.IntValue + 1;i <= V2.IntValue && i <= AllDayNo;i ++)
					{
						if(V.DoubleValue < (fValue = DayLine.GetHigh(i)))
							V.DoubleValue = fValue;
					}
					return(V);
				}
			}
			return(null);
		}
		// 计算从第i1天到第i2天的最低价中的最小值
		private static CVar FunMoveMinLow(CExpNode ComputeTree)
		{
			if(CurrentFunLib == null || CurrentFunLib.Environment == null)
				return(null);

			CVar	V1,V2;
			V1 = ComputeValue(ComputeTree.Son);
			V2 = ComputeValue(ComputeTree.Son.Next);
			if(V1 == null || V1.Type != EVarType.Int || V2 == null || V2.Type != EVarType.Int)
				return(null);
			if(V1.IntValue <= 0 || V1.IntValue > V2.IntValue)
				return(null);
			if(CurrentFunLib.Environment.m_StockNo >= 0)
			{
				STData.CDayLine				DayLine;

				DayLine = STData.AllDayLine.DayLine(CurrentFunLib.Environment.m_StockNo);
				
				if(DayLine != null && V1.IntValue <= DayLine.DayCount)
				{
					int	AllDayNo = DayLine.DayCount;
					double	fValue;
					CVar		V;
					if(V1.Temp == 1)
						V = V1;
					else
						V = CVar.GetVarTempNull();
					V.Type = EVarType.Double;
					V.DoubleValue = DayLine.GetLow(V1.IntValue);
					// Same clipping and seeding as FunMoveMaxHigh, keeping the lowest low instead.
					for(int i = V1.IntValue + 1;i <= V2.IntValue && i <= AllDayNo;i ++)
					{
						if(V.DoubleValue > (fValue = DayLine.GetLow(i)))
							V.DoubleValue = fValue;
					}
					return(V);
				}
			}
			return(null);
		}
		// 计算收盘价的N日简单移动平均值
		private static CVar FunMA(CExpNode ComputeTree)
		{
			if(CurrentFunLib == null || CurrentFunLib.Environment == null)
				return(null);

			CVar	V1;
			V1 = ComputeValue(ComputeTree.Son);
			if(V1 == null || V1.Type != EVarType.Int)
				return(null);
			if(V1.IntValue <= 0)
				return(null);
			if(CurrentFunLib.Environment.m_StockNo >= 0 && CurrentFunLib.Environment.m_DayNo > 0)
			{
				STData.CDayLine				DayLine;
				int		DayNo;

				DayLine = STData.AllDayLine.DayLine(CurrentFunLib.Environment.m_StockNo);
				DayNo = CurrentFunLib.Environment.m_DayNo;

				// N must not exceed the current day, so the oldest close read, day DayNo - N + 1,
				// exists.
				if(DayLine != null && DayNo <= DayLine.DayCount && V1.IntValue <= DayNo)
				{
					CVar		V;
					if(V1.Temp == 1)
						V = V1;
					else
						V = CVar.GetVarTempNull();
					V.Type = EVarType.Double;
					V.DoubleValue = 0.0;
					// Simple average of the last N closes including today: closes 10, 11, 12 with
					// N 3 give 33 / 3 = 11.
					for(int i = 0;i < V1.IntValue;i ++)
					{
						V.DoubleValue += DayLine.GetClose(DayNo - i);
					}
					V.DoubleValue /= V1.IntValue;
					return(V);
				}
			}
			return(null);
		}
		// 计算指定表达式的N日简单移动平均值
		private static CVar FunMADouble(CExpNode ComputeTree)
		{
			if(CurrentFunLib == null || CurrentFunLib.Environment == null)
				return(null);

			CVar	V1,V2;
			V2 = ComputeValue(ComputeTree.Son.Next);
			if(V2 == null || V2.Type != EVarType.Int)
				return(null);
			if(V2.IntValue <= 0)
				return(null);
			if(CurrentFunLib.Environment.m_StockNo >= 0 && CurrentFunLib.Environment.m_DayNo > 0)
			{
				STData.CDayLine				DayLine;
				int		DayNo;

				DayLine = STData.AllDayLine.DayLine(CurrentFunLib.Environment.m_StockNo);
				DayNo = CurrentFunLib.Environment.m_DayNo;

				if(DayLine != null && DayNo <= DayLine.DayCount && V2.IntValue <= DayNo)
				{
					CVar		V;
					if(V2.Temp == 1)
						V = V2;
					else
						V = CVar.GetVarTempNull();
					V.DoubleValue = 0.0;
					for(int i = 0;i < V2.IntValue;i ++)
					{
						// The first argument is evaluated again for each day while m_DayNo steps
						// back; any non-double result aborts with null after the day is restored,
						// so unlike FunMoveSum a gap is not skipped.
						V1 = ComputeValue(ComputeTree.Son);
						if(V1 == null || V1.Type != EVarType.Double)
						{
							CurrentFunLib.Environment.m_DayNo = DayNo;
							return(null);
						}
						V.DoubleValue += V1.DoubleValue;
						CurrentFunLib.Environment.m_DayNo --;
					}
					CurrentFunLib.Environment.m_DayNo = DayNo;
					V.DoubleValue /= V2.IntValue;
					V.Type = EVarType.Double;
					return(V);
				}
			}
			return(null);
		}
		// 计算开盘价的N日RSI
		private static CVar FunRSI(CExpNode ComputeTree)
		{
			if(CurrentFunLib == null || CurrentFunLib.Environment == null)
				return(null);

			CVar	V1;
			V1 = ComputeValue(ComputeTree.Son);
			if(V1 == null || V1.Type != EVarType.Int)
				return(null);
			if(V1.IntValue <= 0)
				return(null);
			// The current day must be greater than N, because the loop reads the open N days back,
			// which has to be day 1 or later.
			if(CurrentFunLib.Environment.m_StockNo >= 0 && CurrentFunLib.Environment.m_DayNo > V1.IntValue)
			{
				STData.CDayLine				DayLine;
				int		DayNo;

				DayLine = STData.AllDayLine.DayLine(CurrentFunLib.Environment.m_StockNo);
				DayNo = CurrentFunLib.Environment.m_DayNo;

				if(DayLine != null && DayNo <= DayLine.DayCount)
				{
					CVar		V;
					if(V1.Temp == 1)
						V = V1;
					else
						V = CVar.GetVarTempNull();
					V.DoubleValue = 0.0;
					double		DValue;
					double		DPosValue = 0.0;
					double		DNegValue = 0.0;
					for(int i = 0;i < V1.IntValue;i ++)
					{
						// Each change is an open minus the previous day's open. DNegValue collects
						// only the rises and DPosValue the sizes of all changes, and the result is
						// rises over total times 100. With opens 10, 11, 10, 12 ending today and N
						// 3, the changes are 2, -1 and 1, so 3 / 4 * 100 = 75.
						DValue = DayLine.GetOpen(DayNo - i) - DayLine.GetOpen(DayNo - i - 1);
						if(DValue >= 0.0)
						{
							DPosValue += DValue;
							DNegValue += DValue;
						}
						else
							DPosValue -= DValue;
					}
					// With no movement at all the result is 50 rather than a division by zero.
					if(DPosValue == 0.0)
						V.DoubleValue = 50.0;
					else
						V.DoubleValue = (DNegValue / DPosValue) * 100;
					V.Type = EVarType.Double;
					return(V);
				}
			}
			return(null);
		}
		// 以下是与图片控件有关的函数
		// 与K线图有关的函数 开始
		// Fun_Pic_SetCooType
		private static CVar FunPic_SetCooType(CExpNode ComputeTree)
		{
			if(CurrentFunLib == null || CurrentFunLib.Environment == null)
				return(null);

			// Every chart function works on the Environment's CtrlZhiBiao and gives null when
			// there is none.
			BrariTia.Picture.PicCtrlZhiBiao	CtrlZhiBiao = CurrentFunLib.Environment.CtrlZhiBiao;
			if(CtrlZhiBiao == null)
				return(null);
			CVar	V1;
			V1 = ComputeValue(ComputeTree.Son);
			// A missing or non-int argument is replaced by the GetVarFalse value, and any number
			// other than Range or BottomFixed selects Log.
			if(V1 == null || V1.Type != EVarType.Int)
				V1 = CVar.GetVarFalse();
			switch(V1.IntValue)
			{
				case (int)BrariTia.Picture.ECooType.Range:
					CtrlZhiBiao.Pic.Coo.CooType = BrariTia.Picture.ECooType.Range;
					break;
				case (int)BrariTia.Picture.ECooType.BottomFixed:
					CtrlZhiBiao.Pic.Coo.CooType = BrariTia.Picture.ECooType.BottomFixed;
					break;
				default:
					CtrlZhiBiao.Pic.Coo.CooType = BrariTia.Picture.ECooType.Log;
					break;
			}
			return(CVar.GetVarTrue());
		}
		// FunPic_SetCooBottomTop
		private static CVar FunPic_SetCooBottomTop(CExpNode ComputeTree)
		{
			if(CurrentFunLib == null || CurrentFunLib.Environment == null)
				return(null);
			BrariTia.Picture.PicCtrlZhiBiao	CtrlZhiBiao = CurrentFunLib.Environment.CtrlZhiBiao;
			if(CtrlZhiBiao == null)
				return(null);
			CVar	V1,V2;
			V1 = ComputeValue(ComputeTree.Son);
			V2 = ComputeValue(ComputeTree.Son.Next);
			if(V1 == null || V2 == null || V1.Type != EVarType.Double || V2.Type != EVarType.Double)
				return(null);
			// The script passes bottom then top, while SetTopBottom takes top then bottom, so V2
			// goes first.
			CtrlZhiBiao.Pic.Coo.SetTopBottom(V2.DoubleValue,V1.DoubleValue);
			return(CVar.GetVarTrue());			
		}
		// FunPic_DrawCooLine
		private static CVar FunPic_DrawCooLine(CExpNode ComputeTree)
		{
			if(CurrentFunLib == null || CurrentFunLib.Environment == null)
				return(null);
			BrariTia.Picture.PicCtrlZhiBiao	CtrlZhiBiao = CurrentFunLib.Environment.CtrlZhiBiao;
			if(CtrlZhiBiao == null)
				return(null);
			CVar	V1;
			V1 = ComputeValue(ComputeTree.Son);
			if(V1 == null || V1.Type != EVarType.Double)
				return(null);
			CtrlZhiBiao.Pic.Coo.DrawCoo(V1.DoubleValue);
			return(CVar.GetVarTrue());
		}
		// FunPic_DrawLine
		private static CVar FunPic_DrawLine(CExpNode ComputeTree)
		{
			if(CurrentFunLib == null || CurrentFunLib.Environment == null)
				return(null);
			BrariTia.Picture.PicCtrlZhiBiao	CtrlZhiBiao = CurrentFunLib.Environment.CtrlZhiBiao;
			if(CtrlZhiBiao == null)
				return(null);
			CVar	V1,V2,V3,V4,V5;
			V1 = ComputeValue(ComputeTree.Son);
			V2 = ComputeValue(ComputeTree.Son.Next);
			V3 = ComputeValue(ComputeTree.Son.Next.Next);
			V4 = ComputeValue(ComputeTree.Son.Next.Next.Next);
			V5 = ComputeValue(ComputeTree.Son.Next.Next.Next.Next);
			if(V1 == null || V2 == null || V3 == null || V4 == null || V5 == null)
				return(null);
			int		iA,iR,iG,iB;
			// The color arrives as one int, is reinterpreted as uint and split by SplitColor into
			// alpha, red, green and blue. Argument types are not checked: x values are read as
			// ints and y values as doubles. The pen is disposed right after drawing.
			iA = BrariTia.Global.Pic.SplitColor((uint)V5.IntValue,out iR,out iG,out iB);
			System.Drawing.Pen	pen = new Pen(System.Drawing.Color.FromArgb(iA,iR,iG,iB));
			CtrlZhiBiao.Pic.Coo.DrawLine(pen,V1.IntValue,V2.DoubleValue,V3.IntValue,V4.DoubleValue);
			pen.Dispose();
			return(CVar.GetVarTrue());
		}
		// FunPic_DrawLineInt
		private static CVar FunPic_DrawLineInt(CExpNode ComputeTree)
		{
			if(CurrentFunLib == null || CurrentFunLib.Environment == null)
				return(null);
			BrariTia.Picture.PicCtrlZhiBiao	CtrlZhiBiao = CurrentFunLib.Environment.CtrlZhiBiao;
			if(CtrlZhiBiao == null)
				return(null);
			CVar	V1,V2,V3,V4,V5;
			V1 = ComputeValue(ComputeTree.Son);
			V2 = ComputeValue(ComputeTree.Son.Next);
			V3 = ComputeValue(ComputeTree.Son.Next.Next);
			V4 = ComputeValue(ComputeTree.Son.Next.Next.Next);
			V5 = ComputeValue(ComputeTree.Son.Next.Next.Next.Next);
			if(V1 == null || V2 == null || V3 == null || V4 == null || V5 == null)
				return(null);
			int		iA,iR,iG,iB;
			iA = BrariTia.Global.Pic.SplitColor((uint)V5.IntValue,out iR,out iG,out iB);
			System.Drawing.Pen	pen = new Pen(System.Drawing.Color.FromArgb(iA,iR,iG,iB));
			// All four coordinates are read as ints here, unlike FunPic_DrawLine's double y
			// values.
			CtrlZhiBiao.Pic.Coo.DrawLine(pen,V1.IntValue,V2.IntValue,V3.IntValue,V4.IntValue);
			pen.Dispose();
			return(CVar.GetVarTrue());
		}
		// FunPic_BeginViewDayNo
		private static CVar FunPic_BeginViewDayNo(CExpNode ComputeTree)
		{
			if(CurrentFunLib == null || CurrentFunLib.Environment == null)
				return(null);
			BrariTia.Picture.PicCtrlZhiBiao	CtrlZhiBiao = CurrentFunLib.Environment.CtrlZhiBiao;
			if(CtrlZhiBiao == null)
				return(null);
			CVar	V;
			V = CVar.GetVarFalse();
			V.IntValue = CtrlZhiBiao.Pic.Coo.BeginNo;
			return(V);
		}
		// FunPic_ViewDays
		private static CVar FunPic_ViewDays(CExpNode ComputeTree)
		{
			if(CurrentFunLib == null || CurrentFunLib.Environment == null)
				return(null);
			BrariTia.Picture.PicCtrlZhiBiao	CtrlZhiBiao = CurrentFunLib.Environment.CtrlZhiBiao;
			if(CtrlZhiBiao == null)
				return(null);
			CVar	V;
			V = CVar.GetVarFalse();
			V.IntValue = CtrlZhiBiao.Pic.Coo.ViewDays;
			return(V);
		}
		// FunPic_MouseDayNo
		private static CVar FunPic_MouseDayNo(CExpNode ComputeTree)
		{
			if(CurrentFunLib == null || CurrentFunLib.Environment == null)
				return(null);
			BrariTia.Picture.PicCtrlZhiBiao	CtrlZhiBiao = CurrentFunLib.Environment.CtrlZhiBiao;
			if(CtrlZhiBiao == null)
				return(null);
			CVar	V;
			V = CVar.GetVarFalse();
			V.IntValue = CtrlZhiBiao.Pic.Mouse.DayNo;
			return(V);
		}
		// FunPic_ViewWidth
		private static CVar FunPic_ViewWidth(CExpNode ComputeTree)
		{
			if(CurrentFunLib == null || CurrentFunLib.Environment == null)
				return(null);
			BrariTia.Picture.PicCtrlZhiBiao	CtrlZhiBiao = CurrentFunLib.Environment.CtrlZhiBiao;
			if(CtrlZhiBiao == null)
				return(null);
			CVar	V;
			V = CVar.GetVarFalse();
			V.IntValue = CtrlZhiBiao.Pic.picBack.Width;
			return(V);
		}
		// FunPic_ViewHeight
		private static CVar FunPic_ViewHeight(CExpNode ComputeTree)
		{
			if(CurrentFunLib == null || CurrentFunLib.Environment == null)
				return(null);
			BrariTia.Picture.PicCtrlZhiBiao	CtrlZhiBiao = CurrentFunLib.Environment.CtrlZhiBiao;
			if(CtrlZhiBiao == null)
				return(null);
			CVar	V;
			V = CVar.GetVarFalse();
			V.IntValue = CtrlZhiBiao.Pic.picBack.Height;
			return(V);
		}
		// 与文本显示有关的函数
		// Fun_PicText_Clear
		private static CVar FunPicText_Clear(CExpNode ComputeTree)
		{
			if(CurrentFunLib == null || CurrentFunLib.Environment == null)
				return(null);
			BrariTia.Picture.PicCtrlZhiBiao	CtrlZhiBiao = CurrentFunLib.Environment.CtrlZhiBiao;
			if(CtrlZhiBiao == null)
				return(null);
			CtrlZhiBiao.ShowDataClear();
			return(null);
		}
		// Fun_PicText_Show
		private static CVar FunPicText_Show(CExpNode ComputeTree)
		{
			if(CurrentFunLib == null || CurrentFunLib.Environment == null)
				return(null);
			BrariTia.Picture.PicCtrlZhiBiao	CtrlZhiBiao = CurrentFunLib.Environment.CtrlZhiBiao;
			if(CtrlZhiBiao == null)
				return(null);
			CVar	V1,V2;
			V1 = ComputeValue(ComputeTree.Son);
			if(V1 == null || V1.Type != EVarType.String)
				return(null);
			V2 = ComputeValue(ComputeTree.Son.Next);
			if(V2 == null)
				return(null);
			int		iA,iR,iG,iB;
			iA = BrariTia.Global.Pic.SplitColor((uint)V2.IntValue,out iR,out iG,out iB);
			// Text goes through ShowDataText with a brush built from the split color, and the
			// brush is disposed after use.
			System.Drawing.Brush	brush = new SolidBrush(Color.FromArgb(iA,iR,iG,iB));
			CtrlZhiBiao.ShowDataText(V1.StringValue,brush);
			brush.Dispose();
			return(null);
		}
		// Fun_Pic_SetName
		private static CVar FunPic_SetName(CExpNode ComputeTree)
		{
			if(CurrentFunLib == null || CurrentFunLib.Environment == null)
				return(null);
			BrariTia.Picture.PicCtrlZhiBiao	CtrlZhiBiao = CurrentFunLib.Environment.CtrlZhiBiao;
			if(CtrlZhiBiao == null)
				return(null);
			CVar	V1;
			V1 = ComputeValue(ComputeTree.Son);
			if(V1 == null || V1.Type != EVarType.String)
				return(null);
			CtrlZhiBiao.NameText(V1.StringValue);
			return(null);
		}
		// Fun_Pic_GetPointY
		private static CVar FunPic_GetPointY(CExpNode ComputeTree)
		{
			if(CurrentFunLib == null || CurrentFunLib.Environment == null)
				return(null);
			BrariTia.Picture.PicCtrlZhiBiao	CtrlZhiBiao = CurrentFunLib.Environment.CtrlZhiBiao;
			if(CtrlZhiBiao == null)
				return(null);
			CVar	V;
			V = ComputeValue(ComputeTree.Son);
			if(V == null || V.Type != EVarType.Double)
				return(null);
			CVar	Return = CVar.GetVarFalse();
			Return.IntValue = CtrlZhiBiao.Pic.Coo.GetPointY(V.DoubleValue);
			return(Return);
		}
		// Fun_Pic_GetCooY
		private static CVar FunPic_GetCooY(CExpNode ComputeTree)
		{
			if(CurrentFunLib == null || CurrentFunLib.Environment == null)
				return(null);
			BrariTia.Picture.PicCtrlZhiBiao	CtrlZhiBiao = CurrentFunLib.Environment.CtrlZhiBiao;
			if(CtrlZhiBiao == null)
				return(null);
			CVar	V;
			V = ComputeValue(ComputeTree.Son);
			if(V == null || V.Type != EVarType.Int)
				return(null);
			CVar	Return = CVar.GetVarTempNull();
			Return.Type = EVarType.Double;
			Return.DoubleValue = CtrlZhiBiao.Pic.Coo.GetCooY(V.IntValue);
			return(Return);
		}
		// Fun_Pic_GetMidPointX
		private static CVar FunPic_GetMidPointX(CExpNode ComputeTree)
		{
			if(CurrentFunLib == null || CurrentFunLib.Environment == null)
				return(null);
			BrariTia.Picture.PicCtrlZhiBiao	CtrlZhiBiao = CurrentFunLib.Environment.CtrlZhiBiao;
			if(CtrlZhiBiao == null)
				return(null);
			CVar	V;
			V = ComputeValue(ComputeTree.Son);
			if(V == null || V.Type != EVarType.Int)
				return(null);
			CVar	Return = CVar.GetVarTempNull();
			Return.Type = EVarType.Double;
			Return.DoubleValue = CtrlZhiBiao.Pic.Coo.GetPointX(V.IntValue);
			return(Return);
		}
		// FunPic_TextWidth
		private static CVar FunPic_TextWidth(CExpNode ComputeTree)
		{
			if(CurrentFunLib == null || CurrentFunLib.Environment == null)
				return(null);
			BrariTia.Picture.PicCtrlZhiBiao	CtrlZhiBiao = CurrentFunLib.Environment.CtrlZhiBiao;
			if(CtrlZhiBiao == null)
				return(null);
			CVar	V;
			V = ComputeValue(ComputeTree.Son);
			if(V == null || V.Type != EVarType.String)
				return(null);
			CVar	Return = CVar.GetVarFalse();
			// The measured width is truncated and 1 is added, so 12.3 pixels becomes 13 and an
			// exact 12.0 also becomes 13.
			Return.IntValue = (int)(CtrlZhiBiao.Pic.m_graBack.MeasureString(V.StringValue,CtrlZhiBiao.fontShow).Width) + 1;
			return(Return);
		}
		// FunPic_DrawText
		private static CVar FunPic_DrawText(CExpNode ComputeTree)
		{
			if(CurrentFunLib == null || CurrentFunLib.Environment == null)
				return(null);
			BrariTia.Picture.PicCtrlZhiBiao	CtrlZhiBiao = CurrentFunLib.Environment.CtrlZhiBiao;
			if(CtrlZhiBiao == null)
				return(null);
			CVar	V,V1,V2,V3;
			V = ComputeValue(ComputeTree.Son);
			if(V == null || V.Type != EVarType.String)
				return(null);
			V1 = ComputeValue(ComputeTree.Son.Next);
			V2 = ComputeValue(ComputeTree.Son.Next.Next);
			V3 = ComputeValue(ComputeTree.Son.Next.Next.Next);
			if(V1 == null || V1.Type != EVarType.Int ||
				V2 == null || V2.Type != EVarType.Int ||
				V3 == null || V3.Type != EVarType.Int)
				return(null);
			int		iA,iR,iG,iB;
			iA = BrariTia.Global.Pic.SplitColor((uint)V3.IntValue,out iR,out iG,out iB);
			System.Drawing.Brush	brush = new SolidBrush(Color.FromArgb(iA,iR,iG,iB));
			// Draws straight onto m_graBack at pixel position x, y with the control's fontShow.
			CtrlZhiBiao.Pic.m_graBack.DrawString(V.StringValue,CtrlZhiBiao.fontShow,
				brush,V1.IntValue,V2.IntValue);
			brush.Dispose();
			return(null);
		}
		// FunPic_DrawBox
		private static CVar FunPic_DrawBox(CExpNode ComputeTree)
		{
			if(CurrentFunLib == null || CurrentFunLib.Environment == null)
				return(null);
			BrariTia.Picture.PicCtrlZhiBiao	CtrlZhiBiao = CurrentFunLib.Environment.CtrlZhiBiao;
			if(CtrlZhiBiao == null)
				return(null);
			CVar	V1,V2,V3,V4,V5;
			V1 = ComputeValue(ComputeTree.Son);
			V2 = ComputeValue(ComputeTree.Son.Next);
			V3 = ComputeValue(ComputeTree.Son.Next.Next);
			V4 = ComputeValue(ComputeTree.Son.Next.Next.Next);
			V5 = ComputeValue(ComputeTree.Son.Next.Next.Next.Next);
			if(V1 == null || V2 == null || V3 == null || V4 == null || V5 == null)
				return(null);
			int		iA,iR,iG,iB;
			iA = BrariTia.Global.Pic.SplitColor((uint)V5.IntValue,out iR,out iG,out iB);
			System.Drawing.Pen	pen = new Pen(System.Drawing.Color.FromArgb(iA,iR,iG,iB));
			CtrlZhiBiao.Pic.Coo.DrawBox(pen,V1.IntValue,V2.DoubleValue,V3.IntValue,V4.DoubleValue);
			pen.Dispose();
			return(CVar.GetVarTrue());
		}
		// FunPic_DrawFillBox
		private static CVar FunPic_DrawFillBox(CExpNode ComputeTree)
		{
			if(CurrentFunLib == null || CurrentFunLib.Environment == null)
				return(null);
			BrariTia.Picture.PicCtrlZhiBiao	CtrlZhiBiao = CurrentFunLib.Environment.CtrlZhiBiao;
			if(CtrlZhiBiao == null)
				return(null);
			CVar	V1,V2,V3,V4,V5;
			V1 = ComputeValue(ComputeTree.Son);
			V2 = ComputeValue(ComputeTree.Son.Next);
			V3 = ComputeValue(ComputeTree.Son.Next.Next);
			V4 = ComputeValue(ComputeTree.Son.Next.Next.Next);
			V5 = ComputeValue(ComputeTree.Son.Next.Next.Next.Next);
			if(V1 == null || V2 == null || V3 == null || V4 == null || V5 == null)
				return(null);
			int		iA,iR,iG,iB;
			iA = BrariTia.Global.Pic.SplitColor((uint)V5.IntValue,out iR,out iG,out iB);
			SolidBrush	brush = new SolidBrush(Color.FromArgb(iA,iR,iG,iB));
			// Same arguments as FunPic_DrawBox, but the box is filled with a solid brush instead
			// of outlined with a pen.
			CtrlZhiBiao.Pic.Coo.DrawBox(brush,V1.IntValue,V2.DoubleValue,V3.IntValue,V4.DoubleValue);
			brush.Dispose();
			return(CVar.GetVarTrue());
		}
		// FunPic_DrawCircle
		private static CVar FunPic_DrawCircle(CExpNode ComputeTree)
		{
			if(CurrentFunLib == null || CurrentFunLib.Environment == null)
				return(null);
			BrariTia.Picture.PicCtrlZhiBiao	CtrlZhiBiao = CurrentFunLib.Environment.CtrlZhiBiao;
			if(CtrlZhiBiao == null)
				return(null);
			CVar	V1,V2,V3,V4;
			V1 = ComputeValue(ComputeTree.Son);
			V2 = ComputeValue(ComputeTree.Son.Next);
			V3 = ComputeValue(ComputeTree.Son.Next.Next);
			V4 = ComputeValue(ComputeTree.Son.Next.Next.Next);
			if(V1 == null || V2 == null || V3 == null || V4 == null)
				return(null);
			int		iA,iR,iG,iB;
			iA = BrariTia.Global.Pic.SplitColor((uint)V4.IntValue,out iR,out iG,out iB);
			System.Drawing.Pen	pen = new Pen(System.Drawing.Color.FromArgb(iA,iR,iG,iB));
			// Takes an int x, a double y and an int third value plus a color; the third value is
			// passed straight to DrawCircle.
			CtrlZhiBiao.Pic.Coo.DrawCircle(pen,V1.IntValue,V2.DoubleValue,V3.IntValue);
			pen.Dispose();
			return(CVar.GetVarTrue());
		}
		// 与K线图有关的函数 结束

		// GP预测函数，返回买入、卖出或等待指令
		private static CVar FunGP_Forecast(CExpNode ComputeTree)
		{
			if(CurrentFunLib == null || CurrentFunLib.Environment == null)
				return(null);
			CVar	V1;
			V1 = ComputeValue(ComputeTree.Son);
			if(V1 == null || V1.Type != EVarType.Int)
				return(null);

			if(CurrentFunLib.Environment.m_StockNo >= 0)
			{
				STData.CDayLine				DayLine;

				DayLine = STData.AllDayLine.DayLine(CurrentFunLib.Environment.m_StockNo);
				
				if(DayLine != null)
				{
					CVar	Return;
					if(V1.Temp == 1)
						Return = V1;
					else
						Return = CVar.GetVarFalse();
					// The int argument and the current stock's day-line data go to GP.GP_Forecast,
					// whose int answer is returned; the argument's buffer is reused when it is
					// temporary.
					Return.IntValue = GP.GP_Forecast(V1.IntValue,DayLine);
					return(Return);
				}
			}
			return(null);
		}
	}
}
