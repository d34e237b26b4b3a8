using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Collections;

namespace STData.Global
{
	/// <summary>
	/// Thin wrapper over the Win32 profile API; every call reopens the file named in the
	/// constructor.
	/// </summary>
	public class IniFile
	{
		[DllImport("kernel32")]
		private static extern long WritePrivateProfileString(string section,
			string key,string val,string filePath);

        [DllImport("kernel32")]
		private static extern int GetPrivateProfileString(string section,string key,
			string def,Byte[] retVal,int size, string filePath); 
		// DLLImport native windows method GetPrivateProfileString
		// Retrieves a string from the specified section in an initialization file. 
		// section : name of the section containing the key name
		// key : name of the key pairs to value
		// def : default value to retrieve if key doesn't exist
		// retVal : A pointer to the buffer that receives the retrieved string. 
		// size :	maximum number of characters to copy to the buffer, including the terminating null character.
		// filePath : Initialization file name. If this parameter is NULL, the function searches the Win.ini file.
		// RETURN : The return value is the number of characters copied to the buffer, not including the terminating null character.
	    
		private string path = "";
		
		public IniFile(string IniPath)   //初始化文件路径
		{
			path = IniPath;
		}
		
        //----------------------------------------------------
        //获取所有的键名
		public string[] ReadKeys(string Section)
		{
			// Key names come back as one buffer of null-separated strings; a list longer than 2048
			// bytes is truncated.
			ArrayList KeyList = new ArrayList();			
			
			int KeyStart=0;
			Byte[] Buffer = new Byte[2048];
			int len = GetPrivateProfileString(Section,null,null,Buffer,Buffer.Length,this.path);			
				
			// A name is added only when its terminating zero is reached, so a truncated final name
			// is dropped. Its bytes are decoded together with the ANSI code page, as ReadString
			// does, so a multi-byte name stays whole.
			for (int i = 0;i < len;i++)
			{			
				if (Buffer[i] == 0) 
				{				
					KeyList.Add(System.Text.Encoding.Default.GetString(Buffer,KeyStart,i-KeyStart));
					KeyStart=i+1;
				}
			}
            string[] Value = new string[KeyList.Count];
            for (int i = 0; i < KeyList.Count; i++)
            {
                Value[i] = (string)KeyList[i];
            }
            return Value;			
		}

        

        //----------------------------------------------------
        //删除一个键名
		public void DeleteKey(string Section,string Key)
		{
			WritePrivateProfileString(Section,Key,null,this.path);
		}
		
        //----------------------------------------------------
        //删除一个块
		public void DeleteSection(string Section)
		{
			WritePrivateProfileString(Section,null,null,this.path);
		}

        //获得字符串值
		public string ReadString(string Section, string Key, string def)
		{
			// Values longer than the buffer are cut short without any error.
			Byte[]  buffer = new Byte[20000];
			int bufLen = GetPrivateProfileString(Section,Key,def,buffer,buffer.Length,path);
			// Decoded with the system ANSI code page, matching the narrow API the declaration
			// binds to by default.
			return System.Text.Encoding.Default.GetString(buffer,0,bufLen);
		}

        //写字符串值
		public void WriteString(string Section,string Key,string Value)
		{
			// Writing a null value deletes the key, which is how DeleteKey works.
			WritePrivateProfileString(Section,Key,Value,path);
		}

        //获得整型值
        public int ReadInt(string Section, string Key, int def)
		{
            string value = ReadString(Section, Key, def.ToString());
            // Throws FormatException when the stored text is not an integer; the default applies
            // only when the key is absent.
            return Convert.ToInt32(value);
		}

        //写整型值
        public void WriteInt(string Section, string Key, int Value)
		{
			WriteString(Section,Key,Value.ToString());
		}

        //获得浮点值
        public double ReadDouble(string Section, string Key, double def)
        {
            string value = ReadString(Section, Key, def.ToString());
            // Parsed with the current culture, the same culture WriteDouble formats with.
            return Convert.ToDouble(value);
        }

        //写浮点值
        public void WriteDouble(string Section, string Key, double Value)
        {
            WriteString(Section, Key, Value.ToString());
        }
		
        //获得布尔值
        public bool ReadBool(string Section, string Key, bool def)
		{
            string value = ReadString(Section, Key, def ? "1" : "0");
			// Anything other than exactly "1", including "true", reads as false.
			return value=="1";
		}

        //写布尔值
        public void WriteBool(string Section, string Key, bool Value)
		{
			WriteString(Section,Key,Value ? "1":"0");
		}
	}
}
