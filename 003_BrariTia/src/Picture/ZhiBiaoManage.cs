/*
 * Compiles every script file in the application's ZhiBiao\SysZhiBiao and ZhiBiao\UserZhiBiao
 * folders once, from the static constructor, with Run.CompileFile. Those that compile are kept in
 * the static ZhiBiaoList array. System files are scanned before user files, so system entries take
 * the lower indices. ZhiBiaoView.ini is then read into three index lists pointing into that array.
 * Callers look entries up by name and user flag and get copies, and a failure while scanning is
 * kept in IsErr and ErrMsg instead of being thrown.
 */
using System;
using System.IO;
using STData.Global;
using BrariTia.Global;
using BrariTia.Runtime;
using Run = BrariTia.Runtime.Run;
namespace BrariTia.Picture
{
	public class ZhiBiaoManage
	{
		public class ZhiBiaoList
		{
			/// <summary>
			/// The array starts with this many slots and grows by the same amount each time it is
			/// full.
			/// </summary>
			private static int AddStep;		// 定义加大一次的步长 
			public  static string[] Kind;						// 指标类型数组
			public  static CZhiBiao[] ZhiBiao;						// 指标指针数组
			public  static int ZhiBiaoNumber;					// 指标数量 总数		
			/// <summary>
			/// Capacity of ZhiBiao; ZhiBiaoNumber counts the slots actually in use.
			/// </summary>
			private static int MaxNumber;						// 指标以前定义的最大值 超过则自动加
			static ZhiBiaoList()
			{
				AddStep = 30;
				Kind = new string[0];		// 指标类型数组
				ZhiBiao = new CZhiBiao[AddStep];

				ZhiBiaoNumber =0;
				MaxNumber=AddStep;
			}
			
			/// <summary>
			/// Null is ignored. With 30 entries stored, the 31st add first grows the array to 60
			/// slots, then stores at index 30.
			/// </summary>
			internal static void AddZhiBiao(CZhiBiao aZhiBiao)
			{
				if(aZhiBiao==null) { return; }
				if(ZhiBiaoNumber>=MaxNumber) { AddMax(); }
				ZhiBiao[ZhiBiaoNumber] = aZhiBiao;
				ZhiBiaoNumber++;
			}

			private static void  AddMax()					// 已有的指标数达到定义数得到增加
			{
				MaxNumber = MaxNumber+AddStep;
				CZhiBiao[] aZhiBiao = new CZhiBiao[MaxNumber];
				// Copies only the used slots, then the new array replaces the old one.
				for(int i=0;i<ZhiBiaoNumber;i++)		// 进行拷贝 arrmove不能用
				{
					aZhiBiao[i] = ZhiBiao[i];		// 不需要释放原数组，当指标修改时会出现效率问题
				}
				ZhiBiao = aZhiBiao; 

			}

			/// <summary>
			/// Returns the index of the trimmed name, appending it as a new kind if absent; null or
			/// blank gives -1. Matching after the trim is exact and case-sensitive.
			/// </summary>
			internal static  int SetKindNo(string KindName)
			{
				if(KindName == null) { return -1; }
				if((KindName=KindName.Trim()) == "") { return -1; }
				int n=Kind.Length;
				int i;
				for(i=0;i<n;i++)
				{
					if(Kind[i]==KindName) 
					{ return i; }
				}
				// 现有类别中无,则新增类别
				MyArray.ReDimArray(ref Kind,n+1);
				Kind[n] = KindName;
				return n;			
			}
		}

		public class CZhiBiao
		{
			public string Name;				// 指标名字		
			public int Kind;				// 指标类型
			public bool IsUser;				// 是否为用户指标
			public bool IsCommon;			// 是否为常用指标
			public CFunLib FunLib=null;
			/// <summary>
			/// Copies the fields and the FunLib through CopyFunLib, so FunLib must be set; entries
			/// added by AddZhiBiaoFiles always have one.
			/// </summary>
			public CZhiBiao CopyZhiBiao()
			{
				CZhiBiao ZhiBiao = new CZhiBiao();
				ZhiBiao.Name = this.Name;
				ZhiBiao.Kind = this.Kind;
				ZhiBiao.IsUser = this.IsUser;
				ZhiBiao.IsCommon = this.IsCommon;
				ZhiBiao.FunLib = this.FunLib.CopyFunLib();
				return ZhiBiao;
			}
		}
			
		private static string SystemZhiBiaoPath,UserZhiBiaoPath;	// 指标文件所在路径
		private static string CommonZhiBiaoFile;		// 常用指标配置文件所在的路径
		private static string ClassFile;				// 指标分类文件所在的路径
		
		
		/// <summary>
		/// Three lists, one per ini section 1 to 3, each holding positions in ZhiBiaoList.ZhiBiao.
		/// </summary>
		public static int[][] ZhiBiaoView ;
		private static string ZhiBiaoViewFile;

		private static bool bIsErr;		//初始化有误
		private static string sErrMsg;		//初始化错的原因

		static ZhiBiaoManage()
		{
			SystemZhiBiaoPath =  System.Windows.Forms.Application.StartupPath+"\\ZhiBiao\\SysZhiBiao";
			UserZhiBiaoPath =  System.Windows.Forms.Application.StartupPath+"\\ZhiBiao\\UserZhiBiao";

			CommonZhiBiaoFile =  System.Windows.Forms.Application.StartupPath+"\\ZhiBiao\\CommonZhiBiao.ini";

			ClassFile =  System.Windows.Forms.Application.StartupPath+"\\ZhiBiao\\ClassZhiBiao.ini";

			ZhiBiaoViewFile = System.Windows.Forms.Application.StartupPath + "\\ZhiBiao\\SysZhiBiao\\ZhiBiaoView.ini";
			ZhiBiaoView = new int[3][];

			bIsErr = false;	
			sErrMsg = null;
			
			// Runs after the paths are set, so the first use of any static member triggers the
			// whole scan, compile and view load.
			Init();
		}

		public static bool IsErr
		{
			get
			{
				return bIsErr;
			}
		}

		public static string ErrMsg
		{
			get
			{
				if(bIsErr) 
				{ return sErrMsg; }
				return null;
			}
		}

		public static int ZhiBiaoNumber
		{
			get
			{
				return ZhiBiaoList.ZhiBiaoNumber;
			}
		}

		private static void Init()
		{
			CreateZhiBiaoList();
			SetZhiBiaoView();
		}

		private static void  SetZhiBiaoView()
		{
			
			// Without the file, each view gets an empty list rather than null.
			if(File.Exists(ZhiBiaoViewFile)==false)
			{
				ZhiBiaoView[0] = new int[0];
				ZhiBiaoView[1] = new int[0];
				ZhiBiaoView[2] = new int[0];
				return ;
			}

			IniFile ZhiBiaoViewIni = new IniFile(ZhiBiaoViewFile);
			string s;
			string[] ss;
			
			s = ZhiBiaoViewIni.ReadString("1","zb","");
			ss = s.Split(new char[]{','});	// s中存储的是指标的名字，现要获得其在名字数据中的位置
			// Split never returns null, and an empty or missing key gives one empty name, which
			// matches nothing and so maps to index 0.
			if(ss!=null)
			{
				ZhiBiaoView[0] = new int[ss.Length];
				SetZhiBiaoViewNos(ZhiBiaoView[0] , ss);
			}

			s = ZhiBiaoViewIni.ReadString("2","zb","");
			ss = s.Split(new char[]{','});
			if(ss!=null)
			{
				ZhiBiaoView[1] = new int[ss.Length];
				SetZhiBiaoViewNos(ZhiBiaoView[1] , ss);
			}

			s = ZhiBiaoViewIni.ReadString("3","zb","");
			ss = s.Split(new char[]{','});
			if(ss!=null)
			{
				ZhiBiaoView[2] = new int[ss.Length];
				SetZhiBiaoViewNos(ZhiBiaoView[2] , ss);
			}
		}
		
		/// <summary>
		/// Names must match exactly, spaces included, so "a, b" leaves " b" unmatched. User entries
		/// are skipped and the first matching system entry wins.
		/// </summary>
		private static void SetZhiBiaoViewNos(int[] zbView,string[] zbName)
		{
			for(int i=0;i<zbName.Length;i++)
			{
				zbView[i] = 0;	// 先都默认为第一个指标
				for(int j=0;j<ZhiBiaoList.ZhiBiaoNumber;j++)
				{
					if(ZhiBiaoList.ZhiBiao[j]==null) { continue; }
					if(ZhiBiaoList.ZhiBiao[j].IsUser) { continue; }
					if(ZhiBiaoList.ZhiBiao[j].Name == zbName[i])
					{
						zbView[i] = j;
						break;
					}
				}
			}
		}

		/// <summary>
		/// 得到一个指标
		/// </summary>
		/// <param name="ZhiBiaoName">指标名称</param>
		/// <param name="IsUser">是否是用户定义的指标</param>
		/// <returns>如果没有找到对应的指标则返回null</returns>
		public static CZhiBiao GetZhiBiao(string ZhiBiaoName,bool IsUser)
		{
			// Returns the result of CopyZhiBiao on the first entry matching both name and user
			// flag, not the stored object.
			for(int i=0;i<ZhiBiaoList.ZhiBiaoNumber;i++)
			{
				if(ZhiBiaoList.ZhiBiao[i]==null) { continue; }
				if(ZhiBiaoList.ZhiBiao[i].IsUser != IsUser) { continue; }
				if(ZhiBiaoList.ZhiBiao[i].Name == ZhiBiaoName)
				{ return ZhiBiaoList.ZhiBiao[i].CopyZhiBiao(); }			
			}
			return null;
		}

		/// <summary>
		/// 得到一个指标的脚本 for export kline
		/// </summary>
		/// <param name="ZhiBiaoName">指标名称</param>
		/// <param name="IsUser">是否是用户定义的指标</param>
		/// <returns>如果没有找到对应的指标则返回null</returns>
		public static string ReadZhiBiaoScript(string ZhiBiaoName,bool IsUser)
		{
			// Only names registered at startup are read; the script text is read from disk again,
			// so it reflects the file's current content.
			CZhiBiao ZhiBiao = GetZhiBiao(ZhiBiaoName,IsUser);
			if(ZhiBiao==null) { return null; }
			
			if(IsUser)
			{
				return MyFile.ReadTextFile(UserZhiBiaoPath+"\\"+ZhiBiaoName+".script");	
			}
			else
			{
				return MyFile.ReadTextFile(SystemZhiBiaoPath+"\\"+ZhiBiaoName+".script");	
			}		
		}

		/// <summary>
		/// 读指标脚本生成指标库
		/// </summary>
		private static void CreateZhiBiaoList()
		{
			// A missing folder or any exception while compiling stops the scan; entries added
			// before that stay, and the user folder is skipped if the system scan fails.
			try
			{
				//到指定的文件夹搜索所有指标的
				string[] str = Directory.GetFiles(SystemZhiBiaoPath,"*.script");
				AddZhiBiaoFiles(str,false);

				str = Directory.GetFiles(UserZhiBiaoPath,"*.script");
				AddZhiBiaoFiles(str,true);
			}
			catch(Exception e)
			{
				MakeInitErrMsg(e.Message);
				return;
			}
		}

		private static void AddZhiBiaoFiles( string[] Filename,bool IsUser)
		{
			if(Filename==null) { return; }
			for(int i=0;i<Filename.Length;i++)
			{
				// Files that fail to read or compile are skipped without a record; the entry name
				// is the file name without extension.
				string Script= MyFile.ReadTextFile(Filename[i]);
				if(Script!=null)
				{
					CZhiBiao ZhiBiao = new CZhiBiao();
					ZhiBiao.FunLib = Run.CompileFile(Script);
					if(ZhiBiao.FunLib != null)
					{
						ZhiBiao.IsUser = IsUser;
						ZhiBiao.Name = Path.GetFileNameWithoutExtension(Filename[i]);

						//使用数组，多个指标同时用到数组
						ZhiBiaoList.AddZhiBiao(ZhiBiao);
					}
				}
			}
		}


		/// <summary>
		/// 初始化出错，无法提供正常的股票数据服务
		/// </summary>
		/// <param name="ErrMsg"></param>
		/// <returns>始终返回true</returns>
		private static bool MakeInitErrMsg(string ErrMsg)
		{
			//初始化有误
			sErrMsg = ErrMsg;
			bIsErr = true;
			return true;
		}
	}
}
