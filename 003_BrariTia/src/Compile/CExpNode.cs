/*
 * An expression tree node that holds type, result type, text, source position and value, is linked
 * to other nodes through Son and Next, and is built either with null defaults or as a copy of
 * another node.
 */
namespace BrariTia.Compile
{
    using System;

    internal class CExpNode
    {
        public int CharNo;
        public int ColNo;
        public EExpNodeType Type = EExpNodeType.Null;
        public BrariTia.Var.EVarType ResultType = BrariTia.Var.EVarType.Null;
        public string Text;
        public int RowNo;
        public int RunNo;
        public BrariTia.Runtime.CVar Value = BrariTia.Runtime.CVar.GetVarConstNull();
        public int VarNo;
        public CExpNode Son = null;
        public CExpNode Next = null;

        public CExpNode()
        {
        }

        public CExpNode(CExpNode OldNode)
        {
            this.CopyFrom(OldNode);
        }

        public void CopyFrom(CExpNode OldNode)
        {
            this.Type = OldNode.Type;
            this.ResultType = OldNode.ResultType;
            this.RunNo = OldNode.RunNo;
            // A null Value stays null in the copy rather than taking the constructor's default.
            if (OldNode.Value != null)
            {
                this.Value = OldNode.Value.Clone();
            }
            else
            {
                this.Value = null;
            }
            this.VarNo = OldNode.VarNo;
            // Son and Next copy references, so both nodes share the same linked nodes, and edits
            // to those nodes show through either one.
            this.Son = OldNode.Son;
            this.Next = OldNode.Next;
            this.Text = OldNode.Text;
            this.RowNo = OldNode.RowNo;
            this.ColNo = OldNode.ColNo;
            this.CharNo = OldNode.CharNo;
        }
    }
}
