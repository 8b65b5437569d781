/*
 * Creates and reads Windows shortcut (.lnk) files through the Windows Script Host COM library. The
 * constructor loads a shortcut so that its target can be read, and the static CreateShortcut
 * builds a new shortcut to a file and saves it.
 */
using System;
using System.IO;
using IWshRuntimeLibrary;

namespace selreNia
{
	public class egFileShortcut
	{
		IWshShortcut m_Shortcut = null;
		#region Constuctors
		/// <summary>
		/// If no file exists at the path, the shortcut is an empty, unsaved one and TargetPath
		/// reads empty.
		/// </summary>
		public egFileShortcut(string sPathToShortcut)
		{
			WshShellClass WshShell = new WshShellClass();
			m_Shortcut = (IWshShortcut)WshShell.CreateShortcut(sPathToShortcut);
		}
		#endregion

		public string TargetPath { get { return m_Shortcut.TargetPath; } }
		public static void CreateShortcut(string sSourceFile, string sDestinationPath)
		{
			WshShellClass WshShell = new WshShellClass();
			IWshShortcut shortcut = null;
			string sShortcut = null;

			// The .lnk check ignores case, so a path ending in ".LNK" is the shortcut itself.
			if (sDestinationPath.EndsWith(".lnk", StringComparison.OrdinalIgnoreCase))
				sShortcut = sDestinationPath;
			else
				sShortcut = Path.GetFullPath(sDestinationPath) + @"\" + Path.GetFileNameWithoutExtension(sSourceFile) + ".lnk";
			
			// For a source of C:\a\app.exe and a destination of D:\links, the shortcut becomes
			// D:\links\app.lnk.
			shortcut = (IWshShortcut)WshShell.CreateShortcut(sShortcut);
			shortcut.TargetPath = sSourceFile;
			// Save writes the file and replaces any shortcut already at that path.
			shortcut.Save();
		}
	}
}
