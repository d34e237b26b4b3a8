/*
 * Maps script file numbers to open FileStreams in a static list; numbering starts at 1, so 0 is
 * never a valid number.
 */
using System;
using System.IO;
using System.Collections;

namespace BrariTia.ScriptRun
{
	/// <summary>
	/// FileStack 的摘要说明。
	/// </summary>
	internal class FileStack
	{
		private FileStack(){}

		class FileReg
		{
			public System.IO.FileStream fs=null;
		}

		private static ArrayList File = new ArrayList();

		/// <summary>
		/// Reuses the first slot freed by Close before growing the list; with slots [A, freed, C]
		/// the new stream gets number 2.
		/// </summary>
		public static int Add(System.IO.FileStream fs)
		{
			for (int i=0;i<File.Count;i++)
			{
				if (((FileReg)File[i]).fs == null)
				{
					((FileReg)File[i]).fs = fs;
					return i+1;
				}
			}

			FileReg reg = new FileReg();
			reg.fs = fs;
			File.Add(reg);

			return File.Count;
		}

		public static System.IO.FileStream GetFileStream(int n)
		{
			if (n<1 || n>File.Count)
				return null;

			FileReg reg = (FileReg)File[n-1];
			return reg.fs;
		}

		/// <summary>
		/// Out-of-range numbers and slots that are already closed are ignored; the slot stays in
		/// the list so Add can reuse it.
		/// </summary>
		public static void Close(int n)
		{
			if (n<1 || n>File.Count)
				return;

			FileReg reg = (FileReg)File[n-1];
			if (reg.fs != null)
			{
				reg.fs.Close();
				reg.fs = null;
			}
		}
		
	}
}
