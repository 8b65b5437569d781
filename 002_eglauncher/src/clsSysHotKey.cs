/*
 * Registers system-wide hot keys through egSystemHotKey on a given window: one that shows the
 * launcher, and one for each element path in m_ElementsPaths. Start has to come first, because it
 * creates m_hk, which every other member uses. Start then passes the launcher key to
 * EgLauncherHotKey and reloads the saved element paths. Process maps a message's WParam id either
 * to the ShowEgLauncher event or, through m_ElementsKeyIds, to an element path it runs. Stop saves
 * the path list and unregisters every key.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using selreNia;

namespace eg_launcher
{
    public class clsSysHotKey
    {
        static private bool m_processing = false;

        static private egSystemHotKey m_hk;
        
        static public ArrayList m_ElementsPaths = new ArrayList();
        
        /// <summary>
        /// These initializers read clsConfig.Data when this class is first used. If that happens
        /// before clsConfig.Load, they take the default data's values.
        /// </summary>
        static private string m_File = clsConfig.Data.PathSettings + "\\system_hot_key.xml";

        /// <summary>
        /// Stays -1 until the setter below registers a launcher key.
        /// </summary>
        static private int m_egLauncherKeyId = -1;

        static private egSystemHotKey.HotKey m_egLauncherHotKey = clsConfig.Data.HotKey;

        static public string[] m_ElementsKeyIds = new string[0];


        public delegate void ShowEvent();


        static public event ShowEvent ShowEgLauncher;

        static public egSystemHotKey.HotKey EgLauncherHotKey
        {
            get { return m_egLauncherHotKey; }
            set
            {
                // A key of Keys.None or a value equal to the current one is ignored. Otherwise the
                // old id is released, the new key is registered, and its id is kept for Process.
                if (value != m_egLauncherHotKey && value.Key != Keys.None)
                {
                    m_hk.UnregisterHotKey(m_egLauncherKeyId);
                    m_egLauncherKeyId = m_hk.Register(value);
                    m_egLauncherHotKey = value;
                }
            }
        }

        static public bool Processing
        {
            get { return m_processing; }
        }

        static public void Start(IntPtr hWindow, egSystemHotKey.HotKey hkEgLauncher)
        {
            m_hk = new egSystemHotKey(hWindow);

            EgLauncherHotKey = hkEgLauncher;
            Load();
            m_processing = true;
        }

        static public void Process(Message m)
        {
            clsElement elem;

            // Only positive ids are handled; any other WParam is ignored.
            if ((int)m.WParam > 0)
            {
                if ((int)m.WParam == m_egLauncherKeyId)
                {
                    if (ShowEgLauncher != null) ShowEgLauncher();
                }
                else
                {
                    // The id is used directly as an index into m_ElementsKeyIds, which AddElement
                    // sized to fit it.
                    elem = new clsElement(m_ElementsKeyIds[(int)m.WParam]);
                    elem.Execute();
                }
            }
        }

        static public void Stop()
        {
            Save();
            m_hk.UnregisterHotKeys();
            m_processing = false;
        }

        static public IntPtr WindowHandle
        {
            get
            {
                try
                {
                    return m_hk.WindowHandle;
                }
                catch (Exception)
                {
                    return IntPtr.Zero;
                }
            }
        }

        /// <summary>
        /// Searches a sorted copy, so the index returned refers to that copy and only its sign says
        /// whether the path is present.
        /// </summary>
        static private int SearchPath(string sPath)
        {
            ArrayList arLst = (ArrayList)m_ElementsPaths.Clone();
            arLst.Sort();
            return arLst.BinarySearch(sPath);
        }

        static public bool AddElement(clsElement e)
        {
            int i;
            int iKeyId;

            // A path already present is refused without registering anything.
            i = SearchPath(e.Path);

            if (i < 0)//not present
            {
                iKeyId = m_hk.Register(e.SystemHotKey);
                if (iKeyId > 0)
                {
                    // The id array grows, never shrinks, so the returned id can be used directly as an
                    // index.
                    if (iKeyId >= m_ElementsKeyIds.Length) Array.Resize(ref m_ElementsKeyIds, iKeyId + 1);
                    m_ElementsKeyIds[iKeyId] = e.Path;
                    m_ElementsPaths.Add(e.Path);
                    return true;
                }
                else
                    return false;
            }
            else
                return false;
        }

        /// <summary>
        /// The registered id stays the same; only the path it points at is swapped in both tables.
        /// The result is true in every case.
        /// </summary>
        static public bool RenameElement(string sOldPath, string sNewPath)
        {
            int i;

            i = m_ElementsPaths.IndexOf(sOldPath);
            if (i >= 0) m_ElementsPaths[i] = sNewPath;

            i = SearchKeyId(sOldPath);

            if (i >= 0) m_ElementsKeyIds[i] = sNewPath;
            return true;
        }

        /// <summary>
        /// Linear scan returning the first slot holding the path, or -1.
        /// </summary>
        static private int SearchKeyId(string sPath)
        {
            int i;
            for (i = m_ElementsKeyIds.GetLowerBound(0); i <= m_ElementsKeyIds.GetUpperBound(0); i++)
            {
                if (m_ElementsKeyIds[i] == sPath) return i;
            }

            return -1;
        }


        static public void RemoveElement(clsElement e)
        {
            int i;

            i = SearchPath(e.Path);
            if (i != -1)
            {
                i = SearchKeyId(e.Path);
                // Slot 0 is never filled, since AddElement only stores ids above zero.
                if (i > 0)
                {
                    m_ElementsKeyIds[i] = null;
                    m_hk.UnregisterHotKey(i);
                }
                m_ElementsPaths.Remove(e.Path);
             }
          
        }

        /// <summary>
        /// Only paths are saved; each element's key combination comes from its
        /// clsElement.SystemHotKey when the path is loaded.
        /// </summary>
        static private void Save()
        {
            egSerializer es = new egSerializer(m_ElementsPaths);
            es.Save(m_File);
        }

        static private void Load()
        {
            egSerializer es;
            ArrayList arlst = new ArrayList();
            es = new egSerializer(arlst);
            es.Load(m_File);
            arlst = (ArrayList)es.SerObject;
            
            foreach (string p in arlst)
            {
                    // Every path goes through AddElement again, so a path whose key fails to
                    // register is left out of the list and is not saved on the next Stop.
                    AddElement (new clsElement(p));
            }
            
        }
    }
}
