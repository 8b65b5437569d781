/*
 * Declares the shell32 and user32 functions, flags, messages and structures that the other classes
 * call through P/Invoke. SHGetFileInfo fills a SHFILEINFO with an icon handle, and DestroyIcon
 * releases that handle. RegisterHotKey and UnregisterHotKey bind key combinations, built from
 * KeyModifiers, to a window handle. The window functions find, enumerate, name and message
 * top-level windows through int handles, while the hotkey functions take IntPtr.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace selreNia
{

	public class Win32
	{
		#region KeyModifiers enum

		/// <summary>
		/// The values are bit flags, combined with |, matching the MOD_ALT, MOD_CONTROL, MOD_SHIFT
		/// and MOD_WIN values that RegisterHotKey expects.
		/// </summary>
		[Flags]
		public enum KeyModifiers
		{
			None = 0,
			Alt = 1,
			Control = 2,
			Shift = 4,
			Windows = 8
		}

		#endregion

		#region Constant and Structure Definitions
		public const uint SHGFI_ICON = 0x100;     // get icon
		public const uint SHGFI_LARGEICON = 0x0;    // get large icon
		public const uint SHGFI_SMALLICON = 0x1;    // get small icon

		public const int WM_SYSCOMMAND = 0x0112;
		public const int SC_CLOSE = 0xF060;
		public const int WM_CLOSE = 0x0010;

		/// <summary>
		/// The sequential layout with inline strings of 260 and 80 characters mirrors the native
		/// structure, and Marshal.SizeOf of it is passed as cbSizeFileInfo.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct SHFILEINFO
		{
			public IntPtr hIcon;
			public int iIcon;
			public uint dwAttributes;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
			public string szDisplayName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
			public string szTypeName;
		};
		#endregion

		#region GetFileIcon

		/// <summary>
		/// With SHGFI_ICON, hIcon receives an icon handle that the caller then owns and releases
		/// with DestroyIcon.
		/// </summary>
		[DllImport("shell32.dll", EntryPoint = "SHGetFileInfo")]
		public static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbSizeFileInfo, uint uFlags);

		[DllImport("user32.dll", EntryPoint = "DestroyIcon")]
		public static extern bool DestroyIcon(IntPtr hIcon);

		#endregion

		/// <summary>
		/// SetLastError lets a failed registration's reason be read through
		/// Marshal.GetLastWin32Error, for example when the combination is already registered.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "RegisterHotKey", SetLastError = true)]
		public static extern bool RegisterHotKey(System.IntPtr hWnd, int id, KeyModifiers fsModifiers, Keys vk);

		[DllImport("user32.dll", EntryPoint = "UnregisterHotKey", SetLastError = true)]
		public static extern bool UnregisterHotKey(System.IntPtr hWnd, int id);
		/// <summary>
		/// EnumWindows calls this once per top-level window with the lParam it was given, and a
		/// false return stops the enumeration.
		/// </summary>
		public delegate bool CallBack(int hwnd, int lParam);

		#region Window Access

		[DllImport("user32.dll", EntryPoint = "FindWindow")]
		public static extern int FindWindow(string lpClassName, string lpWindowName);

		[DllImport("user32.dll", EntryPoint = "SendMessage")]
		public static extern int SendMessage(int hWnd, uint Msg, int wParam, int lParam);


		[DllImport("user32.Dll", EntryPoint = "EnumWindows")]
		public static extern int EnumWindows(CallBack lpEnumFunc, int lParam);

		/// <summary>
		/// The text is truncated to fit nMaxCount characters including the terminator.
		/// </summary>
		[DllImport("User32.Dll", EntryPoint = "GetWindowText")]
		public static extern void GetWindowText(int hWnd, System.Text.StringBuilder lpString, int nMaxCount);

		[DllImport("User32.Dll", EntryPoint = "GetClassName")]
		public static extern void GetClassName(int hWnd, System.Text.StringBuilder lpClassName, int nMaxCount);

		#endregion

	}
}
