using System;

namespace BrariTia.Compile
{


    // 编译功能，表达式解析。
    /// <summary>
    /// 给出一个Token串，求它可求值的表达式。
    /// </summary>
    internal class CExpression
    {


        // 当前运行环境中已存在的函数
        private ScriptRun.CFunCodeHead FunCodeHead;  // 当前函数
        /// <summary>
        /// Library of user script functions, searched first whenever a name is resolved. It may be
        /// null; that step of every lookup is then skipped, and CallFunState 1, which reads
        /// FunLib.Fun, is never chosen.
        /// </summary>
        private Runtime.CFunLib FunLib;       // 函数库

        // 错误记录变量列表
        public Runtime.CError Err = new Runtime.CError(); // 出错信息
        /// <summary>
        /// First token of the range still being parsed. DelToken moves it to the following token
        /// when the current first token is removed, so after a full reduction it is the token that
        /// carries the finished tree.
        /// </summary>
        private CToken BeginToken = null;   // 开始的Token
        /// <summary>
        /// Last token of the range, compared by identity to end scans. DelToken moves it back to
        /// the preceding token when the current last token is removed.
        /// </summary>
        private CToken EndToken = null;     // 结束的Token


        /// <summary>
        /// Root of the finished tree. It is set only when ChangeToTree reaches a range with no
        /// brackets and reduces it successfully, so it stays null after any earlier failure.
        /// </summary>
        private CExpNode Root = null;       // 表达式的语法树


        /// <summary>
        /// When true, the system function library is never searched, and a name matched in FunLib
        /// becomes a SystemFunction node instead of a FunctionScript node.
        /// </summary>
        private bool IsSystemFun = false;                 // 是否为在制作系统函数



        // 封装好的类，在此类的外界只看的到这个公共的构造函数
        // 构造函数包括全部内容
        public CExpression(CToken Begin, CToken End, ScriptRun.CFunCodeHead theFunCodeHead, Runtime.CFunLib theFunLib, bool IsSysFun)
        {
            // The token list passed in is modified in place: tokens are removed or turned into
            // ExpTree tokens. The outcome is read afterwards through GetExpTree and Err, not from
            // the tokens.
            BeginToken = Begin;
            EndToken = End;

            // FunCodeHead supplies the parameter and local variable names that GetVarNo searches;
            // when it is null no identifier counts as a variable, so every identifier is resolved
            // as a function name.
            FunCodeHead = theFunCodeHead;
            FunLib = theFunLib;

            IsSystemFun = IsSysFun;

            // 若检查表达式无错误，则接着生成语法树
            if (CheckExpToken())
            {
                // Tree building runs only after the checking pass succeeds, because it relies on
                // the bracket balance and the unary sign rewriting that CheckExpToken performs.
                // ChangeToTree records its own errors in Err, so its return value is not needed
                // here.
                ChangeToTree();
            }
        }


        // 步骤1：检查表达式的合法性及修正 ********************************
        private bool CheckExpToken()
        {
            // 修正表达式过程中的辅助变量
            int ParenthesisCount, SquareParenthesisCount;




            // Counts of currently open round and square brackets. A closing bracket that takes its
            // count below zero is an immediate error; a count left above zero after the scan is
            // reported as an unclosed bracket at the start of the range. A comma is accepted only
            // while at least one round bracket is open, since commas only separate function
            // arguments, so 'a , b' at the top level is ILLEGAL_COMMA.
            ParenthesisCount = 0;
            SquareParenthesisCount = 0;

            // Walks from BeginToken up to and including EndToken, rewriting tokens as it goes. If
            // BeginToken is null the loop does not run and the WANT_EXP check after it fires.
            CToken TokenTmp = BeginToken;
            while (TokenTmp != null)
            {
                // “表达式不能为空。”这儿不再判断，因为EndToken只能是同一等级的最后一个

                // 处理表达式中的符号
                if (TokenTmp.Type == ETokenType.Sign)
                {
                    // A plus is unary when nothing usable stands before it: it is first in the
                    // range, or follows an operator sign, an opening bracket, a comma or a
                    // keyword. Unary plus changes nothing, so the token is removed; for example '3
                    // * + 4' becomes '3 * 4'. When the range is only '+', DelToken records
                    // WANT_EXP instead of removing the last token.
                    if (TokenTmp.TokenString == "+")
                    {
                        // 加号前面是操作数
                        CToken TokenPrior = TokenTmp.Prior;
                        if (TokenTmp == BeginToken ||   // 加号为第一个token
                            TokenPrior == null ||     // 加号没有前继节点

                            // 加号前面紧接一个符号或括号
                            TokenPrior.Type == ETokenType.Sign ||
                            (TokenPrior.Type == ETokenType.BoundSign && TokenPrior.TokenString != ")" && TokenPrior.TokenString != "]") ||
                            TokenPrior.Type == ETokenType.Keyword)
                        {
                            // 正号无意义，删除
                            if (!DelToken(TokenTmp))
                                return false;
                        }
                    }
                    else if (TokenTmp.TokenString == "-")
                    {
                        // 减号前面是操作数或++ --
                        CToken TokenPrior = TokenTmp.Prior;
                        // A minus in the same unary positions is kept but renamed to '负', its
                        // unary form, which is looked up apart from the binary '-'. Unlike plus, a
                        // minus right after '++' or '--' stays binary: in 'a ++ - b' it subtracts
                        // b from 'a ++'.
                        if (TokenTmp == BeginToken ||   // 减号为第一个token
                            TokenPrior == null ||     // 减号没有前继节点

                            // 减号前面紧接一个符号或括号(除开++ --特例)
                            TokenPrior.Type == ETokenType.Sign && TokenPrior.TokenString != "++" && TokenPrior.TokenString != "--" ||
                            (TokenPrior.Type == ETokenType.BoundSign && TokenPrior.TokenString != ")" && TokenPrior.TokenString != "]") ||
                            TokenPrior.Type == ETokenType.Keyword)
                        {
                            // 将负号成“负”，用作正负号
                            TokenTmp.TokenString = "负";
                        }
                    }
                }


                // 处理表达式中的括号
                else if (TokenTmp.Type == ETokenType.BoundSign)
                {
                    // 处理括号，算法：若是左括号，则+1，进行匹配，若是右号，则-1计数，然后查看括号是否匹配
                    if (TokenTmp.TokenString == "(")
                    {
                        ParenthesisCount++;
                    }
                    else if (TokenTmp.TokenString == ")")
                    {
                        // The check runs per token, so in 'a ) + ( b' the count drops to -1 at the
                        // first ')' and that token is reported, even though the totals would
                        // balance.
                        if (--ParenthesisCount < 0)
                            return MakeErr(BrariTia.ErrMsg.ExpErrMsg.MORE_RIGHT_PARENTHESIS, TokenTmp);
                    }
                    else if (TokenTmp.TokenString == "[")
                    {
                        SquareParenthesisCount++;
                    }
                    else if (TokenTmp.TokenString == "]")
                    {
                        if (--SquareParenthesisCount < 0)
                            return MakeErr(BrariTia.ErrMsg.ExpErrMsg.MORE_RIGHT_SQUAREPARENTHESIS, TokenTmp);
                    }
                    // 省略括号，只是在函数体内，此时应该表达式如 Fun[a,b]; 语法分析时再次做处理
                    else if (TokenTmp.TokenString == "," && ParenthesisCount <= 0)
                        return MakeErr(BrariTia.ErrMsg.ExpErrMsg.ILLEGAL_COMMA, TokenTmp);
                }


                // 处理表达式中的整型、浮点型关键词
                else if (TokenTmp.Type == ETokenType.Keyword)
                {
                    // Int and Double keywords act as casts. When one stands alone inside round
                    // brackets, as in '( Int ) x', the brackets are removed and the keyword
                    // becomes an operator sign applied to what follows. A cast keyword anywhere
                    // else stays a Keyword token, which FindOp also accepts as an operator, so
                    // 'Int ( 3.1 )' works once its brackets have been reduced.
                    if (TokenTmp.KeywordID == EKeyword.Int || TokenTmp.KeywordID == EKeyword.Double)
                    {
                        // 将类型转换替换成函数
                        // “If (TokenTmp == BeginToken)”的情况若不是在大括号中的话会出错，如“Int aa = Int ( 3.1 ); ”
                        if (TokenTmp != BeginToken &&
                            TokenTmp.Prior.Type == ETokenType.BoundSign && TokenTmp.Prior.TokenString == "(" &&
                            TokenTmp != EndToken &&
                            TokenTmp.Next.Type == ETokenType.BoundSign && TokenTmp.Next.TokenString == ")")
                        {
                            // The '(' before the keyword was already counted, but its ')' is
                            // deleted before the scan reaches it, so the count is decremented here
                            // to keep the balance; an underflow is reported at that ')'.
                            TokenTmp.Type = ETokenType.Sign;
                            if (--ParenthesisCount < 0)
                                return MakeErr(BrariTia.ErrMsg.ExpErrMsg.MORE_RIGHT_PARENTHESIS, TokenTmp.Next);
                            DelToken(TokenTmp.Prior);
                            DelToken(TokenTmp.Next);
                        }
                    }
                    else
                    {
                        // 将非类型转换的关键词变成错误，若有的话
                        TokenTmp.Type = ETokenType.Sign;
                    }
                }

                // 已做到最后一个Token
                if (TokenTmp == EndToken)
                    break;

                // 进行下一个Token的处理
                TokenTmp = TokenTmp.Next;
            }



            // ”左括号个数多于右括号的个数，“
            if (ParenthesisCount > 0)
                return MakeErr(BrariTia.ErrMsg.ExpErrMsg.MORE_LEFT_PARENTHESIS, BeginToken);
            // ”左方括号个数多于右方括号的个数“
            if (SquareParenthesisCount > 0)
                return MakeErr(BrariTia.ErrMsg.ExpErrMsg.MORE_LEFT_SQUAREPARENTHESIS, BeginToken);


            // 此段最后看BeginToken是否为null，若为null则表达式无内容，或两括号间为空
            // With no token there is no position to report.
            if (BeginToken == null)
                return Err.MakeErr(BrariTia.ErrMsg.ExpErrMsg.WANT_EXP);
            else
                return true;
        }




        // 步骤2: 生成语法树 (递归生成语法树)  ***************************
        private bool ChangeToTree()
        {

            // 对表达式进行语法分析
            while (true)
            {
                // ***** 一级 优先处理特殊表达式，如括号等

                // 得到括号的情况
                CToken TokenTmpBegin = BeginToken;
                // Each pass of the loop reduces one bracket pair to a single token and starts
                // again from the full range, so brackets are consumed innermost first. The loop
                // ends only by returning, on an error or once case 2 finds no brackets left.
                // Example: 'a * ( b + f ( c ) )' takes '( c )' as a call of f, then '( b + F )' as
                // a grouping, then parses 'a * G' as a plain expression.
                CToken TokenTmpEnd = EndToken;
                // GetBracket narrows the two locals to the first closing bracket and the last
                // opening bracket before it and returns a case number; with no brackets they keep
                // the whole range.
                int IsHaveBracket = GetBracket(ref TokenTmpBegin, ref TokenTmpEnd);


                // (1) 形如 ( (( a+F1(x+y) ) + F1(a+b) ) * b ) 中每个运算分开 形如 （ ）
                // (2) 形如 ( a+F1(x+y) ) 中每个运算分开 形如 （ ）
                // (3) 形如 [ a+x+y ] 中每个运算分开 形如 [ ]
                // (4) 形如 [ b ] 每个运算分开 形如 [ ]


                switch (IsHaveBracket)
                {
                    #region 0://其它情况——表示加一个括号，再变换
                    // Case 0 is an empty pair '( )'. It is legal only directly after an identifier
                    // that is not a variable, where it means a call with no arguments; at the
                    // start of the range or after anything else it is BLANK_PARENTHESIS.
                    case 0:

                        // 无“(”前面必须为识别符属于函数 或者后面跟“）”跟错误
                        if (TokenTmpBegin == BeginToken || TokenTmpBegin.Prior.Type != ETokenType.Id)
                            return MakeErr(BrariTia.ErrMsg.ExpErrMsg.BLANK_PARENTHESIS, TokenTmpBegin);

                        // 变量后面不能跟括号
                        if (GetVarNo(TokenTmpBegin.Prior.TokenString) >= 0)
                            return MakeErr(BrariTia.ErrMsg.ExpErrMsg.NO_OPERAND_BEHIND_VAR, TokenTmpBegin);


                        { // 求标识符对应的函数号
                            // The list stays empty: a call with no arguments is matched against
                            // the libraries with zero parameter types.
                            BrariTia.Var.CVarInfoList ParaTypeList = new BrariTia.Var.CVarInfoList(); // 辅助域单变量数统计函数的参数列表
                            // CallFunState tells which library LikeFunNo indexes, and the switch
                            // further down reads the return type from that library. Every branch
                            // below that leaves LikeFunNo non-negative also sets CallFunState.
                            int CallFunState = 0; // LikeFunNo为最接近的一个，如果是系统函数也包含在函数库中，1：在函数库中，2：不在函数库中，为系统函数，3：内置函数
                            int LikeFunNo = -1; // 函数库中读出来的

                            // 先看是否在函数库中
                            if (FunLib != null)
                            {
                                // 得到标识符对应的函数号
                                LikeFunNo = FunLib.GetLikeFunNo(TokenTmpBegin.Prior.TokenString, ParaTypeList);

                                // A name found in FunLib may be only a near match. When it is not
                                // exact, the system library is asked next, or the internal library
                                // directly if IsSystemFun is set or no system library exists. An
                                // exact match there wins with state 2 or 3, and a system near
                                // match still tries the internal library for an exact one;
                                // otherwise the FunLib entry is kept with state 1.
                                if (LikeFunNo >= 0)
                                {
                                    int NewLikeFunNo = -1; // 系统函数和内置函数中读出来的
                                    // IsTheSameFun separates an exact match in parameter count and
                                    // types from the closest candidate returned by GetLikeFunNo.
                                    if (false == FunLib.IsTheSameFun(LikeFunNo, ParaTypeList))
                                    {
                                        // 查看系统函数库中是否能找到参数个数、参数类型完全匹配的函数
                                        if (IsSystemFun || ScriptRun.SystemFunLib.FunLib == null)
                                        {
                                            NewLikeFunNo = ScriptRun.InternalFunLib.GetLikeFunNo(TokenTmpBegin.Prior.TokenString, ParaTypeList);
                                            if (NewLikeFunNo >= 0)
                                            {
                                                if (false == ScriptRun.InternalFunLib.IsTheSameFun(NewLikeFunNo, ParaTypeList))
                                                {
                                                    CallFunState = 1;
                                                }
                                                else
                                                {
                                                    LikeFunNo = NewLikeFunNo;
                                                    CallFunState = 3;
                                                }
                                            }
                                            else
                                            {
                                                CallFunState = 1;
                                            }
                                        }
                                        else
                                        {
                                            NewLikeFunNo = ScriptRun.SystemFunLib.FunLib.GetLikeFunNo(TokenTmpBegin.Prior.TokenString, ParaTypeList);
                                            if (NewLikeFunNo >= 0)
                                            {
                                                if (false == ScriptRun.SystemFunLib.FunLib.IsTheSameFun(NewLikeFunNo, ParaTypeList))
                                                {
                                                    // 系统函数中能没有找到适合的函数，则到内置函数中去查找
                                                    NewLikeFunNo = ScriptRun.InternalFunLib.GetLikeFunNo(TokenTmpBegin.Prior.TokenString, ParaTypeList);
                                                    if (NewLikeFunNo >= 0)
                                                    {
                                                        if (false == ScriptRun.InternalFunLib.IsTheSameFun(NewLikeFunNo, ParaTypeList))
                                                        {
                                                            CallFunState = 1;
                                                        }
                                                        else
                                                        {
                                                            LikeFunNo = NewLikeFunNo;
                                                            CallFunState = 3;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        CallFunState = 1;
                                                    }
                                                }
                                                else
                                                {
                                                    LikeFunNo = NewLikeFunNo;
                                                    CallFunState = 2;
                                                }
                                            }
                                            else
                                            {
                                                CallFunState = 1;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // 由于此产生的函数和编译后的函数完全相同，表示在执行
                                        // 不能将其看成函数库中的函数
                                        CallFunState = 1;
                                    }
                                }
                            }

                            // 是否在系统函数库中
                            if (LikeFunNo < 0 && !IsSystemFun && ScriptRun.SystemFunLib.FunLib != null)
                            {
                                // 得到标识符对应的函数号
                                LikeFunNo = ScriptRun.SystemFunLib.FunLib.GetLikeFunNo(TokenTmpBegin.Prior.TokenString, ParaTypeList);

                                // Reached only when FunLib gave nothing and IsSystemFun is not
                                // set. A system entry that is not an exact match is still replaced
                                // by an exact internal match if one exists; otherwise the system
                                // entry is used with state 2.
                                if (LikeFunNo >= 0)             // 在函数库中读出来的
                                {
                                    int NewLikeFunNo = -1;      // 内置函数中读出来的

                                    if (false == ScriptRun.SystemFunLib.FunLib.IsTheSameFun(LikeFunNo, ParaTypeList))
                                    {
                                        // 查看系统函数库中是否能找到参数个数、参数类型完全匹配的函数
                                        NewLikeFunNo = ScriptRun.InternalFunLib.GetLikeFunNo(TokenTmpBegin.Prior.TokenString, ParaTypeList);
                                        if (NewLikeFunNo >= 0)
                                        {
                                            if (false == ScriptRun.InternalFunLib.IsTheSameFun(NewLikeFunNo, ParaTypeList))
                                            {
                                                CallFunState = 2;
                                            }
                                            else
                                            {
                                                LikeFunNo = NewLikeFunNo;
                                                CallFunState = 3;
                                            }
                                        }
                                        else
                                        {
                                            CallFunState = 2;
                                        }
                                    }
                                    else
                                    {
                                        CallFunState = 2;
                                    }
                                }
                            }

                            // 是否在标准函数库中 或内置函数库中
                            if (LikeFunNo < 0)
                            {
                                // 得到标识符对应的函数号
                                LikeFunNo = ScriptRun.InternalFunLib.GetLikeFunNo(TokenTmpBegin.Prior.TokenString, ParaTypeList);
                                // The internal library is queried whenever no earlier library
                                // matched, so on failure LikeFunNo holds the internal library's
                                // negative answer.
                                if (LikeFunNo >= 0)
                                {
                                    CallFunState = 3;
                                }
                            }



                            if (LikeFunNo < 0)
                            {
                                // The error therefore reflects that last lookup: -2 means a wrong
                                // number of arguments, -3 wrong argument types, and any other
                                // negative value that no function of that name exists.
                                if (LikeFunNo == -2)    // 对于所有的函数而言，参数数量不正确
                                    return MakeErr(BrariTia.ErrMsg.ExpErrMsg.INVALID_NUMBER_OF_PARA, TokenTmpBegin);
                                else if (LikeFunNo == -3) // 所有的函数都认为参数类型不正确
                                    return MakeErr(BrariTia.ErrMsg.ExpErrMsg.INVALID_TYPE_OF_PARA, TokenTmpBegin);
                                else return MakeErr(BrariTia.ErrMsg.ExpErrMsg.UNFIND_FUNCTION, TokenTmpBegin);
                            }
                            else
                            {
                                // A call without arguments has no children. RunNo is the index in
                                // whichever library CallFunState names, and Text keeps the called
                                // name.
                                CExpNode TreeNode = new CExpNode();

                                switch (CallFunState)
                                {
                                    case 1:
                                        if (IsSystemFun)     // 用户函数库中没有，而且是在函数库中
                                            TreeNode.Type = EExpNodeType.SystemFunction; // 定义为系统函数
                                        else
                                            TreeNode.Type = EExpNodeType.FunctionScript; // 函数类型
                                        // FunLib is non-null here because state 1 is only ever set
                                        // inside the FunLib check above.
                                        TreeNode.ResultType = FunLib.Fun[LikeFunNo].FunCodeHead.ReturnType; // 函数返回类型
                                        break;
                                    case 2:
                                        TreeNode.Type = EExpNodeType.SystemFunction; // 系统函数类型
                                        TreeNode.ResultType = ScriptRun.SystemFunLib.FunLib.Fun[LikeFunNo].FunCodeHead.ReturnType; // 函数返回类型
                                        break;
                                    case 3:
                                        TreeNode.Type = EExpNodeType.InternalFunction;    // 内置函数
                                        TreeNode.ResultType = ScriptRun.InternalFunLib.Fun[LikeFunNo].ReturnType; // 内置函数类型
                                        break;
                                    default:
                                        return MakeErr(BrariTia.ErrMsg.ExpErrMsg.UNFIND_FUNCTION, TokenTmpBegin);
                                }
                                TreeNode.RunNo = LikeFunNo;
                                TreeNode.Text = TokenTmpBegin.Prior.TokenString;


                                // 暂将当前函数节点放到最后一个参数的Token中
                                TokenTmpBegin.Prior.Type = ETokenType.ExpTree;
                                TreeNode.CharNo = TokenTmpBegin.CharNo;
                                TreeNode.ColNo = TokenTmpBegin.ColNo;
                                TreeNode.RowNo = TokenTmpBegin.RowNo;
                                // The identifier token before '(' becomes the ExpTree token of the
                                // call, so once the brackets are removed the call occupies a
                                // single token and later passes treat it as an operand. Unlike
                                // case 1, the node takes its position from the '(' token.
                                TokenTmpBegin.Prior.ExpTree = TreeNode;
                                // Both brackets are removed while the identifier stays; DelToken
                                // updates BeginToken or EndToken when either bracket sits at an
                                // end of the range.
                                DelToken(TokenTmpBegin);
                                DelToken(TokenTmpEnd);
                            }

                            // Leaves the switch, and the while loop looks for the next bracket
                            // pair.
                            break;
                        }
                    #endregion


                    #region 1:       // 函数表达式但没有参数
                    // Case 1 is a round pair with content. With no identifier before it, it is a
                    // grouping: the content is reduced to one tree token and the brackets are
                    // dropped, so '( a + b ) * c' becomes 'T * c' for a later pass.
                    case 1:
                        // 无“(”前面必须为识别符属于函数 或者后面跟“）”跟错误
                        if (TokenTmpBegin == BeginToken || TokenTmpBegin.Prior.Type != ETokenType.Id)
                        {
                            if (!ChangeEveryOp(TokenTmpBegin.Next, TokenTmpEnd.Prior, 12))
                                return false;
                            // The brackets are removed only after the content is reduced, because
                            // the content range is given by the tokens next to them.
                            DelToken(TokenTmpBegin);
                            DelToken(TokenTmpEnd);
                            break;
                        }

                        // 变量后面不能跟括号
                        if (GetVarNo(TokenTmpBegin.Prior.TokenString) >= 0)
                            return MakeErr(BrariTia.ErrMsg.ExpErrMsg.NO_OPERAND_BEHIND_VAR, TokenTmpBegin);

                        { // 产生参数表，把每个参数变成语法树，然后函数找匹配
                            int FunParaNumber;
                            // With an identifier before it, the content is an argument list.
                            // ChangeFunPara reduces each argument to one tree token and removes
                            // the commas, leaving '( T1 T2 ... )'; it returns the argument count,
                            // or -1 after recording an error.
                            FunParaNumber = ChangeFunPara(TokenTmpBegin.Next, TokenTmpEnd.Prior);
                            if (FunParaNumber < 0)
                            {
                                return false;
                            }


                            // Filled below with the argument result types in call order; the
                            // library lookups match against this list.
                            BrariTia.Var.CVarInfoList ParaTypeList = new BrariTia.Var.CVarInfoList(); // 辅助域单变量数统计函数的参数列表
                            CExpNode TreeNode = new CExpNode();
                            TreeNode.Text = TokenTmpBegin.Prior.TokenString;


                            // As in case 0, the identifier token carries the call node, here
                            // positioned at the name itself.
                            TokenTmpBegin.Prior.Type = ETokenType.ExpTree;
                            TreeNode.CharNo = TokenTmpBegin.Prior.CharNo;
                            TreeNode.ColNo = TokenTmpBegin.Prior.ColNo;
                            TreeNode.RowNo = TokenTmpBegin.Prior.RowNo;
                            TokenTmpBegin.Prior.ExpTree = TreeNode;

                            // 相应左括号下一个
                            CToken TokenTmpForPara = TokenTmpBegin.Next;

                            // 取函数参数
                            CExpNode TreeNodeTmp = TreeNode;
                            // Chains the argument trees under the call: the first becomes Son and
                            // each later one the Next of the one before. For 'f ( T1 T2 )' this
                            // gives f.Son as T1's tree and its Next as T2's tree, with
                            // ParaTypeList holding their two result types.
                            for (int i = 0; i < FunParaNumber; i++)
                            {
                                if (i == 0)
                                {
                                    TreeNodeTmp.Son = TokenTmpForPara.ExpTree;
                                    TreeNodeTmp = TreeNodeTmp.Son; // 函数的第一个参数
                                    BrariTia.Var.CVarInfo ParaInfo = new BrariTia.Var.CVarInfo();
                                    ParaInfo.VarType = TreeNodeTmp.ResultType;
                                    ParaTypeList.AddVar(ParaInfo);
                                }
                                else
                                {
                                    TreeNodeTmp.Next = TokenTmpForPara.ExpTree;
                                    TreeNodeTmp = TreeNodeTmp.Next;
                                    BrariTia.Var.CVarInfo ParaInfo = new BrariTia.Var.CVarInfo();
                                    ParaInfo.VarType = TreeNodeTmp.ResultType;
                                    ParaTypeList.AddVar(ParaInfo);
                                }
                                // Advances before removing the token just passed, so the walk
                                // never follows links from a removed token; afterwards only the
                                // brackets surround the name.
                                TokenTmpForPara = TokenTmpForPara.Next;
                                DelToken(TokenTmpForPara.Prior);
                            }



                            // 很多步判断，先是在函数库中找，如没有则在系统函数库中找
                            // 若系统函数库中如没有则在内置函数库中找，如没有则出错

                            int CallFunState = 0; // LikeFunNo为最接近的一个，如果是系统函数也包含在函数库中，1：在函数库中，2：不在函数库中，为系统函数，3：内置函数
                            // Same library order as in case 0, now with the real argument types:
                            // FunLib first, then the system library unless IsSystemFun is set,
                            // then the internal library, with an exact match in a later library
                            // replacing a near match in an earlier one.
                            int LikeFunNo = -1; // 函数库中读出来的


                            // 先看是否在函数库中
                            // 先用上述先得ParaTypeList方法计算所有参与调用函数
                            if (FunLib != null)
                            {
                                // 得到标识符对应的函数号
                                LikeFunNo = FunLib.GetLikeFunNo(TokenTmpBegin.Prior.TokenString, ParaTypeList);

                                // Found in FunLib: keep it unless the system or internal library
                                // has an exact match.
                                if (LikeFunNo >= 0)             // 在函数库中读出来的
                                {
                                    int NewLikeFunNo = -1;      // 系统函数和内置函数中读出来的
                                    if (false == FunLib.IsTheSameFun(LikeFunNo, ParaTypeList))
                                    {
                                        // 查看系统函数库中是否能找到参数个数、参数类型完全匹配的函数
                                        if (IsSystemFun || ScriptRun.SystemFunLib.FunLib == null)
                                        {
                                            NewLikeFunNo = ScriptRun.InternalFunLib.GetLikeFunNo(TokenTmpBegin.Prior.TokenString, ParaTypeList);
                                            if (NewLikeFunNo >= 0)
                                            {
                                                if (false == ScriptRun.InternalFunLib.IsTheSameFun(NewLikeFunNo, ParaTypeList))
                                                {
                                                    CallFunState = 1;
                                                }
                                                else
                                                {
                                                    LikeFunNo = NewLikeFunNo;
                                                    CallFunState = 3;
                                                }
                                            }
                                            else
                                            {
                                                CallFunState = 1;
                                            }
                                        }
                                        else
                                        {
                                            NewLikeFunNo = ScriptRun.SystemFunLib.FunLib.GetLikeFunNo(TokenTmpBegin.Prior.TokenString, ParaTypeList);
                                            if (NewLikeFunNo >= 0)
                                            {
                                                if (false == ScriptRun.SystemFunLib.FunLib.IsTheSameFun(NewLikeFunNo, ParaTypeList))
                                                {
                                                    // 系统函数中能没有找到适合的函数，则到内置函数中去查找
                                                    NewLikeFunNo = ScriptRun.InternalFunLib.GetLikeFunNo(TokenTmpBegin.Prior.TokenString, ParaTypeList);
                                                    if (NewLikeFunNo >= 0)
                                                    {
                                                        if (false == ScriptRun.InternalFunLib.IsTheSameFun(NewLikeFunNo, ParaTypeList))
                                                        {
                                                            CallFunState = 1;
                                                        }
                                                        else
                                                        {
                                                            LikeFunNo = NewLikeFunNo;
                                                            CallFunState = 3;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        CallFunState = 1;
                                                    }
                                                }
                                                else
                                                {
                                                    LikeFunNo = NewLikeFunNo;
                                                    CallFunState = 2;
                                                }
                                            }
                                            else
                                            {
                                                CallFunState = 1;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        CallFunState = 1;
                                    }
                                }
                            }

                            // 是否在系统函数库中
                            if (LikeFunNo < 0 && !IsSystemFun && ScriptRun.SystemFunLib.FunLib != null)
                            {
                                // 得到标识符对应的函数号
                                LikeFunNo = ScriptRun.SystemFunLib.FunLib.GetLikeFunNo(TokenTmpBegin.Prior.TokenString, ParaTypeList);

                                // Only reached with nothing from FunLib; an exact internal match
                                // replaces a near system match.
                                if (LikeFunNo >= 0)             // 在函数库中读出来的
                                {
                                    int NewLikeFunNo = -1;      // 内置函数中读出来的

                                    if (false == ScriptRun.SystemFunLib.FunLib.IsTheSameFun(LikeFunNo, ParaTypeList))
                                    {
                                        // 查看系统函数库中是否能找到参数个数、参数类型完全匹配的函数
                                        NewLikeFunNo = ScriptRun.InternalFunLib.GetLikeFunNo(TokenTmpBegin.Prior.TokenString, ParaTypeList);
                                        if (NewLikeFunNo >= 0)
                                        {
                                            if (false == ScriptRun.InternalFunLib.IsTheSameFun(NewLikeFunNo, ParaTypeList))
                                            {
                                                CallFunState = 2;
                                            }
                                            else
                                            {
                                                LikeFunNo = NewLikeFunNo;
                                                CallFunState = 3;
                                            }
                                        }
                                        else
                                        {
                                            CallFunState = 2;
                                        }
                                    }
                                    else
                                    {
                                        CallFunState = 2;
                                    }
                                }
                            }

                            // As in case 0, the internal library is queried last whenever nothing
                            // matched, so its return code decides the error below.
                            if (LikeFunNo < 0)
                            {
                                // 得到标识符对应的函数号
                                LikeFunNo = ScriptRun.InternalFunLib.GetLikeFunNo(TokenTmpBegin.Prior.TokenString, ParaTypeList);
                                if (LikeFunNo >= 0)
                                {
                                    CallFunState = 3;
                                }
                            }

                            if (LikeFunNo < 0)
                            {
                                if (LikeFunNo == -2)    // 对于所有的函数而言，参数数量不正确
                                    return MakeErr(BrariTia.ErrMsg.ExpErrMsg.INVALID_NUMBER_OF_PARA, TokenTmpBegin);
                                else if (LikeFunNo == -3) // 所有的函数都认为参数类型不正确
                                    return MakeErr(BrariTia.ErrMsg.ExpErrMsg.INVALID_TYPE_OF_PARA, TokenTmpBegin);
                                else return MakeErr(BrariTia.ErrMsg.ExpErrMsg.UNFIND_FUNCTION, TokenTmpBegin);
                            }
                            else
                            {
                                switch (CallFunState)
                                {
                                    case 1:
                                        if (IsSystemFun)     // 用户函数库中没有，而且是在函数库中
                                            TreeNode.Type = EExpNodeType.SystemFunction; // 定义为系统函数
                                        else
                                            TreeNode.Type = EExpNodeType.FunctionScript; // 函数类型
                                        TreeNode.ResultType = FunLib.Fun[LikeFunNo].FunCodeHead.ReturnType; // 函数返回类型
                                        // 再检查参数类型是否正确
                                        if (!CheckParaType(TreeNode, FunLib.Fun[LikeFunNo].FunCodeHead.ParaVar))
                                            return MakeErr(BrariTia.ErrMsg.ExpErrMsg.INVALID_TYPE_OF_PARA, TokenTmpBegin);
                                        break;
                                    case 2:
                                        TreeNode.Type = EExpNodeType.SystemFunction; // 系统函数类型
                                        TreeNode.ResultType = ScriptRun.SystemFunLib.FunLib.Fun[LikeFunNo].FunCodeHead.ReturnType; // 函数返回类型
                                        // 再检查参数类型是否正确
                                        if (!CheckParaType(TreeNode, ScriptRun.SystemFunLib.FunLib.Fun[LikeFunNo].FunCodeHead.ParaVar))
                                            return MakeErr(BrariTia.ErrMsg.ExpErrMsg.INVALID_TYPE_OF_PARA, TokenTmpBegin);
                                        break;
                                    case 3:
                                        TreeNode.Type = EExpNodeType.InternalFunction;    // 内置函数
                                        TreeNode.ResultType = ScriptRun.InternalFunLib.Fun[LikeFunNo].ReturnType; // 内置函数类型
                                        // 再检查参数类型是否正确
                                        if (!CheckParaType(TreeNode, ScriptRun.InternalFunLib.Fun[LikeFunNo].ParaVar))
                                            return MakeErr(BrariTia.ErrMsg.ExpErrMsg.INVALID_TYPE_OF_PARA, TokenTmpBegin);
                                        break;
                                    default:
                                        return MakeErr(BrariTia.ErrMsg.ExpErrMsg.UNFIND_FUNCTION, TokenTmpBegin);
                                }
                                TreeNode.RunNo = LikeFunNo;

                                // The brackets are removed only after the call is fully typed,
                                // leaving the identifier token alone to hold the call tree.
                                DelToken(TokenTmpBegin);
                                DelToken(TokenTmpEnd);
                            }



                            break;
                        }
                    #endregion


                    #region 2:       // 纯粹的表达式	
                    case 2:
                        // Case 2: no brackets remain, so the whole range is parsed by operator
                        // priority from level 12 down. On success the range has shrunk to one
                        // token.
                        if (!ChangeEveryOp(TokenTmpBegin, TokenTmpEnd, 12))   // 从最高等级12降到1
                            return false;   // 出现错误时，将错误信息推出去
                        else
                        {
                            // BeginToken is read instead of the local TokenTmpBegin because
                            // DelToken keeps the field current, while the local may point at a
                            // token removed during reduction, such as 'a' in 'a + b'.
                            Root = BeginToken.ExpTree;
                            return true;
                        }
                    #endregion


                    #region 3:                                  // 数组表达式但没有参数
                    // Case 3 is '[ ]' with nothing inside, where an array subscript is required.
                    case 3:
                        return MakeErr(BrariTia.ErrMsg.ExpErrMsg.WANT_ARRAY_SUB, TokenTmpBegin);
                    #endregion

                    #region 4://数组表达式参数没有括号	
                    // Case 4 is a square pair with content: the index is reduced to one tree
                    // token, ']' is removed, and '[' is renamed '[]' and typed as an operator
                    // sign. A later pass then sees 'a [] T', and FindOp splits it like a binary
                    // operator, giving a node with the array as first child and the index as
                    // second, which is the shape TypeIsVar and SetOpResultType2ArrayElement read.
                    case 4:
                        if (!ChangeEveryOp(TokenTmpBegin.Next, TokenTmpEnd.Prior, 12))
                            return false;
                        DelToken(TokenTmpEnd);
                        TokenTmpBegin.Type = ETokenType.Sign;
                        TokenTmpBegin.TokenString = "[]";
                        break;
                    #endregion

                    // GetBracket returned -1 and has already recorded the error.
                    default:    // 括号有错误
                        return false;
                }
            } // "while(true)" 表达式中的最外层循环体
        }


        // 得到函数的参数的个数
        // 函数的参数中可能存在很多的逗号，如a,(b+test(x,y))+d,g，应该是有4个参数
        // 每次变换一个参数(如果需要类型转换的话也转换)到节点，然后放弃Token
        // 第一个逗号前后分别为Token1，Token2，第2个逗号前后分别为Token1 Token3,
        // 第"个VarNumber"个逗号前后分别为TokenOld1,TokenNow1,末尾为TokenOldEND,TokenNowEND
        // TokenTmpBegin,TokenTmpEnd 当前函数的参数列表
        private int ChangeFunPara(CToken TokenTmpBegin, CToken TokenTmpEnd)
        {
            // 第一个参数前就是逗号
            if (TokenTmpBegin.Type == ETokenType.BoundSign && TokenTmpBegin.TokenString == ",")
            {
                // Because brackets are reduced innermost first, a nested call such as 'test ( x ,
                // y )' is already one token here, so every comma left in this range separates this
                // call's own arguments. A leading comma means the first argument is missing.
                MakeErr("逗号前缺少函数的参数。", TokenTmpBegin);
                return -1;
            }



            // TokenOld marks the token before the current argument: the '(' at first, then the
            // most recent comma. Each argument is the run from TokenOld.Next to the token before
            // the next comma.
            CToken TokenOld = TokenTmpBegin.Prior;  // 上一个逗号
            CToken TokenNow = TokenTmpBegin;    // 加字数函数名后开始的Token
            int ParaCount = 0;
            // Stops at the token after TokenTmpEnd, which is the call's ')'.
            while (TokenNow != TokenTmpEnd.Next) // 没有达到括号内的最后一个token为止
            {
                // At each comma the argument before it is reduced, and the previous comma is
                // deleted once it is no longer needed as a boundary. On the first comma TokenOld
                // is still the '(' bracket, which must stay, hence the ParaCount greater than 1
                // test. Trace for 'f ( a + 1 , b , 2 )': the first comma reduces 'a + 1', the
                // second reduces 'b' and deletes the first comma, and the tail '2' is reduced
                // after the loop.
                if (TokenNow.Type == ETokenType.BoundSign && TokenNow.TokenString == ",") // 碰到","，则表达式终。若只有一个",",形如Fun(a,)
                {
                    // 得到函数参数个数+1
                    ParaCount++;

                    // 对表达式进行语法分析,也有可能是一个token即一个变量,如f(x,3.1,"hhh",y) 这就是参数
                    if (TokenOld.Next == TokenNow)
                    {
                        // Two adjacent commas, as in 'f ( a , , b )', leave an empty argument.
                        MakeErr("逗号前缺少函数的参数。", TokenNow);
                        return -1;
                    }


                    // 获得参数的解析树
                    if (!ChangeEveryOp(TokenOld.Next, TokenNow.Prior, 12))
                        return -1;
                    else
                    {
                        // 除第一个逗号(函数参数)外，其他都要删除
                        if (ParaCount > 1)
                            DelToken(TokenOld);
                        TokenOld = TokenNow;
                    }
                }

                // 下一个
                TokenNow = TokenNow.Next;
            }

            // 看看是否分离出最后一个参数
            if (TokenOld == TokenTmpEnd) // 原始串是Fun(a,) 这种情况
            {
                // TokenOld equal to TokenTmpEnd means the last token before ')' is a comma, as in
                // 'f ( a , )'.
                MakeErr("逗号后缺少函数的参数。", TokenOld);
                return -1;
            }
            else if (!ChangeEveryOp(TokenOld.Next, TokenTmpEnd, 12))           // 对函数表达式进行分析
                return -1;


            // Removes the last remaining comma; with no comma TokenOld is still the '(' and is
            // kept. The argument count is the comma count plus one, so 3 for the trace above.
            if (ParaCount > 0)
                DelToken(TokenOld);
            return ParaCount + 1; // 得到函数的参数个数
        }



        // 得到每个操作对应的表达式
        // 补充两个参数TokenTmpBegin, TokenTmpEnd
        private bool ChangeEveryOp(CToken TokenTmpBegin, CToken TokenTmpEnd, int PRINo)
        {
            // Reduces the range TokenTmpBegin to TokenTmpEnd to a single ExpTree token, recursing
            // on the parts on each side of the chosen operator; brackets are already gone when it
            // is called. PRINo is the highest priority level searched, and callers start at 12.
            CExpNode TreeNode;

            #region 99    只有一个Token变量或常量
            // A single token is a leaf: it is converted in place into an ExpTree token holding a
            // new node, or accepted as is when an earlier step already made it a tree.
            if (TokenTmpBegin == TokenTmpEnd)
            {
                TreeNode = new CExpNode();

                switch (TokenTmpBegin.Type)
                {
                    case ETokenType.IntConst:
                        TreeNode.Type = EExpNodeType.Const;
                        // Only a lowercase 'x' as the second character selects base 16, and
                        // Convert.ToInt32 with base 16 accepts the '0x' prefix itself. Any
                        // conversion failure, overflow or bad digits alike, is reported as
                        // INT_TOO_LARGE.
                        try
                        {
                            // 以0x开头的的表示16进制的整数
                            if (TokenTmpBegin.TokenString != null && TokenTmpBegin.TokenString.Length > 2 &&
                                TokenTmpBegin.TokenString[1] == 'x')
                                TreeNode.Value.SetValue(Convert.ToInt32(TokenTmpBegin.TokenString, 16));
                            else
                                TreeNode.Value.SetValue(Convert.ToInt32(TokenTmpBegin.TokenString));
                        }
                        catch
                        {
                            return MakeErr(BrariTia.ErrMsg.ExpErrMsg.INT_TOO_LARGE, TokenTmpBegin);
                        }
                        TreeNode.CharNo = TokenTmpBegin.CharNo;
                        TreeNode.ColNo = TokenTmpBegin.ColNo;
                        TreeNode.RowNo = TokenTmpBegin.RowNo;
                        TreeNode.ResultType = Var.EVarType.Int;
                        // From here the token counts as an operand: FindOp skips it, and the
                        // operator branches read its ExpTree.
                        TokenTmpBegin.Type = ETokenType.ExpTree;    // 修改了类型
                        TokenTmpBegin.ExpTree = TreeNode;
                        return true;        // 得到一个数值

                    case ETokenType.DoubleConst:
                        TreeNode.Type = EExpNodeType.Const;
                        try
                        {
                            TreeNode.Value.SetValue(Convert.ToDouble(TokenTmpBegin.TokenString));
                        }
                        catch
                        {
                            return MakeErr(BrariTia.ErrMsg.ExpErrMsg.DOUBLE_TOO_LARGE, TokenTmpBegin);
                        }
                        TreeNode.CharNo = TokenTmpBegin.CharNo;
                        TreeNode.ColNo = TokenTmpBegin.ColNo;
                        TreeNode.RowNo = TokenTmpBegin.RowNo;
                        TreeNode.ResultType = Var.EVarType.Double;
                        TokenTmpBegin.Type = ETokenType.ExpTree;    // 修改了类型
                        TokenTmpBegin.ExpTree = TreeNode;
                        return true;        // 得到一个数值


                    case ETokenType.StringConst:
                        TreeNode.Type = EExpNodeType.Const;
                        try
                        {
                            // Drops the first and last characters, the quotes, so a 4-character
                            // token with quotes around ab yields ab. A token shorter than 2
                            // characters makes Substring throw, which becomes STRING_WRONG.
                            TreeNode.Value.SetValue(TokenTmpBegin.TokenString.Substring(1, TokenTmpBegin.TokenString.Length - 2));
                        }
                        catch
                        {
                            return MakeErr(BrariTia.ErrMsg.ExpErrMsg.STRING_WRONG, TokenTmpBegin);
                        }
                        TreeNode.CharNo = TokenTmpBegin.CharNo;
                        TreeNode.ColNo = TokenTmpBegin.ColNo;
                        TreeNode.RowNo = TokenTmpBegin.RowNo;
                        TreeNode.ResultType = Var.EVarType.String;
                        TokenTmpBegin.Type = ETokenType.ExpTree;    // 修改了类型
                        TokenTmpBegin.ExpTree = TreeNode;
                        return true;        // 得到一个数值

                    case ETokenType.Id:
                        // An identifier is a variable if GetVarNo finds it among the current
                        // function's parameters or locals; otherwise it is taken as the name of a
                        // function used without brackets and resolved like case 0 of ChangeToTree.
                        int VarNo = GetVarNo(TokenTmpBegin.TokenString);
                        if (VarNo >= 0)
                        {
                            TreeNode.Type = EExpNodeType.Var;
                            TreeNode.VarNo = VarNo;

                            // Variable numbers put parameters first and locals after them, so a
                            // number at or above the parameter count is shifted back to index the
                            // local list: with 2 parameters, VarNo 3 is local index 1. FunCodeHead
                            // is non-null here because GetVarNo returns -1 without it.
                            if (VarNo < FunCodeHead.ParaVar.GetVarNumber())
                                TreeNode.ResultType = FunCodeHead.ParaVar.GetVarType(VarNo);
                            else
                                TreeNode.ResultType = FunCodeHead.AutoVar.GetVarType(VarNo - FunCodeHead.ParaVar.GetVarNumber());
                        }
                        else
                        {
                            // The parameter type list stays empty, so a bare name is matched as a
                            // call with no arguments.
                            BrariTia.Var.CVarInfoList ParaTypeList = new BrariTia.Var.CVarInfoList(); // 辅助域单变量数统计函数的参数列表
                            int CallFunState = 0; // LikeFunNo为最接近的一个，如果是系统函数也包含在函数库中，1：在函数库中，2：不在函数库中，为系统函数，3：内置函数
                            int LikeFunNo = -1; // 函数库中读出来的

                            // 先看是否在函数库中
                            if (FunLib != null)
                            {
                                // 得到标识符对应的函数号
                                LikeFunNo = FunLib.GetLikeFunNo(TokenTmpBegin.TokenString, ParaTypeList);

                                // Same precedence as the two other copies of this lookup: FunLib,
                                // then the system library, then the internal library, with exact
                                // matches replacing near ones.
                                if (LikeFunNo >= 0)             // 在函数库中读出来的
                                {
                                    int NewLikeFunNo = -1;      // 系统函数和内置函数中读出来的
                                    if (false == FunLib.IsTheSameFun(LikeFunNo, ParaTypeList))
                                    {
                                        // 查看系统函数库中是否能找到参数个数、参数类型完全匹配的函数
                                        if (IsSystemFun || ScriptRun.SystemFunLib.FunLib == null)
                                        {
                                            NewLikeFunNo = ScriptRun.InternalFunLib.GetLikeFunNo(TokenTmpBegin.TokenString, ParaTypeList);
                                            if (NewLikeFunNo >= 0)
                                            {
                                                if (false == ScriptRun.InternalFunLib.IsTheSameFun(NewLikeFunNo, ParaTypeList))
                                                {
                                                    CallFunState = 1;
                                                }
                                                else
                                                {
                                                    LikeFunNo = NewLikeFunNo;
                                                    CallFunState = 3;
                                                }
                                            }
                                            else
                                            {
                                                CallFunState = 1;
                                            }
                                        }
                                        else
                                        {
                                            NewLikeFunNo = ScriptRun.SystemFunLib.FunLib.GetLikeFunNo(TokenTmpBegin.TokenString, ParaTypeList);
                                            if (NewLikeFunNo >= 0)
                                            {
                                                if (false == ScriptRun.SystemFunLib.FunLib.IsTheSameFun(NewLikeFunNo, ParaTypeList))
                                                {
                                                    // 系统函数中能没有找到适合的函数，则到内置函数中去查找
                                                    NewLikeFunNo = ScriptRun.InternalFunLib.GetLikeFunNo(TokenTmpBegin.TokenString, ParaTypeList);
                                                    if (NewLikeFunNo >= 0)
                                                    {
                                                        if (false == ScriptRun.InternalFunLib.IsTheSameFun(NewLikeFunNo, ParaTypeList))
                                                        {
                                                            CallFunState = 1;
                                                        }
                                                        else
                                                        {
                                                            LikeFunNo = NewLikeFunNo;
                                                            CallFunState = 3;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        CallFunState = 1;
                                                    }
                                                }
                                                else
                                                {
                                                    LikeFunNo = NewLikeFunNo;
                                                    CallFunState = 2;
                                                }
                                            }
                                            else
                                            {
                                                CallFunState = 1;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        CallFunState = 1;
                                    }
                                }
                            }

                            // 是否在系统函数库中
                            if (LikeFunNo < 0 && !IsSystemFun && ScriptRun.SystemFunLib.FunLib != null)
                            {
                                // 得到标识符对应的函数号
                                LikeFunNo = ScriptRun.SystemFunLib.FunLib.GetLikeFunNo(TokenTmpBegin.TokenString, ParaTypeList);

                                if (LikeFunNo >= 0)             // 在函数库中读出来的
                                {
                                    int NewLikeFunNo = -1;      // 内置函数中读出来的
                                    if (false == ScriptRun.SystemFunLib.FunLib.IsTheSameFun(LikeFunNo, ParaTypeList))
                                    {
                                        // 查看系统函数库中是否能找到参数个数、参数类型完全匹配的函数
                                        NewLikeFunNo = ScriptRun.InternalFunLib.GetLikeFunNo(TokenTmpBegin.TokenString, ParaTypeList);
                                        if (NewLikeFunNo >= 0)
                                        {
                                            if (false == ScriptRun.InternalFunLib.IsTheSameFun(NewLikeFunNo, ParaTypeList))
                                            {
                                                CallFunState = 2;
                                            }
                                            else
                                            {
                                                LikeFunNo = NewLikeFunNo;
                                                CallFunState = 3;
                                            }
                                        }
                                        else
                                        {
                                            CallFunState = 2;
                                        }
                                    }
                                    else
                                    {
                                        CallFunState = 2;
                                    }
                                }
                            }

                            // 是否在标准函数库中
                            if (LikeFunNo < 0)
                            {
                                // 得到标识符对应的函数号
                                LikeFunNo = ScriptRun.InternalFunLib.GetLikeFunNo(TokenTmpBegin.TokenString, ParaTypeList);
                                if (LikeFunNo >= 0)
                                {
                                    CallFunState = 3;
                                }
                            }

                            // The internal library's code decides the error as before, but a name
                            // found nowhere is reported as UNDEFINE_VAR rather than
                            // UNFIND_FUNCTION.
                            if (LikeFunNo < 0)
                            {
                                if (LikeFunNo == -2)    // 对于所有的函数而言，参数数量不正确
                                    return MakeErr(BrariTia.ErrMsg.ExpErrMsg.INVALID_NUMBER_OF_PARA, TokenTmpBegin);
                                else if (LikeFunNo == -3) // 所有的函数都认为参数类型不正确
                                    return MakeErr(BrariTia.ErrMsg.ExpErrMsg.INVALID_TYPE_OF_PARA, TokenTmpBegin);
                                else return MakeErr(BrariTia.ErrMsg.ExpErrMsg.UNDEFINE_VAR, TokenTmpBegin);
                            }
                            else
                            {
                                switch (CallFunState)
                                {
                                    case 1:
                                        if (IsSystemFun)     // 用户函数库中没有，而且是在函数库中
                                            TreeNode.Type = EExpNodeType.SystemFunction; // 定义为系统函数
                                        else
                                            TreeNode.Type = EExpNodeType.FunctionScript; // 函数类型
                                        TreeNode.RunNo = LikeFunNo;
                                        TreeNode.ResultType = FunLib.Fun[LikeFunNo].FunCodeHead.ReturnType; // 函数返回类型
                                        break;
                                    case 2:
                                        TreeNode.Type = EExpNodeType.SystemFunction; // 系统函数类型
                                        TreeNode.RunNo = LikeFunNo;
                                        TreeNode.ResultType = ScriptRun.SystemFunLib.FunLib.Fun[LikeFunNo].FunCodeHead.ReturnType; // 函数返回类型
                                        break;
                                    case 3:
                                        TreeNode.Type = EExpNodeType.InternalFunction;    // 内置函数
                                        TreeNode.RunNo = LikeFunNo;
                                        TreeNode.ResultType = ScriptRun.InternalFunLib.Fun[LikeFunNo].ReturnType; // 内置函数类型
                                        break;
                                    default:
                                        return MakeErr(BrariTia.ErrMsg.ExpErrMsg.UNDEFINE_VAR, TokenTmpBegin);
                                }
                            }
                        }
                        // Text and position are set for both variable and function leaves.
                        TreeNode.Text = TokenTmpBegin.TokenString;
                        TreeNode.CharNo = TokenTmpBegin.CharNo;
                        TreeNode.ColNo = TokenTmpBegin.ColNo;
                        TreeNode.RowNo = TokenTmpBegin.RowNo;
                        TokenTmpBegin.Type = ETokenType.ExpTree;    // 修改了类型
                        TokenTmpBegin.ExpTree = TreeNode;
                        return true;        // 得到一个数值

                    // A token already reduced by a bracket pass or an earlier recursive call is a
                    // finished operand.
                    case ETokenType.ExpTree:

                        return true;        // 得到一个数值


                    // Any other lone token, such as an operator sign with nothing around it,
                    // cannot stand as an expression.
                    default:    // 其他运算符不当做操作数

                        return MakeErr(BrariTia.ErrMsg.ExpErrMsg.WRONG_OPERATOR, TokenTmpBegin);
                }
            }

            #endregion   // 为一个常量或者变量等(只能是一个)，如果不是这样的应该出错
            else
            {
                #region 一般在一个运算操作的表达式的情况

                #region 优先级中
                // 找出剩余Token中等级最高的
                CToken FirstOp = FindOp(TokenTmpBegin, TokenTmpEnd, ref PRINo); // Token中的最优级的运算符
                // FindOp returns null when the range holds no operator at any level up to PRINo,
                // for example two operands side by side as in 'a b'. An error already recorded in
                // Err is kept instead of being replaced by UNFIND_OPERATOR.
                if (FirstOp == null)    // “该算式为空”自已加的错误信息
                {
                    if (Err.IsErr())
                        return false;
                    else
                        return MakeErr(BrariTia.ErrMsg.ExpErrMsg.UNFIND_OPERATOR, TokenTmpBegin);   // “找不到运算符”
                }


                #region 递归找出运算符前后的两个Token或两部分token以生成树
                // 优先级中第一个Token的左侧已经找到
                if (TokenTmpBegin != FirstOp &&    // 第一个Token不是符号
                    !ChangeEveryOp(TokenTmpBegin, FirstOp.Prior, PRINo))
                    return false;

                // 优先级中第一个Token的右侧已经找到
                if (TokenTmpEnd != FirstOp &&      // 第一个Token不是符号
                    !ChangeEveryOp(FirstOp.Next, TokenTmpEnd, PRINo))
                    return false;
                #endregion

                #endregion




                #region 两个Token都已处理，接着处理运算
                // Each side of the operator is now one reduced token or absent, which leaves three
                // shapes: operator first with one operand after it, operator last with one operand
                // before it, or operator between two operands.
                if (TokenTmpBegin == FirstOp)      // 第一个Token是符号，C++认为可以执行
                {
                    // Operator first: only a one-operand operator whose Unite is not 1 may stand
                    // here, since Unite 1 marks an operator that needs its operand in front. For
                    // '负 x' this builds a one-child Sign node over x's tree.
                    int OpNoTmp = Operator.GetNo(FirstOp.TokenString);  // 得到Token的运算
                    // ”没有该运算符“
                    if (OpNoTmp <= 0)
                        return MakeErr(BrariTia.ErrMsg.ExpErrMsg.NOT_OPERATOR, FirstOp);
                    else
                    {
                        //是一元的

                        if (Operator.Op[OpNoTmp].OpNumber == 1)
                        {
                            if (Operator.Op[OpNoTmp].Unite == 1)      // 是右侧一元的
                                return MakeErr(BrariTia.ErrMsg.ExpErrMsg.NO_OPERAND_FRONT, FirstOp);
                            else
                            {
                                int OpRunNo = OpNoTmp;  // OpRunNo运算执行号                       
                                if (OpRunNo <= 0)
                                    return MakeErr(BrariTia.ErrMsg.ExpErrMsg.OPERATOR_NOT_IN_RUNTIME, FirstOp);

                                //每个运算需要一个操作数有两个特例：class Var;Expression Result;
                                //每个运算需要一个以上操作数的情况：
                                //类class,数组Var[Expression]

                                // 生成运算符树，将运算放到表达式树中

                                // 新建一个表达式树节点
                                CExpNode TreeNode1 = new CExpNode();
                                TreeNode1.Type = EExpNodeType.Sign; // 运算类型
                                TreeNode1.RunNo = OpRunNo; // 运算符执行号
                                // The single operand is the token after the operator, already
                                // reduced by the recursive call above.
                                TreeNode1.Son = FirstOp.Next.ExpTree;
                                TreeNode1.CharNo = FirstOp.CharNo;
                                TreeNode1.ColNo = FirstOp.ColNo;
                                TreeNode1.RowNo = FirstOp.RowNo;

                                // Typing may insert conversion nodes or reject the node; on
                                // failure the error is already recorded.
                                if (!SetOpResultType(TreeNode1, OpNoTmp))
                                    return false;

                                // 将Term替换成运算符
                                FirstOp.Type = ETokenType.ExpTree;
                                // The operator token now carries the subtree and the operand token
                                // is removed, leaving one token for the range.
                                FirstOp.ExpTree = TreeNode1;

                                // 删除TokenBegin,去掉下一个Term,或者是全表达式的左（右）括号
                                DelToken(FirstOp.Next);
                                return true;
                            }
                        }

                        // 是二元的
                        else
                            return MakeErr(BrariTia.ErrMsg.ExpErrMsg.NO_OPERAND_FRONT, FirstOp); // “该运算符前无操作数”
                    }
                }

                // 第二个Token是符号，C++认为可以执行
                else if (TokenTmpEnd == FirstOp)
                {
                    // Operator last: the mirror image of the case above, where a one-operand
                    // operator with Unite 2 needs its operand after it and is rejected. For 'a ++'
                    // the node's only child is a's tree.
                    int OpNoTmp = Operator.GetNo(FirstOp.TokenString);  // 得到Token的运算
                    // ”没有该运算符“
                    if (OpNoTmp <= 0)
                        return MakeErr(BrariTia.ErrMsg.ExpErrMsg.NOT_OPERATOR, FirstOp);
                    else
                    {
                        // 是一元的
                        if (Operator.Op[OpNoTmp].OpNumber == 1)
                        {
                            if (Operator.Op[OpNoTmp].Unite == 2)      // 是左侧一元的
                                return MakeErr(BrariTia.ErrMsg.ExpErrMsg.NO_OPERAND_BEHIND, FirstOp);

                            int OpRunNo = OpNoTmp;  // OpRunNo运算执行号

                            if (OpRunNo < 0)
                                return MakeErr(BrariTia.ErrMsg.ExpErrMsg.OPERATOR_NOT_IN_RUNTIME, FirstOp);

                            // 每个运算需要一个操作数有两个特例：class Var;Expression Result;
                            // 每个运算需要一个以上操作数的情况：
                            // 类class,数组Var[Expression]
                            // 运算符树，将运算放到表达式树中

                            // 新建一个表达式树节点
                            CExpNode TreeNode1 = new CExpNode();
                            TreeNode1.Type = EExpNodeType.Sign; // 运算类型
                            TreeNode1.RunNo = OpRunNo; // 运算符执行号
                            // The operand is the token before the operator.
                            TreeNode1.Son = FirstOp.Prior.ExpTree;
                            TreeNode1.CharNo = FirstOp.CharNo;
                            TreeNode1.ColNo = FirstOp.ColNo;
                            TreeNode1.RowNo = FirstOp.RowNo;

                            if (!SetOpResultType(TreeNode1, OpNoTmp))
                                return false;

                            // 将Term替换成运算符
                            FirstOp.Type = ETokenType.ExpTree;
                            FirstOp.ExpTree = TreeNode1;

                            // 删除掉“第一个Token前面的一个”，“下标数组的左括号前面可以有各种数组”
                            DelToken(FirstOp.Prior);
                            return true;
                        }
                        else // 是二元的
                            return MakeErr(BrariTia.ErrMsg.ExpErrMsg.NO_OPERAND_BEHIND, FirstOp); // “该运算符后无操作数”
                    }
                }
                else // 操作在Term的中间 (两个已经分好)
                {
                    int OpRunNo;  // OpRunNo运算执行号，先得到
                    // Operator between two operands: the operator must take two operands by its
                    // text; any other operand count here is MORE_OPERAND_FRONT.
                    int OpNoNow = Operator.GetOpNumber(FirstOp.TokenString);
                    if (OpNoNow == 2) // 二元操作
                    {
                        OpRunNo = Operator.GetNo(FirstOp.TokenString);
                        if (OpRunNo <= 0)
                            return MakeErr(BrariTia.ErrMsg.ExpErrMsg.OPERATOR_NOT_IN_RUNTIME, FirstOp);
                        // 每个运算需要一个操作数有两个特例：class Var;Expression Result;
                        // 每个运算需要一个以上操作数的情况：
                        // 类class,数组Var[Expression]
                        // 运算符树，将运算放到表达式树中

                        // 新建一个表达式树节点
                        CExpNode TreeNode1 = new CExpNode();
                        TreeNode1.Type = EExpNodeType.Sign; // 运算类型
                        TreeNode1.RunNo = OpRunNo; // 运算符执行号
                        // Left operand becomes Son and right operand its Next; the SetOpResultType
                        // helpers read them in that order.
                        TreeNode1.Son = FirstOp.Prior.ExpTree;
                        TreeNode1.Son.Next = FirstOp.Next.ExpTree;
                        TreeNode1.CharNo = FirstOp.CharNo;
                        TreeNode1.ColNo = FirstOp.ColNo;
                        TreeNode1.RowNo = FirstOp.RowNo;

                        // OpRunNo is passed where the unary branches pass OpNoTmp; both come from
                        // Operator.GetNo, and SetOpResultType casts the number to EOperator.
                        if (!SetOpResultType(TreeNode1, OpRunNo))
                            return false;

                        // 将Term替换成运算符
                        FirstOp.Type = ETokenType.ExpTree;
                        FirstOp.ExpTree = TreeNode1;

                        // 删除TokenBegin和TokenEnd并不用处理constant,variable等因为当调用这个类时就已经处理本类和之间的Token
                        DelToken(FirstOp.Prior);
                        // Removing both neighbours leaves the operator token, now holding the
                        // subtree, as the range's only token; DelToken shifts BeginToken or
                        // EndToken when a neighbour sat at an end.
                        DelToken(FirstOp.Next);
                        return true;
                    }
                    else // OpNoNow != 2 多元操作
                        return MakeErr(BrariTia.ErrMsg.ExpErrMsg.MORE_OPERAND_FRONT, FirstOp);
                }
                #endregion
                #endregion
            }
        }

        // 搜索优先级
        #region 1 搜索优先级，先找括号，然后依考虑的优先级+从小到大找到运算符
        private CToken FindOp(CToken TokenTmpBegin, CToken TokenTmpEnd, ref int PRINo) // 数值最大，级别最高
        {
            // Searches levels from PRINo down to 1 and returns the first operator whose priority
            // equals the level, writing that level back through PRINo so the caller's recursion
            // never rescans higher levels. The operator returned becomes the root of its range, so
            // operators at higher level numbers end up nearer the root of the tree.
            for (int PRINoNow = PRINo; PRINoNow > 0; PRINoNow--)
            {
                // GetNo with a priority gives one operator of that level, and a level with none (0
                // or less) is skipped. The Unite value of that one operator decides the scan
                // direction for the whole level.
                int OpNo = Operator.GetNo((EOperatorPRI)PRINoNow);  // 得到某一优先级的运算
                if (OpNo > 0)
                {
                    // OpNoNow 与 OpNo 是一样的，因为它们都是同一优先级的，同一PRI同的运算

                    // 单目运算分为左单目运算和右单目运算

                    // 右结合的单目运算先搜索：TokenTmpEnd变小，下一级的搜索右边界始终为已找到的TokenTmpEnd

                    // 左结合的单目运算先搜索：TokenTmpBegin变大，下一级的搜索左边界始终为已找到的TokenTmpBegin

                    if (Operator.Op[OpNo].Unite <= 1)      // 右操作的运算.右结合性
                    {
                        // Unite 0 or 1: scan from the right end and take the rightmost match. If
                        // subtraction's level scans this way, 'a - b - c' splits at the second
                        // minus and the first ends up inside the left operand, giving (a - b) - c.
                        CToken TokenTmp = TokenTmpEnd; // 定义下一个token

                        // 从最右边开始搜索
                        while (TokenTmp != TokenTmpBegin.Prior)
                        {
                            // 是操作符 或 类型转换关键词
                            if (TokenTmp.Type == ETokenType.Sign || (TokenTmp.Type == ETokenType.Keyword && (TokenTmp.KeywordID == EKeyword.Int || TokenTmp.KeywordID == EKeyword.Double)))
                            {
                                // Cast keywords left as Keyword tokens are tested by their text,
                                // the same as signs.
                                if (Operator.GetPRI(TokenTmp.TokenString) == PRINoNow)
                                {
                                    PRINo = PRINoNow;
                                    return TokenTmp;
                                }
                            }
                            // 下一个
                            TokenTmp = TokenTmp.Prior;
                        }
                    }
                    else  // 左操作运算 .左结合性
                    {
                        // Any other Unite value: scan from the left end and take the leftmost
                        // match.
                        CToken TokenTmp = TokenTmpBegin; // 定义下一个token

                        // 从最左边开始搜索
                        while (TokenTmp != TokenTmpEnd.Next)
                        {
                            // 是操作符 或 类型转换关键词
                            if (TokenTmp.Type == ETokenType.Sign || (TokenTmp.Type == ETokenType.Keyword && (TokenTmp.KeywordID == EKeyword.Int || TokenTmp.KeywordID == EKeyword.Double)))
                            {
                                if (Operator.GetPRI(TokenTmp.TokenString) == PRINoNow)
                                {
                                    PRINo = PRINoNow;
                                    return TokenTmp;
                                }
                            }
                            // 下一个
                            TokenTmp = TokenTmp.Next;
                        }
                    }
                }
            }

            // No operator at any level; ChangeEveryOp turns this into an error.
            return null;
        }
        #endregion

        // 得到有几层括号
        // 如果是[(a)]这种形式 般不是形如[(,,])这认为是索引符{a，b，... }这都不得认为是一种括号
        private int GetBracket(ref CToken TokenTmpBegin, ref CToken TokenTmpEnd)
        {

            // Finds the first closing bracket in the range and the last opening bracket before it,
            // which is therefore its partner, and returns them through the ref parameters with a
            // case number: 0 for '( )', 1 for '( ... )', 2 for no brackets, 3 for '[ ]', 4 for '[
            // ... ]', or -1 with the error recorded. The flags remember which kind of bracket
            // opened last, so a closing bracket of the other kind is reported as unmatched.
            bool ParenthesisFirst = false; // 切换表达式过程中的辅助变量
            bool SquareParenthesisFirst = false;  // 切换表达式过程中的辅助变量


            // The walk stops before TokenTmpEnd itself, so a closing bracket that is the last
            // token is not seen in the loop; TokenTmpEnd then stays on it, and the checks after
            // the loop pair it with the last opening bracket.
            CToken TempTokenTmpEnd = TokenTmpBegin;
            while (TempTokenTmpEnd != TokenTmpEnd)
            {
                // Running off the end of the list before reaching TokenTmpEnd means the range is
                // not a valid run of tokens.
                if (TempTokenTmpEnd == null)
                {
                    MakeErr(BrariTia.ErrMsg.ExpErrMsg.WRONG_EXP, TokenTmpBegin);
                    return -1;
                }

                if (TempTokenTmpEnd.Type == ETokenType.BoundSign)
                {
                    // 得到TokenTmpBegin，辅助计算特殊类型表达式，例如：(a)
                    if (TempTokenTmpEnd.TokenString == "(")      // 左括号
                    {
                        // Each opening bracket replaces the remembered start, so nested brackets
                        // resolve to the innermost one: in '( a + ( b ) )' the start ends on the
                        // second '(' and the end on the first ')'.
                        ParenthesisFirst = true;
                        SquareParenthesisFirst = false;
                        TokenTmpBegin = TempTokenTmpEnd;
                    }
                    else if (TempTokenTmpEnd.TokenString == "[")     // 左方括号
                    {
                        SquareParenthesisFirst = true;
                        ParenthesisFirst = false;
                        TokenTmpBegin = TempTokenTmpEnd;
                    }

                        // 得到TokenTmpEnd，辅助计算特殊类型表达式，例如：(a)
                    else if (TempTokenTmpEnd.TokenString == ")")     // 右括号
                    {
                        // A ')' closes the pair only if the last opening bracket was '('; in '[ a
                        // )' it is reported as an extra right parenthesis.
                        if (ParenthesisFirst)
                        {
                            TokenTmpEnd = TempTokenTmpEnd;
                            break;
                        }
                        else
                        {
                            MakeErr(BrariTia.ErrMsg.ExpErrMsg.MORE_RIGHT_PARENTHESIS, TempTokenTmpEnd);
                            return -1;
                        }
                    }

                    else if (TempTokenTmpEnd.TokenString == "]")     // 右方括号
                    {
                        if (SquareParenthesisFirst)
                        {
                            TokenTmpEnd = TempTokenTmpEnd;
                            break;
                        }
                        else
                        {
                            MakeErr(BrariTia.ErrMsg.ExpErrMsg.MORE_RIGHT_SQUAREPARENTHESIS, TempTokenTmpEnd);
                            return -1;
                        }
                    }
                }
                TempTokenTmpEnd = TempTokenTmpEnd.Next;
            }// 得到TokenTmpBegin.TokenTmpEnd
            // 除非TokenTmpBegin.TokenString为"("或"[", TokenTmpEnd.TokenString为")"或"]"或NULL
            // 特别地“（,,])"这不是一种括号，是可能是数组索引
            if ((TokenTmpBegin.Type != ETokenType.BoundSign) ||
                TokenTmpBegin.Type == ETokenType.BoundSign && (TokenTmpBegin.TokenString != "(" && TokenTmpBegin.TokenString != "["))
            {
                // A start that is not an opening bracket means none was seen. A closing bracket at
                // the end is then unmatched; otherwise the range is a plain expression and both
                // refs keep the whole range.
                if (((TokenTmpEnd.Type == ETokenType.BoundSign) &&
                     (TokenTmpEnd.TokenString == ")")))
                {
                    MakeErr(BrariTia.ErrMsg.ExpErrMsg.MORE_RIGHT_PARENTHESIS, TokenTmpEnd);// “多余右括号”
                    return -1;
                }
                else if (((TokenTmpEnd.Type == ETokenType.BoundSign) &&
                     (TokenTmpEnd.TokenString == "]")))
                {
                    MakeErr(BrariTia.ErrMsg.ExpErrMsg.MORE_RIGHT_SQUAREPARENTHESIS, TokenTmpEnd);// “多余右方括号”
                    return -1;
                }
                return 2; // 纯表达式	
            }

            if (TokenTmpBegin.Type == ETokenType.BoundSign && TokenTmpBegin.TokenString == "(")		// 或者是一括号开头
            {
                // The partner of '(' must be ')'; anything else, such as reaching the end of the
                // range with no closing bracket, means the '(' is unclosed.
                if (((TokenTmpEnd.Type != ETokenType.BoundSign) ||
                     (TokenTmpEnd.Type == ETokenType.BoundSign && TokenTmpEnd.TokenString != ")")))
                {
                    MakeErr(BrariTia.ErrMsg.ExpErrMsg.MORE_LEFT_PARENTHESIS, TokenTmpBegin);
                    return -1;
                }

                // Adjacent brackets give case 0, the empty call form; otherwise case 1.
                if (TokenTmpBegin.Next == TokenTmpEnd)		// “（）”
                    return 0;
                else
                    return 1; // 带括号的表达式	
            }


            if (TokenTmpBegin.Type == ETokenType.BoundSign && TokenTmpBegin.TokenString == "[")		// 或者是一括号开头
            {
                // The same checks for square brackets: adjacent brackets give case 3, content
                // gives case 4.
                if (((TokenTmpEnd.Type != ETokenType.BoundSign) ||
                     (TokenTmpEnd.Type == ETokenType.BoundSign && TokenTmpEnd.TokenString != "]")))
                {
                    MakeErr(BrariTia.ErrMsg.ExpErrMsg.MORE_LEFT_SQUAREPARENTHESIS, TokenTmpBegin);
                    return -1;
                }
                //没有数组索引必须抛出异常
                if (TokenTmpBegin.Next == TokenTmpEnd)		// “[]”
                    return 3; // 没有参数或插入式
                else
                    return 4; // 带单一或省略的表达式	
            }

            MakeErr(BrariTia.ErrMsg.ExpErrMsg.WRONG_EXP, TokenTmpBegin);
            return -1;
        }

        // 在语法树中求出类型
        #region 求运算结果类型
        private bool SetOpResultType(CExpNode TreeNode, int OpNo)
        {
            // OpNo is the operator's EOperator value, its index in Operator's table.
            switch ((EOperator)OpNo)
            {
                #region 二元运算
                // 加
                case EOperator.Plus:
                    // Dispatches on the operator to the helper that checks operand types and sets
                    // the node's ResultType; several operators share one helper, and any operator
                    // not listed is NOT_OPERATOR.
                    return SetOpResultType2Plus(TreeNode);

                // 减
                case EOperator.Minus:
                    return SetOpResultType2Minus(TreeNode);

                // 乘
                case EOperator.Multiply:
                    // Multiplication, division, remainder and power use the subtraction rules:
                    // numbers only, a mixed int and double pair promoted to double, and no string
                    // form.
                    return SetOpResultType2Minus(TreeNode);

                // 除
                case EOperator.Divide:
                    return SetOpResultType2Minus(TreeNode);

                // 余数
                case EOperator.Remainder:
                    return SetOpResultType2Minus(TreeNode);

                // 乘方
                case EOperator.Power:
                    return SetOpResultType2Minus(TreeNode);
                #endregion

                #region 单元运算
                // ++
                case EOperator.PlusPlus:
                    // Increment and decrement share one rule.
                    return SetOpResultType1PlusPlus(TreeNode);

                // --
                case EOperator.MinusMinus:
                    return SetOpResultType1PlusPlus(TreeNode);

                // 负
                case EOperator.Negative:
                    return SetOpResultType1Negative(TreeNode);
                #endregion

                #region 关系运算 小于 大于 小于等于 大于等于 等于 不等于
                // All six comparisons share the relational rule, whose result type is always Int.
                case EOperator.Equal:
                    return SetOpResultType2Relative(TreeNode);

                case EOperator.Great:
                    return SetOpResultType2Relative(TreeNode);

                case EOperator.Little:
                    return SetOpResultType2Relative(TreeNode);

                case EOperator.GreatEqual:
                    return SetOpResultType2Relative(TreeNode);

                case EOperator.LittleEqual:
                    return SetOpResultType2Relative(TreeNode);

                case EOperator.UnEqual:
                    return SetOpResultType2Relative(TreeNode);
                #endregion

                #region 逻辑运算 且 或 非
                // 逻辑且 &&
                case EOperator.And:
                    // And and Or share the rule that both operands be numeric.
                    return SetOpResultType2And(TreeNode);

                // 逻辑或 ||
                case EOperator.Or:
                    return SetOpResultType2And(TreeNode);

                // 逻辑非 !
                case EOperator.Not:
                    return SetOpResultType1Not(TreeNode);
                #endregion

                #region 数组元素
                case EOperator.ArrayElement:
                    return SetOpResultType2ArrayElement(TreeNode);
                #endregion

                #region 赋值运算
                // 赋值 =
                case EOperator.Evaluate:
                    return SetOpResultType2Evaluate(TreeNode);

                // +=
                case EOperator.PlusEval:
                    // '+=' uses the plain assignment rule, so unlike the other compound
                    // assignments it also accepts strings and string arrays.
                    return SetOpResultType2Evaluate(TreeNode);

                // -=
                case EOperator.MinusEval:
                    // The remaining compound assignments share a rule that rejects strings and
                    // string arrays.
                    return SetOpResultType2MinusEval(TreeNode);

                // *=
                case EOperator.MultiplyEval:
                    return SetOpResultType2MinusEval(TreeNode);

                // /=
                case EOperator.DivideEval:
                    return SetOpResultType2MinusEval(TreeNode);

                // %= 余数赋值
                case EOperator.RemainderEval:
                    return SetOpResultType2MinusEval(TreeNode);

                // ^= 乘方赋值
                case EOperator.PowerEval:
                    return SetOpResultType2MinusEval(TreeNode);
                #endregion

                #region 取类型值
                // int
                case EOperator.ToInt:
                    return SetOpResultType1ToInt(TreeNode);

                // double
                case EOperator.ToDouble:
                    return SetOpResultType1ToDouble(TreeNode);
                #endregion

                default:
                    return MakeErr(BrariTia.ErrMsg.ExpErrMsg.NOT_OPERATOR, TreeNode);
            }
        }

        private void TypeChange2_1ToDouble(CExpNode TreeNode)
        {
            // 为树节点加一个Double的节点
            CExpNode DoubleNode = new CExpNode(TreeNode.Son);
            DoubleNode.Type = EExpNodeType.Sign;
            DoubleNode.ResultType = Var.EVarType.Double;
            DoubleNode.RunNo = (int)EOperator.ToDouble; // 转换为double
            // The wrapper is built from the original operand with the CExpNode(CExpNode)
            // constructor and then made its parent. The operand's own Next is cleared because it
            // is now the wrapper's only child; the parent's second operand is read afterwards as
            // the wrapper's Next.
            DoubleNode.Son = TreeNode.Son; // TreeNode.Son已放到DoubleNode.Son中去
            TreeNode.Son.Next = null;
            TreeNode.Son = DoubleNode;
            TreeNode.ResultType = Var.EVarType.Double;

        }
        private void TypeChange2_2ToDouble(CExpNode TreeNode)
        {
            // 为树节点加一个Double的节点
            CExpNode DoubleNode = new CExpNode(TreeNode.Son.Next);
            DoubleNode.Type = EExpNodeType.Sign;
            DoubleNode.ResultType = Var.EVarType.Double;
            DoubleNode.RunNo = (int)EOperator.ToDouble; // 转换为double
            DoubleNode.Son = TreeNode.Son.Next; // TreeNode.Son已放到DoubleNode.Son中去
            TreeNode.Son.Next = DoubleNode;
            TreeNode.ResultType = Var.EVarType.Double;
        }

        /// <summary>
        /// An assignment target must be a single variable or an array element, the Sign node of the
        /// "[]" operator; the result of any other operator is not.
        /// </summary>
        private bool TypeIsVar(CExpNode TreeNode)
        {
            // Array elements are recognised by the operator text '[]', the name that case 4 of
            // ChangeToTree gives to '[' tokens.
            if (TreeNode.Type == EExpNodeType.Var)	// 单一变量
                return true;
            else if (TreeNode.Type == EExpNodeType.Sign && Operator.Op[TreeNode.RunNo].String == "[]")	// 数组变量
                return true;
            return false;
        }

        private bool SetOpResultType2Plus(CExpNode TreeNode) // +
        {
            if (TreeNode.Son == null || TreeNode.Son.Next == null)
                return MakeErr(BrariTia.ErrMsg.ExpErrMsg.NO_OPERAND, TreeNode);
            switch (TreeNode.Son.ResultType)
            {

                case Var.EVarType.Int:
                    switch (TreeNode.Son.Next.ResultType)
                    {
                        case Var.EVarType.Int:
                            TreeNode.ResultType = Var.EVarType.Int;
                            return true;

                        case Var.EVarType.Double:
                            TypeChange2_1ToDouble(TreeNode);
                            return true;

                        default:
                            return MakeErr(BrariTia.ErrMsg.ExpErrMsg.MORE_OPERAND_TYPE, TreeNode);
                    }
                case Var.EVarType.Double:
                    switch (TreeNode.Son.Next.ResultType)
                    {

                        case Var.EVarType.Int:
                            TypeChange2_2ToDouble(TreeNode);
                            return true;

                        case Var.EVarType.Double:
                            TreeNode.ResultType = Var.EVarType.Double;
                            return true;

                        default:
                            return MakeErr(BrariTia.ErrMsg.ExpErrMsg.MORE_OPERAND_TYPE, TreeNode);
                    }
                case Var.EVarType.String:             // 加号后是标识符，字符串
                    if (TreeNode.Son.Next.ResultType == Var.EVarType.String)
                    {
                        TreeNode.ResultType = Var.EVarType.String;
                        return true;
                    }
                    else
                        return MakeErr(BrariTia.ErrMsg.ExpErrMsg.MORE_OPERAND_TYPE, TreeNode);

                default:                    // 字符后为其他类型的情况			
                    return MakeErr(BrariTia.ErrMsg.ExpErrMsg.WRONG_OPERAND_TYPE, TreeNode);
            }

        }

        private bool SetOpResultType2Minus(CExpNode TreeNode) // -
        {
            if (TreeNode.Son == null || TreeNode.Son.Next == null)
                return MakeErr(BrariTia.ErrMsg.ExpErrMsg.NO_OPERAND, TreeNode);
            switch (TreeNode.Son.ResultType)
            {

                case Var.EVarType.Int:
                    switch (TreeNode.Son.Next.ResultType)
                    {
                        case Var.EVarType.Int:
                            TreeNode.ResultType = Var.EVarType.Int;
                            return true;

                        case Var.EVarType.Double:
                            TypeChange2_1ToDouble(TreeNode);
                            return true;

                        default:
                            return MakeErr(BrariTia.ErrMsg.ExpErrMsg.MORE_OPERAND_TYPE, TreeNode);
                    }
                case Var.EVarType.Double:
                    switch (TreeNode.Son.Next.ResultType)
                    {

                        case Var.EVarType.Int:
                            TypeChange2_2ToDouble(TreeNode);
                            return true;

                        case Var.EVarType.Double:
                            TreeNode.ResultType = Var.EVarType.Double;
                            return true;

                        default:
                            return MakeErr(BrariTia.ErrMsg.ExpErrMsg.MORE_OPERAND_TYPE, TreeNode);
                    }
                default:                    // 字符后为其他类型的情况			
                    return MakeErr(BrariTia.ErrMsg.ExpErrMsg.WRONG_OPERAND_TYPE, TreeNode);
            }
        }

        /// <summary>
        /// Increment and decrement need an assignable operand, a variable or array element, of int
        /// or double type, and the result keeps that type. Both failures give
        /// WANT_INT_OR_DOUBLE_VAR, so a constant operand and a string variable get the same
        /// message.
        /// </summary>
        private bool SetOpResultType1PlusPlus(CExpNode TreeNode) // ++,--
        {
            // 缺少操作数，赋值不可以是常量
            if (TreeNode.Son == null)
                return MakeErr(BrariTia.ErrMsg.ExpErrMsg.NO_OPERAND, TreeNode);

            if (!TypeIsVar(TreeNode.Son))
                return MakeErr(BrariTia.ErrMsg.ExpErrMsg.WANT_INT_OR_DOUBLE_VAR, TreeNode);

            if (TreeNode.Son.ResultType != Var.EVarType.Int && TreeNode.Son.ResultType != Var.EVarType.Double)
                return MakeErr(BrariTia.ErrMsg.ExpErrMsg.WANT_INT_OR_DOUBLE_VAR, TreeNode);

            TreeNode.ResultType = TreeNode.Son.ResultType;
            return true;
        }

        /// <summary>
        /// Negation accepts int or double and keeps the operand's type, so no conversion node is
        /// needed.
        /// </summary>
        private bool SetOpResultType1Negative(CExpNode TreeNode) // 负取反
        {
            // 缺少操作数
            if (TreeNode.Son == null)
                return MakeErr(BrariTia.ErrMsg.ExpErrMsg.NO_OPERAND, TreeNode);

            if (TreeNode.Son.ResultType != Var.EVarType.Int && TreeNode.Son.ResultType != Var.EVarType.Double)
                return MakeErr(BrariTia.ErrMsg.ExpErrMsg.WRONG_OPERAND_TYPE, TreeNode);

            TreeNode.ResultType = TreeNode.Son.ResultType;
            return true;
        }



        /// <summary>
        /// And and Or accept any mix of int and double without conversion nodes and give Int;
        /// strings and arrays are rejected.
        /// </summary>
        private bool SetOpResultType2And(CExpNode TreeNode) // and or
        {
            if (TreeNode.Son == null || TreeNode.Son.Next == null)
                return MakeErr(BrariTia.ErrMsg.ExpErrMsg.NO_OPERAND, TreeNode);


            if ((TreeNode.Son.ResultType != Var.EVarType.Int && TreeNode.Son.ResultType != Var.EVarType.Double)
                || (TreeNode.Son.Next.ResultType != Var.EVarType.Int && TreeNode.Son.Next.ResultType != Var.EVarType.Double))
                return MakeErr(BrariTia.ErrMsg.ExpErrMsg.WRONG_OPERAND_TYPE, TreeNode);

            TreeNode.ResultType = Var.EVarType.Int;               // 返回Int类型
            return true;
        }



        private bool SetOpResultType2Relative(CExpNode TreeNode) // < > <= >= == !=
        {
            if (TreeNode.Son == null || TreeNode.Son.Next == null)
                return MakeErr(BrariTia.ErrMsg.ExpErrMsg.NO_OPERAND, TreeNode);
            switch (TreeNode.Son.ResultType)
            {

                case Var.EVarType.Int:
                    switch (TreeNode.Son.Next.ResultType)
                    {
                        case Var.EVarType.Int:
                            TreeNode.ResultType = Var.EVarType.Int;
                            return true;

                        case Var.EVarType.Double:
                            TypeChange2_1ToDouble(TreeNode);
                            TreeNode.ResultType = Var.EVarType.Int;
                            return true;

                        default:
                            return MakeErr(BrariTia.ErrMsg.ExpErrMsg.MORE_OPERAND_TYPE, TreeNode);

                    }
                case Var.EVarType.Double:
                    switch (TreeNode.Son.Next.ResultType)
                    {

                        case Var.EVarType.Int:
                            TypeChange2_2ToDouble(TreeNode);
                            TreeNode.ResultType = Var.EVarType.Int;
                            return true;

                        case Var.EVarType.Double:
                            TreeNode.ResultType = Var.EVarType.Int;
                            return true;

                        default:
                            return MakeErr(BrariTia.ErrMsg.ExpErrMsg.MORE_OPERAND_TYPE, TreeNode);
                    }

                case Var.EVarType.String:             // 两个都是字符串
                    if (TreeNode.Son.Next.ResultType == Var.EVarType.String)
                    {
                        TreeNode.ResultType = Var.EVarType.Int;
                        return true;
                    }
                    else
                        return MakeErr(BrariTia.ErrMsg.ExpErrMsg.MORE_OPERAND_TYPE, TreeNode);

                default:                    // 字符后为其他类型的情况			
                    return MakeErr(BrariTia.ErrMsg.ExpErrMsg.WRONG_OPERAND_TYPE, TreeNode);

            }
        }

        /// <summary>
        /// Logical not takes an int or double operand and gives Int.
        /// </summary>
        private bool SetOpResultType1Not(CExpNode TreeNode) // !
        {
            if (TreeNode.Son == null)
                return MakeErr(BrariTia.ErrMsg.ExpErrMsg.NO_OPERAND, TreeNode);


            if ((TreeNode.Son.ResultType != Var.EVarType.Int && TreeNode.Son.ResultType != Var.EVarType.Double))
                return MakeErr(BrariTia.ErrMsg.ExpErrMsg.WRONG_OPERAND_TYPE, TreeNode);

            TreeNode.ResultType = Var.EVarType.Int;

            return true;
        }

        /// <summary>
        /// The element node has the array as Son and the index as Son.Next. The index must already
        /// be Int, so a double index such as 'a [ 1.5 ]' is WANT_ARRAY_SUB_INT with no conversion;
        /// an int, double or string array yields its element type.
        /// </summary>
        private bool SetOpResultType2ArrayElement(CExpNode TreeNode) // 数组元素
        {

            if (TreeNode.Son == null)
                return MakeErr(BrariTia.ErrMsg.ExpErrMsg.WANT_ARRAY_VAR, TreeNode);
            if (TreeNode.Son.Next == null)
                return MakeErr(BrariTia.ErrMsg.ExpErrMsg.WANT_ARRAY_SUB, TreeNode);
            if (TreeNode.Son.Next.ResultType != Var.EVarType.Int)
                return MakeErr(BrariTia.ErrMsg.ExpErrMsg.WANT_ARRAY_SUB_INT, TreeNode);


            switch (TreeNode.Son.ResultType)
            {
                case Var.EVarType.IntArray:
                    TreeNode.ResultType = Var.EVarType.Int;
                    return true;
                case Var.EVarType.DoubleArray:
                    TreeNode.ResultType = Var.EVarType.Double;
                    return true;
                case Var.EVarType.StringArray:
                    TreeNode.ResultType = Var.EVarType.String;
                    return true;
                default:
                    return MakeErr(BrariTia.ErrMsg.ExpErrMsg.WANT_ARRAY_VAR, TreeNode);
            }
        }

        private bool SetOpResultType2Evaluate(CExpNode TreeNode)
        {
            // 赋值运算 =	
            if (TreeNode.Son == null || TreeNode.Son.Next == null)
                return MakeErr(BrariTia.ErrMsg.ExpErrMsg.NO_OPERAND, TreeNode);

            if (!TypeIsVar(TreeNode.Son))
                return MakeErr(BrariTia.ErrMsg.ExpErrMsg.WANT_LEFT_VAR, TreeNode);

            switch (TreeNode.Son.ResultType)
            {
                //左操作为整形
                case Var.EVarType.Int:
                    switch (TreeNode.Son.Next.ResultType)
                    {
                        case Var.EVarType.Int:
                            TreeNode.ResultType = Var.EVarType.Int;
                            return true;

                        case Var.EVarType.Double:

                            // No implicit narrowing: storing a double into an int needs an
                            // explicit Int cast.
                            return MakeErr(BrariTia.ErrMsg.ExpErrMsg.WANT_DOUBLE_TO_INT, TreeNode);
                        default:
                            return MakeErr(BrariTia.ErrMsg.ExpErrMsg.MORE_OPERAND_TYPE, TreeNode);
                    }
                case Var.EVarType.IntArray:
                    if (TreeNode.Son.Next.ResultType != Var.EVarType.IntArray)
                        return MakeErr(BrariTia.ErrMsg.ExpErrMsg.MORE_OPERAND_TYPE, TreeNode);
                    else
                        TreeNode.ResultType = Var.EVarType.IntArray;
                    return true;

                // 左操作为浮点型	
                case Var.EVarType.Double:
                    switch (TreeNode.Son.Next.ResultType)
                    {

                        case Var.EVarType.Int:
                            TypeChange2_2ToDouble(TreeNode);
                            return true;

                        case Var.EVarType.Double:
                            TreeNode.ResultType = Var.EVarType.Double;
                            return true;

                        default:
                            return MakeErr(BrariTia.ErrMsg.ExpErrMsg.MORE_OPERAND_TYPE, TreeNode);
                    }


                case Var.EVarType.DoubleArray:
                    if (TreeNode.Son.Next.ResultType != Var.EVarType.DoubleArray)
                        return MakeErr(BrariTia.ErrMsg.ExpErrMsg.MORE_OPERAND_TYPE, TreeNode);
                    else
                        TreeNode.ResultType = Var.EVarType.DoubleArray;
                    return true;

                // 左操作为字符串型型		
                case Var.EVarType.String:
                    if (TreeNode.Son.Next.ResultType == Var.EVarType.String)
                    {
                        TreeNode.ResultType = Var.EVarType.String;
                        return true;
                    }
                    else
                        return MakeErr(BrariTia.ErrMsg.ExpErrMsg.MORE_OPERAND_TYPE, TreeNode);
                case Var.EVarType.StringArray:
                    if (TreeNode.Son.Next.ResultType != Var.EVarType.StringArray)
                        return MakeErr(BrariTia.ErrMsg.ExpErrMsg.MORE_OPERAND_TYPE, TreeNode);
                    else
                        TreeNode.ResultType = Var.EVarType.StringArray;
                    return true;
                default:                    // 字符后为其他类型的情况			
                    return MakeErr(BrariTia.ErrMsg.ExpErrMsg.WRONG_OPERAND_TYPE, TreeNode);
            }
        }

        /// <summary>
        /// Shared by '-=', '*=', '/=', '%=' and '^=': the target must be assignable, int and double
        /// follow the assignment rules, and int or double arrays need the same array type on the
        /// right, while strings and string arrays are WRONG_OPERAND_TYPE.
        /// </summary>
        private bool SetOpResultType2MinusEval(CExpNode TreeNode)	// -=,*=,/=,/的商，%的余数 
        {
            if (TreeNode.Son == null || TreeNode.Son.Next == null)
                return MakeErr(BrariTia.ErrMsg.ExpErrMsg.NO_OPERAND, TreeNode);

            if (!TypeIsVar(TreeNode.Son))
                return MakeErr(BrariTia.ErrMsg.ExpErrMsg.WANT_LEFT_VAR, TreeNode);

            switch (TreeNode.Son.ResultType)
            {
                case Var.EVarType.Int:
                    switch (TreeNode.Son.Next.ResultType)
                    {
                        case Var.EVarType.Int:
                            TreeNode.ResultType = Var.EVarType.Int;
                            return true;

                        case Var.EVarType.Double:
                            return MakeErr(BrariTia.ErrMsg.ExpErrMsg.WANT_DOUBLE_TO_INT, TreeNode);
                        default:
                            return MakeErr(BrariTia.ErrMsg.ExpErrMsg.MORE_OPERAND_TYPE, TreeNode);
                    }
                case Var.EVarType.IntArray:
                    if (TreeNode.Son.Next.ResultType != Var.EVarType.IntArray)
                        return MakeErr(BrariTia.ErrMsg.ExpErrMsg.MORE_OPERAND_TYPE, TreeNode);
                    else
                        TreeNode.ResultType = Var.EVarType.IntArray;
                    return true;
                case Var.EVarType.Double:
                    switch (TreeNode.Son.Next.ResultType)
                    {

                        case Var.EVarType.Int:
                            TypeChange2_2ToDouble(TreeNode);
                            return true;

                        case Var.EVarType.Double:
                            TreeNode.ResultType = Var.EVarType.Double;
                            return true;

                        default:
                            return MakeErr(BrariTia.ErrMsg.ExpErrMsg.MORE_OPERAND_TYPE, TreeNode);
                    }
                case Var.EVarType.DoubleArray:
                    if (TreeNode.Son.Next.ResultType != Var.EVarType.DoubleArray)
                        return MakeErr(BrariTia.ErrMsg.ExpErrMsg.MORE_OPERAND_TYPE, TreeNode);
                    else
                        TreeNode.ResultType = Var.EVarType.DoubleArray;
                    return true;
                default:                    // 字符后为其他类型的情况			
                    return MakeErr(BrariTia.ErrMsg.ExpErrMsg.WRONG_OPERAND_TYPE, TreeNode);
            }
        }

        /// <summary>
        /// The Int cast accepts only int or double operands, and anything else is CANT_TO_INT; the
        /// node itself is typed Int.
        /// </summary>
        private bool SetOpResultType1ToInt(CExpNode TreeNode)	// type
        {
            // 缺少操作数
            if (TreeNode.Son == null)
                return MakeErr(BrariTia.ErrMsg.ExpErrMsg.NO_OPERAND, TreeNode);


            if (TreeNode.Son.ResultType != Var.EVarType.Int && TreeNode.Son.ResultType != Var.EVarType.Double)
                return MakeErr(BrariTia.ErrMsg.ExpErrMsg.CANT_TO_INT, TreeNode);

            TreeNode.ResultType = Var.EVarType.Int;

            return true;
        }

        /// <summary>
        /// The Double cast accepts the same operands and reports CANT_TO_DOUBLE otherwise.
        /// </summary>
        private bool SetOpResultType1ToDouble(CExpNode TreeNode) // type
        {
            // 缺少操作数
            if (TreeNode.Son == null)
                return MakeErr(BrariTia.ErrMsg.ExpErrMsg.NO_OPERAND, TreeNode);


            if (TreeNode.Son.ResultType != Var.EVarType.Int && TreeNode.Son.ResultType != Var.EVarType.Double)
                return MakeErr(BrariTia.ErrMsg.ExpErrMsg.CANT_TO_DOUBLE, TreeNode);

            TreeNode.ResultType = Var.EVarType.Double;

            return true;
        }
        #endregion

        /// <summary>
        /// Unlinks a token and keeps BeginToken and EndToken on the range. Once they are the same
        /// token it removes nothing and records WANT_EXP, so the range never becomes empty; most
        /// callers ignore the result and rely on Err.
        /// </summary>
        private bool DelToken(CToken AToken)
        {
            // 修改当前索引
            if (BeginToken == EndToken)  // 上面搜索了第一个token找到了个操作符或则类型转换
                return MakeErr(BrariTia.ErrMsg.ExpErrMsg.WANT_EXP, AToken);
            // The bounds are updated from the removed token's own Next and Prior after Takeoff, so
            // this order relies on Takeoff leaving those two links readable.
            AToken.Takeoff();
            if (AToken == BeginToken)
                BeginToken = AToken.Next;
            if (AToken == EndToken)
                EndToken = AToken.Prior;
            return true;
        }

        /// <summary>
        /// Records the message at the token's row, column and character position; bool methods
        /// return its result directly as their own.
        /// </summary>
        private bool MakeErr(string ErrMsg, CToken ErrToken)
        {
            return Err.MakeErr(ErrMsg, ErrToken.RowNo, ErrToken.ColNo, ErrToken.CharNo);
        }

        /// <summary>
        /// The same for a tree node, used once tokens have become nodes.
        /// </summary>
        private bool MakeErr(string ErrMsg, CExpNode TreeNode)
        {
            return Err.MakeErr(ErrMsg, TreeNode.RowNo, TreeNode.ColNo, TreeNode.CharNo);
        }

        // 取得表达式结果后，得到表达式树
        public CExpNode GetExpTree()
        {
            // Any error recorded in Err makes this return null, including one from a step that did
            // not stop parsing, such as a refused DelToken.
            if (Err.IsErr())
                return null;
            return Root;
        }

        // 得到变量名在当前函数中定义的序列号
        private int GetVarNo(string Name)
        {
            // Returns the variable's number in the current function: parameters by their own
            // index, locals after them offset by the parameter count, so with parameters a and b
            // and local t, t gets 2. Without a current function, or for an unknown name, the
            // result is negative.
            if (FunCodeHead == null)            // 没有当前的函数
                return -1;

            int VarNoTmp = FunCodeHead.ParaVar.GetVarNo(Name);
            if (VarNoTmp < 0)
            {
                VarNoTmp = FunCodeHead.AutoVar.GetVarNo(Name);
                if (VarNoTmp < 0)
                    return VarNoTmp;
                return VarNoTmp + FunCodeHead.ParaVar.GetVarNumber();
            }
            return VarNoTmp;
        }

        // 特定的合并两个子表达式
        private CExpNode ParaTypeChangeFirst(CExpNode FatherNode)
        {
            // 为树节点加一个Double的节点
            CExpNode DoubleNode = new CExpNode(FatherNode.Son);
            DoubleNode.Type = EExpNodeType.Sign;
            DoubleNode.ResultType = Var.EVarType.Double;
            DoubleNode.RunNo = (int)EOperator.ToDouble; // 转换为double
            DoubleNode.Son = FatherNode.Son; // TreeNode.Son已放到DoubleNode.Son中去
            FatherNode.Son.Next = null;
            FatherNode.Son = DoubleNode;
            return DoubleNode;
        }
        /// <summary>
        /// The same for a later argument: LastNode is the argument before it, whose Next is pointed
        /// at the wrapper.
        /// </summary>
        private CExpNode ParaTypeChange(CExpNode LastNode)
        {
            // 为树节点加一个Double的节点
            CExpNode DoubleNode = new CExpNode(LastNode.Next);
            DoubleNode.Type = EExpNodeType.Sign;
            DoubleNode.ResultType = Var.EVarType.Double;
            DoubleNode.RunNo = (int)EOperator.ToDouble; // 转换为double
            DoubleNode.Son = LastNode.Next; // TreeNode.Son已放到DoubleNode.Son中去
            LastNode.Next.Next = null;
            LastNode.Next = DoubleNode;
            return DoubleNode;
        }

        // 类型检查及转换
        private bool CheckParaType(CExpNode TreeNode, BrariTia.Var.CVarInfoList Para)
        {
            int ParaCount = Para.GetVarNumber();
            if (TreeNode == null)
                return false;

            CExpNode TreeNodeTmp = TreeNode.Son;
            CExpNode TreeNodeLast = null;

            for (int i = 0; i < ParaCount; i++)
            {
                if (TreeNodeTmp == null)
                    return false;

                Var.EVarType OrigType = Para.GetVarType(i);
                Var.EVarType CheckType = TreeNodeTmp.ResultType;
                // An argument of Void type can never match a parameter.
                if (CheckType == Var.EVarType.Void)
                    return false;

                if (OrigType != CheckType)
                {
                    switch (OrigType)
                    {
                        case Var.EVarType.Int:
                            if (CheckType != Var.EVarType.Int)
                                return false;
                            break;
                        case Var.EVarType.Double:
                            if (CheckType == Var.EVarType.Int)
                            {
                                // The first argument hangs from the call node as Son and later
                                // ones from the previous argument's Next, so the wrapper is linked
                                // in through whichever holds it. Example: for a call 'f ( 1 , 2 )'
                                // with two double parameters, both arguments get wrappers, the
                                // first through ParaTypeChangeFirst and the second through
                                // ParaTypeChange.
                                if (TreeNodeTmp == TreeNode.Son)
                                    TreeNodeTmp = ParaTypeChangeFirst(TreeNode);
                                else
                                    TreeNodeTmp = ParaTypeChange(TreeNodeLast);
                            }
                            else if (CheckType != Var.EVarType.Double)
                                return false;
                            break;
                        case Var.EVarType.String:
                            if (CheckType != Var.EVarType.String)
                                return false;
                            break;
                        case Var.EVarType.IntArray:
                            if (CheckType != Var.EVarType.IntArray)
                                return false;
                            break;
                        case Var.EVarType.DoubleArray:
                            if (CheckType != Var.EVarType.DoubleArray)
                                return false;
                            break;
                        case Var.EVarType.StringArray:
                            if (CheckType != Var.EVarType.StringArray)
                                return false;
                            break;
                    }
                }

                // TreeNodeLast follows the current argument, or its wrapper, so a replacement for
                // the next argument can be linked after it.
                TreeNodeLast = TreeNodeTmp;
                TreeNodeTmp = TreeNodeTmp.Next;
            }
            return true;
        }




    }   // 表达式解析的CExpression类
}
