// Stand-in for IWshRuntimeLibrary, the Windows Script Host object model (COM), with only the
// members selreNia.egFileShortcut calls. On this platform a shortcut is an executable shell script
// that starts its target (a .exe target through mono), so starting the .lnk runs the target; its
// second line keeps the target so that reading the shortcut gives it back.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace IWshRuntimeLibrary
{
	public interface IWshShortcut
	{
		string TargetPath { get; set; }
		void Save();
	}

	public class WshShellClass
	{
		/// <summary>
		/// Opens the shortcut at sPathLink; TargetPath is empty while no such file exists.
		/// </summary>
		public object CreateShortcut(string sPathLink)
		{
			return new WshShortcut(sPathLink);
		}

		private class WshShortcut : IWshShortcut
		{
			private const string TARGET_MARK = "# target: ";
			private string m_path;

			public WshShortcut(string sPath)
			{
				m_path = sPath.Replace('\\', '/');
				TargetPath = "";
				if (File.Exists(m_path))
					foreach (string sLine in File.ReadAllLines(m_path))
						if (sLine.StartsWith(TARGET_MARK)) TargetPath = sLine.Substring(TARGET_MARK.Length);
			}

			public string TargetPath { get; set; }

			public void Save()
			{
				string sTarget = TargetPath.Replace('\\', '/');
				string sQuoted = "'" + sTarget.Replace("'", "'\\''") + "'";
				if (sTarget.EndsWith(".exe", StringComparison.OrdinalIgnoreCase)) sQuoted = "mono " + sQuoted;
				File.WriteAllText(m_path, "#!/bin/sh\n" + TARGET_MARK + sTarget + "\nexec " + sQuoted + " \"$@\"\n");
				chmod(m_path, 0x1ED); // 0755
			}

			[DllImport("libc", SetLastError = true)]
			private static extern int chmod(string path, int mode);
		}
	}
}
