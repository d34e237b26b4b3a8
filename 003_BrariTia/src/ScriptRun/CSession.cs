/*
 * Keeps named script values across runs in a list of name and value pairs that is searched
 * linearly.
 */
using System.Collections;
using BrariTia.Runtime;

namespace BrariTia.ScriptRun
{
	/// <summary>
	/// 脚本持久变量管理
	/// </summary>
	public class CSession
	{
		private ArrayList SessionVar = new ArrayList();

		public CSession()
		{
		}

		class CSVar
		{
			public string VarName;
			public BrariTia.Runtime.CVar Var;
		}

		public void SetVar(string VarName, CVar theVar)
		{
			((CSVar)SessionVar[GetVarNo(VarName)]).Var = theVar;
		}

		public CVar GetVar(string VarName)
		{
			CVar var = ((CSVar)SessionVar[GetVarNo(VarName)]).Var;
			if (var == null)
				return null;
			
			// Returns Clone() of the stored value rather than the stored object itself.
			return var.Clone();
		}

		/// <summary>
		/// Looks a name up and, if it is absent, appends a new entry with a null value, so both
		/// SetVar and GetVar create the name on first use.
		/// </summary>
		private int GetVarNo(string VarName)
		{
			int i;
			
			for (i=0;i<SessionVar.Count;i++)
			{
				if (((CSVar)SessionVar[i]).VarName == VarName)
					return i;
			}

			CSVar var = new	CSVar();
			var.VarName = VarName;
			SessionVar.Add(var);
			return SessionVar.Count-1;
		}



	}
}
