/*
 * Records whether an error is pending and its message. ErrMsg reads null while no error is
 * pending, even though ClearErr leaves the old text stored.
 */
namespace STData
{
    public class CError
    {
        private bool m_IsErr = false;
        private string m_ErrMsg = null;

        public CError() { }

        /// <summary>
        /// Returns false so a caller can set the error and fail in one return statement.
        /// </summary>
        public bool MakeErr(string TheErrMsg)
        {
            m_IsErr = true;
            m_ErrMsg = TheErrMsg;
            return false;
        }

        public bool IsErr()
        {
            return m_IsErr;
        }

        public string ErrMsg
        {
            get
            {
                if (m_IsErr)
                    return m_ErrMsg;
                else
                    return null;
            }
            set
            {
                m_ErrMsg = value;
                m_IsErr = true;
                if (m_ErrMsg == null)
                    ClearErr();
            }
        }

        public void ClearErr()
        {
            m_IsErr = false;
        }
    }
}
