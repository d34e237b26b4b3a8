/*
 * Runtime handlers for postfix ++ and -- and for the compound assignments +=, -=, *=, /= and %= in
 * the script interpreter. Each handler evaluates its operand nodes with Compute or ComputeValue
 * and passes the pair to MyEvalTo. MyEvalTo updates a named variable in place, or reads an array
 * element into a temporary, applies the operator and writes the element back. A null return means
 * the expression has no value: this covers type mismatch, bad subscripts, integer division or
 * remainder by zero, and string operators other than plus.
 */
using System;
using BrariTia.Compile;
using BrariTia.Var;

namespace BrariTia.Runtime
{
	/// <summary>
	/// 运算器：自增、自减与复合赋值运算
	/// </summary>
	internal partial class RunTime
	{
		/// <summary>
		/// CVar.Type 的取值，与 BrariTia.Var.EVarType 的名称和序号相同
		/// </summary>
		internal class EVarType
		{
			/// <summary>
			/// Byte constants so that the byte CVar.Type field can be compared and assigned without
			/// casts.
			/// </summary>
			public const byte Null = (byte)BrariTia.Var.EVarType.Null;
			public const byte Int = (byte)BrariTia.Var.EVarType.Int;
			public const byte Double = (byte)BrariTia.Var.EVarType.Double;
			public const byte String = (byte)BrariTia.Var.EVarType.String;
			public const byte IntArray = (byte)BrariTia.Var.EVarType.IntArray;
			public const byte DoubleArray = (byte)BrariTia.Var.EVarType.DoubleArray;
			public const byte StringArray = (byte)BrariTia.Var.EVarType.StringArray;
			public const byte ArrayElement = (byte)BrariTia.Var.EVarType.ArrayElement;
		}

		// ++
		private static CVar MyPlusPlus(CExpNode ComputeTree)
		{
			return(MyStep(ComputeTree,1));
		}
		// --
		private static CVar MyMinusMinus(CExpNode ComputeTree)
		{
			return(MyStep(ComputeTree,-1));
		}
		// +=
		private static CVar MyPlusEval(CExpNode ComputeTree)
		{
			return(MyOpEval(ComputeTree,EOperator.Plus));
		}
		// -=
		private static CVar MyMinusEval(CExpNode ComputeTree)
		{
			return(MyOpEval(ComputeTree,EOperator.Minus));
		}
		// *=
		private static CVar MyMultiplyEval(CExpNode ComputeTree)
		{
			return(MyOpEval(ComputeTree,EOperator.Multiply));
		}
		// /=
		private static CVar MyDivideEval(CExpNode ComputeTree)
		{
			return(MyOpEval(ComputeTree,EOperator.Divide));
		}
		// %=
		private static CVar MyRemainderEval(CExpNode ComputeTree)
		{
			return(MyOpEval(ComputeTree,EOperator.Remainder));
		}

		/// <summary>
		/// 变量或数组元素加上Step，操作数类型由编译器保证为int或double；
		/// ++、--是后缀运算，表达式的值是步进前的值
		/// </summary>
		private static CVar MyStep(CExpNode ComputeTree,int Step)
		{
			CVar V1 = Compute(ComputeTree.Son);
			// A null operand means there is nothing to step, and the expression has no value.
			if(V1 == null)
				return(null);
			// V2 holds the step in both int and double form; MyEvalTo uses the field that matches
			// its Type.
			CVar V2 = CVar.GetVarTempNull();
			V2.IntValue = Step;
			V2.DoubleValue = Step;
			V2.Type = V1.Type;
			// For an array element, the step takes an int type only for Int arrays and a double
			// type otherwise.
			if(V1.Type == EVarType.ArrayElement && V1.ArrayVar != null)
				V2.Type = V1.ArrayVar.Type == EArrayVarType.Int ? EVarType.Int : EVarType.Double;
			// 步进前的值：在V1的副本上加0，数组元素由此读入临时变量
			CVar Zero = CVar.GetVarTempNull();
			Zero.Type = V2.Type;
			// For example, when x is 5, Old holds 5 and x then becomes 6, so x++ evaluates to 5.
			CVar Old = MyEvalTo(V1.Clone(),Zero,EOperator.Plus);
			if(Old == null || MyEvalTo(V1,V2,EOperator.Plus) == null)
				return(null);
			// Temp 1 makes later MyEvalTo and MyOpEval calls treat the result as a temporary
			// rather than as a named variable.
			Old.Temp = 1;
			return(Old);
		}

		/// <summary>
		/// 复合赋值：右值无值时，命名变量变为Null，与赋值号相同
		/// </summary>
		private static CVar MyOpEval(CExpNode ComputeTree,EOperator Op)
		{
			CVar V1 = Compute(ComputeTree.Son);
			// Both sides are evaluated before the null check, so the right side still runs when
			// the left has no value.
			CVar V2 = ComputeValue(ComputeTree.Son.Next);
			if(V1 == null)
				return(null);
			if(V2 == null || V2.Type == EVarType.Null)
			{
				// For example, in x += f() where f gives no value, x becomes Null; an array
				// element or a temporary is left as it is.
				if(V1.Temp == 0)
					V1.Type = EVarType.Null;
				return(null);
			}
			return(MyEvalTo(V1,V2,Op));
		}

		/// <summary>
		/// 把 V1 Op V2 的结果写回V1（命名变量或数组元素）。Op：加、减、乘、除或取模；
		/// 字符串只能相加；整数除以0不给值，V1不变
		/// </summary>
		private static CVar MyEvalTo(CVar V1,CVar V2,EOperator Op)
		{
			CVar V;
			// V2's values are copied first because V2 may be reused below as the result holder and
			// overwritten.
			byte	Type2 = V2.Type;
			int		iValue = V2.IntValue;
			double	dValue = V2.DoubleValue;
			string	sValue = V2.StringValue;
			// Temp 0 marks a named variable, which is updated in place.
			if(V1.Temp == 0)
			{
				// 未赋值的变量从0或空串开始
				if(V1.Type == EVarType.Null)
				{
					// An unset variable takes the right operand's type, so x += 3 yields int 3 and
					// x += "a" yields "a".
					V1.Type = Type2;
					V1.IntValue = 0;
					V1.DoubleValue = 0.0;
					V1.StringValue = "";
				}
				V = V1;
			}
			else if(V1.Type == EVarType.ArrayElement && V1.ArrayVar != null && V1.ArraySub >= 0)
			{
				// 数组元素的结果放在临时变量中返回
				V = V2.Temp == 1 ? V2 : CVar.GetVarTempNull();
				CArrayVar VT = V1.ArrayVar;
				switch(VT.Type)
				{
					case EArrayVarType.Int:
						if(VT.IntArray == null || V1.ArraySub >= VT.IntArray.Length)
							return(null);
						V.IntValue = VT.IntArray[V1.ArraySub];
						V.Type = EVarType.Int;
						break;
					case EArrayVarType.Double:
						if(VT.DoubleArray == null || V1.ArraySub >= VT.DoubleArray.Length
							|| VT.DoubleArray[V1.ArraySub] < ArrayMinValue)
							return(null);
						V.DoubleValue = VT.DoubleArray[V1.ArraySub];
						V.Type = EVarType.Double;
						break;
					case EArrayVarType.String:
						if(VT.StringArray == null || V1.ArraySub >= VT.StringArray.Length)
							return(null);
						V.StringValue = VT.StringArray[V1.ArraySub];
						V.Type = EVarType.String;
						break;
					default:
						return(null);
				}
			}
			else
				return(null);

			// No conversion is done: int with double, or either with string, returns null.
			if(V.Type != Type2)
				return(null);
			// Only DivideByZeroException is caught, which int division and remainder by 0 raise;
			// double division by 0 yields infinity or NaN instead.
			try
			{
				switch(V.Type)
				{
					case EVarType.Int:
						switch(Op)
						{
							case EOperator.Plus: V.IntValue += iValue; break;
							case EOperator.Minus: V.IntValue -= iValue; break;
							case EOperator.Multiply: V.IntValue *= iValue; break;
							case EOperator.Divide: V.IntValue /= iValue; break;
							case EOperator.Remainder: V.IntValue %= iValue; break;
						}
						break;
					case EVarType.Double:
						switch(Op)
						{
							case EOperator.Plus: V.DoubleValue += dValue; break;
							case EOperator.Minus: V.DoubleValue -= dValue; break;
							case EOperator.Multiply: V.DoubleValue *= dValue; break;
							case EOperator.Divide: V.DoubleValue /= dValue; break;
							case EOperator.Remainder: V.DoubleValue %= dValue; break;
						}
						break;
					case EVarType.String:
						if(Op != EOperator.Plus)
							return(null);
						V.StringValue += sValue;
						break;
					default:
						return(null);
				}
			}
			catch(DivideByZeroException)
			{
				return(null);
			}

			// V differs from V1 only for an array element, so the result is stored back at the
			// same subscript.
			if(V != V1)
			{
				switch(V1.ArrayVar.Type)
				{
					case EArrayVarType.Int:
						V1.ArrayVar.IntArray[V1.ArraySub] = V.IntValue;
						break;
					case EArrayVarType.Double:
						V1.ArrayVar.DoubleArray[V1.ArraySub] = V.DoubleValue;
						break;
					case EArrayVarType.String:
						V1.ArrayVar.StringArray[V1.ArraySub] = V.StringValue;
						break;
				}
			}
			// Returns the variable itself for a named variable, and the temporary for an element.
			return(V);
		}
	}
}
