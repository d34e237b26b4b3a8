using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Text;
namespace SelmeTra
{
    public class IniFile
    {
        private string path;//ini文件路径

        //声明关联Windows的API函数
        [DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
        private static extern int GetPrivateProfileString(string section,string key,string def,byte[] retVal,int size,string filePath);
        [DllImport("kernel32", EntryPoint = "WritePrivateProfileString")]
        private static extern long WritePrivateProfileString(string section,string key,string val,string filePath);

        /// <summary>
        /// 类的构造函数
        /// </summary>
        /// <param name="IniPath">ini文件名</param>
        public IniFile(string IniPath)
        {
            path = IniPath;
        }

        /// <summary>
        /// 删除一个KEY
        /// </summary>
        /// <param name="Section">节</param>
        /// <param name="Key">键</param>
        public void DeleteKey(string Section,string Key)
        {
            // A null value makes the API remove the key.
            WritePrivateProfileString(Section,Key,null,path);
        }
        
        /// <summary>
        /// 删除节
        /// </summary>
        /// <param name="Section">节</param>
        public void DeleteSection(string Section)
        {
            // A null key makes the API remove the whole section.
            WritePrivateProfileString(Section,null,null,path);
        }

        /// <summary>
        /// 读取Bool值
        /// </summary>
        /// <param name="Section">节</param>
        /// <param name="Key">键</param>
        /// <param name="def">默认值</param>
        /// <returns>返回Bool值</returns>
        public bool ReadBool(string Section,string Key, bool def)
        {
            // Only the exact text "1" reads as true; any other stored text, such as "true", reads
            // as false.
            return ReadString(Section, Key, def?"1":"0")=="1";
        }

        /// <summary>
        /// 读取Double值
        /// </summary>
        /// <param name="Section">节</param>
        /// <param name="Key">键</param>
        /// <param name="def">默认值</param>
        /// <returns>返回Double型</returns>
        public Double ReadDouble(string Section, string Key, double def)
        {
            // The default goes through ToString and comes back through Convert with the current
            // culture, so a file written under another decimal separator can fail to parse.
            return Convert.ToDouble(ReadString(Section, Key, def.ToString()));
        }

        /// <summary>
        /// 读取Int值
        /// </summary>
        /// <param name="Section">节</param>
        /// <param name="Key">键</param>
        /// <param name="def">默认值</param>
        /// <returns>返回Int型数据</returns>
        public int ReadInt(string Section,string Key, int def)
        {
            // Text that is not an integer throws FormatException instead of falling back to def.
            return Convert.ToInt32(ReadString(Section, Key, def.ToString()));
        }

        /// <summary>
        /// 读取字符串
        /// </summary>
        /// <param name="Section">节</param>
        /// <param name="Key">键</param>
        /// <param name="def">默认值</param>
        /// <returns>返回String</returns>
        public string ReadString(string Section,string Key, string def)
        {
            Byte[] Buffer = new Byte[20000];
            
            // The return value is the count of bytes copied, not counting the terminating zero;
            // when the key is missing the API copies def instead.
            int bufLen = GetPrivateProfileString(Section,Key,def, Buffer, Buffer.Length, path);
            
            // Encoding.Default is the system ANSI code page, which matches the byte form used by
            // the non-wide API entry point.
            return Encoding.Default.GetString(Buffer,0,bufLen);
        }

        /// <summary>
        /// 返回节中包含的所有KEY名
        /// </summary>
        /// <param name="Section">节</param>
        /// <returns>键名数组</returns>
        public string[] ReadKeys(string Section)
        {            
            ArrayList AL=new ArrayList();
            // Key names that do not fit in 2048 bytes are cut off by the API, and bufLen covers
            // only what was copied.
            Byte[] buf=new Byte[2048];
            
            int start=0;
            //取得节下所有键名
            int bufLen=GetPrivateProfileString(Section,null,null,buf,buf.Length,path);
            
            int i;
            for(i=0;i<bufLen;i++)
            {
                // GetPrivateProfileString with a null key returns every key name in the section,
                // each ending in a zero byte, so a zero byte closes the current name. A name that
                // is not followed by a zero inside bufLen is dropped. The name's bytes are decoded
                // together with Encoding.Default, as ReadString does, so a multi-byte name stays whole.
                if(buf[i]==0)
                {
                    AL.Add(Encoding.Default.GetString(buf,start,i-start));
                    start=i+1;
                }
            }

            string[] MyKeys=new string[AL.Count];
            for(int j=0;j<AL.Count;j++)
                MyKeys[j]=(string)AL[j];
            return(MyKeys);
        }
        
        /// <summary>
        /// 写值Bool值
        /// </summary>
        /// <param name="Section">节</param>
        /// <param name="Key">键</param>
        /// <param name="Value">值</param>
        public void WriteBool(string Section,string Key,bool Value)
        {
            WriteString(Section,Key,Value?"1":"0");
        }

        /// <summary>
        /// 写Double值
        /// </summary>
        /// <param name="Section">节</param>
        /// <param name="Key">键</param>
        /// <param name="Value">值</param>
        public void WriteDouble(string Section,string Key,double Value)
        {
            WriteString(Section,Key,Value.ToString());
        }

        /// <summary>
        /// 写入Int值
        /// </summary>
        /// <param name="Section">节</param>
        /// <param name="Key">键</param>
        /// <param name="Value">值</param>
        public void WriteInt(string Section,string Key,int Value)
        {
            WriteString(Section,Key,Value.ToString());
        }

        /// <summary>
        /// 写入字符串值
        /// </summary>
        /// <param name="Section">节</param>
        /// <param name="Key">键</param>
        /// <param name="Value">值</param>
        public void WriteString(string Section,string Key,string Value)
        {
            WritePrivateProfileString(Section,Key,Value,path);
        }
    }
}
