/*
 * Declares shell32 folder-browsing calls through P/Invoke. SHBrowseForFolder shows the dialog
 * described by a BROWSEINFO and returns an item ID list pointer, or zero on cancel.
 * SHGetPathFromIDList converts that pointer into a file system path written to a caller-allocated
 * buffer.
 */
using System;
using System.Runtime.InteropServices;


namespace SelmeTra
{
    /// <summary>
    /// Field order and sequential layout must match the native structure. CharSet Auto marshals the
    /// strings as Unicode on current Windows.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)]
    public struct BROWSEINFO
    {
        public IntPtr      hwndOwner;
        public IntPtr      pidlRoot;
        public string  pszDisplayName;
        public string  lpszTitle;
        public UInt32  ulFlags;
        public IntPtr      lpfn;
        public int     lParam;
        public IntPtr      iImage;
    }

    public class Win32SDK
    {
        [DllImport("shell32.dll",EntryPoint="SHBrowseForFolder",CharSet=CharSet.Auto)]
        public static extern IntPtr SHBrowseForFolder( ref BROWSEINFO bi );
        [DllImport("shell32.dll",EntryPoint="SHGetPathFromIDList",CharSet=CharSet.Auto)]
        public static extern Boolean SHGetPathFromIDList( IntPtr pidl, IntPtr pszPath );
        [DllImport("shell32.dll",EntryPoint="SHGetSpecialFolderLocation",CharSet=CharSet.Auto)]
        public static extern int SHGetSpecialFolderLocation( IntPtr hwnd, int csidl, ref IntPtr ppidl );
    }
}
