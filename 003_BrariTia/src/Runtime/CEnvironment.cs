/*
 * Holds the state a script run works against: the pane it draws for, the current stock and day
 * number, a screening selection with a start day per stock, a result selection and a session.
 * SetBeginBlock has to run before SetCurrentBlockDate can fill start days, and SetNowStockDate
 * uses the stock number stored by SetCurrentStock.
 */
using STData;
using BrariTia.ScriptRun;
using BrariTia.Picture;

namespace BrariTia.Runtime
{
	/// <summary>
	/// 运行环境
	/// </summary>
	public class CEnvironment
	{
		public PicCtrlZhiBiao CtrlZhiBiao=null;

		public bool m_IsUseProgBar=false;
		public bool m_IsCtrlProgBar=false;
		
		public const int MaxVarNumber=100; //定义最大固定变量个数 				

		public CSelection ResultBlock=new CSelection();
		public CEnvironment()
		{
		}

		public int m_Break = 0;

		//下面是在选股时使用
		public CSelection m_Block = null;			//如果是条件选股，指定起始板块
		public int[] m_BlockDayNo = null;			//如果是条件选股，板块中股票的起始日期序号
		public int m_BlockDate = 0;					//如果是条件选股，板块中股票的起始日期
		public void SetBeginBlock(CSelection Selection)
		{
			m_Block = Selection;
			// One slot per stock in CodeTable, filled by SetCurrentBlockDate.
			m_BlockDayNo = new int[CodeTable.TotleNumber];
		}
		
		public bool SetCurrentBlockDate(int Date)
		{
			// Date 0 clears the date but keeps the stored day numbers; a negative date fails. With
			// no block set, only the date is stored.
			if(Date==0) 
			{ m_BlockDate = 0; }
			else
			{
				if(Date<0) { return false; }
				m_BlockDate = Date;
				if(m_Block!=null)
				{
					for(int i=0;i<CodeTable.TotleNumber;i++)
					{
						if(m_Block.IsSelected(i))
						{					
							//不能用readdayline而应为获得dayline 因为getnoofdate()也有获得数据的可能
							CDayLine TheDayLine=AllDayLine.DayLine(i);
							if(TheDayLine!=null)
							{ m_BlockDayNo[i] = TheDayLine.GetNoOfDate(m_BlockDate); }
							else
							{ m_BlockDayNo[i] = -1; }
						}
						else
						{ 
							// 为-1表明无数据可以选中
							m_BlockDayNo[i] = -1; 
						}
					}
				}	
			}
			return true;
		}


		// 主要是执行策略文件时用到
		public BrariTia.ScriptRun.CSession Session = new BrariTia.ScriptRun.CSession();

		public int m_DayNo=-1;
		public bool SetCurrentStock(int No)	// 设当前股票
		{
			//一般情况下 DayLineManage.GetReadDayLine(No);行
			//但当叠加切换指标时经常发生该股票先于界面读数据所以先提取指针
			// 若用Run.ReadOneStock(No); 则指标无法提取 
			CDayLine TheDayLine = AllDayLine.DayLine(No);
			// On failure m_DayNo becomes -1 and m_StockNo keeps its previous value.
			if(TheDayLine==null)
			{
				//判断该股票是否读取过 Run.ReadOneStock(No);会产生死循环
				if(AllDayLine.IsReaded(No))
				{
					m_DayNo = -1;
					return false;
				}
				Run.ReadOneStock(No);
				TheDayLine = AllDayLine.DayLine(No);
				if(TheDayLine==null) //行情表可能没有此数据
				{
					m_DayNo = -1;
					return false;
				}
			}
			//更新当前序号
			m_StockNo = No;
			// Without a block date the day number is the day line's DayCount; otherwise it is the
			// position found for the block date.
			if(m_BlockDate==0) { m_DayNo = TheDayLine.DayCount; }
			else
			{
				m_DayNo = TheDayLine.GetNoOfDate(m_BlockDate,1);
			}
			return true;
		}

		public bool SetNowStockDate(int Date)
		{
			CDayLine TheDayLine = AllDayLine.DayLine(m_StockNo);
			if(TheDayLine == null) { return false; }
			m_DayNo = TheDayLine.GetNoOfDate(Date,1);
			return true;
		}

		public int m_StockNo = -1;
		public int GetNowStockNo()
		{
			return m_StockNo; 
		}
	}
}
