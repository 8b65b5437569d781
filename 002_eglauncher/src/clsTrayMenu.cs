using System;
using System.Collections;
using System.IO;
using selreNia;

//! \addtogroup Macros Macros
//!\{

namespace eg_launcher {
	
	/// <summary>
	/// Edit the tray menu
	/// </summary>	
	public class clsTrayMenu {
		
		public static ArrayList m_ElementsPaths = new ArrayList();
	
		static string m_File = clsConfig.Data.PathSettings + @"\tray_menu.xml";
		
		// Declare a delegate for the event
        public delegate void ElementEvent(clsElement e);
                
        // Declare an event based on the delegate
        public static event ElementEvent AddElementEvent;
		public static event ElementEvent RemoveElementEvent;
	
		public static void AddElement(clsElement e) {
			// The list must be sorted for BinarySearch to give a valid index, so this reorders the
			// stored paths as well.
			m_ElementsPaths.Sort();
			int idx = m_ElementsPaths.BinarySearch(e.Path);
			if (idx < 0)
			{
				// Paths already present are skipped, so listeners only hear of new entries.
				// Appending leaves the list unsorted until the next Sort.
				m_ElementsPaths.Add(e.Path);
				if (AddElementEvent != null)
	               AddElementEvent(e);
			}
		}
		
		public static void RenameElement(string sOldPath, string sNewPath) {
			
			m_ElementsPaths.Sort();
			int idx = m_ElementsPaths.BinarySearch(sOldPath);
			if (idx >= 0)
			{
				 // Update the path
				m_ElementsPaths.Remove(sOldPath);
				// Listeners get the removal of the old path before the addition of the new one.
				if (RemoveElementEvent != null)
	               RemoveElementEvent(new clsElement(sOldPath));
				
				m_ElementsPaths.Add(sNewPath);
				if (AddElementEvent != null)
	               AddElementEvent(new clsElement(sNewPath));
			}
		}
		
		public static void RemoveElement(clsElement e) {
			m_ElementsPaths.Sort();
			int idx = m_ElementsPaths.BinarySearch(e.Path);
			if (idx >= 0)
			{
				m_ElementsPaths.Remove(e.Path);
				if (RemoveElementEvent != null)
	               RemoveElementEvent(e);
			}
		}
		
		public static void Save() {
			egSerializer ser = new egSerializer(m_ElementsPaths);
			ser.Save(m_File);
		}
		
		public static void Load() {
			egSerializer ser = new egSerializer(m_ElementsPaths);
			ser.Load(m_File);
			// This replaces the list with the loaded object. The cast throws if the file did not
			// hold an ArrayList.
			m_ElementsPaths = (ArrayList)ser.SerObject;
			
			foreach (string sPath in m_ElementsPaths)
			{
					// Each loaded path is announced as an addition.
					if (AddElementEvent != null)
	               	  AddElementEvent(new clsElement(sPath));
			}
		}
	}

}

//!\}
