/*
 * Holds the program's shared static state and helpers: message boxes, folder paths under the
 * startup directory, INI-backed settings, conversion between indented condition lists and && / ||
 * formula text, and a two-stage string cipher. EncrypKey chains each byte with the previous cipher
 * byte and a repeating key, then RSA-encrypts the hex text with publickey. UncrypKey undoes both
 * stages with privatekey. The machine ID, the use-count file and locked script sections all pass
 * through this cipher. InitializationVar loads Sys.ini into the global flags; until it runs, the
 * flags keep their field initializers.
 */
using System;
using STData;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Security.Cryptography;
using System.Management;

namespace SelmeTra
{
    public class STPub
    {
        public static double[][] dDoubleData;
        public static string[][] sStringData;
        /// <summary>
        /// Key for the byte-chaining stage of EncrypKey/UncrypKey when protecting the machine ID
        /// and the use-count file; csScriptKey plays the same role for locked script sections.
        /// </summary>
        public static string csEncrypKey = "ENCRYPTION_KEY_PLACEHOLDER";
        public static string csScriptKey = "SCRIPT_KEY_PLACEHOLDER";
        /// <summary>
        /// RSA key in XML form used by EncrypKey; only the matching private key in privatekey can
        /// reverse the result in UncrypKey.
        /// </summary>
        public static string publickey = "<RSAKeyValue><Modulus>rZ+8N2z/ux+syAnWZDhE83/mGFQOT4J3DYXlpsRntSYZfeQ+bni9uAYnB1RK9z6nZlXf/pGUKoJUhyOKY8kiI758+Y1jaDOK8tNRhXKuSBAkxc02X67vf1P76JdRJZ8hU1HNzC6WpYyLwnN4tslAO+bQGK6ECd2nDzVsdM87NA8=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
        public static string privatekey = "<RSAKeyValue><Modulus>PRIVATE_KEY_PLACEHOLDER</Modulus><Exponent>AQAB</Exponent><P>PLACEHOLDER</P><Q>PLACEHOLDER</Q><DP>PLACEHOLDER</DP><DQ>PLACEHOLDER</DQ><InverseQ>PLACEHOLDER</InverseQ><D>PLACEHOLDER</D></RSAKeyValue>";
        public static string csVersion = "1.00";
        public static string csVersionOwner = "版权所有 (c) 2009-2012 示例软件工作室";
        /// <summary>
        /// 系统所有条件选股结果
        /// </summary>
        public static System.Collections.ArrayList[] WarnList = new System.Collections.ArrayList[CodeTable.TotleNumber];
        public static bool gbJH = false;
        public static bool gbReadData = true;
        public static bool gbRunWarn = false;
        public static bool gbUseSkin = false;
        public static bool gbVerify = false;
        public static string gsRegID = "";
        public static string gsRegType = "";
        public static int gsRegTimes = 0;
        public static int gsBalTimes = 0;
        public static string gsSysName = "SelmeTra.exe";
        public static string gsSysTitle = "股票狙击手";
        public static string gsUpdateKind = "0";
        public STPub()
        {
        }
        /// <summary>
        /// 文件提示
        /// </summary>
        /// <param name="Msg">提示消息</param>
        /// <param name="sTitle">标题</param>
        public static void Alert(string Msg, string sTitle)
        {
            MessageBox.Show(Msg, sTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }
        /// <summary>
        ///  获得结果集文件路径（新，对选股公式生成的结果集进行保存）
        /// </summary>
        public static string BlockPath()
        {
            // Each path helper appends a trailing backslash, so callers concatenate a file name
            // directly.
            return Application.StartupPath + "\\Block\\";
        }
        /// <summary>
        ///  把列名字的数组转换成字符条件公式("NameList"的逆运算)
        /// </summary>
        /// <param name="CondList">条件数组</param>
        /// <param name="SpaceNumber">空格数</param>
        public static string ChangeToFormula(string[] CondList, int SpaceNumber)
        {
            // Null comes back for an empty list or for SpaceNumber outside 1..4.
            if (CondList == null || CondList.Length == 0) return null;
            if (SpaceNumber < 1 || SpaceNumber > 4) return null;

            // Example with SpaceNumber 2: {"A", "  B", "  C", "D"} gives "A", then "A && (B", then
            // "A && (B || C", then a close for D, giving "A && (B || C) || D".
            int iNo = 0;
            string sFormula = null;
            bool bFlag = true;
            for (int i = 0; i < CondList.Length; i++)
            {
                if (CondList[i] != null)
                {
                    string sTemp = CondList[i].TrimStart();
                    // Depth is the count of leading whitespace characters divided by SpaceNumber,
                    // using integer division, so 3 spaces at width 2 count as depth 1.
                    int j = (CondList[i].Length - sTemp.Length) / SpaceNumber;
                    // A deeper line opens exactly one group and raises iNo by one, even if the
                    // depth jumps by more.
                    if (j > iNo)
                    {
                        sFormula += " && (" + sTemp;
                        iNo++;
                    }
                    else if (j < iNo)
                    {
                        // A shallower line closes one group per level dropped, then joins with ||.
                        while (j < iNo)
                        {
                            sFormula += ")";
                            iNo--;
                        }
                        sFormula += " || " + sTemp;
                    }
                    else
                    {
                        // bFlag marks the first non-null entry, which starts the text without a
                        // leading ||.
                        if (bFlag)
                            sFormula = sTemp;
                        else
                            sFormula += " || " + sTemp;
                    }
                    bFlag = false;
                }
            }

            // Groups still open at the end are closed, so the parentheses balance.
            while (iNo > 0)
            {
                sFormula += ")";
                iNo--;
            }

            return sFormula;
        }
        /// <summary>
        ///  提示是否消息
        /// </summary>
        /// <param name="Msg">提示消息</param>
        /// <param name="sTitle">标题</param>
        /// <returns>布尔型：true确定，false否定</returns>
        public static bool Confirm(string Msg, string sTitle)
        {
            return MessageBox.Show(Msg, sTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }
        /// <summary>
        ///  获得数据源文件路径
        /// </summary>
        public static string DataSourcePath()
        {
            return Application.StartupPath + "\\DataSource\\";
        }
        /// <summary>
        ///  加密
        /// </summary>
        /// <param name="Src">源字符串</param>
        /// <param name="Key">密钥</param>
        public static string EncrypKey(string Src, string Key)
        {
            // An empty or null key falls back to a fixed built-in key; UncrypKey uses the same
            // fallback, so both sides agree.
            if (Key == null || Key.Length == 0) Key = "Think Space";
            byte[] bS = System.Text.Encoding.Default.GetBytes(Src);
            byte[] bK = System.Text.Encoding.Default.GetBytes(Key);
            int iS = bK.Length;
            int iK = -1;
            int b = 0;
            // A random seed byte is written as the first two hex digits and starts the chain.
            // Encrypting the same text twice therefore gives different output.
            int a = new System.Random().Next(256);
            string sTemp = Convert.ToString((byte)a, 16).ToUpper();
            if (sTemp.Length == 1) sTemp = "0" + sTemp;
            string Desc = "";
            int i;
            for (i = 0; i < bS.Length; i++)
            {
                // Each byte is added to the previous cipher byte modulo 255 and XORed with the key
                // byte, which cycles. Example: seed 0x10, byte 0x41, key byte 0x54 gives
                // (65+16)%255=81=0x51, and 0x51^0x54=0x05, so "05" is emitted.
                b = (bS[i] + a) % 255;
                if (iK < iS - 1) iK++; else iK = 0;
                b = b ^ bK[iK];
                Desc = Convert.ToString((byte)b, 16).ToUpper();
                if (Desc.Length == 1) Desc = "0" + Desc;
                sTemp += Desc;
                // Chaining means each output byte depends on all earlier ones.
                a = b;
            }
            byte[] bEncryp = System.Text.Encoding.Default.GetBytes(sTemp);
            RSACryptoServiceProvider RSA = new RSACryptoServiceProvider();
            RSA.FromXmlString(publickey);
            // The false argument selects PKCS#1 v1.5 padding. The hex text must fit the RSA key
            // size, and longer input throws from here uncaught.
            byte[] bEncryp2 = RSA.Encrypt(bEncryp, false);
            return Convert.ToBase64String(bEncryp2);
        }
        /// <summary>
        /// 打开执行指定文件
        /// </summary>
        public static void ExecuteFile(string FileName)
        {
            try
            {
                // Process.Start goes through the shell, so documents and URLs open in their
                // associated programs. Any failure shows an alert instead of propagating.
                System.Diagnostics.Process.Start(FileName);
            }
            catch { Alert("程序启动出错：" + FileName, "出错"); }

        }
        /// <summary>
        /// 判断数据源是否存在
        /// </summary>
        public static bool ExistsDataSource()
        {
            return System.IO.File.Exists(SystemPath() + "DataSourcePath.dat");
        }
        /// <summary>
        ///  获得数据源的名称
        /// </summary>
        public static string GetDataSourceName()
        {
            IniFile fileData = new IniFile(SystemPath() + "Sys.ini");
            return fileData.ReadString("main", "DataSource", "无");
        }
        /// <summary>
        ///  把条件公式变成列名字的数组("ChangeToFormula"的逆运算)
        /// </summary>
        /// <param name="Formula">条件字符公式</param>
        /// <param name="SpaceNumber">空格个数</param>
        public static string[] GetFromFormula(string Formula, int SpaceNumber)
        {
            // As with ChangeToFormula, SpaceNumber must be 1..4. Blank formulas and malformed
            // pieces return null.
            if (Formula == null || Formula.Trim().Length == 0) return null;
            if (SpaceNumber < 1 || SpaceNumber > 4) return null;
            int pF;

            string sR = null;
            // sR is one indentation unit. sS is the current prefix, NumIn units long.
            for (int i = 0; i < SpaceNumber; i++) sR += " ";
            string sS = "";
            System.Collections.ArrayList CondList = new System.Collections.ArrayList();
            int NumIn = 0;
            do
            {
                pF = Formula.IndexOf("&&");
                int pC = Formula.IndexOf("||");
                string sFN = null;
                // The branch is chosen by whichever of || and && comes first. With neither
                // present, the rest of the text is the last entry.
                if ((pF > pC && pC >= 0) || (pF < 0 && pC >= 0))
                {
                    string St = Formula.Substring(0, pC).Trim();
                    if (St == null || St.Length == 0) return null;
                    string sN = null;
                    // Trailing ')' characters before || each lower NumIn. The last stripped paren
                    // is then restored and NumIn raised by one. A negative depth aborts with null.
                    while (St[St.Length - 1] == ')')
                    {
                        sN = St.Substring(0, St.Length - 1).Trim();
                        if (sN.Length < 1) return null;
                        St = sN;
                        NumIn--;
                    }
                    if (sN != null)
                    {
                        St = sN + ")";
                        NumIn++;
                    }
                    if (NumIn < 0) return null;
                    sFN = sS + St;
                    CondList.Add(sFN);
                    Formula = Formula.Substring(pC + 2).Trim();
                    sS = "";
                    for (int i = 0; i < NumIn; i++) sS += sR;
                    continue;
                }
                else
                {
                    if ((pC > pF && pF >= 0) || (pC < 0 && pF >= 0))
                    {
                        string St = Formula.Substring(0, pF).Trim();
                        if (St == null || St.Length == 0) return null;
                        sFN = sS + St;
                        CondList.Add(sFN);
                        Formula = Formula.Substring(pF + 2).Trim();
                        if (Formula.Length < 1) return null;
                        // Each '(' after && raises the nesting depth for the following entries.
                        while (Formula[0] == '(')
                        {
                            Formula = Formula.Substring(1, Formula.Length - 1).Trim();
                            if (Formula.Length < 1) return null;
                            NumIn++;
                        }
                        sS = "";
                        for (int i = 0; i < NumIn; i++) sS += sR;
                        continue;
                    }
                    else
                    {
                        // The final piece is cut just after its first ')'.
                        int po = Formula.IndexOf(')');
                        if (po >= 0) Formula = Formula.Substring(0, po + 1).Trim();
                        sFN = sS + Formula.Trim();
                        CondList.Add(sFN);
                        Formula = null;
                    }
                }
            } while (Formula != null && Formula.Length > 0);
            if (CondList.Count == 0) return null;
            string[] Form = new string[CondList.Count];
            for (int i = 0; i < CondList.Count; i++)
                Form[i] = (string)CondList[i];
            return Form;
        }
        /// <summary>
        /// 获取CPU的ID（加密后）
        /// </summary>
        public static string GetHardDiskID()
        {
            string HDInfo = "";
            try
            {
                string sProcessorID = "";
                ManagementClass mcProcessor = new ManagementClass("Win32_Processor");
                ManagementObjectCollection mocProcessor = mcProcessor.GetInstances();
                // With several processors, the ProcessorId of the last one listed is kept.
                foreach (ManagementObject moProcessor in mocProcessor)
                {
                    sProcessorID = moProcessor.Properties["ProcessorId"].Value.ToString();
                }
                HDInfo = sProcessorID;

            }
            catch (Exception)
            {
                // Any WMI failure falls back to a fixed identifier, so the method still returns a
                // value.
                HDInfo = "BFEBFBFF000006FD";
            }
            // The ID is returned encrypted. Because of the random seed and RSA padding, the text
            // differs on every call.
            return EncrypKey(HDInfo, csEncrypKey);
        }

        /// <summary>
        /// 生成授权码
        /// </summary>
        public static string CreateRegCode(string str)
        {
            string needRegStr = str;
            string md5Str = "";
            MD5 md5 = MD5.Create();
            byte[] outStr = md5.ComputeHash(Encoding.UTF8.GetBytes(needRegStr));
            for (int i = 0; i < outStr.Length; i++)
            {
                // Format "X" does not zero-pad, so bytes below 0x10 give one character. The digest
                // text is 16 to 32 characters long, and indexes 1 to 14 always exist.
                md5Str += outStr[i].ToString("X");
            }
            char[] md5Char = md5Str.ToCharArray();
            // The code is "7Y" plus 12 characters picked from fixed positions of the digest text,
            // 14 characters in all.
            return "7Y" + md5Char[10] + md5Char[1] + md5Char[5] + md5Char[6] + md5Char[7] + md5Char[2] + md5Char[14]
                + md5Char[3] + md5Char[8] + md5Char[4] + md5Char[9] + md5Char[11];
        }

        /// <summary>
        /// 获取帮助地址
        /// </summary>
        public static string GetHelpURL(string sKey)
        {
            IniFile fileData = new IniFile(SystemPath() + "help.ini");
            return fileData.ReadString("main", sKey, "http://www.stockhelp.example/help.htm");
        }
        /// <summary>
        /// 公式锁
        /// </summary>
        public static string GetLockStr(string Source)
        {
            // "//{{Lock" is 8 characters and "//{{UnLock" is 10. Only the first pair is handled.
            // The markers are dropped and the text between them is replaced by its decryption with
            // csScriptKey. A failed decryption yields "", so the section disappears.
            int i1 = Source.IndexOf("//{{Lock");
            int i2 = Source.IndexOf("//{{UnLock");
            if (i1 >= 0 && i2 > 0)
            {
                string s1 = Source.Substring(0, i1);
                string s2 = STPub.UncrypKey(Source.Substring(i1 + 8, i2 - i1 - 8).Trim(), csScriptKey);
                string s3 = Source.Substring(i2 + 10, Source.Length - i2 - 10);
                return s1 + s2 + s3;
            }
            else
                return Source;
        }
        /// <summary>
        /// 获得注册地址
        /// </summary>
        public static string GetRegisterURL()
        {
            IniFile fileData = new IniFile(SystemPath() + "Sys.ini");
            return fileData.ReadString("main", "RegisterURL", "http://www.stockhelp.example/bbs/forumdisplay.php?fid=6");
        }
        /// <param name="iSource">次数</param>
        public static int GetUseNumFromReg(int iSource)
        {
            try
            {
                // The remaining-use count is kept encrypted in the system directory.
                string sPath = System.Environment.SystemDirectory + "\\shen.dat";
                string s = "";
                // Without the file, iSource-1 is stored and iSource returned.
                if (!File.Exists(sPath))
                {
                    iSource -= 1;
                    s = STPub.EncrypKey(iSource.ToString(), STPub.csEncrypKey);
                    StreamWriter sw = new StreamWriter(sPath, false, Encoding.Default);
                    sw.Write(s);
                    sw.Close();
                    return iSource + 1;
                }
                else
                {
                    FileStream fs = new FileStream(sPath, FileMode.Open, FileAccess.Read);
                    StreamReader sr = new StreamReader(fs, Encoding.Default);
                    sr.BaseStream.Seek(0, SeekOrigin.Begin);
                    s = STPub.UncrypKey(sr.ReadLine(), STPub.csEncrypKey);
                    sr.Close();
                    int iTimes = System.Convert.ToInt32(s);

                    // In effect, the smaller of the stored count and iSource is returned and
                    // stored minus one. Example: iSource 30 and stored 12 writes 11 and returns
                    // 12.
                    if (iTimes < iSource)
                    {
                        iTimes -= 1;
                        s = STPub.EncrypKey(iTimes.ToString(), STPub.csEncrypKey);
                        StreamWriter sw = new StreamWriter(sPath, false, Encoding.Default);
                        sw.Write(s);
                        sw.Close();
                        return iTimes + 1;
                    }
                    else
                    {
                        iSource -= 1;
                        s = STPub.EncrypKey(iSource.ToString(), STPub.csEncrypKey);
                        StreamWriter sw = new StreamWriter(sPath, false, Encoding.Default);
                        sw.Write(s);
                        sw.Close();
                        return iSource + 1;
                    }
                }
            }
            catch
            {
                // Any failure returns -1: no write access, an empty file, or text that fails to
                // decrypt (UncrypKey's "" makes ToInt32 throw).
                return -1;
            }
        }
        /// <summary>
        ///  初始化全局变量的内容
        /// </summary>
        public static void InitializationVar()
        {
            IniFile fileData = new IniFile(SystemPath() + "Sys.ini");
            // Writes First=1 only when it is not already set.
            if (fileData.ReadString("main", "First", "") != "1") fileData.WriteString("main", "First", "1");
            // These flags are true when the value is "0" or missing, since the default passed is
            // "0".
            gbReadData = fileData.ReadString("main", "ReadData", "0") == "0";
            gbRunWarn = fileData.ReadString("main", "RunWarn", "0") == "0";
            gbUseSkin = fileData.ReadString("main", "UseSkin", "0") == "0";

            gsUpdateKind = fileData.ReadString("Update", "Kind", "0");
            if (gsUpdateKind == "1")  //间隔更新
            {
                // A missing LastDate defaults to today, giving 0 days. Parsing uses the current
                // culture.
                DateTime dLast = Convert.ToDateTime(fileData.ReadString("Update", "LastDate", DateTime.Now.ToShortDateString()));
                DateTime dNow = DateTime.Now;
                TimeSpan tSpan = dNow - dLast;
                int iDay = (int)tSpan.TotalDays;

                int iInterval = fileData.ReadInt("Update", "Interval", 5);

                // Example: LastDate 7 days ago with Interval 5 gives 7 >= 5, so the kind switches
                // to "0" for this run.
                if (iDay >= iInterval) gsUpdateKind = "0";  //每次更新
            }
        }
        /// <summary>
        ///  获得结果集文件路径（对条件选股保存的结果集进行保存）
        /// </summary>
        public static string ListPath()
        {
            return Application.StartupPath + "\\List\\";
        }
        /// <summary>
        ///  提示消息
        /// </summary>
        /// <param name="Msg">消息</param>
        /// <param name="sTitle">标题</param>
        public static void Prompt(string Msg, string sTitle)
        {
            MessageBox.Show(Msg, sTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        public static string RemoveBracket(string s)
        {
            // Cuts at the last "(", so "MA(5)" becomes "MA".
            if (s.LastIndexOf("(") > -1)
                return s.Substring(0, s.LastIndexOf("("));
            else
                return s;
        }
        public static string S1OrS2(string s1, string s2)
        {
            // An empty s2 returns s1 unchanged. Otherwise s1's items missing from s2 are appended,
            // each followed by a comma.
            if (s2 == "") return s1;
            if (s2[s2.Length - 1] != ',') s2 += ",";
            // Items are matched whole by wrapping them in commas. Example: s1 "B,C" and s2 "A,B"
            // give "A,B,C,".
            foreach (string s in s1.Split(','))
                if (s != "" && ("," + s2).IndexOf("," + s + ",") < 0)
                    s2 = s2 + s + ",";
            return s2;
        }

        /// <summary>
        /// Checks a top-level node when any direct child is checked. It never unchecks, and it
        /// looks only one level down.
        /// </summary>
        public static void SetParentSelect(TreeView trv)
        {
            for (int Sn = 0; Sn < trv.Nodes.Count; Sn++)
            {
                TreeNode trnC = trv.Nodes[Sn];
                bool bF = false;
                for (int i = 0; i < trnC.Nodes.Count; i++)
                {
                    if (trnC.Nodes[i].Checked)
                    {
                        bF = true;
                        break;
                    }
                }
                if (bF) trnC.Checked = true;
            }
        }
        /// <summary>
        /// 拆分括号(左分)
        /// </summary>
        /// <param name="s">源字符</param>
        /// <param name="SF">括号左字符</param>
        /// <param name="SE">括号里面的字符</param>
        public static void SplitBracket(string s, ref string SF, ref string SE)
        {
            SF = s;
            SE = "";

            if (s.LastIndexOf("(") > -1)
            {
                SF = s.Remove(s.LastIndexOf("("), s.Length - s.LastIndexOf("("));
                // Assumes the text ends with ')'. For "MA(5)", length 5 and '(' at 2 give SE
                // length 5-2-2=1, so SE is "5" and SF is "MA".
                SE = s.Substring(s.LastIndexOf("(") + 1, s.Length - s.LastIndexOf("(") - 2);
            }
        }

        public static string StrToXmlStr(string s)
        {
            // '&' is replaced first, so the entities added for '<' and '>' are not escaped again.
            s = s.Replace("&", "&amp;");
            s = s.Replace("<", "&lt;");
            s = s.Replace(">", "&gt;");
            return s;
        }
        /// <summary>
        ///  获得系统文件路径
        /// </summary>
        public static string SystemPath()
        {
            return Application.StartupPath + "\\System\\";
        }
        /// <summary>
        ///  解密
        /// </summary>
        /// <param name="Src">源字符串</param>
        /// <param name="Key">密钥</param>
        public static string UncrypKey(string Src, string Key)
        {
            try
            {
                // Reverses EncrypKey: RSA-decrypt with privatekey, then undo the byte chain.
                byte[] bEncryp2 = System.Convert.FromBase64String(Src);
                RSACryptoServiceProvider RSA = new RSACryptoServiceProvider();
                RSA.FromXmlString(privatekey);
                byte[] bS = RSA.Decrypt(bEncryp2, false);
                // Code page 54936 is GB18030. The decrypted text is hex digits only.
                Src = Encoding.GetEncoding(54936).GetString(bS);
                if (Key == null || Key.Length == 0) Key = "Think Space";
                byte[] bK = System.Text.Encoding.Default.GetBytes(Key);
                int iS = bK.Length;
                int iK = -1;
                int a;
                int b = 0;
                a = Convert.ToInt32(Src.Substring(0, 2), 16);
                int j = 2;
                int i;
                // Two hex digits per byte, minus the seed pair.
                byte[] bDesc = new byte[Src.Length / 2 - 1];
                for (; j < Src.Length; j += 2)
                {
                    b = Convert.ToInt32(Src.Substring(j, 2), 16);
                    if (iK < iS - 1) iK++; else iK = 0;
                    i = b ^ bK[iK];
                    // XOR with the key byte, then subtract the previous cipher byte modulo 255.
                    // Example: 0x05^0x54=0x51=81, and 81-16=65=0x41.
                    if (i <= a) i = 255 + i - a; else i -= a;
                    bDesc[j / 2 - 1] = (byte)i;
                    a = b;
                }
                return System.Text.Encoding.Default.GetString(bDesc);
            }
            catch
            {
                // Any failure (bad base64, RSA rejection, non-hex text) returns an empty string
                // rather than throwing.
                return "";
            }
        }



        /// <summary>
        ///  获得条件选股执行的情况报警，主要是Web路径
        /// </summary>
        public static string WarnPath()
        {
            return Application.StartupPath + "\\Warn\\";
        }
        /// <summary>
        ///  资讯搜索文件--Web格式
        /// </summary>
        public static string WarnWebPath()
        {
            return Application.StartupPath + "\\WarnWeb\\";
        }
    }
}
