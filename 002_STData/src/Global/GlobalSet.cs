/*
 * Path of the pinyin table file in the application's System folder, read by CodeTable.
 */
using System;
using System.Windows.Forms;

namespace STData.Global
{
    public class GlobalSet
    {
        static public String PyTableFile = Application.StartupPath + @"\System\PyTable.inf";
    }
}
