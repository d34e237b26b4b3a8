/*
 * A tagged script value: Type holds an EVarType as a byte, and only the field matching that type
 * is meaningful. The factory methods build values with a Temp marker of 0, 1 or 2. The setters
 * switch the type and drop any array. The To and Get readers switch on Type and return 0 or null
 * for types they do not handle.
 */
using System;
using BrariTia.Var;
using System.Windows.Forms;
using BrariTia.Global;

namespace BrariTia.Runtime
{
	/// <summary>
	/// 变量数据结构
	/// </summary>
	public class CVar
	{
		/// <summary>
		/// The factories set 1 for temporaries and 2 in GetVarConstNull; a plain new CVar keeps 0.
		/// </summary>
		internal	byte	Temp=0;				//是否为临时变量
		internal	byte	Type=0;				//变量类型
		internal	int		IntValue=0;			//整型值
		internal	int		ArraySub=0;			//数组元素下标
		internal	double	DoubleValue=0.0;	//浮点型值
		internal	string	StringValue=null;	//符串型值
		internal	CArrayVar	ArrayVar=null;	//数组变量
		
		/// <summary>
		/// 创建变量的拷贝
		/// </summary>
		/// <returns></returns>
		public CVar Clone()
		{
			// The copy is shallow: ArrayVar is the same object, so element changes through either
			// copy are seen by both.
			CVar	NewVar = new CVar();
			NewVar.Temp			= Temp;
			NewVar.Type			= Type;

			NewVar.IntValue		= IntValue;
			NewVar.ArraySub		= ArraySub;
			NewVar.DoubleValue	= DoubleValue;
			NewVar.StringValue	= StringValue;
			NewVar.ArrayVar		= ArrayVar;
			return NewVar;
		}

		public static CVar GetVarConstNull()
		{
			CVar Var = new CVar();
			Var.Temp = 2;
			return Var;
		}

		/// <summary>
		/// 返回一个空的变量
		/// </summary>
		/// <returns></returns>
		public static CVar GetVarNull()
		{
			// Every field keeps its default.
			return new CVar();
		}

		/// <summary>
		/// 返回一个空的临时变量
		/// </summary>
		/// <returns></returns>
		public static CVar GetVarTempNull()
		{
			CVar Var = new CVar();
			Var.Temp = 1;
			return Var;
		}

		/// <summary>
		/// 创建一个整型的临时变量,代表真
		/// </summary>
		/// <returns></returns>
		public static CVar GetVarTrue()
		{
			// Truth is represented as an Int with value 1; GetVarFalse uses 0.
			CVar Var = new CVar();
			Var.Type = (byte)EVarType.Int;
			Var.IntValue = 1;
			Var.Temp = 1;
			return Var;
		}

		/// <summary>
		/// 创建一个整型的临时变量，代表假
		/// </summary>
		/// <returns></returns>
		public static CVar GetVarFalse()
		{
			CVar Var = new CVar();
			Var.Type = (byte)EVarType.Int;
			Var.IntValue = 0;
			Var.Temp = 1;
			return Var;
		}

		/// <summary>
		/// 创建一个字符串的临时变量
		/// </summary>
		/// <param name="StrValue">字符串值</param>
		/// <returns></returns>
		public static CVar GetVarString(string StrValue)
		{
			CVar Var = new CVar();
			Var.Type = (byte)EVarType.String;
			Var.StringValue = StrValue;
			Var.Temp = 1;
			return Var;
		}

		/// <summary>
		/// 赋整型值
		/// </summary>
		/// <param name="Value">赋值</param>
		public void SetValue(int Value)
		{
			// Only Type and ArrayVar change; the old DoubleValue or StringValue stays behind but
			// is ignored, because every reader switches on Type.
			this.Type = (byte)EVarType.Int;
			this.IntValue = Value;
			this.ArrayVar=null;
		}
		
		/// <summary>
		/// 赋浮点值
		/// </summary>
		/// <param name="Value">赋值</param>
		public void SetValue(double Value)
		{
			this.Type = (byte)EVarType.Double;
			this.DoubleValue = Value;
			this.ArrayVar = null;
		}

		/// <summary>
		/// 赋字符串值
		/// </summary>
		/// <param name="Value">赋值</param>
		public void SetValue(string Value)
		{
			this.Type = (byte)EVarType.String;
			this.StringValue = Value;
			this.ArrayVar=null;
		}

		/// <summary>
		/// 定义数组,赋值之前一定要对数组作此次定义
		/// </summary>
		/// <param name="ArrayVarType">数组的类型</param>
		/// <param name="Size">大小</param>
		public bool SetArray(EArrayVarType ArrayVarType, int Size)
		{
			// If CreateArray fails, Clear resets the variable so it is not left typed as an array
			// with no storage.
			if(!this.SetArray(ArrayVarType))
				return false;
			if(!this.ArrayVar.CreateArray(ArrayVarType, Size))
			{
				this.Clear();
				return false;
			}
			return true;
		}

		public bool SetArray(EArrayVarType ArrayVarType)
		{
			// An unknown array kind clears the variable and returns false. Each successful call
			// replaces ArrayVar with a new, still unsized CArrayVar.
			switch(ArrayVarType)
			{
				case EArrayVarType.Int :
					this.Type = (byte)EVarType.IntArray;
					break;
				case EArrayVarType.Double :
					this.Type = (byte)EVarType.DoubleArray;
					break;
				case EArrayVarType.String :
					this.Type = (byte)EVarType.StringArray;
					break;
				default :
					this.Clear();
					return false;
			}
			this.ArrayVar = new CArrayVar();
			this.ArrayVar.Type = ArrayVarType;
			return true;
		}

		/// <summary>
		/// 清除数据
		/// </summary>
		public void Clear()
		{
			// Scalar fields are left unchanged; IsNull and the readers depend only on Type.
			this.Type = (byte)EVarType.Null;
			this.ArrayVar=null;
		}

		/// <returns></returns>
		public EVarType GetType()
		{
			return (EVarType)this.Type;
		}

		/// <summary>
		/// 判断变量是否为空
		/// </summary>
		/// <returns></returns>
		public bool IsNull()
		{
			return this.Type == (byte)EVarType.Null;
		}


		/// <summary>
		/// 返回整数值
		/// </summary>
		/// <returns></returns>
		public int ToInt()
		{
			// The cast truncates toward zero: 2.9 gives 2 and -2.9 gives -2. Strings are not
			// parsed and return 0, as do arrays and Null.
			switch((EVarType)this.Type)
			{
				case EVarType.Int:
					return IntValue;
				case EVarType.Double:
					return (int)DoubleValue;
				default:
					return 0;
			}
		}

		/// <summary>
		/// 返回double值
		/// </summary>
		/// <returns></returns>
		public double ToDouble()
		{
			switch((EVarType)this.Type)
			{
				case EVarType.Int:
					return IntValue;
				case EVarType.Double:
					return DoubleValue;
				default:
					return 0;
			}
		}

		/// <summary>
		/// 返回string值
		/// </summary>
		/// <returns></returns>
		public new string ToString()
		{
			switch((EVarType)this.Type)
			{
				case EVarType.Int:
					return IntValue.ToString();
				case EVarType.Double:
					// double.ToString formats with the current culture, so the decimal separator
					// can vary by machine.
					return DoubleValue.ToString();
				case EVarType.String:
					return StringValue;
				default:
					// Null and all array types return null rather than text.
					return null;
			}
		}
		/// <summary>
		/// 返回整数数组
		/// </summary>
		/// <returns></returns>
		public int[] GetIntArray()
		{
			// A type mismatch or a missing ArrayVar both return null, so callers cannot tell these
			// cases apart.
			if(this.Type != (byte)EVarType.IntArray)
				return null;
			if(this.ArrayVar == null)
				return null;
			return this.ArrayVar.IntArray;
		}

		/// <summary>
		/// 返回double数组
		/// </summary>
		/// <returns></returns>
		public double[] GetDoubleArray()
		{
			if(this.Type != (byte)EVarType.DoubleArray)
				return null;
			if(this.ArrayVar==null)
				return null;
			return this.ArrayVar.DoubleArray;
		}

		/// <summary>
		/// 返回字符串数组
		/// </summary>
		/// <returns></returns>
		public string[] GetStringArray()
		{
			if(this.Type != (byte)EVarType.StringArray)
				return null;
			if(this.ArrayVar==null)
				return null;
			return this.ArrayVar.StringArray;
		}
	}
}
