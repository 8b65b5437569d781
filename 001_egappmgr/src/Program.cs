/*
 * Starts or closes a launcher from command-line arguments, acting only when exactly two are given
 * and the second is "eg_launcher". "s" opens egLauncher.lnk in the user's Startup folder, while
 * "e" passes each top-level window to EnumWindowCallBack, which stores a matching handle in
 * m_handle, then sends WM_CLOSE to it.
 */
using System;
using System.Linq;
using System.Text;

using selreNia;

namespace eg_app_mgr
{
    class Program
    {
        /// <summary>
        /// Zero means no window title matched, so Main sends nothing.
        /// </summary>
        private static int m_handle = 0;

        static void Main(string[] args)
        {
            if (2 == args.Length && 0 == args[1].CompareTo("eg_launcher"))
            {
                if ("s" == args[0]) {
                    var p = new System.Diagnostics.Process();
                    var path = Environment.GetFolderPath(Environment.SpecialFolder.Startup);
                    path += "\\egLauncher.lnk";
                    p.StartInfo.FileName = path;
                    p.Start();
                }
                if ("e" == args[0]) { 
                    Win32.EnumWindows(new Win32.CallBack(EnumWindowCallBack), 0);
                    if (0 < m_handle) { 
                        Win32.SendMessage(m_handle, Win32.WM_CLOSE, 1, 1);
                    }
                }
            }
        }

        private static bool EnumWindowCallBack(int hwnd, int lParam)
        {
            StringBuilder sb = new StringBuilder(1024);
            StringBuilder cn = new StringBuilder(256);
            Win32.GetClassName(hwnd, cn, cn.Capacity);
            Win32.GetWindowText(hwnd, sb, sb.Capacity);
            if (sb.ToString().Contains("Éminence Grise Launcher"))
            {
                m_handle = hwnd;
            }
            // Returning true keeps the enumeration going, so if several titles match, the last one
            // seen is the window that gets closed.
            return true;
        }
    }
}
