using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Windows;
using selreNia;

namespace selreNia{
	public class egFileInfo
	{
		private string m_strFileName;

		#region Constructors
		public egFileInfo(string strFileName) { m_strFileName = strFileName; }
		#endregion

		#region Icon
        /// <summary>
        /// Returns null on any failure; the icon is a copy, and the shell's icon handle is
        /// destroyed.
        /// </summary>
        public Icon Icon(enIconType IconType)
        {
	        try
	        {
		        Icon ico;
		        Win32.SHFILEINFO shInfo = new Win32.SHFILEINFO();
		        
                if(IconType == enIconType.Small)
                    Win32.SHGetFileInfo(m_strFileName, 0, ref shInfo, (uint)Marshal.SizeOf(shInfo), Win32.SHGFI_ICON | Win32.SHGFI_SMALLICON);
		        else
                    Win32.SHGetFileInfo(m_strFileName, 0, ref shInfo, (uint)Marshal.SizeOf(shInfo), Win32.SHGFI_ICON | Win32.SHGFI_LARGEICON);
                // Uses shInfo.hIcon, not the return value, which is not the icon handle when
                // SHGFI_ICON is set.
                ico = (Icon)System.Drawing.Icon.FromHandle(shInfo.hIcon).Clone();
                Win32.DestroyIcon(shInfo.hIcon);
		        return ico;
	        }
	        catch (Exception)
	        {
		        return null;
	        }
        }
		#endregion


		/// <summary>
		/// Any value other than Small, including Large and MEDIUM, requests the large icon.
		/// </summary>
		public enum enIconType:int { Small = 1, Large, MEDIUM };
	}
}
