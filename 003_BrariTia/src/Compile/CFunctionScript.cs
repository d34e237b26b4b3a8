/*
 * Turns a function's source text into a doubly linked list of tokens in one pass, run by the
 * constructor. Scan pulls characters through GetChar, which tracks the row, column and index. At
 * each token start SetWordBegin copies that position, and CreateToken stamps it onto the token
 * before AppendToken links it at the tail. Numbers go through ScanNum, which walks the DFAState
 * tables. Scanning stops at the first bad character, malformed number, or unterminated string or
 * comment. Err then holds the message and the start position of that token, and the tokens linked
 * so far stay in the list.
 */
using System;
using System.Text;
using BrariTia.ErrMsg;
using BrariTia.Runtime;

namespace BrariTia.Compile
{
    /*////////////////////////////////////////////////////////////////////
    ////////////////////////////  词法分析  //////////////////////////////
    ////////////////////////////////////////////////////////////////////*/
    internal class CFunctionScript
	{
		/// <summary>
		/// GetChar returns this once the text is used up or is null; IsBlank excludes it, so the
		/// blank-skipping loop stops at the end of the text.
		/// </summary>
		private const char SEND = '\0';
	
		public CError Err = new CError(); //错误信息
		
		//当前函数文本
		private string S = null; //表达式字符串

		/************* 当前扫描token的属性 **************/
		private int BeginRow = 0;
		private int BeginCol = 0;
		/// <summary>
		/// Zero-based index into S of the token's first character, which is the value of Point when
		/// SetWordBegin ran.
		/// </summary>
		private int BeginCharNo = 0;
		//当前扫描字符的指针
		private int Point = -1;
		//当前扫描到的行列位置
		private int CurrentRowNo = 1; //！！！！！ 从第1行开始 ！！！！！！
		/// <summary>
		/// Column of the last character read, counted from 1; a newline resets it to 0, so the next
		/// character gets column 1.
		/// </summary>
		private int CurrentColNo = 0;

		//函数代码在所有代码中的行数和字符序号
		private int BeginLine = 1;
		/// <summary>
		/// These offset every reported position: the row is BeginLine+BeginRow-1 and the character
		/// index is BeginNo+BeginCharNo. With the values 1 and 0 set here, positions are those
		/// within S itself.
		/// </summary>
		private int BeginNo = 0;

		//生成的Token序列
		private CToken BeginToken = null;
		/// <summary>
		/// Tail of the list; AppendToken links each new token after it.
		/// </summary>
		private CToken EndToken = null;

        /// <summary>
        /// The whole scan runs here. Scan's bool result is dropped, so callers learn of a failure
        /// only through IsErr.
        /// </summary>
        public CFunctionScript(string FunString)
		{
			S = FunString;
			Err.ClearErr();

			Scan();
		}
        public CToken GetBeginToken()
		{
			return BeginToken;
		}
        public CToken GetEndToken()
		{
			return EndToken;
		}

		//取下一个字符
		private char GetChar()
		{
			if(S == null)
				return SEND;
			if( S.Length <= Point+1 )
				return SEND; //已经取完

			// Point starts at -1, so the first call reads S[0], and afterwards Point is the index
			// of the character just returned. For example, in "a\nbc" the 'b' is read with Point
			// 2, row 2, column 1.
			char c = S[++Point];
			
			if(c == '\n')
			{
				CurrentRowNo++;
				CurrentColNo = 0;
			}
			else
			{
				CurrentColNo ++;
			}
			return c;
		}
		private void SetWordBegin()
		{
			BeginRow   = CurrentRowNo;
			BeginCol   = CurrentColNo;
			// Called right after the token's first character was read, so these are that
			// character's own position.
			BeginCharNo = Point;
		}
		//词法扫描，将各个单词组织为双向链表
		private bool Scan()
		{
			char c;
			StringBuilder TokenString = new StringBuilder();

			// c is one character of lookahead and must always hold the next unconsumed character.
			// Branches that stop on a character outside the token, such as after an identifier or
			// number, leave it in c for the next round instead of reading again.
			c = GetChar();
			while(true)
			{
				//略过空格
				while( IsBlank(c) )
				{
					c = GetChar();
				}
				//表达式扫描完
				if(c == SEND)
					return true; 
				
				//当前扫描到的单词开始串
				TokenString.Length = 0;
				TokenString.Append(c);

				SetWordBegin();

				//文字单词 [A-Za-z_]+[A-Za-z_0-9]*
				if( IsLetter(c) || c == '_' )
				{
					while(true)
					{
						c = GetChar();
						if( IsLetter(c) || c== '_' || IsNum(c) )
							TokenString.Append(c);
						else
							break;
					}

					CToken Token = CreateToken( TokenString.ToString() );

					// Keyword matching is exact and case-sensitive; every other word becomes an
					// identifier.
					Token.KeywordID = GetKeywordID( TokenString.ToString() );
					if( Token.KeywordID != EKeyword.Null )
						Token.Type   = ETokenType.Keyword;
					else
						Token.Type   = ETokenType.Id;
					
					AppendToken(Token);
					
					continue;
				}//标识符
			
				//数字常量
				if( IsNum(c) ) 
				{
					// TokenString already holds the first digit; ScanNum clears it and starts
					// again from c, which is still that digit. A result of 1 or 2 makes an integer
					// and 3 or 4 a double. A result of 0 (stopped in a non-final state, e.g.
					// "12.") or -1 (forbidden step, e.g. "1x") is a format error.
					int NumType = ScanNum( TokenString, ref c );

					CToken Token = CreateToken( TokenString.ToString() );

					if(NumType == 1 || NumType == 2)
						Token.Type = ETokenType.IntConst;
					else if( NumType == 3 || NumType == 4 )
						Token.Type = ETokenType.DoubleConst;
					else
						return MakeErr( ScanErrMsg.NUM_FORMAT_ERR );
						
					AppendToken(Token);

					continue;
				} //if(IsNum)

				//括号、分号等
				if( IsBoundSign(c) ) 
				{
					// Each bound sign is a token of exactly one character.
					CToken Token = CreateToken( TokenString.ToString() );
					Token.Type = ETokenType.BoundSign;
					
					AppendToken(Token);
					c = GetChar();
				}
				else //各种操作符，可能匹配到的是错误单词
				{
					//符字单词
					CToken Token = null;

					switch(c)
					{
					// Each operator case reads one more character and keeps it only when it forms
					// a two-character operator such as ++ or +=. Otherwise that character stays in
					// c and starts the next token.
					case '+':
						c = GetChar();
						if(c == '+' || c == '=')
						{
							TokenString.Append(c);
							c = GetChar();
						}
						Token = CreateToken( TokenString.ToString() );
						Token.Type   = ETokenType.Sign;
						AppendToken(Token);
						break;

					case '-':
						c = GetChar();
						if(c == '-' || c == '=')
						{
							TokenString.Append(c);
							c = GetChar();
						}
						Token = CreateToken( TokenString.ToString() );
						Token.Type   = ETokenType.Sign;
						AppendToken(Token);
						break;

					case '*':
						c = GetChar();
						if(c == '=')
						{
							TokenString.Append(c);
							c = GetChar();
						}
						Token = CreateToken( TokenString.ToString() );
						Token.Type   = ETokenType.Sign;
						AppendToken(Token);
						break;

					case '/':
						c = GetChar();
						if(c == '=')
						{
							TokenString.Append(c);
							c = GetChar();
							Token = CreateToken( TokenString.ToString() );
							Token.Type   = ETokenType.Sign;
						    AppendToken(Token);
							break;
						}
						// A line comment is skipped through its newline and produces no token. At
						// the end of the text GetChar keeps returning SEND, so the extra read is
						// harmless.
						if(c == '/')
						{
							while(true)
							{
								c = GetChar();
								if(c == '\n' || c == SEND)
									break;
							}
							c = GetChar();
							break;
						}
						if(c == '*')//多行注释
						{
							bool Closed = false;
							while(!Closed)
							{
								c = GetChar();
								while(c == '*')
								{
									c = GetChar();
									if(c == '/')
									{
										c = GetChar();
										Closed = true;
										break;
									}
								}
								if(!Closed && c == SEND)
									return MakeErr(ScanErrMsg.TEXT_END_ERR);
							}
							break;
						}
					
						//除号
						Token = CreateToken( TokenString.ToString() );
						Token.Type   = ETokenType.Sign;
						AppendToken(Token);
						break;

					case '%':
						c = GetChar();
						if(c == '=')
						{
							TokenString.Append(c);
							c = GetChar();
						}
						Token = CreateToken( TokenString.ToString() );
						Token.Type   = ETokenType.Sign;
						AppendToken(Token);
						break;

					case '^':
						c = GetChar();
						if(c == '=')
						{
							TokenString.Append(c);
							c = GetChar();
						}
						Token = CreateToken( TokenString.ToString() );
						Token.Type   = ETokenType.Sign;
						AppendToken(Token);
						break;

					case '>':
						c = GetChar();
						if(c == '=')
						{
							TokenString.Append(c);
							c = GetChar();
						}
						Token = CreateToken( TokenString.ToString() );
						Token.Type   = ETokenType.Sign;
						AppendToken(Token);
						break;

					case '<':
						c = GetChar();
						if(c == '=')
						{
							TokenString.Append(c);
							c = GetChar();
						}
						Token = CreateToken( TokenString.ToString() );
						Token.Type   = ETokenType.Sign;
						AppendToken(Token);
						break;
					
					case '!':
						c = GetChar();
						if(c == '=')
						{
							TokenString.Append(c);
							c = GetChar();
						}
						Token = CreateToken( TokenString.ToString() );
						Token.Type   = ETokenType.Sign;
						AppendToken(Token);
						break;

					case '=':
						c = GetChar();
						if(c == '=')
						{
							TokenString.Append(c);
							c = GetChar();
						}
						Token = CreateToken( TokenString.ToString() );
						Token.Type   = ETokenType.Sign;
						AppendToken(Token);
						break;

					// Only && is accepted; a single & is reported as an unknown sign, and the '|'
					// case below works the same way.
					case '&':
						c = GetChar();
						if(c == '&')
						{
							TokenString.Append(c);
							c = GetChar();
							Token = CreateToken( TokenString.ToString() );
							Token.Type   = ETokenType.Sign;
							AppendToken(Token);
						}
						else 
							return MakeErr( ScanErrMsg.UNKOWN_SIGN_ERR );
						break;

					case '|':
						c = GetChar();
						if(c == '|')
						{
							TokenString.Append(c);
							c = GetChar();
							Token = CreateToken( TokenString.ToString() );
							Token.Type   = ETokenType.Sign;
							AppendToken(Token);
						}
						else
							return MakeErr( ScanErrMsg.UNKOWN_SIGN_ERR );
						break;

					//字符串
					case '"':
						c = GetChar();
						while(c != '"')
						{
							if(c == SEND)
								return MakeErr( ScanErrMsg.TEXT_END_ERR );
							TokenString.Append(c);
							c = GetChar();
						}
						TokenString.Append(c);
						c = GetChar();
						Token = CreateToken( TokenString.ToString() );
						Token.Type   = ETokenType.StringConst;
						AppendToken(Token);
						break;

					// Any other starting character, such as '#', '.' or '~', gives
					// UNKOWN_CHAR_ERR.
					default:
						if( IsBlank(c) ) continue;
						return MakeErr( ScanErrMsg.UNKOWN_CHAR_ERR );
					} //switch
				} //其他操作符
			} //while(true)
		}
		//判定各种字符种类
		private bool IsLetter(char c)
		{
			// Every char above 255 except the full-width space 12288 counts as a letter, so
			// identifiers may use CJK characters. Codes 128–255 are neither letters nor blanks and
			// end in an error.
			if( (c>='A' && c<= 'Z') || (c>='a' && c<='z') //标准英文字母
				|| ((c<0||c>255) && c!=12288) )           //汉字、全角字符（全角空格除外）
				return true;
			return false;
		}
		private bool IsNum(char c)
		{
			if( c>='0' && c<= '9' )
				return true;
			return false;
		}
		private bool IsBoundSign(char c)
		{
			if( (c=='(') || (c==')') || (c=='[') || (c==']') ||
				(c=='{') || (c=='}') || (c==',') || (c==';') ||
				(c==':'))
				return true;
			return false;
		}
		private bool IsBlank(char c)
		{
			// Blanks are codes 1–32, which include tab, CR and LF, plus the full-width space. '\0'
			// is excluded so that SEND is never skipped.
			if( (c>'\0' && c<=' ') || c==12288 )
				return true;
			return false;
		}
		private EKeyword GetKeywordID(string TokenWord)
		{
			// The loop index is cast straight to EKeyword, so the order of Keyword.KeywordString
			// must match the enum from index 1.
			for(int i=1;i<(int)EKeyword.KeywordNumber;i++)
			{
				// Linear search that returns EKeyword.Null when no entry matches.
				if(Keyword.KeywordString[i] == TokenWord)
				{
					return (EKeyword)i;
				}
			}	
			return EKeyword.Null;
		}
        private void AppendToken(CToken Token)
		{
			if(Token == null)
				return;

			// The first token becomes both head and tail; later ones are linked after the tail,
			// and a null token is ignored.
			if(BeginToken == null)
			{
				BeginToken = Token;
			}
			else
			{
				EndToken.InsertBehind(Token);
			}
			EndToken = Token;
		}
        /*	接收数字类单词
		   整数、浮点数、科学计数*/
		private int ScanNum(StringBuilder TokenString,ref char c)
		{
			// Input classes are 0 for '0', 1 for '1'-'9', 2 for '.', 3 for e/E, 4 for +/-, 5 for
			// x/X, and 6 for a-d, A-D, f, F. Any other character ends the number without being
			// consumed. For example, "12.34E+23" passes through states 1,1,2,3,3,4,5,6,6, and
			// NumberAccess[6] is 4.
			TokenString.Length = 0;
			int CurrState = 0; //当前状态
			//确定地状态转换表
			//状态分为4类：0、开始接受状态 1、中间转移状态 -1、错误状态 -2、最终状态；
			//可接受的数字：0，123，12.34，12.34e34，12.34E+23，12.34E-23，0x16F
			
			while(true)
			{
				int    nextState;

				//当前输入符号
				if(c == '0')
					nextState = 0;
				else if(c>'0' && c<='9')
					nextState = 1;
				else if(c=='.')
					nextState = 2;
				else if(c == 'e' || c == 'E')
					nextState = 3;
				else if(c == '+' || c == '-')
					nextState = 4;
				else if(c == 'x' || c == 'X')
					nextState = 5;
				else if((c>='a'&& c<='d') || (c>='A'&& c<='D') || c=='f' || c=='F')
					nextState = 6;
				else         //各种数字完成后的结束符号
					break;

				//取得状态转移
				int Acc = DFAState.Number[CurrState,nextState];
				//出错状态，跳出
				if(Acc == -1)
					return -1;
				
				//转换为终止状态
				if(Acc == -2)
				{
					// -2 ends the number at a character that belongs to the next token and leaves
					// it in c. For example, "1+2" gives the tokens 1, + and 2, and "1a" gives 1
					// and then the identifier a.
					break;
				}
				else
					CurrState = Acc;

				//该字符判定合格，加入单词
				TokenString.Append(c);

				//取下一个字符
				c = GetChar();
			} 

			//返回数据类型 
			return DFAState.NumberAccess[CurrState];
		}
		/***** 接收数字类单词结束 ******/
		
		private bool MakeErr(string ErrMsg)
		{
			// The position reported is the start of the current token, not the character that
			// failed.
			return Err.MakeErr( ErrMsg, BeginLine+BeginRow-1, BeginCol, BeginNo+BeginCharNo );

		}
		public bool IsErr()
		{
			return Err.IsErr();
		}
		private CToken CreateToken(string TokenString)
		{
		    return new CToken( TokenString, BeginLine+BeginRow-1, BeginCol, BeginNo+BeginCharNo );
		}

	}//CFunctionScript

	/// <summary>
	/// One lexeme with its kind and position: RowNo and ColNo count from 1, and CharNo is a
	/// zero-based index into the scanned text.
	/// </summary>
	internal class CToken
	{
		public string TokenString;
		public ETokenType Type   = ETokenType.Null;  //Token种类
		public EKeyword KeywordID = EKeyword.Null;

		public int  RowNo;      //Token所在的行
		public int  ColNo;      //所在列
		public int  CharNo;     //所在文档序号

		/// <summary>
		/// The scanner leaves this null.
		/// </summary>
		public CExpNode ExpTree = null; //由此单词开始的表达式树
	
		//双向链表
		public CToken Next  = null;     //向后单词
		public CToken Prior = null;     //向前单词
	
		public CToken(string TheTokenString,int Row, int Col, int TheCharNo)
		{
			TokenString = TheTokenString;
			RowNo = Row;
			ColNo = Col;
			CharNo = TheCharNo;
		}
		//将单词Token插入到本词之后
		public void InsertBehind(CToken Token)
		{
			// Token takes over this token's old Next; in AppendToken this is the tail, so that
			// Next is null.
			Token.Prior = this;
			Token.Next  =  this.Next;
			this.Next  = Token;
		}
		//本词脱离双向链表，使Prior和Next相连
		public void Takeoff()
		{
			// The neighbours are joined, but this token's own Prior and Next are left unchanged.
			if(Next != null)
				Next.Prior  = this.Prior;
			if(Prior != null)
				Prior.Next = this.Next;
		}
	}//class Token

	/// <summary>
	/// Rows of Number are states 0–9 and columns are ScanNum's seven input classes. An entry is the
	/// next state, -1 for a malformed number, or -2 to end the number before the current character.
	/// State 7 follows a leading '0' and is the only state that accepts x/X; states 8 and 9 are
	/// hexadecimal, and there e/E counts as a digit.
	/// </summary>
	public class DFAState
	{
		public DFAState()
		{}

		/////////  数学运算  /////////////
		public static int[,] Number =
		{
			{  7,          1,         -1,         -1,         -1,      -1,         -1 },
			{  1,          1,          2,          4,         -2,      -1,         -2 },
			{  3,          3,         -1,         -1,         -2,      -1,         -2 },
			{  3,          3,         -1,          4,         -2,      -1,         -2 },
			{  6,          6,         -1,         -1,          5,      -1,         -2 },
			{  6,          6,         -1,         -1,         -2,      -1,         -2 },
			{  6,          6,         -1,         -1,         -2,      -1,         -2 },
			{  1,          1,          2,         -1,         -2,       8,         -2 },
			{  9,          9,         -1,          9,         -2,      -1,          9 },
			{  9,          9,         -1,          9,         -2,      -1,          9 },
		};
		/// <summary>
		/// Maps the state where scanning stopped to a kind of number. 1 is a decimal integer
		/// (states 1 and 7), 2 is hexadecimal (state 9), 3 has a fraction (state 3) and 4 has an
		/// exponent (state 6). 0 means incomplete, as after "12." or "1e+".
		/// </summary>
		public static int[] NumberAccess = { 0, 1, 0, 3, 0, 0, 4, 1, 0, 2 }; 
	}
}//namespace
