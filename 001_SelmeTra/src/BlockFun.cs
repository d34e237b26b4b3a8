/*
 * Reads and edits stock-block categories, each of which is one XML file under the block path
 * holding a root memo and a list of block elements. ReadBlock lists every category and its block
 * names in a TreeView. ReadCodes finds one block and turns its SH and SZ code lists into a
 * CSelection through GetAllStock. AddBlockGather, AddBlock, DelBlock and WriteBlockChild each load
 * the whole file, change it and save it back. Blocks are found by FindBlock, which matches on the
 * trimmed text of the block's name element.
 */
using System;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using STData;

namespace SelmeTra
{
	/// <summary>
	/// 板块文件操作：Block\分类名.block 中 root 下有分类说明 memo 和若干板块 block（name、memo、SH、SZ），
	/// SH、SZ 为逗号分隔的代码或代码模式（如 6*）
	/// </summary>
	public class BlockFun
	{
		/// <summary>
		/// 系统板块分类，只读
		/// </summary>
		public static string SystemBlock="系统板块";

		/// <summary>
		/// The constructor is private and every member is static, so the class is never
		/// instantiated.
		/// </summary>
		private BlockFun()
		{
		}

		public static string BlockPath()
		{
			return STPub.BlockPath();
		}

		private static string BlockFile(string Gather)
		{
			// The file name is appended to BlockPath() by plain concatenation, with no separator
			// added.
			return BlockPath()+Gather+".block";
		}

		private static XmlNode FindBlock(XmlDocument Doc,string Name)
		{
			// This returns the first block whose trimmed name equals Name, so a later duplicate is
			// never found. Name itself is not trimmed, so a padded argument never matches. Every
			// block element needs a name child.
			foreach(XmlNode node in Doc.GetElementsByTagName("block"))
			{
				if(node.SelectSingleNode("name").InnerText.Trim()==Name)
					return node;
			}
			return null;
		}

		private static XmlDocument Load(string Path)
		{
			XmlDocument Doc=new XmlDocument();
			// With no resolver, loading does not fetch external resources such as DTDs.
			Doc.XmlResolver=null;
			Doc.Load(Path);
			return Doc;
		}

		/// <summary>
		/// 读取板块树：ShowRoot 时所有分类挂在根节点“板块”下；ShowSystem 为 false 时不列系统板块。
		/// 分类节点的 Tag 为其说明
		/// </summary>
		public static void ReadBlock(TreeView trv,bool ShowRoot,bool ShowSystem)
		{
			trv.Nodes.Clear();
			TreeNodeCollection Nodes=trv.Nodes;
			if(ShowRoot)
				Nodes=trv.Nodes.Add("板块").Nodes;
			string[] sFiles=Directory.GetFiles(BlockPath(),"*.block");
			// Sorting the paths makes categories appear in file-name order rather than in the
			// order the directory returns them.
			Array.Sort(sFiles);
			foreach(string sFile in sFiles)
			{
				string sName=Path.GetFileNameWithoutExtension(sFile);
				if(!ShowSystem && sName==SystemBlock)
					continue;
				XmlDocument Doc=Load(sFile);
				TreeNode Gather=Nodes.Add(sName);
				XmlNode Memo=Doc.SelectSingleNode("/root/memo");
				// The category node's Tag holds the trimmed memo, or an empty string when the file
				// has no /root/memo.
				Gather.Tag=Memo==null ? "" : Memo.InnerText.Trim();
				foreach(XmlNode node in Doc.GetElementsByTagName("block"))
					Gather.Nodes.Add(node.SelectSingleNode("name").InnerText.Trim());
			}
			trv.ExpandAll();
		}

		/// <summary>
		/// 读取板块的股票，返回板块说明；找不到板块时 Selection 为 null
		/// </summary>
		public static string ReadCodes(string Path,string Name,ref CSelection Selection)
		{
			// Selection is set to null first, so both early returns leave it null, as the summary
			// promises.
			Selection=null;
			if(!File.Exists(Path))
				return null;
			XmlNode node=FindBlock(Load(Path),Name);
			if(node==null)
				return null;
			// Shanghai codes are read with "1" and Shenzhen codes with "2", and the two results
			// are merged into one selection.
			Selection=GetAllStock(node.SelectSingleNode("SH").InnerText,"1");
			Selection.OrSelection(GetAllStock(node.SelectSingleNode("SZ").InnerText,"2"));
			return node.SelectSingleNode("memo").InnerText.Trim();
		}

		/// <summary>
		/// 逗号分隔的代码或代码模式对应的股票，SZ："1"上海，"2"深圳
		/// </summary>
		public static CSelection GetAllStock(string Codes,string SZ)
		{
			CSelection Selection=new CSelection();
			// One is reused for every entry: GetAllNo fills it and OrSelection merges it into the
			// result. For "600000,6*,", two patterns are looked up and the empty entry after the
			// trailing comma is skipped.
			CSelection One=new CSelection();
			foreach(string Code in Codes.Split(','))
			{
				if(Code.Trim()=="")
					continue;
				CodeTable.GetAllNo(Code.Trim(),SZ,One);
				Selection.OrSelection(One);
			}
			return Selection;
		}

		/// <summary>
		/// 新增分类文件，已存在时返回 false
		/// </summary>
		public static bool AddBlockGather(string Name,string Memo)
		{
			// An existing category file is never overwritten.
			if(File.Exists(BlockFile(Name)))
				return false;
			XmlDocument Doc=new XmlDocument();
			Doc.AppendChild(Doc.CreateXmlDeclaration("1.0","utf-8",null));
			XmlNode Root=Doc.AppendChild(Doc.CreateElement("root"));
			Root.AppendChild(Doc.CreateElement("memo")).InnerText=Memo;
			Doc.Save(BlockFile(Name));
			return true;
		}

		/// <summary>
		/// 在分类中新增一个空板块
		/// </summary>
		public static void AddBlock(string Gather,string Name,string Memo)
		{
			XmlDocument Doc=Load(BlockFile(Gather));
			XmlNode Block=Doc.DocumentElement.AppendChild(Doc.CreateElement("block"));
			Block.AppendChild(Doc.CreateElement("name")).InnerText=Name;
			Block.AppendChild(Doc.CreateElement("memo")).InnerText=Memo;
			// Empty SH and SZ children are created so that ReadCodes and WriteBlockChild can find
			// them later.
			Block.AppendChild(Doc.CreateElement("SH"));
			Block.AppendChild(Doc.CreateElement("SZ"));
			Doc.Save(BlockFile(Gather));
		}

		public static void DelBlock(string Gather,string Name)
		{
			XmlDocument Doc=Load(BlockFile(Gather));
			XmlNode node=FindBlock(Doc,Name);
			if(node!=null)
				node.ParentNode.RemoveChild(node);
			// The file is saved even when no block matched, so its content is unchanged.
			Doc.Save(BlockFile(Gather));
		}

		/// <summary>
		/// 重写板块的上海、深圳代码表
		/// </summary>
		public static void WriteBlockChild(string Gather,string Name,string SH,string SZ)
		{
			XmlDocument Doc=Load(BlockFile(Gather));
			XmlNode node=FindBlock(Doc,Name);
			// When the block is missing, the method returns without saving.
			if(node==null)
				return;
			node.SelectSingleNode("SH").InnerText=SH;
			node.SelectSingleNode("SZ").InnerText=SZ;
			Doc.Save(BlockFile(Gather));
		}

		/// <summary>
		/// 选择一个板块（模态）。x、y 小于0时居中；ShowSystem 为 false 时不列系统板块；
		/// IsSave 为保存到板块。选中时 Gather 为分类名、Name 为板块名
		/// </summary>
		public static bool ShowSelBlock(int x,int y,bool ShowSystem,bool IsSave,ref string Gather,ref string Name)
		{
			frmSelBlock frm=new frmSelBlock(ShowSystem,IsSave);
			// Manual placement is used only when both coordinates are non-negative; otherwise the
			// form keeps its designer start position.
			if(x>=0 && y>=0)
			{
				frm.StartPosition=FormStartPosition.Manual;
				frm.Location=new System.Drawing.Point(x,y);
			}
			if(frm.ShowDialog()!=DialogResult.OK)
				return false;
			// The ref arguments are written only after OK; on any other result they keep the
			// caller's values.
			Gather=frm.gs_Gather;
			Name=frm.gs_Name;
			return true;
		}
	}
}
