/*
 * Keeps the instruction list that CFileScript builds for one function: static fields hold a single
 * list, its count and the final CCode array, so only one function is compiled at a time and Init
 * must run before each.
 */
using System;
using BrariTia.ScriptRun;

namespace BrariTia.Compile
{
	internal partial class CFileScript
	{
		private enum EScriptLinkType
		{
			Null,
			Expression,
			IfNotJump,
			Jump,
			Ret,
		};

		private class CScriptLink
		{
			// static variable Part ***************************************************
			public static CScriptLink ScriptBegin = null;
			public static CScriptLink ScriptEnd = null;
			public static CCode[] Code = null;
			public static int Number = 0;

			// static variable Part ***************************************************

			// member variable Part ***************************************************
			public int No = -1;
			public int RowNo;
			public int ColNo;
			public int CharNo;
			public EScriptLinkType Type;
			public CExpNode ExpTree = null;
			public CLabel GotoLabel = null;

			public CScriptLink Prior = null;
			public CScriptLink Next = null;
			// member variable Part ***************************************************

			// function member Part ***************************************************
			public static void Init()
			{
				ScriptBegin = null;
				ScriptEnd = null;
				Code = null;
				Number = 0;
			}
			public static CScriptLink AddLink(CScriptLink TempLink)
			{
				if (ScriptBegin == null)
				{
					ScriptEnd = ScriptBegin = TempLink;
					TempLink.No = Number++;
				}
				else
				{
					// A Null-type tail is a placeholder whose No was already taken as a jump
					// target; the new link's content is copied into it instead of appending, and
					// callers use the returned tail as the stored link.
					if ( ScriptEnd.Type == EScriptLinkType.Null )
					{
						ScriptEnd.Type = TempLink.Type;
						ScriptEnd.Next = TempLink.Next;
						ScriptEnd.ExpTree = TempLink.ExpTree;
						ScriptEnd.GotoLabel = TempLink.GotoLabel;
					}
					else
					{
						ScriptEnd.Next = TempLink;
						TempLink.Prior = ScriptEnd;
						CScriptLink.ScriptEnd = TempLink;
						TempLink.No = Number++;
					}
				}

				return CScriptLink.ScriptEnd;
			}
			// function member Part ***************************************************
		}
	}
}
