/*
 * Stock-screening helpers for a WinForms UI: they build the Search data folders under the
 * application start-up directory, load condition, script and search-area XML files into TreeViews,
 * and compile and run screening scripts through Run against a starting CSelection. RunScript and
 * RunAnalyse share one flow: clear Run.Err, compile, show errors in frmSearchError, otherwise
 * attach a CEnvironment seeded with the start selection and read its ResultBlock after running.
 * Result rows keep the stock number in ListViewItem.Tag, which AddResultToBlock, SaveSearchResult
 * and CloseShow read back. Tree node text is parsed again later, so the layouts built by ReadCond
 * and ReadSearchArea are what GetScriptFromCondByName, GetSel and WriteSearchArea expect.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using System.IO;

using STData;
using BrariTia;
using BrariTia.Runtime;
namespace SelmeTra
{
  /// <summary>
  /// Search 的摘要说明。存放选股中的全局函数等
  /// </summary>
  public class Search
  {
    /// <summary>
    /// These labels are both the visible root captions and the keys that GetScriptFromCondByName
    /// compares against root text, so a root's caption decides which folder is searched.
    /// </summary>
    public static string SysFace = "系统直观条件";
    public static string UserFace = "用户直观条件";
    public static string SysCond = "系统条件";
    public static string UserCond = "用户条件";
    public static string SysConds = "系统条件组合";
    public static string UserConds = "用户条件组合";
    public static string SysScript = "系统脚本";
    public static string UserScript = "用户脚本";

    public Search()
    { }

    /// <summary>
    /// 取得选股数据目录
    /// </summary>
    public static string SearchPath()
    {
      // Each path getter rebuilds the folder from Application.StartupPath with a trailing
      // backslash, so callers append a bare file name.
      return Application.StartupPath + "\\Search\\";
    }
    /// <summary>
    /// 取得系统条件公式目录
    /// </summary>
    public static string SysCondPath()
    {
      return Application.StartupPath + "\\Search\\SysCond\\";
    }
    /// <summary> 
    /// 取得用户条件公式目录
    /// </summary>
    public static string UserCondPath()
    {
      return Application.StartupPath + "\\Search\\UserCond\\";
    }
    /// <summary>
    /// 取得系统条件组合目录
    /// </summary>
    public static string SysCondsPath()
    {
      return Application.StartupPath + "\\Search\\SysConds\\";
    }
    /// <summary> 
    /// 取得用户条件组合目录
    /// </summary>
    public static string UserCondsPath()
    {
      return Application.StartupPath + "\\Search\\UserConds\\";
    }
    /// <summary>
    /// 取得系统脚本目录
    /// </summary>
    public static string SysScriptPath()
    {
      return Application.StartupPath + "\\Search\\SysScript\\";
    }
    /// <summary>
    /// 取得用户脚本目录
    /// </summary>
    public static string UserScriptPath()
    {
      return Application.StartupPath + "\\Search\\UserScript\\";
    }
    /// <summary>
    /// 取得系统直观条件目录
    /// </summary>
    public static string SysFacePath()
    {
      return Application.StartupPath + "\\Search\\SysFace\\";
    }
    /// <summary>
    /// 取得用户直观条件目录
    /// </summary>
    public static string UserFacePath()
    {
      return Application.StartupPath + "\\Search\\UserFace\\";
    }

    /// <summary>
    /// 运行选股条件公式
    /// </summary>
    public static void RunScript(string ScriptNoShow, string ScriptShow, ListView lsv, int CloNo, CSelection Sel)
    {
      // The list is cleared first, so a compile or run error leaves it empty rather than showing a
      // previous result.
      lsv.Items.Clear();

      // The error state is cleared before compiling so that IsErr below reflects only this
      // compile.
      Run.Err.ClearErr();
      // ScriptNoShow is the text actually compiled; ScriptShow is only passed to the error dialog.
      CFunLib FunLib = Run.CompileFile(ScriptNoShow);
      if (Run.Err.IsErr())
      {
        string sTmp = "编译错误！\r\n";
        sTmp += "错误信息：" + Run.Err.ErrMsg + "\r\n";
        sTmp += "位置：行 " + Run.Err.ErrRow.ToString() + " ,列 " + Run.Err.ErrCol.ToString();
        frmSearchError fmse = new frmSearchError(sTmp, ScriptShow);
        fmse.ShowDialog();
      }
      else
      {
        CEnvironment TE = new CEnvironment();
        // The environment, seeded with Sel as the starting block, must be attached to FunLib
        // before the progress form runs it.
        TE.SetBeginBlock(Sel);
        FunLib.Environment = TE;

        // The form is shown modally; RVar is read after it closes and before Dispose, and a null
        // value is treated as a run failure.
        frmProgress fmProcess = new frmProgress(FunLib);
        fmProcess.ShowDialog();
        CVar tv = fmProcess.RVar;
        fmProcess.Dispose();
        if (tv == null)
        {
          STPub.Alert("运行错误", "错误");
          return;
        }

        // Every stock number from 0 to CodeTable.TotleNumber - 1 is tested, and each one set in
        // ResultBlock becomes one row.
        for (int i = 0; i < CodeTable.TotleNumber; i++)
        {
          if (FunLib.Environment.ResultBlock.IsSelected(i))
          {
            ListViewItem item = new ListViewItem(CodeTable.GetCodeOfNo(i));
            item.SubItems.Add(CodeTable.GetNameOfNo(i));

            // Only when CloNo is 3 is a third market column added; any other value leaves code and
            // name only.
            if (CloNo == 3) item.SubItems.Add(CodeTable.GetIsShangHaiOfNo(i) ? "上证" : "深证");

            // The number stored in Tag is cast back to int by AddResultToBlock, SaveSearchResult
            // and CloseShow.
            item.Tag = i; //编号

            lsv.Items.Add(item);
          }
        }
      }
    }

    /// <summary>
    /// 用所有选股公式对指定个股进行测试
    /// </summary>
    public static string AllAnalyse(int no)
    {
      string ScriptName = "";
      string ScriptNoShow = "";
      string ret = "";

      // BeginSel marks only stock no, so each script is tested against that single stock.
      CSelection BeginSel = new CSelection();
      BeginSel.Set(no, true);

      // System scripts are tested before user scripts, and one .script file may hold several
      // search elements.
      string[] sFiles = System.IO.Directory.GetFiles(SysScriptPath(), "*.script");
      for (int n = 0; n < sFiles.Length; n++)
      {
        System.Xml.XmlDocument Doc = new System.Xml.XmlDocument();
        Doc.XmlResolver = null;
        Doc.Load(sFiles[n]);
        XmlNodeList nList = Doc.GetElementsByTagName("search");
        foreach (XmlNode node in nList)
        {
          ScriptName = node.SelectSingleNode("name").InnerText.Trim();
          ScriptNoShow = node.SelectSingleNode("script").InnerText.Trim();
          // The GetLockStr result is what gets compiled; the raw script text is only shown if
          // compilation fails.
          if (RunAnalyse(STPub.GetLockStr(ScriptNoShow), ScriptNoShow, BeginSel))
          {
            // Each matching name is followed by "?", so matches A and B give "A?B?" and no match
            // gives an empty string.
            ret += ScriptName + "?";
          }
        }
      }
      sFiles = System.IO.Directory.GetFiles(UserScriptPath(), "*.script");
      for (int n = 0; n < sFiles.Length; n++)
      {
        System.Xml.XmlDocument Doc = new System.Xml.XmlDocument();
        Doc.XmlResolver = null;
        Doc.Load(sFiles[n]);
        XmlNodeList nList = Doc.GetElementsByTagName("search");
        foreach (XmlNode node in nList)
        {
          ScriptName = node.SelectSingleNode("name").InnerText.Trim();
          ScriptNoShow = node.SelectSingleNode("script").InnerText.Trim();
          if (RunAnalyse(STPub.GetLockStr(ScriptNoShow), ScriptNoShow, BeginSel))
          {
            ret += ScriptName + "?";
          }
        }
      }
      return ret;
    }
    /// <summary>
    /// Same compile and setup as RunScript, but it runs synchronously through Run.RunFileFun
    /// without a progress form and returns true at the first selected stock; compile errors, a null
    /// result or an empty result give false.
    /// </summary>
    private static bool RunAnalyse(string ScriptNoShow, string ScriptShow, CSelection Sel)
    {
      Run.Err.ClearErr();
      CFunLib FunLib = Run.CompileFile(ScriptNoShow);
      if (Run.Err.IsErr())
      {
        string sTmp = "编译错误！\r\n";
        sTmp += "错误信息：" + Run.Err.ErrMsg + "\r\n";
        sTmp += "位置：行 " + Run.Err.ErrRow.ToString() + " ,列 " + Run.Err.ErrCol.ToString();
        frmSearchError fmse = new frmSearchError(sTmp, ScriptShow);
        fmse.ShowDialog();
        return false;
      }
      else
      {
        CEnvironment TE = new CEnvironment();
        TE.SetBeginBlock(Sel);
        FunLib.Environment = TE;

        CVar tv = Run.RunFileFun(FunLib);
        if (tv == null)
        {
          STPub.Alert("运行错误", "错误");
          return false;
        }

        for (int i = 0; i < CodeTable.TotleNumber; i++)
        {
          if (FunLib.Environment.ResultBlock.IsSelected(i))
          {
            return true;
          }
        }
        return false;
      }
    }

    /// <summary>
    /// 读取条件列表
    /// </summary>
    public static void ReadCond(TreeView trv)
    {
      // The roots are added in a fixed order: system conditions, user conditions, system
      // combinations, user combinations.
      trv.Nodes.Clear();
      // 读取系统条件
      TreeNode tnode = trv.Nodes.Add(Search.SysCond);
      string[] sFiles = System.IO.Directory.GetFiles(SysCondPath(), "*.cond");
      for (int i = 0; i < sFiles.Length; i++)
      {
        // The group node text is the file name without extension; GetScriptFromCondByName appends
        // ".cond" to it to find the file again.
        TreeNode SubTnode = tnode.Nodes.Add(Path.GetFileNameWithoutExtension(sFiles[i]));
        System.Xml.XmlDocument Doc = new System.Xml.XmlDocument();
        Doc.XmlResolver = null;
        Doc.Load(sFiles[i]);
        XmlNodeList nList = Doc.GetElementsByTagName("cond");
        foreach (XmlNode node in nList)
        {
          SubTnode.Nodes.Add(node.SelectSingleNode("name").InnerText);
        }
      }

      // 读取用户条件
      tnode = trv.Nodes.Add(Search.UserCond);
      sFiles = System.IO.Directory.GetFiles(UserCondPath(), "*.cond");
      for (int i = 0; i < sFiles.Length; i++)
      {
        TreeNode SubTnode = tnode.Nodes.Add(Path.GetFileNameWithoutExtension(sFiles[i]));
        System.Xml.XmlDocument Doc = new System.Xml.XmlDocument();
        Doc.XmlResolver = null;
        Doc.Load(sFiles[i]);
        XmlNodeList nList = Doc.GetElementsByTagName("cond");
        foreach (XmlNode node in nList)
        {
          SubTnode.Nodes.Add(node.SelectSingleNode("name").InnerText);
        }
      }

      // 读取系统条件组合
      tnode = trv.Nodes.Add(Search.SysConds);
      // Combination files use the .conds extension and "conds" elements, unlike the "cond"
      // elements of condition files.
      sFiles = System.IO.Directory.GetFiles(SysCondsPath(), "*.conds");
      for (int i = 0; i < sFiles.Length; i++)
      {
        TreeNode SubTnode = tnode.Nodes.Add(Path.GetFileNameWithoutExtension(sFiles[i]));
        System.Xml.XmlDocument Doc = new System.Xml.XmlDocument();
        Doc.XmlResolver = null;
        Doc.Load(sFiles[i]);
        XmlNodeList nList = Doc.GetElementsByTagName("conds");
        foreach (XmlNode node in nList)
        {
          SubTnode.Nodes.Add(node.SelectSingleNode("name").InnerText);
        }
      }

      // 读取用户条件组合
      tnode = trv.Nodes.Add(Search.UserConds);
      sFiles = System.IO.Directory.GetFiles(UserCondsPath(), "*.conds");
      for (int i = 0; i < sFiles.Length; i++)
      {
        TreeNode SubTnode = tnode.Nodes.Add(Path.GetFileNameWithoutExtension(sFiles[i]));
        System.Xml.XmlDocument Doc = new System.Xml.XmlDocument();
        Doc.XmlResolver = null;
        Doc.Load(sFiles[i]);
        XmlNodeList nList = Doc.GetElementsByTagName("conds");
        foreach (XmlNode node in nList)
        {
          SubTnode.Nodes.Add(node.SelectSingleNode("name").InnerText);
        }
      }

      // Nodes[0] is the system-conditions root, the first one added above.
      trv.Nodes[0].Expand();
    }

    /// <summary>
    /// 读取选股范围
    /// </summary>
    public static void ReadSearchArea(TreeView trv)
    {
      trv.Nodes.Clear();

      string sPath = SearchPath() + "SearchArea.xml";
      // With no SearchArea.xml the tree stays empty.
      if (!System.IO.File.Exists(sPath)) return;
      System.Xml.XmlDocument Doc = new System.Xml.XmlDocument();
      Doc.XmlResolver = null;
      Doc.Load(sPath);

      XmlNodeList nList = Doc.GetElementsByTagName("blocks");
      string sBlockName = "";
      string sName = "";
      foreach (XmlNode node in nList)
      {
        sBlockName = node.SelectSingleNode("name").InnerText.Trim();
        TreeNode tnode = trv.Nodes.Add(sBlockName);

        foreach (XmlNode blockNode in node.SelectNodes("block"))
        {
          sName = blockNode.SelectSingleNode("name").InnerText.Trim();

          CSelection Sel = null;
          // Blocks are read from the .block file named after the group; if Sel stays null the
          // block is not shown, and the next WriteSearchArea will then omit it.
          BlockFun.ReadCodes(BlockFun.BlockPath() + sBlockName + ".block", sName, ref Sel);
          if (Sel != null)
          {
            // The stock count is appended in parentheses for display; WriteSearchArea passes the
            // text through STPub.RemoveBracket before saving it as the block name.
            TreeNode SubNode = new TreeNode(sName + "(" + Sel.SelectedNumber.ToString() + ")");
            // GetSel later unions the CSelection kept in Tag.
            SubNode.Tag = Sel;
            // A block is checked only when its trimmed, lower-cased text is "yes", matching what
            // WriteSearchArea writes.
            SubNode.Checked = blockNode.SelectSingleNode("checked").InnerText.Trim().ToLower() == "yes";
            tnode.Nodes.Add(SubNode);
          }
        }
      }

      trv.ExpandAll();
    }

    /// <summary>
    /// 				保存搜索区域
    /// </summary>
    public static void WriteSearchArea(TreeView trv)
    {
      string sPath = SearchPath() + "SearchArea.xml";

      System.Xml.XmlDocument Doc = new System.Xml.XmlDocument();
      // The XML is built by string concatenation, so block and group names are escaped before
      // LoadXml parses it.
      string sDoc = "<?xml version='1.0' encoding='utf-8' ?><root>";
      for (int i = 0; i < trv.Nodes.Count; i++)
      {
        sDoc += "<blocks><name>" + System.Security.SecurityElement.Escape(trv.Nodes[i].Text) + "</name>";
        for (int k = 0; k < trv.Nodes[i].Nodes.Count; k++)
        {
          // Block text comes from ReadSearchArea and carries the stock count, so it is passed
          // through RemoveBracket before being written.
          string sNode = STPub.RemoveBracket(trv.Nodes[i].Nodes[k].Text);
          sDoc += "<block><name>" + System.Security.SecurityElement.Escape(sNode) + "</name>";
          if (trv.Nodes[i].Nodes[k].Checked)
            sDoc += "<checked>yes</checked>";
          else
            sDoc += "<checked>no</checked>";
          sDoc += "</block>";
        }
        sDoc += "</blocks>";
      }
      sDoc += "</root>";

      Doc.LoadXml(sDoc);
      // The whole file is rewritten from the tree; groups and blocks no longer in the tree are
      // dropped.
      Doc.Save(sPath);
    }

    /// <summary>
    /// 从选股条件列表中取得名称为Name的条件语句
    /// </summary>
    public static string GetScriptFromCondByName(string Name, TreeView trv)
    {
      string sTmp = "";
      TreeNode tnode = null;

      for (int i = 0; i < trv.Nodes.Count; i++)
      {
        sTmp = trv.Nodes[i].Text;
        // Only the two condition roots are searched; combination roots are skipped.
        if (sTmp == Search.SysCond || sTmp == Search.UserCond)
        {
          for (int k = 0; k < trv.Nodes[i].Nodes.Count; k++)
          {
            tnode = trv.Nodes[i].Nodes[k];
            for (int j = 0; j < tnode.Nodes.Count; j++)
            {
              if (Name == tnode.Nodes[j].Text)
              {
                string sFile;
                // The root decides the folder and the group node text gives the file name.
                if (sTmp == Search.SysCond)
                  sFile = SysCondPath() + tnode.Text + ".cond";
                else
                  sFile = UserCondPath() + tnode.Text + ".cond";

                // The break leaves only the j loop, so the search goes on with the next group.
                if (!System.IO.File.Exists(sFile)) break;

                System.Xml.XmlDocument Doc = new System.Xml.XmlDocument();
                Doc.XmlResolver = null;
                Doc.Load(sFile);
                XmlNodeList nList = Doc.GetElementsByTagName("cond");
                foreach (XmlNode node in nList)
                {
                  // The first cond whose trimmed name equals Name wins; if none matches anywhere
                  // the method returns an empty string.
                  if (node.SelectSingleNode("name").InnerText.Trim() == Name)
                    return node.SelectSingleNode("script").InnerText.Trim();
                }
              }
            }
          }
        }
      }

      return "";
    }
    /// <summary>
    /// 处理没有显示的脚本，得到显示和不显示码的脚本对
    /// </summary>
    public static void GetScript(string sScript, ref string sShow, ref string sNoShow)
    {
      int iBegin = sScript.IndexOf("//{{Lock");
      int iEnd = sScript.IndexOf("//{{UnLock");

      // 处理有加密的函数
      if (iBegin >= 0 && iEnd > -1)
      {
        string sBegin = sScript.Substring(0, iBegin);
        string sP = "//以下内容被加密，不能显示\r\n";
        sP += "****************************************\r\n****************************************\r\n****************************************\r\n//加密结束";
        // 10 is the length of "//{{UnLock"; with iEnd 50 and a length of 80 the suffix starts at
        // 60 and is 20 characters long.
        string sEnd = sScript.Substring(iEnd + 10, sScript.Length - iEnd - 10);
        sShow = sBegin + sP + sEnd;

        // 8 is the length of "//{{Lock"; with iBegin 10 and iEnd 50 the hidden part starts at 18
        // and is 32 characters long before trimming.
        string sAdd = sScript.Substring(iBegin + 8, iEnd - iBegin - 8).Trim();
        string sTmp = STPub.UncrypKey(sAdd, STPub.csScriptKey);
        // Both outputs share the same prefix and suffix; sShow has a fixed placeholder where
        // sNoShow has the decrypted text.
        sNoShow = sBegin + sTmp + sEnd;
      }
      else
      {
        sShow = sScript;
        sNoShow = sScript;
      }
    }

    /// <summary>
    /// 从选中节点取条件选股选择范围
    /// </summary>
    public static CSelection GetSel(TreeView trv)
    {
      // The result is the union of all checked block nodes; root check marks are ignored, and with
      // nothing checked a new empty CSelection is returned.
      CSelection BeginSel = new CSelection();
      for (int i = 0; i < trv.Nodes.Count; i++)
      {
        TreeNode tnode = trv.Nodes[i];
        for (int k = 0; k < tnode.Nodes.Count; k++)
        {
          // Tag is read with "as", so the value comes from the CSelection that ReadSearchArea
          // stored there.
          if (tnode.Nodes[k].Checked) BeginSel.OrSelection(tnode.Nodes[k].Tag as CSelection);
        }
      }
      return BeginSel;
    }

    /// <summary>
    /// 将选股结果添加到选中的板块中
    /// </summary>
    public static void AddResultToBlock(ListView lsv)
    {
      string ss = "";
      string sout = "";

      // ss receives the group used as the .block file name and sout the block name inside it.
      bool isok = BlockFun.ShowSelBlock(-1, -1, false, true, ref ss, ref sout);
      if (isok)
      {
        string sPath = BlockFun.BlockPath() + "\\" + ss + ".block";
        if (System.IO.File.Exists(sPath))
        {
          string sSH = "";
          string sSZ = "";
          // Only the selected rows are added, split by market into comma-terminated code lists.
          for (int i = 0; i < lsv.SelectedItems.Count; i++)
          {
            int iNo = (int)lsv.SelectedItems[i].Tag;
            if (STData.CodeTable.GetIsShangHaiOfNo(iNo))
              sSH += STData.CodeTable.GetCodeOfNo(iNo) + ",";
            else
              sSZ += STData.CodeTable.GetCodeOfNo(iNo) + ",";
          }

          XmlDocument Doc = new XmlDocument();
          Doc.XmlResolver = null;
          Doc.Load(sPath);
          XmlNodeList nList = Doc.GetElementsByTagName("block");
          foreach (XmlNode node in nList)
          {
            // Only the first block whose name matches sout is changed; an empty list leaves its
            // section untouched.
            if (node.SelectSingleNode("name").InnerText.Trim() != sout) continue;

            if (sSH != "")
            {
              XmlNode tn = node.SelectSingleNode("SH");
              tn.InnerText = STPub.S1OrS2(tn.InnerText.Trim(), sSH);
            }
            if (sSZ != "")
            {
              XmlNode tn = node.SelectSingleNode("SZ");
              tn.InnerText = STPub.S1OrS2(tn.InnerText.Trim(), sSZ);
            }
            break;
          }
          // The file is saved even when no block matched.
          Doc.Save(sPath);
          STPub.Prompt("保存完毕！", "添加");
        }
      }
    }
    /// <summary>
    /// 将选股结果保存到选中的板块中
    /// </summary>
    public static void SaveSearchResult(ListView lsv)
    {
      string ss = "";
      string sout = "";

      bool isok = BlockFun.ShowSelBlock(-1, -1, false, true, ref ss, ref sout);
      if (isok)
      {
        string sPath = BlockFun.BlockPath() + "\\" + ss + ".block";
        if (System.IO.File.Exists(sPath))
        {
          string sSH = "";
          string sSZ = "";
          // Every row is used, not just the selection, and the code is taken from the row text.
          for (int i = 0; i < lsv.Items.Count; i++)
          {
            if (STData.CodeTable.GetIsShangHaiOfNo((int)lsv.Items[i].Tag))
              sSH += lsv.Items[i].Text + ",";
            else
              sSZ += lsv.Items[i].Text + ",";
          }

          XmlDocument Doc = new XmlDocument();
          Doc.XmlResolver = null;
          Doc.Load(sPath);
          XmlNodeList nList = Doc.GetElementsByTagName("block");
          foreach (XmlNode node in nList)
          {
            if (node.SelectSingleNode("name").InnerText.Trim() == sout)
            {
              // Both SH and SZ are merged every time, even when a list is empty.
              XmlNode tn = node.SelectSingleNode("SH");
              tn.InnerText = STPub.S1OrS2(tn.InnerText.Trim(), sSH);

              tn = node.SelectSingleNode("SZ");
              tn.InnerText = STPub.S1OrS2(tn.InnerText.Trim(), sSZ);
              break;
            }
          }
          Doc.Save(sPath);
          STPub.Prompt("保存完毕！", "保存");
        }
      }
    }

    /// <summary>
    ///  主程序脚本
    /// </summary>
    public static string GetMain()
    {
      // This builds source for a __main function that loops over every stock in the starting
      // block, calls __IsSearched on each and marks matches with Result_SetStock.
      string sCmd = "int __main()\r\n";
      sCmd += "{\r\n";
      sCmd += "  int i;\r\n";
      sCmd += "  int StockNumber = Stock_GetNumber(); //股票数目\r\n";
      sCmd += "  int TotleNumber = Block_GetStockNumber(); //搜索总数\r\n";
      sCmd += "  int NowNo = 0; //现在正在找的数目\r\n";
      sCmd += "  int SearchedNumber = 0; //已找到数\r\n";
      sCmd += "  Search_ShowBeginInfo(); //显示开始搜索进度信息\r\n";
      sCmd += "  for(i=0; i<StockNumber; i++) //搜索每一只个股\r\n";
      sCmd += "  {\r\n";
      sCmd += "    if(IsInBeginBlock(i)) //序号为 i 的个股是否在初始板块中\r\n";
      sCmd += "    {\r\n";
      sCmd += "      SetCurrentStock(i); //对序号为 i 的个股进行分析\r\n";
      sCmd += "      if(__IsSearched())\r\n";
      sCmd += "      {\r\n";
      sCmd += "        Result_SetStock(i,true); //选择该股\r\n";
      sCmd += "        SearchedNumber ++;\r\n";
      sCmd += "      }\r\n";
      sCmd += "      NowNo ++;\r\n";
      // Progress is reported after every tenth stock tested (NowNo 10, 20, ...) against the total
      // from Block_GetStockNumber.
      sCmd += "      if(NowNo % 10 == 0) Search_ShowSearching(NowNo, TotleNumber, SearchedNumber); //显示进度变化\r\n";
      // 2 means the user stopped the run and 1 means the loop completed.
      sCmd += "      if(Win_ProgressBar_IsBreaked) return 2; //表示用户终止\r\n";
      sCmd += "    }\r\n";
      sCmd += "  }\r\n";
      sCmd += "  return 1; //返回成功标志\r\n";
      sCmd += "}\r\n";

      return sCmd;
    }

    /// <summary>
    /// Static snapshot of the last result list, written by CloseShow and read by SetCloseShow; it
    /// is null until CloseShow runs.
    /// </summary>
    public static int[] iStockNo;
    public static string[] sStockCode;
    public static string[] sStockName;

    /// <summary>
    /// 保存选股结果
    /// </summary>
    public static void CloseShow(ListView lsv)
    {
      iStockNo = new int[lsv.Items.Count];
      sStockCode = new string[lsv.Items.Count];
      sStockName = new string[lsv.Items.Count];
      for (int i = 0; i < lsv.Items.Count; i++)
      {
        iStockNo[i] = (int)lsv.Items[i].Tag;
        sStockCode[i] = lsv.Items[i].Text;
        // Each row must have a name sub-item at index 1, as RunScript and SetCloseShow create.
        sStockName[i] = lsv.Items[i].SubItems[1].Text;
      }
    }
    /// <summary>
    /// 显示上次选股结果
    /// </summary>
    public static void SetCloseShow(ListView lsv)
    {
      lsv.Items.Clear();
      // CloseShow must have run first, otherwise iStockNo is null and this loop throws.
      for (int i = 0; i < iStockNo.Length; i++)
      {
        ListViewItem item = new ListViewItem(sStockCode[i]);
        item.SubItems.Add(sStockName[i]);
        // An empty third column is added so the row has the same three columns as a RunScript row
        // with the market column.
        item.SubItems.Add("");
        item.Tag = iStockNo[i];
        lsv.Items.Add(item);
      }
    }
  }
}
