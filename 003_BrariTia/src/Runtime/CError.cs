/*
 * Records one error, made of a message and optional row, column and character number, behind a
 * flag that every getter checks first.
 */
namespace BrariTia.Runtime
{
	/// <summary>
	/// 错误信息
	/// </summary>
	public class CError
	{
		public CError()
		{
		}
		/// <summary>
		/// Returns false so callers can return its result directly as their own failure. Row and
		/// column become -1, but the character number keeps its earlier value.
		/// </summary>
		public bool MakeErr(string TheErrMsg)
		{
			m_IsErr = true;
			m_ErrMsg = TheErrMsg; 
			m_ErrRow = -1;
			m_ErrCol = -1;
			return false;
		}

		public bool MakeErr(string TheErrMsg,int Row,int Col,int CharNo)
		{
			m_IsErr = true;
			m_ErrMsg = TheErrMsg; 
			m_ErrRow = Row;
			m_ErrCol = Col;
			m_ErrCharNo = CharNo;
			return false;
		}
		public bool IsErr()
		{
			return m_IsErr;
		}
		
		#region 成员
		private bool m_IsErr=false;
		/// <summary>
		/// Reads null while no error is flagged; setting it flags an error, except that setting
		/// null clears the flag.
		/// </summary>
		public string ErrMsg
		{
			get
			{
				if(m_IsErr) 
				{ return m_ErrMsg; }
				return null;
			}
			set
			{
				m_ErrMsg = value; 
				m_IsErr = true;
				if(m_ErrMsg==null) { ClearErr(); }
			}
		}
		private string m_ErrMsg=null;

		/// <summary>
		/// Only lowers the flag; stored values remain, but getters return null or -1 until a setter
		/// or MakeErr flags an error again.
		/// </summary>
		public void ClearErr()
		{
			m_IsErr = false;
		}

		public int ErrRow
		{
			get
			{
				if(m_IsErr)
				{ return m_ErrRow; }
				return -1;
			}
			// Setting any position also flags an error, even without a message.
			set
			{
				m_ErrRow = value;
				m_IsErr = true;
			}
		}
		private int m_ErrRow=-1; 


		public int ErrCol
		{
			get
			{
				if(m_IsErr)
				{ return m_ErrCol; }
				return -1;
			}
			set
			{
				m_ErrCol = value;
				m_IsErr = true;
			}
		}

		private int m_ErrCol=-1; 
		private int m_ErrCharNo=0;

		public int ErrCharNo
		{
			get
			{
				if(m_IsErr)
				{ return m_ErrCharNo; }
				return -1;
			}
			set
			{
				m_ErrCharNo = value;
				m_IsErr = true;
			}
		}

		#endregion 成员

		
	}
}
