/*
 * Compiles the token stream of one script file into flat instruction arrays, one per function. The
 * constructor first splits the tokens into function headers and brace-delimited bodies, then
 * registers every function in FunLib with no code, and only then compiles each body, so a body can
 * call a function defined further down. CompileBlock lowers each body into the shared static
 * CScriptLink list, where empty placeholder links act as jump targets. A closing Ret is then
 * appended, goto names are patched to label indices, and the list is copied into a CCode array
 * stored on the function's FunLib entry. Failures stop the work and are reported through Err.
 */
using System;
using System.Collections;
using BrariTia;
using BrariTia.ScriptRun;
using BrariTia.Runtime;
using BrariTia.ErrMsg;
using BrariTia.Var;

namespace BrariTia.Compile
{
	internal partial class CFileScript
	{
		/// <summary>スクリプトコンパイラ処理クラス</summary>

		// Inner Class &structure Part ********************************************
		private struct SFun
		{
			/// <summary>
			/// Header built by SetFunDefine (return type, name, parameters); its AutoVar collects
			/// local declarations while the body compiles, and the same object is handed to FunLib
			/// in AddToFunLib.
			/// </summary>
			public CFunCodeHead FunCodeHead;
			/// <summary>
			/// FunBeginToken is the body's opening '{' and FunEndToken its matching '}';
			/// CompileBlock is given this range inclusively.
			/// </summary>
			public CToken FunBeginToken;
			public CToken FunEndToken;

			/// <summary>
			/// SFun is a struct, so FunCodeHead is null until Init runs; RegisterFun calls it
			/// before SetFunDefine fills the header.
			/// </summary>
			public void Init()
			{
				FunCodeHead = new CFunCodeHead();
			}
		}

		/// <summary>
		/// Pairs a label or goto name with its link: for a label, the placeholder link the label
		/// marks; for a goto, its Jump link. CompleteLabel sets a goto's Owner to null once the
		/// goto is resolved.
		/// </summary>
		private class CLabelReg
		{
			public string LabelName;
			public CScriptLink Owner;
		}
		// Inner Class &structure Part ********************************************

		// member variable Part ***************************************************
		private CToken BeginToken;
		/// <summary>
		/// SFun entries in source order; CompileAll writes the code of entry i into FunLib.Fun[i].
		/// </summary>
		private ArrayList Fun = new ArrayList();

		public CError Err = new CError();		// 処理結果を入れる
		public CFunLib FunLib = new CFunLib();

		/// <summary>
		/// Header of the function being compiled; set by InitOfAFunCompile and passed to every
		/// CExpression, and declarations add their variables to its AutoVar.
		/// </summary>
		private CFunCodeHead NowFunCodeHead = null;		// コンパイル中

		public bool IsSystemFun = false;		// ユーザの関数でないときはTrue たとえば陣形

		/// <summary>
		/// Labels defined in the current function (name plus placeholder link); cleared per
		/// function, so a label never reaches across function bodies.
		/// </summary>
		private ArrayList ComeInLabelList = new ArrayList();		// ラベルスタック
		/// <summary>
		/// Goto jumps of the current function awaiting a target; CompleteLabel patches them after
		/// the whole body is compiled, which lets a goto jump forward to a label written later.
		/// </summary>
		private ArrayList GotoLabelList = new ArrayList();			// GOTOステート

		private enum ELabel
		{
			Null,
			Goto,
		}
		/// <summary>
		/// Jump target attached to a Jump or IfNotJump link; ChangeToArray copies RelativeNo into
		/// the instruction's No.
		/// </summary>
		private class CLabel
		{
			public ELabel Type = ELabel.Null;
			/// <summary>
			/// Index of the target link, -1 until known. Links are numbered in append order and
			/// ChangeToArray lays them out by following Next, so this equals the target's index in
			/// the final code array.
			/// </summary>
			public int RelativeNo = -1;
			public string LabelName = null;
		}
		// member variable Part ***************************************************

		// function member Part ***************************************************
		public CFileScript(CToken TheBeginToken, bool IsUserFile)
		{
			BeginToken = TheBeginToken;
			IsSystemFun = !IsUserFile;

			Err.ClearErr();

			// Compilation runs only if every header and body boundary was found. Errors land in
			// Err rather than being thrown, so callers inspect Err after construction;
			// CompileAll's result is not kept.
			if (RegisterFun())
			{
				AddToFunLib();			// fun名とその文の最初のcodeを登録 関数呼ぶとき存在してないと困る
				CompileAll();			// コンパイルして追加
			}
		}

		// FunNameとその文の最初のcodeを登録
		private void AddToFunLib()
		{
			// Each function is entered with a null code array; CompileAll supplies the code later.
			for (int i = 0; i < Fun.Count; i++)
			{
				CFunCode FunCode = new CFunCode( ((SFun)Fun[i]).FunCodeHead, null );
				FunLib.AddFun(FunCode);
			}
		}

		// Fun周りのすべてのコードをコンパイル
		private bool CompileAll()
		{
			// Stops at the first function that fails to compile, leaving the later functions with
			// no code.
			for (int i = 0; i < Fun.Count; i++)
			{
				InitOfAFunCompile(i);

				if (Compile(((SFun)Fun[i]).FunBeginToken, ((SFun)Fun[i]).FunEndToken) == null)
				{
					return false;
				}
				// CScriptLink.Code is static and rebuilt for each function, so the array is taken
				// here before the next iteration re-initializes the list.
				FunLib.Fun[i].Code = CScriptLink.Code;
			}
			return true;
		}

		// 各関数文のコンパイル前の初期化
		private void InitOfAFunCompile(int FunNo)
		{
			// Per-function state lives in shared fields: the link list, both label lists and the
			// break/continue depth and stack are reset, or jumps and labels from the previous
			// function would carry over into this one.
			NowFunCodeHead = ((SFun)Fun[FunNo]).FunCodeHead;

			CScriptLink.Init();
			ComeInLabelList.Clear();
			GotoLabelList.Clear();
			SBreakContinue.BCNo = 0;
			BCStack.Clear();
		}

		// 各関数文のコンパイルしてコード返す
		private CCode[] Compile(CToken BeginToken, CToken EndToken)
		{
			CScriptLink.Init();
			if (!CompileBlock(BeginToken, EndToken))
			{
				return null;
			}
			// The Ret is appended before labels are resolved so that a trailing placeholder (a
			// label or an if/loop exit at the end of the body) is filled by it, and jumps to that
			// spot land on the return.
			CompileAddRet();

			// Must run before ChangeToArray, which copies each jump's RelativeNo into its
			// instruction.
			if (!CompleteLabel())
			{
				return null;
			}

			if (!ChangeToArray())
			{
				return null;
			}

			return CScriptLink.Code;
		}

		// スクリプトリンクをコード配列に変換する
		private bool ChangeToArray()
		{
			// Number counts stored links; a placeholder that AddLink later filled is counted once.
			int Count = CScriptLink.Number;
			if (Count == 0)
			{
				return Err.MakeErr(SyntaxErrMsg.BLANK_FUNCTION);
			}

			// Walks the list from ScriptBegin via Next; link k lands at index k, the same as its
			// No.
			CScriptLink.Code = new CCode[Count];
			CScriptLink Link = CScriptLink.ScriptBegin;
			for (int i = 0; i < Count; i++)
			{
				CScriptLink.Code[i] = new CCode();
				switch (Link.Type)
				{
					case EScriptLinkType.Expression:
					{
						CScriptLink.Code[i].Type = ECodeType.Expression;
						CScriptLink.Code[i].ExpTree = Link.ExpTree;
						break;
					}
					case EScriptLinkType.IfNotJump:
					{
						CScriptLink.Code[i].Type = ECodeType.IfNotJump;
						CScriptLink.Code[i].ExpTree = Link.ExpTree;
						// IfNotJump keeps both the condition and the target index; a Ret keeps its
						// ExpTree, which is null for a bare return and for the function's closing
						// Ret.
						CScriptLink.Code[i].No = Link.GotoLabel.RelativeNo;
						break;
					}
					case EScriptLinkType.Jump:
					{
						CScriptLink.Code[i].Type = ECodeType.Jump;
						CScriptLink.Code[i].No = Link.GotoLabel.RelativeNo;
						break;
					}
					case EScriptLinkType.Ret:
					{
						CScriptLink.Code[i].Type = ECodeType.Ret;
						CScriptLink.Code[i].ExpTree = Link.ExpTree;
						break;
					}
					// A link still of type Null here would be a placeholder that nothing filled;
					// it has no instruction form and is reported as a compile error.
					default:
					{
						return Err.MakeErr(SyntaxErrMsg.COMPILE_ERR);
					}
				}
				Link = Link.Next;
			}
			return true;
		}

		// ラベルを補完する RelativeNoの入っていないラベルを補完する
		private bool CompleteLabel()
		{
			// For each label, every still-unresolved goto with the same name receives the label
			// link's No and has its Owner cleared. If a name is defined twice, the
			// earlier-registered label takes all its gotos, because they are already cleared when
			// the later one is checked.
			for (int i = 0; i < ComeInLabelList.Count; i++)		// ラベルをサーチして
			{
				string LabelName = ((CLabelReg)ComeInLabelList[i]).LabelName;
				int IndexNo = ((CLabelReg)ComeInLabelList[i]).Owner.No;
				for (int j = 0; j < GotoLabelList.Count; j++)	// Gotoをサーチして
				{
					if (((CLabelReg)GotoLabelList[j]).Owner != null
						&& ((CLabelReg)GotoLabelList[j]).LabelName == LabelName)
					{
						// 該当するGotoがあったらリンクしてポインタをNullに
						((CLabelReg)GotoLabelList[j]).Owner.GotoLabel.RelativeNo = IndexNo;
						((CLabelReg)GotoLabelList[j]).Owner = null;
					}
				}
			}

			// Any goto whose Owner is still set names a label that does not exist in this
			// function.
			for (int i = 0; i < GotoLabelList.Count; i++)	// GOTOのチェック
			{
				if (((CLabelReg)GotoLabelList[i]).Owner != null)
				{
					return MakeErr(SyntaxErrMsg.NO_LABEL, ((CLabelReg)GotoLabelList[i]).Owner);
				}
			}
			return true;
		}

		// コンパイルした文に終了を表すRetを入れる
		private void CompileAddRet()
		{
			// Closing Ret with no expression; if the tail is a pending placeholder, AddLink fills
			// that placeholder with this Ret instead of appending.
			CScriptLink Temp = new CScriptLink();
			Temp.Type = EScriptLinkType.Ret;
			CScriptLink.AddLink(Temp);
		}

		// コンパイルする  基本的エラーチェックはしない
		private bool CompileBlock(CToken BeginToken, CToken EndToken)
		{
			CScriptLink Temp0, Temp1, Temp2;
			CToken Token = BeginToken;

			// Compiles tokens from BeginToken through EndToken inclusive. Each case must leave
			// Token on the last token it consumed (usually ';' or '}'); the step at the bottom of
			// the loop then moves to the next statement.
			while (Token != EndToken.Next)
			{
				switch (Token.Type)
				{
					case ETokenType.Keyword:
					{

						switch (Token.KeywordID)
						{
							case EKeyword.IF:
							{
								CToken BTemp0, BTemp1;
								BTemp0 = Token.Next;
								// IF must be followed directly by a parenthesised condition.
								if (!IsLeftBraket(BTemp0))			// IF判定はかこまれてるのか
								{
									return MakeErr(SyntaxErrMsg.IF_NO_EXPRESSION, Token);
								}
								BTemp1 = FindBraketBlock(BTemp0);
								if (BTemp1 == null)
								{
									return MakeErr(SyntaxErrMsg.IF_NO_EXPRESSION, Token);
								}
								// The range passed to CExpression includes the parentheses; an
								// error inside it replaces Err with the expression's error.
								CExpression Exp = new CExpression(BTemp0, BTemp1, NowFunCodeHead, FunLib, IsSystemFun);
								if (Exp.Err.IsErr())
								{
									return MakeErr(Exp.Err);
								}
								CExpNode Temp = Exp.GetExpTree();
								if (Temp == null)
								{
									return MakeErr(SyntaxErrMsg.IF_NO_EXPRESSION, Token);
								}
								// Conditions must have Int result type, so Double or String
								// conditions are rejected; while, do-while and for apply the same
								// rule.
								if (Temp.ResultType != EVarType.Int)
								{
									return MakeErr(SyntaxErrMsg.IF_NO_INT_EXP, Token);
								}

								// Conditional jump past the then-part; its target is set below
								// once the following placeholder exists.
								Temp0 = new CScriptLink();
								Temp0.Type = EScriptLinkType.IfNotJump;
								Temp0.ExpTree = Temp;
								// AddLink returns the link actually stored, which is the earlier
								// placeholder if one was pending, so Temp0 is reassigned to get
								// the right No.
								Temp0 = CScriptLink.AddLink(Temp0);

								BTemp0 = BTemp1.Next;
								// The then-part is a single statement or a braced block;
								// FindBlockEnd gives its last token.
								BTemp1 = FindBlockEnd(BTemp0);
								if (BTemp1 == null)
								{
									return MakeErr(SyntaxErrMsg.IF_NO_SENTENCE, Token);
								}
								if (!CompileBlock(BTemp0, BTemp1))
								{
									return false;
								}

								Token = BTemp1;

								// Layout with else, for 'if (c) A; else B;' starting at index 0: 0
								// IfNotJump→3, 1 A, 2 Jump→4, 3 B, 4 next instruction. The Jump
								// skips the else part once the then part has run.
								if (Token.Next != null
									&& Token.Next.Type == ETokenType.Keyword
									&& Token.Next.KeywordID == EKeyword.Else)
								{
									// 飛び先マーク登録
									Temp1 = new CScriptLink();
									Temp1.Type = EScriptLinkType.Jump;
									Temp1 = CScriptLink.AddLink(Temp1);
									// 飛び先
									Temp2 = new CScriptLink();
									// Placeholder whose No is the first index of the else part;
									// the else block's first instruction fills it.
									Temp2 = CScriptLink.AddLink(Temp2); 
									CLabel TempL = new CLabel();
									TempL.Type = ELabel.Goto;
									TempL.RelativeNo = Temp2.No;
									Temp0.GotoLabel = TempL;

									// 次の{まで
									BTemp0 = Token.Next.Next;
									BTemp1 = FindBlockEnd(BTemp0);
									if (BTemp1 == null)
									{
										return MakeErr(SyntaxErrMsg.ELSE_NO_SENTENCE, Token.Next);
									}
									if (!CompileBlock(BTemp0, BTemp1))
									{
										return false;
									}
									Token = BTemp1;

									// 飛び先
									Temp2 = new CScriptLink();
									Temp2 = CScriptLink.AddLink(Temp2); 
									TempL = new CLabel();
									TempL.Type = ELabel.Goto;
									TempL.RelativeNo = Temp2.No;
									Temp1.GotoLabel = TempL;
								}
								else
								{
									// 飛び先
									Temp1 = new CScriptLink();
									// Without else, the IfNotJump target is a placeholder filled
									// by whatever follows the if statement, or by the closing Ret.
									Temp1 = CScriptLink.AddLink(Temp1);
									CLabel TempL = new CLabel();
									TempL.Type = ELabel.Goto;
									TempL.RelativeNo = Temp1.No;
									Temp0.GotoLabel = TempL;
								}

								break;
							}
							case EKeyword.Else:
							{
								return MakeErr(SyntaxErrMsg.ELSE_NO_IF, Token);
							}
							case EKeyword.While:
							{

								// Add raises the loop nesting depth; n tags this loop so that only
								// the break/continue jumps written directly inside it are patched
								// below.
								int n = SBreakContinue.Add();		// break continue用
								CToken BTemp0, BTemp1;
								BTemp0 = Token.Next;
								if (!IsLeftBraket(BTemp0))			// IF判定はかこまれてるのか
								{
									return MakeErr(SyntaxErrMsg.WHILE_NO_IF, Token);
								}
								BTemp1 = FindBraketBlock(BTemp0);
								if (BTemp1 == null)
								{
									return MakeErr(SyntaxErrMsg.WHILE_NO_IF, Token);
								}
								CExpression Exp = new CExpression(BTemp0, BTemp1, NowFunCodeHead, FunLib, IsSystemFun);
								if (Exp.Err.IsErr())
								{
									return MakeErr(Exp.Err);
								}
								CExpNode Temp = Exp.GetExpTree();
								if (Temp == null)
								{
									return MakeErr(SyntaxErrMsg.WHILE_NO_IF, Token);
								}
								if (Temp.ResultType != EVarType.Int)
								{
									return MakeErr(SyntaxErrMsg.IF_NO_INT_EXP, Token);
								}

								Temp0 = new CScriptLink();
								Temp0.Type = EScriptLinkType.IfNotJump;
								Temp0.ExpTree = Temp;
								Temp0 = CScriptLink.AddLink(Temp0);

								BTemp0 = BTemp1.Next;
								BTemp1 = FindBlockEnd(BTemp0);
								if (BTemp1 == null)
								{
									return MakeErr(SyntaxErrMsg.SENTENCE_NO_ENDING1, Token);
								}
								if (!CompileBlock(BTemp0, BTemp1))
								{
									return false;
								}

								// Back edge: after the body, jump to the condition test at Temp0's
								// index.
								CLabel TempL = new CLabel();			// ラベル追加
								TempL.Type = ELabel.Goto;
								TempL.RelativeNo = Temp0.No;
								Temp1 = new CScriptLink();
								Temp1.Type = EScriptLinkType.Jump;
								Temp1.GotoLabel = TempL;
								Temp1 = CScriptLink.AddLink(Temp1);
			
								// Exit placeholder right after the back edge; it becomes the
								// IfNotJump target and the break target.
								Temp2 = new CScriptLink();				// ラベル追加
								Temp2 = CScriptLink.AddLink(Temp2);
								TempL = new CLabel();
								TempL.Type = ELabel.Goto;
								TempL.RelativeNo = Temp2.No;
								Temp0.GotoLabel = TempL;
			
								Token = BTemp1;

								// This loop's pending entries sit on top of BCStack, above those
								// of enclosing loops, because inner loops pop their own before
								// returning. For 'while (c) { if (d) break; }' at index 0: 0
								// IfNotJump→4, 1 IfNotJump→3, 2 Jump(break)→4, 3 Jump→0, 4 exit.
								while (BCStack.Count > 0									// break continue用　飛び先を作る
									&& ((SBreakContinue)BCStack.Peek()).n == n)
								{
									SBreakContinue bc = (SBreakContinue)BCStack.Pop();
									if (bc.Break != null)
									{
										bc.Break.GotoLabel.RelativeNo = Temp2.No;
									}
									else if (bc.Continue != null)
									{
										bc.Continue.GotoLabel.RelativeNo = Temp0.No;
									}
								}
								// Dec restores the depth, so a following sibling loop reuses the
								// same number; this works because this loop's entries are already
								// popped.
								SBreakContinue.Dec();

								break;
							}
							case EKeyword.Do:
							{
								int n = SBreakContinue.Add();		// break continue用
								CToken BTemp0, BTemp1;
								// Placeholder marking the loop top; the first body instruction
								// fills it and the back edge jumps to its No. Temp2 is reused
								// later for the exit.
								Temp2 = new CScriptLink();
								Temp2 = CScriptLink.AddLink(Temp2);
								BTemp0 = Token.Next;
								BTemp1 = FindBlockEnd(BTemp0);
								if (BTemp1 == null)
								{
									return MakeErr(SyntaxErrMsg.SENTENCE_NO_ENDING1, Token);
								}
								if (!CompileBlock(BTemp0, BTemp1))
								{
									return false;
								}
								Token = BTemp1;
								BTemp0 = BTemp1.Next;

								// The body must be followed by 'while', then a parenthesised
								// condition and ';'.
								if(BTemp0 == null ||
									(BTemp0.Type != ETokenType.Keyword
									|| BTemp0.KeywordID != EKeyword.While))	// ブロック終了後次はwhileですか？
								{
									return MakeErr(SyntaxErrMsg.DO_NO_WHILE, Token);
								}
								BTemp0 = BTemp0.Next;

								if (!IsLeftBraket(BTemp0))			// IF判定はかこまれてるのか
								{
									return MakeErr(SyntaxErrMsg.WHILE_NO_IF, Token);
								}
								BTemp1 = FindBraketBlock(BTemp0);
								if (BTemp1 == null)
								{
									return MakeErr(SyntaxErrMsg.WHILE_NO_IF, Token);
								}
								CExpression Exp = new CExpression(BTemp0, BTemp1, NowFunCodeHead, FunLib, IsSystemFun);
								if (Exp.Err.IsErr())
								{
									return MakeErr(Exp.Err);
								}
								CExpNode Temp = Exp.GetExpTree();
								if (Temp == null)
								{
									return MakeErr(SyntaxErrMsg.WHILE_NO_IF, Token);
								}
								if (Temp.ResultType != EVarType.Int)
								{
									return MakeErr(SyntaxErrMsg.IF_NO_INT_EXP, Token);
								}
								// The test comes after the body in the instruction order, so the
								// body runs before the first test; on failure IfNotJump goes to
								// the exit placeholder.
								Temp0 = new CScriptLink();
								Temp0.Type = EScriptLinkType.IfNotJump;
								Temp0.ExpTree = Temp;
								Temp0 = CScriptLink.AddLink(Temp0);

								// The top index must be captured here, before Temp2 is replaced by
								// the exit placeholder below.
								CLabel TempL = new CLabel();			// ラベル追加
								TempL.Type = ELabel.Goto;
								TempL.RelativeNo = Temp2.No;
								Temp1 = new CScriptLink();
								Temp1.Type = EScriptLinkType.Jump;
								Temp1.GotoLabel = TempL;
								Temp1 = CScriptLink.AddLink(Temp1);
			
								Temp2 = new CScriptLink();				// ラベル追加
								Temp2 = CScriptLink.AddLink(Temp2);
								TempL = new CLabel();
								TempL.Type = ELabel.Goto;
								TempL.RelativeNo = Temp2.No;
								Temp0.GotoLabel = TempL;

								BTemp0 = BTemp1.Next;
								// After the condition's ')' the statement must end with ';', and
								// Token is left on it.
								if (BTemp0.Type != ETokenType.BoundSign
									|| BTemp0.TokenString != ";")			// 次は;ですか？
								{
									return MakeErr(SyntaxErrMsg.SENTENCE_NO_ENDING, BTemp0);
								}

								Token = BTemp0;

								// For do-while, continue goes to the condition test (Temp0), not
								// to the loop top.
								while (BCStack.Count > 0										// break continue用　飛び先を作る
									&& ((SBreakContinue)BCStack.Peek()).n == n)
								{
									SBreakContinue bc = (SBreakContinue)BCStack.Pop();
									if (bc.Break != null)
									{
										bc.Break.GotoLabel.RelativeNo = Temp2.No;
									}
									else if (bc.Continue != null)
									{
										bc.Continue.GotoLabel.RelativeNo = Temp0.No;
									}
								}
								SBreakContinue.Dec();		// break continue用

								break;
							}
							case EKeyword.For:
							{
								int n = SBreakContinue.Add();		// break continue用
								CToken BTemp0, BTemp1;
								// For layout: init expressions, condition test (Temp0), body,
								// increment (Temp1), Jump back to Temp0, exit placeholder. The
								// increment is emitted after the body even though it is written
								// before it.
								BTemp1 = Token.Next;
								if (BTemp1 == null || !IsLeftBraket(BTemp1))
								{
									return MakeErr(SyntaxErrMsg.FOR_ERR, Token);
								}
								BTemp0 = BTemp1;

								// FOR内の初期化式(複数)
								do
								{
									// The init part is split at top-level commas by FindVarDefEnd
									// and each piece becomes its own Expression, ending at the
									// first ';'. An empty piece is accepted only when it ends at
									// ';', so 'for (;' passes but 'for (,' does not.
									BTemp0 = BTemp1.Next;
									if (BTemp0 == null)
									{
										return MakeErr(SyntaxErrMsg.FOR_ERR, BTemp0);
									}
									BTemp1 = FindVarDefEnd(BTemp0);
									if (BTemp1 == null)
									{
										return MakeErr(SyntaxErrMsg.FOR_ERR, BTemp0);
									}
									if (BTemp0 == BTemp1)
									{
										if (BTemp1.TokenString == ";")
										{
											break;
										}
										return MakeErr(SyntaxErrMsg.FOR_ERR, BTemp0);
									}
									CExpression Exp = new CExpression(BTemp0, BTemp1.Prior, NowFunCodeHead, FunLib, IsSystemFun);
									if (Exp.Err.IsErr())
									{
										return MakeErr(Exp.Err);
									}
									CExpNode Temp = Exp.GetExpTree();
									if (Temp != null)
									{
										Temp0 = new CScriptLink();
										Temp0.Type = EScriptLinkType.Expression;
										Temp0.ExpTree = Temp;
										CScriptLink.AddLink(Temp0);
									}
								} while (BTemp1.TokenString != ";");

								// FOR内の判定式
								BTemp0 = BTemp1.Next;
								if (BTemp0 == null)
								{
									return MakeErr(SyntaxErrMsg.FOR_ERR, BTemp0);
								}
								// The condition must end at ';'; a top-level comma there is
								// rejected.
								BTemp1 = FindVarDefEnd(BTemp0);
								if (BTemp1 == null || BTemp1.TokenString != ";")
								{
									return MakeErr(SyntaxErrMsg.FOR_ERR, BTemp0);
								}
								// With no condition, only a placeholder is emitted and no test is
								// made. The loop's backward jump then lands on whatever
								// instruction fills that placeholder, whose own jump target is
								// left alone.
								bool NoCondition = BTemp0 == BTemp1;
								if (NoCondition)
								{
									Temp0 = new CScriptLink();
									Temp0 = CScriptLink.AddLink(Temp0);					// 判定式がなければTrue
								}
								else
								{
									CExpression Exp = new CExpression(BTemp0, BTemp1.Prior, NowFunCodeHead, FunLib, IsSystemFun);
									if (Exp.Err.IsErr())
									{
										return MakeErr(Exp.Err);
									}
									CExpNode Temp = Exp.GetExpTree();
									if (Temp == null)
									{
										return MakeErr(SyntaxErrMsg.FOR_ERR, Token);
									}
									if (Temp.ResultType != EVarType.Int)
									{
										return MakeErr(SyntaxErrMsg.IF_NO_INT_EXP, Token);
									}
									Temp0 = new CScriptLink();
									Temp0.Type = EScriptLinkType.IfNotJump;
									Temp0.ExpTree = Temp;
									Temp0 = CScriptLink.AddLink(Temp0);
								}

								// FOR文続きの加算式とブロックをコンパイルしておく
								BTemp0 = BTemp1.Next;
								if (BTemp0 == null)
								{
									return MakeErr(SyntaxErrMsg.FOR_ERR, BTemp0);
								}
								// FindBraketBlock is started on the ';', so the scan begins at the
								// increment with depth 1 and returns the statement's closing ')';
								// for 'for (i=0; i<3; i=f(i))' the inner pair is skipped and the
								// last ')' is returned.
								BTemp1 = FindBraketBlock(BTemp0.Prior);
								if (BTemp1 == null)
								{
									return MakeErr(SyntaxErrMsg.FOR_ERR, BTemp0);
								}

								// The increment's token range is kept and compiled only after the
								// body.
								CToken ForWhileBlock0 = BTemp0;
								CToken ForWhileBlock1 = BTemp1;

								BTemp0 = BTemp1.Next;
								BTemp1 = FindBlockEnd(BTemp0);
								if (BTemp1 == null)
								{
									return MakeErr(SyntaxErrMsg.SENTENCE_NO_ENDING1, Token);
								}
								if (!CompileBlock(BTemp0, BTemp1))
								{
									return false;
								}
								Token = BTemp1;

								// FOR文続きの加算式のところへ持ってきて続き部分をコンパイル
								BTemp0 = ForWhileBlock0;
								BTemp1 = ForWhileBlock1;
								// Empty increment: BTemp0 is already the ')'. The placeholder is
								// then filled by the back-edge Jump, so a continue jumps straight
								// back toward the condition.
								if (BTemp0 == BTemp1)
								{
									Temp1 = new CScriptLink();
									Temp1 = CScriptLink.AddLink(Temp1);
								}
								else
								{
									CExpression Exp = new CExpression(BTemp0, BTemp1.Prior, NowFunCodeHead, FunLib, IsSystemFun);
									if (Exp.Err.IsErr())
									{
										return MakeErr(Exp.Err);
									}
									CExpNode Temp = Exp.GetExpTree();
									if (Temp == null)
									{
										return MakeErr(SyntaxErrMsg.FOR_ERR, Token);
									}
									Temp1 = new CScriptLink();
									Temp1.Type = EScriptLinkType.Expression;
									Temp1.ExpTree = Temp;
									Temp1 = CScriptLink.AddLink(Temp1);
								}

								CLabel TempL = new CLabel();			// ラベル追加
								TempL.Type = ELabel.Goto;
								TempL.RelativeNo = Temp0.No;
								Temp2 = new CScriptLink();
								Temp2.Type = EScriptLinkType.Jump;
								Temp2.GotoLabel = TempL;
								Temp2 = CScriptLink.AddLink(Temp2);
			
								// Exit placeholder, also the break target; it becomes the
								// IfNotJump target only when a condition exists.
								Temp2 = new CScriptLink();				// ラベル追加
								Temp2 = CScriptLink.AddLink(Temp2);
								TempL = new CLabel();
								TempL.Type = ELabel.Goto;
								TempL.RelativeNo = Temp2.No;
								if (!NoCondition)
									Temp0.GotoLabel = TempL;

								while (BCStack.Count > 0										// break continue用　飛び先を作る
									&& ((SBreakContinue)BCStack.Peek()).n == n)
								{
									SBreakContinue bc = (SBreakContinue)BCStack.Pop();
									if (bc.Break != null)
									{
										bc.Break.GotoLabel.RelativeNo = Temp2.No;
									}
									else if (bc.Continue != null)
									{
										// In a for loop continue lands on the increment (Temp1),
										// not on the condition.
										bc.Continue.GotoLabel.RelativeNo = Temp1.No;
									}
								}
								SBreakContinue.Dec();		// break continue用

								break;
							}
							case EKeyword.Break:
							{
								// Token moves onto the token after 'break'; the step at the end of
								// CompileBlock's loop then passes it, so that token is consumed as
								// the statement end.
								Token = Token.Next;
								if (Token == null)
								{
									return MakeErr(SyntaxErrMsg.SENTENCE_NO_ENDING, Token);
								}
								// BCNo is 0 outside every loop, so break and continue are rejected
								// there.
								if (SBreakContinue.BCNo <= 0)
								{
									return MakeErr(SyntaxErrMsg.MORE_BREAK_CONTINUE, Token);
								}

								CLabel TempL = new CLabel();
								TempL.Type = ELabel.Goto;
								Temp0 = new CScriptLink();
								Temp0.Type = EScriptLinkType.Jump;
								Temp0.GotoLabel = TempL;
								Temp0 = CScriptLink.AddLink(Temp0);
								// The target is not known yet (RelativeNo -1); the jump is pushed
								// tagged with the innermost loop's number and patched when that
								// loop closes.
								SBreakContinue bc = new SBreakContinue();
								bc.n = SBreakContinue.BCNo;
								bc.Break = Temp0;
								BCStack.Push(bc);
								break;
							}
							case EKeyword.Continue:
							{
								Token = Token.Next;
								if (Token == null)
								{
									return MakeErr(SyntaxErrMsg.SENTENCE_NO_ENDING, Token);
								}
								if (SBreakContinue.BCNo <= 0)
								{
									return MakeErr(SyntaxErrMsg.MORE_BREAK_CONTINUE, Token);
								}
								CLabel TempL = new CLabel();
								TempL.Type = ELabel.Goto;
								Temp0 = new CScriptLink();
								Temp0.Type = EScriptLinkType.Jump;
								Temp0.GotoLabel = TempL;
								Temp0 = CScriptLink.AddLink(Temp0);

								SBreakContinue bc = new SBreakContinue();
								bc.n = SBreakContinue.BCNo;
								bc.Continue = Temp0;
								BCStack.Push(bc);
								break;
							}
							case EKeyword.Goto:
							{
								Token = Token.Next;
								// goto needs an identifier followed by ';'.
								if (Token == null || Token.Type != ETokenType.Id)
								{
									return MakeErr(SyntaxErrMsg.GOTO_NO_LABEL, Token);
								}
								if (Token.Next.Type!=ETokenType.BoundSign || Token.Next.TokenString!=";" )
								{
									return MakeErr(SyntaxErrMsg.SENTENCE_NO_ENDING, Token);
								}

								// ラベルを登録する
								CLabel TempL = new CLabel();
								TempL.Type = ELabel.Goto;
								TempL.LabelName = Token.TokenString;

								// Jump用スクリプトリンクを作成登録
								Temp0 = new CScriptLink();
								// RelativeNo stays -1 here; CompleteLabel fills it from the
								// matching label after the whole function is compiled.
								Temp0.Type = EScriptLinkType.Jump;
								Temp0.GotoLabel = TempL;
								Temp0 = CScriptLink.AddLink(Temp0);

								// ラベルリンク登録
								CLabelReg Temp = new CLabelReg();
								Temp.LabelName = Token.TokenString;
								Temp.Owner = Temp0;
								GotoLabelList.Add(Temp);

								// Token is moved to the ';', which the loop's final step passes.
								Token = Token.Next;
								break;
							}
							case EKeyword.Int:
							{
								CToken BTemp0, BTemp1;
								BTemp1 = Token;
								// An optional '[]' right after the keyword makes every name in the
								// statement an array, as in 'int [] a, b;'.
								bool isArray = false;
								// 配列かチェック
								if (BTemp1.Next != null
									&& BTemp1.Next.Type == ETokenType.BoundSign
									&& BTemp1.Next.TokenString == "["
									&& BTemp1.Next.Next != null
									&& BTemp1.Next.Next.Type == ETokenType.BoundSign
									&& BTemp1.Next.Next.TokenString == "]")
								{
									isArray = true;
									BTemp1 = BTemp1.Next.Next;
								}
								// One pass per declarator; FindVarDefEnd returns the ',' or ';'
								// that ends it, and a ',' makes the next pass start at the
								// following name.
								while (true)
								{
									BTemp0 = BTemp1.Next;
									if (BTemp0 == null || BTemp0.Type != ETokenType.Id)
									{
										return MakeErr(SyntaxErrMsg.VAR_DEFINE_ERR, BTemp0);
									}
									BTemp1 = FindVarDefEnd(BTemp0);
									if (BTemp1 == null)
									{
										return false;
									}

									// 変数を登録
									CVarInfo TempV = new CVarInfo();
									// The variable is added to AutoVar before its initializer is
									// compiled, so the initializer's CExpression already finds the
									// name there.
									if( isArray )
										TempV.VarType = EVarType.IntArray;
									else
										TempV.VarType = EVarType.Int;
									TempV.VarName = BTemp0.TokenString;
									NowFunCodeHead.AutoVar.AddVar(TempV);

									// A bare name emits no code; only a declarator with '='
									// produces an Expression.
									if (BTemp0.Next == BTemp1)
									{
										if (BTemp1.TokenString == ";")
										{
											break;
										}
										else
										{
											continue;
										}
									}
									if (BTemp0.Next.Type != ETokenType.Sign
										|| BTemp0.Next.TokenString != "=")
									{
										return MakeErr(SyntaxErrMsg.VAR_DEFINE_ERR, BTemp0);
									}

									// The whole 'name = expr' range, name included, is compiled as
									// one expression, so the initialisation is emitted where the
									// declaration stands.
									CExpression Exp = new CExpression(BTemp0, BTemp1.Prior, NowFunCodeHead, FunLib, IsSystemFun);
									if (Exp.Err.IsErr())
									{
										return MakeErr(Exp.Err);
									}
									CExpNode Temp = Exp.GetExpTree();
									if (Temp != null)
									{
										Temp0 = new CScriptLink();
										Temp0.Type = EScriptLinkType.Expression;
										Temp0.ExpTree = Temp;
										
										CScriptLink.AddLink(Temp0);
									}
									if (BTemp1.TokenString == ";")
									{
										break;
									}
								}
								Token = BTemp1;
								break;
							}
							// Same as the int case, with Double and DoubleArray as the types.
							case EKeyword.Double:
							{
								CToken BTemp0, BTemp1;
								BTemp1 = Token;
								bool isArray = false;
								// 配列かチェック
								if (BTemp1.Next != null
									&& BTemp1.Next.Type == ETokenType.BoundSign
									&& BTemp1.Next.TokenString == "["
									&& BTemp1.Next.Next != null
									&& BTemp1.Next.Next.Type == ETokenType.BoundSign
									&& BTemp1.Next.Next.TokenString == "]")
								{
									isArray = true;
									BTemp1 = BTemp1.Next.Next;
								}
								while (true)
								{
									BTemp0 = BTemp1.Next;
									if (BTemp0 == null || BTemp0.Type != ETokenType.Id)
									{
										return MakeErr(SyntaxErrMsg.VAR_DEFINE_ERR, BTemp0);
									}
									BTemp1 = FindVarDefEnd(BTemp0);
									if (BTemp1 == null)
									{
										return false;
									}

									// 変数を登録
									CVarInfo TempV = new CVarInfo();
									if( isArray )
										TempV.VarType = EVarType.DoubleArray;
									else
										TempV.VarType = EVarType.Double;
									TempV.VarName = BTemp0.TokenString;
									NowFunCodeHead.AutoVar.AddVar(TempV);

									if (BTemp0.Next == BTemp1)
									{
										if (BTemp1.TokenString == ";")
										{
											break;
										}
										else
										{
											continue;
										}
									}
									if (BTemp0.Next.Type != ETokenType.Sign
										|| BTemp0.Next.TokenString != "=")
									{
										return MakeErr(SyntaxErrMsg.VAR_DEFINE_ERR, BTemp0);
									}

									CExpression Exp = new CExpression(BTemp0, BTemp1.Prior, NowFunCodeHead, FunLib, IsSystemFun);
									if (Exp.Err.IsErr())
									{
										return MakeErr(Exp.Err);
									}
									CExpNode Temp = Exp.GetExpTree();
									if (Temp != null)
									{
										Temp0 = new CScriptLink();
										Temp0.Type = EScriptLinkType.Expression;
										Temp0.ExpTree = Temp;
										CScriptLink.AddLink(Temp0);
									}
									if (BTemp1.TokenString == ";")
									{
										break;
									}
								}
								Token = BTemp1;

								break;
							}
							// Same as the int case, with String and StringArray as the types.
							case EKeyword.String:
							{
								CToken BTemp0, BTemp1;
								BTemp1 = Token;
								bool isArray = false;
								// 配列かチェック
								if (BTemp1.Next != null
									&& BTemp1.Next.Type == ETokenType.BoundSign
									&& BTemp1.Next.TokenString == "["
									&& BTemp1.Next.Next != null
									&& BTemp1.Next.Next.Type == ETokenType.BoundSign
									&& BTemp1.Next.Next.TokenString == "]")
								{
									isArray = true;
									BTemp1 = BTemp1.Next.Next;
								}
								while (true)
								{
									BTemp0 = BTemp1.Next;
									if (BTemp0 == null || BTemp0.Type != ETokenType.Id)
									{
										return MakeErr(SyntaxErrMsg.VAR_DEFINE_ERR, BTemp0);
									}
									BTemp1 = FindVarDefEnd(BTemp0);
									if (BTemp1 == null)
									{
										return false;
									}

									// 変数を登録
									CVarInfo TempV = new CVarInfo();
									if( isArray )
										TempV.VarType = EVarType.StringArray;
									else
										TempV.VarType = EVarType.String;
									TempV.VarName = BTemp0.TokenString;
									NowFunCodeHead.AutoVar.AddVar(TempV);

									if (BTemp0.Next == BTemp1)
									{
										if (BTemp1.TokenString == ";")
										{
											break;
										}
										else
										{
											continue;
										}
									}
									if (BTemp0.Next.Type != ETokenType.Sign
										|| BTemp0.Next.TokenString != "=")
									{
										return MakeErr(SyntaxErrMsg.VAR_DEFINE_ERR, BTemp0);
									}

									CExpression Exp = new CExpression(BTemp0, BTemp1.Prior, NowFunCodeHead, FunLib, IsSystemFun);
									if (Exp.Err.IsErr())
									{
										return MakeErr(Exp.Err);
									}
									CExpNode Temp = Exp.GetExpTree();
									if (Temp != null)
									{
										Temp0 = new CScriptLink();
										Temp0.Type = EScriptLinkType.Expression;
										Temp0.ExpTree = Temp;
										CScriptLink.AddLink(Temp0);
									}
									if (BTemp1.TokenString == ";")
									{
										break;
									}
								}
								Token = BTemp1;
								break;
							}
							case EKeyword.Return:
							{
								CToken BTemp0, BTemp1;
								// キーワードの次のシンボルを調べる
								BTemp0 = Token.Next;
								// A 'return' with no token after it is reported here.
								if (BTemp0 == null)
								{
									return MakeErr(SyntaxErrMsg.IF_NO_EXPRESSION, Token);
								}

								Temp0 = new CScriptLink();
								Temp0.Type = EScriptLinkType.Ret;
								// 'return;' yields a Ret without expression; otherwise the
								// expression runs up to the ';' found by FindBlockEnd and Token is
								// left on that ';'.
								if (BTemp0.Type == ETokenType.BoundSign
									&& BTemp0.TokenString == ";")				// ; なら 無しRet
								{
									Token = BTemp0;
								}
								else
								{
									BTemp1 = FindBlockEnd(BTemp0);
									if (BTemp1 == null)
									{
										return false;
									}

									CExpression Exp = new CExpression(BTemp0, BTemp1.Prior, NowFunCodeHead, FunLib, IsSystemFun);
									if (Exp.Err.IsErr())
									{
										return MakeErr(Exp.Err);
									}
									CExpNode Temp = Exp.GetExpTree();
									if (Temp != null)
									{
										Temp0.ExpTree = Temp;
									}
									Token = BTemp1;
								}

								CScriptLink.AddLink(Temp0);

								break;
							}
							default:
								return MakeErr(SyntaxErrMsg.INVALID_USE_KEYWORD, Token);
						}
						break;
					}

					case ETokenType.BoundSign:
					{
						switch (Token.TokenString)
						{
							case "{":
							{
								CToken BTemp1;
								// Nested block: only its inner tokens are compiled, an empty '{}'
								// emits nothing, and Token is left on the matching '}'.
								BTemp1 = FindBlockEnd(Token);
								if (BTemp1 == null)
								{
									//error
									return false;
								}

								// ブロックなしステートメントのチェック
								if ((Token.Next != BTemp1) && !CompileBlock(Token.Next, BTemp1.Prior))
								{
									return false;
								}

								Token = BTemp1;
								break;
							}
							case ",":
							{
								// A ',', ';', '}' or ':' cannot start a statement; any other bound
								// sign, such as '(', starts an expression statement.
								return MakeErr(SyntaxErrMsg.MORE_COMMA, Token);
							}
							case ";":
							{
								return MakeErr(SyntaxErrMsg.BLANK_SENTENCE, Token);
							}
							case "}":
							{
								return MakeErr(SyntaxErrMsg.BLOCK_MORE_ENDING, Token);
							}
							case ":":
							{
								return MakeErr(SyntaxErrMsg.MORE_COLON, Token);
							}
							default:
							{
								Token = CompileExp(Token);
								if (Token == null)
								{
									return false;
								}
								break;
							}
						}
						break;
					}

					case ETokenType.Id:
					{
						// An identifier followed by ':' defines a label.
						if (Token.Next.Type == ETokenType.BoundSign
							&& Token.Next.TokenString == ":")	// ラベルらしい
						{
							// Jump用スクリプトリンク結果用　ラベルはこいつの前に登録される
							Temp0 = new CScriptLink();
							// The label is an empty placeholder link; the next emitted instruction
							// fills it, so a goto lands on the first instruction after the label,
							// or on the closing Ret if the label ends the function. Two labels in
							// a row share one placeholder.
							Temp0 = CScriptLink.AddLink(Temp0);
							// ラベルリンク登録
							CLabelReg Temp = new CLabelReg();
							Temp.LabelName = Token.TokenString;
							Temp.Owner = Temp0;
							ComeInLabelList.Add(Temp);

							Token = Token.Next;		// コロンをスキップ
						}
						else
						{
							Token = CompileExp(Token);
							if (Token == null)
							{
								return false;
							}
						}

						break;
					}

					default:
					{
						Token = CompileExp(Token);
						if (Token == null)
						{
							return false;
						}
						break;
					}
				}
				Token = Token.Next;
			}

			return true;
		}



		/// <summary>
		/// Compiles one expression statement starting at BeginToken. It must end at ';' as found by
		/// FindBlockEnd, and the tokens before the ';' go to CExpression. Returns the ';' so
		/// CompileBlock continues after it, or null once an error is recorded.
		/// </summary>
		private CToken CompileExp(CToken BeginToken)
		{
			CToken EndToken;

			EndToken = FindBlockEnd(BeginToken);
			if (EndToken == null)
			{
				//error
				return null;
			}
			// BeginToken being the ';' itself means an empty statement.
			if (BeginToken == EndToken)
			{
				MakeErr(SyntaxErrMsg.BLANK_SENTENCE, BeginToken);
				return null;
			}
			CExpression Exp = new CExpression(BeginToken, EndToken.Prior, NowFunCodeHead, FunLib, IsSystemFun);
			if (Exp.Err.IsErr())
			{
				MakeErr(Exp.Err);
				return null;
			}
			CExpNode Temp = Exp.GetExpTree();
			if (Temp == null)
			{
				MakeErr(SyntaxErrMsg.IF_NO_EXPRESSION, BeginToken);
				return null;
			}
			else
			{
				CScriptLink TL = new CScriptLink();
				TL.Type = EScriptLinkType.Expression;
				TL.ExpTree = Temp;
				CScriptLink.AddLink(TL);
			}
			return EndToken;
		}

		/// <summary>
		/// Splits the whole file into functions: each header runs up to the first '{', the body
		/// from that '{' to its matching '}', and the next function starts right after. Any token
		/// outside this shape fails the whole file, and no code is compiled.
		/// </summary>
		private bool RegisterFun()
		{
			CToken Token;
			Token = BeginToken;

			while (Token != null)
			{
				CToken FunHeadEnd;	// 関数ヘッダーの末尾
				SFun FunTemp;		// 登録用

				FunHeadEnd = GetFunHead(Token);
				if (FunHeadEnd == null)
				{
					return false;
				}
				FunTemp = new SFun();
				FunTemp.Init();
				if(!SetFunDefine(Token, FunHeadEnd, FunTemp.FunCodeHead))
				{
					return false;
				}

				FunTemp.FunBeginToken = FunHeadEnd.Next;

				FunTemp.FunEndToken = FindBlockEnd(FunTemp.FunBeginToken);
				if (FunTemp.FunEndToken == null)
				{
					//error
					return false;
				}

				Fun.Add(FunTemp);

				Token = FunTemp.FunEndToken.Next;
			}

			return true;
		}

		/// <summary>
		/// Finds the last token of the statement that starts at BlockBegin, without compiling it. A
		/// '{' gives its matching '}'. Otherwise the scan runs to the first ';' and fails if a
		/// brace comes first; if, while, do and for extend the statement over their parenthesised
		/// part and body, and if also over an else part. Errors are recorded before null is
		/// returned.
		/// </summary>
		private CToken FindBlockEnd(CToken BlockBegin)
		{
			CToken Token = BlockBegin;
			if (Token == null)
			{
				// file end ERR
				MakeErr(SyntaxErrMsg.FILE_END, Token);
				return null;
			}

			if (Token.Type == ETokenType.BoundSign && Token.TokenString == "{")
			{
				return FindBraceEnd(Token.Next);
			}

			while (Token != null)
			{
				if (Token.Type == ETokenType.BoundSign && Token.TokenString == ";")
				{
					return Token;
				}
				else if (Token.Type == ETokenType.BoundSign && Token.TokenString == "{")
				{
					MakeErr(SyntaxErrMsg.SENTENCE_NO_ENDING, Token);
					return null;
				}
				else if (Token.Type == ETokenType.BoundSign && Token.TokenString == "}")
				{
					MakeErr(SyntaxErrMsg.SENTENCE_NO_ENDING1, Token);
					return null;
				}
				else if (Token.Type == ETokenType.Keyword)
				{
					switch (Token.KeywordID)
					{
						case EKeyword.IF:
						{
							// As with while, the bracketed condition is skipped first, so a '{'
							// right after it opens the body.
							CToken Bracket = Token.Next;
							if (Bracket != null && IsLeftBraket(Bracket))
							{
								Token = FindBraketBlock(Bracket);
								if (Token == null)
								{
									MakeErr(SyntaxErrMsg.MORE_BRACKET, Bracket);
									return null;
								}
							}
							Token = FindBlockEnd(Token.Next);
							if (Token == null)
							{
								return null;
							}

							if (Token.Next == null)
							{
								return Token;
							}

							// For 'if (a) x; else { y; }' this returns the else block's '}'.
							if (Token.Next.Type == ETokenType.Keyword
								&& Token.Next.KeywordID == EKeyword.Else)
							{
								return FindBlockEnd(Token.Next.Next);
							}

							return Token;
						}
						case EKeyword.Else:
						{
							MakeErr(SyntaxErrMsg.ELSE_NO_IF, Token);
							return null;
						}
						// The parenthesised part is skipped as a whole, so nothing inside it can
						// end the statement early; the body is then measured from the token after
						// ')'.
						case EKeyword.While:
						{
							if (Token.Next == null)
							{
								MakeErr(SyntaxErrMsg.FILE_END, Token);
								return null;
							}
							if (Token.Next.Type != ETokenType.BoundSign
								|| Token.Next.TokenString != "(")
							{
								MakeErr(SyntaxErrMsg.WHILE_NO_IF, Token);
								return null;
							}
							CToken Bracket = Token.Next;
							Token = FindBraketBlock(Bracket);
							if (Token == null)
							{
								MakeErr(SyntaxErrMsg.MORE_BRACKET, Bracket);
								return null;
							}
							return FindBlockEnd(Token.Next);
						}
						// do: the body, then optionally 'while ( ... ) ;', in which case the ';'
						// is returned.
						case EKeyword.Do:
						{
							Token = FindBlockEnd(Token.Next);
							if (Token == null)
							{
								return null;
							}
							if (Token.Next == null)
							{
								return Token;
							}
							if (Token.Next.Type == ETokenType.Keyword)
							{
								if (Token.Next.KeywordID == EKeyword.While)
								{
									Token = Token.Next.Next;
									if (Token == null)
									{
										MakeErr(SyntaxErrMsg.WHILE_NO_IF, Token);
										return null;
									}
									if (Token.Type != ETokenType.BoundSign
										|| Token.TokenString != "(")
									{
										MakeErr(SyntaxErrMsg.WHILE_NO_IF, Token);
										return null;
									}
									CToken Bracket = Token;
									Token = FindBraketBlock(Bracket);
									if (Token == null)
									{
										MakeErr(SyntaxErrMsg.MORE_BRACKET, Bracket);
										return null;
									}

									Token = Token.Next;
									if (Token.Type != ETokenType.BoundSign
										|| Token.TokenString != ";")
									{
										MakeErr(SyntaxErrMsg.SENTENCE_NO_ENDING, Token);
										return null;
									}

									return Token;
								}
								return Token.Next;
							}

							return Token;
						}
						// Skipping the for header as a whole keeps its two ';' from being taken as
						// the statement end.
						case EKeyword.For:
						{
							if (Token.Next == null)
							{
								MakeErr(SyntaxErrMsg.FILE_END, Token);
								return null;
							}
							if (Token.Next.Type != ETokenType.BoundSign
								|| Token.Next.TokenString != "(")
							{
								MakeErr(SyntaxErrMsg.FOR_ERR, Token);
								return null;
							}
							CToken Bracket = Token.Next;
							Token = FindBraketBlock(Bracket);
							if (Token == null)
							{
								MakeErr(SyntaxErrMsg.MORE_BRACKET, Bracket);
								return null;
							}
							return FindBlockEnd(Token.Next);
						}
					}
				}
				Token = Token.Next;
			}
			MakeErr(SyntaxErrMsg.SENTENCE_NO_ENDING, BeginToken);
			return null;
		}

		
		/// <summary>
		/// Starts just after an opening '{' with depth 1 and returns the '}' that brings the depth
		/// to 0; for '{ a; { b; } }' the inner pair raises and lowers it and the last '}' is
		/// returned.
		/// </summary>
		private CToken FindBraceEnd(CToken BlockBegin)
		{
			CToken Token = BlockBegin;
			int n = 1;

			while (Token!=null)
			{
				if (Token.Type == ETokenType.BoundSign && Token.TokenString == "{")
				{
					n++;
				}
				if (Token.Type == ETokenType.BoundSign && Token.TokenString == "}")
				{
					n--;
					if (n == 0)
					{
						return Token;
					}
				}
				Token = Token.Next;
			}
			MakeErr(SyntaxErrMsg.BLOCK_NO_ENDING, BeginToken);
			return null;
		}

		/// <summary>
		/// Returns the first ';' at any nesting, or the first ',' outside parentheses. For 'a =
		/// f(1, 2), b;' the comma inside the call is skipped at depth 1 and the one after ')' is
		/// returned.
		/// </summary>
		private CToken FindVarDefEnd(CToken BlockBegin)// ; か ,
		{
			int n = 0;
			CToken Token = BlockBegin;

			if (Token == null)
			{
				// file end ERR
				MakeErr(SyntaxErrMsg.FILE_END, Token);
				return null;
			}

			while (Token != null)
			{
				if (Token.Type == ETokenType.BoundSign && Token.TokenString == ";")
				{
					return Token;
				}
				else if (Token.Type == ETokenType.BoundSign && Token.TokenString == "," && n == 0)
				{
					return Token;
				}
				else if (Token.Type == ETokenType.BoundSign && Token.TokenString == "(")
				{
					n++;
				}
				else if (Token.Type == ETokenType.BoundSign && Token.TokenString == ")")
				{
					n--;
				}
				Token = Token.Next;
			}
			MakeErr(SyntaxErrMsg.VAR_DEFINE_ERR, BeginToken);
			return null;
		}

		// 各ヘッダーをリンク
		private bool SetFunDefine(CToken BeginToken, CToken EndToken, CFunCodeHead FunCodeHead)
		{
			// 返り値の型
			CToken Token = BeginToken;

			// Parses 'type [[]] name ( type [[]] name, ... )' where EndToken must be the closing
			// ')'. Void is allowed only as the return type; parameters take int, double or string,
			// each optionally followed by '[]'.
			if (Token == null || Token == EndToken)
			{
				return MakeErr(SyntaxErrMsg.FUN_DEFINE_FORMAT_ERR, Token);
			}

			if (Token.Type != ETokenType.Keyword)
			{
				return MakeErr(SyntaxErrMsg.FUN_DEFINE_FORMAT_ERR, Token);
			}

			switch (Token.KeywordID)
			{
				case EKeyword.Void:
				{
					FunCodeHead.ReturnType = EVarType.Void;
					break;
				}
				case EKeyword.Int:
				{
					if (Token.Next != null
						&& Token.Next.Type == ETokenType.BoundSign
						&& Token.Next.TokenString == "["
						&& Token.Next.Next != null
						&& Token.Next.Next.Type == ETokenType.BoundSign
						&& Token.Next.Next.TokenString == "]")
					{
						FunCodeHead.ReturnType = EVarType.IntArray;
						Token = Token.Next.Next;
					}
					else {
						FunCodeHead.ReturnType = EVarType.Int;
					}
					break;
				}
				case EKeyword.Double:
				{
					if (Token.Next != null
						&& Token.Next.Type == ETokenType.BoundSign
						&& Token.Next.TokenString == "["
						&& Token.Next.Next != null
						&& Token.Next.Next.Type == ETokenType.BoundSign
						&& Token.Next.Next.TokenString == "]")
					{
						FunCodeHead.ReturnType = EVarType.DoubleArray;
						Token = Token.Next.Next;
					}
					else
					{
						FunCodeHead.ReturnType = EVarType.Double;
					}
					break;
				}
				case EKeyword.String:
				{
					if (Token.Next != null
						&& Token.Next.Type == ETokenType.BoundSign
						&& Token.Next.TokenString == "["
						&& Token.Next.Next != null
						&& Token.Next.Next.Type == ETokenType.BoundSign
						&& Token.Next.Next.TokenString == "]")
					{
						FunCodeHead.ReturnType = EVarType.StringArray;
						Token = Token.Next.Next;
					}
					else
					{
						FunCodeHead.ReturnType = EVarType.String;
					}
					break;
				}
				default:
				{
					return MakeErr(SyntaxErrMsg.FUN_DEFINE_FORMAT_ERR, Token);
				}
			}

			// 返り値の型の次
			Token = Token.Next;
			if (Token == null || Token == EndToken)
			{
				return MakeErr(SyntaxErrMsg.FUN_DEFINE_FORMAT_ERR, Token);
			}

			if (Token.Type != ETokenType.Id)
			{
				return MakeErr(SyntaxErrMsg.FUN_DEFINE_FORMAT_ERR, Token);
			}
			FunCodeHead.FunName = Token.TokenString;

			// Funの名前の次
			Token = Token.Next;
			if (Token == null || Token == EndToken)
			{
				return MakeErr(SyntaxErrMsg.FUN_DEFINE_FORMAT_ERR, Token);
			}

			if (Token.Type != ETokenType.BoundSign
				|| Token.TokenString != "(")
			{
				return MakeErr(SyntaxErrMsg.FUN_DEFINE_FORMAT_ERR, Token);
			}

			// 引数を登録していく
			Token = Token.Next;		// 引数の始まり
			// An empty list '()' skips the loop at once.
			while (Token.Type != ETokenType.BoundSign || Token.TokenString != ")")
			{
				if (Token == null || Token == EndToken)
				{
					return MakeErr(SyntaxErrMsg.FUN_DEFINE_FORMAT_ERR, Token);
				}
				if (Token.Type != ETokenType.Keyword)
				{
					return MakeErr(SyntaxErrMsg.FUN_DEFINE_FORMAT_ERR, Token);
				}

				EVarType VarType = EVarType.Null;

				switch (Token.KeywordID)
				{
					case EKeyword.Int:
					{
						if (Token.Next != null
							&& Token.Next.Type == ETokenType.BoundSign
							&& Token.Next.TokenString == "["
							&& Token.Next.Next != null
							&& Token.Next.Next.Type == ETokenType.BoundSign
							&& Token.Next.Next.TokenString == "]")
						{
							VarType = EVarType.IntArray;
							Token = Token.Next.Next;
						}
						else
						{
							VarType = EVarType.Int;
						}
						break;
					}
					case EKeyword.Double:
					{
						if (Token.Next != null
							&& Token.Next.Type == ETokenType.BoundSign
							&& Token.Next.TokenString == "["
							&& Token.Next.Next != null
							&& Token.Next.Next.Type == ETokenType.BoundSign
							&& Token.Next.Next.TokenString == "]")
						{
							VarType = EVarType.DoubleArray;
							Token = Token.Next.Next;
						}
						else
						{
							VarType = EVarType.Double;
						}
						break;
					}
					case EKeyword.String:
					{
						if (Token.Next != null
							&& Token.Next.Type == ETokenType.BoundSign
							&& Token.Next.TokenString == "["
							&& Token.Next.Next != null
							&& Token.Next.Next.Type == ETokenType.BoundSign
							&& Token.Next.Next.TokenString == "]")
						{
							VarType = EVarType.StringArray;
							Token = Token.Next.Next;
						}
						else
						{
							VarType = EVarType.String;
						}
						break;
					}
					default:
					{
						return MakeErr(SyntaxErrMsg.FUN_DEFINE_FORMAT_ERR, Token);
					}
				}

				// 関数情報に引数登録

				Token = Token.Next;
				if (Token == null || Token == EndToken)
				{
					return MakeErr(SyntaxErrMsg.FUN_DEFINE_FORMAT_ERR, Token);
				}

				if (Token.Type != ETokenType.Id)
				{
					return MakeErr(SyntaxErrMsg.FUN_DEFINE_FORMAT_ERR, Token);
				}

				CVarInfo VarInfo = new CVarInfo();
				VarInfo.VarType = VarType;
				VarInfo.VarName = Token.TokenString;
				FunCodeHead.ParaVar.AddVar(VarInfo);

				Token = Token.Next;
				if (Token == null)
				{
					return MakeErr(SyntaxErrMsg.FUN_DEFINE_FORMAT_ERR, Token);
				}
				if (Token.Type != ETokenType.BoundSign)
				{
					return MakeErr(SyntaxErrMsg.FUN_DEFINE_FORMAT_ERR, Token);
				}
				if (Token.TokenString != "," && Token.TokenString != ")")
				{
					return MakeErr(SyntaxErrMsg.FUN_DEFINE_FORMAT_ERR, Token);
				}
				// After a ',' the next pass begins at the following type keyword.
				if (Token.TokenString == ",")
				{
					if (Token == EndToken)
					{
						return MakeErr(SyntaxErrMsg.FUN_DEFINE_FORMAT_ERR, Token);
					}
					Token = Token.Next;
				}
			}

			// Any token between ')' and the '{' makes the header invalid.
			if (Token != EndToken)
			{
				return MakeErr(SyntaxErrMsg.FUN_DEFINE_FORMAT_ERR, Token);
			}
			return true;
		}

		/// <summary>
		/// Returns the token just before the first '{' from BeginToken, which is the end of a
		/// function header; a '{' at BeginToken itself, or no '{' at all, is an error.
		/// </summary>
		private CToken GetFunHead(CToken BeginToken)
		{
			CToken Token = BeginToken;

			while (Token != null)
			{
				if (Token.Type == ETokenType.BoundSign && Token.TokenString == "{")
				{
					if (Token != BeginToken)
					{
						return Token.Prior;
					}
					else
					{
						MakeErr(SyntaxErrMsg.FUN_DEFINE_FORMAT_ERR, BeginToken);
						return null;
					}
				}
				Token = Token.Next;
			}
			MakeErr(SyntaxErrMsg.FUN_DEFINE_FORMAT_ERR, BeginToken);
			return null;
		}

		/// <summary>
		/// Records the error at the token's position; callers return the result as their failure
		/// value.
		/// </summary>
		private bool MakeErr(string ErrMsg, CToken ErrToken)
		{
			return Err.MakeErr(ErrMsg, ErrToken.RowNo, ErrToken.ColNo, ErrToken.CharNo);
		}
		private bool MakeErr(string ErrMsg, CScriptLink ScriptLink)
		{
			return Err.MakeErr(ErrMsg, ScriptLink.RowNo, ScriptLink.ColNo, ScriptLink.CharNo);
		}
		/// <summary>
		/// Takes over the CExpression's error object as this compiler's Err.
		/// </summary>
		private bool MakeErr(CError AErr)
		{
			Err = AErr;
			return false;
		}

		// 対応する閉じカッコを返す
		private CToken FindBraketBlock(CToken TokenBegin)
		{
			// Returns the ')' matching the '(' at TokenBegin, counting nested pairs. Unlike the
			// brace search it records no error, so callers report their own.
			int n = 1;
			CToken Token = TokenBegin.Next;
			while (Token != null)
			{
				if (Token.Type == ETokenType.BoundSign
					&& Token.TokenString == ")")
				{
					n--;
					if (n == 0)
					{
						return Token;
					}
				}
				else if (Token.Type == ETokenType.BoundSign
					&& Token.TokenString == "(")
				{
					n++;
				}
				Token = Token.Next;
			}
			return null;
		}

		/// <summary>
		/// Expects a non-null token.
		/// </summary>
		private bool IsLeftBraket(CToken Token)
		{
			if (Token.Type == ETokenType.BoundSign
				&& Token.TokenString == "(")
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// A pending break or continue jump: n is the loop depth at which it was written, and
		/// exactly one of Break and Continue is set.
		/// </summary>
		private struct SBreakContinue
		{
			public int n;
			public CScriptLink Break;
			public CScriptLink Continue;

			/// <summary>
			/// Static, so the current loop depth is shared by all instances; InitOfAFunCompile
			/// resets it to 0 for each function.
			/// </summary>
			public static int BCNo = 0;
			public static int Add()
			{
				return ++BCNo;
			}
			public static void Dec()
			{
				--BCNo;
			}
		}
		/// <summary>
		/// Pending break/continue entries; each loop pops the entries tagged with its depth when it
		/// closes.
		/// </summary>
		private Stack BCStack = new Stack();

		// function member Part ***************************************************
	}
}
