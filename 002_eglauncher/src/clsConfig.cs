/*
 * Keeps the launcher's settings in one static clsData instance, which Load replaces with the
 * object egSerializer reads from an XML file in the settings folder, and which Save writes back to
 * that file. After loading, checkSettings creates any of the four folders named in the data that
 * are missing. It creates a default section only when it had to create the user section folder.
 * clsData builds those folder paths from the user's application data folder and the assembly
 * version. It raises static events when opacity or the hot key changes, and Data hands the live
 * instance to the rest of the program.
 */
using System;
using System.Windows.Forms;
using System.Reflection;

using selreNia;

namespace eg_launcher
{
    public class clsConfig
    {
        static private clsData m_Data = new clsData();

        static private clsData m_defaultData = new clsData();

        /// <summary>
        /// Static initializers run in textual order, so m_defaultData must stay declared above this
        /// line or it would still be null here; the file location comes from the defaults, never
        /// from loaded values.
        /// </summary>
        static private string m_File = m_defaultData.PathSettings + "\\eg_launcher.xml";

        static public void Load()
        {
            egSerializer es = new egSerializer(m_Data);
            es.Load(m_File);
            // From here Data returns the loaded object; any reference taken from Data before Load
            // still points to the old instance.
            m_Data = (clsData)es.SerObject;

            // Runs after the replacement so the folders created are the ones named in the loaded
            // paths.
            checkSettings();
        }

        static public void Save()
        {
            egSerializer es = new egSerializer(m_Data);
            es.Save(m_File);
        }

        static public clsData Data
        {
            get
            {
                return m_Data;
            }
        }

        static private void checkSettings()
        {
            string path = m_Data.PathEg;
            if (!System.IO.Directory.Exists(path))
            {
                System.IO.Directory.CreateDirectory(path);
            }

            path = m_Data.PathEgLauncher;
            if (!System.IO.Directory.Exists(path)) System.IO.Directory.CreateDirectory(path);

            path = m_Data.PathUserSection;
            if (!System.IO.Directory.Exists(path))
            {
                System.IO.Directory.CreateDirectory(path);
                // Only on a fresh user section folder, so a user who deleted every section does
                // not get the default back on the next start.
                createDefaultSections();
            }

            path = m_Data.PathSettings;
            if (!System.IO.Directory.Exists(path)) System.IO.Directory.CreateDirectory(path);
        }

        static private void createDefaultSections()
        {
            // One empty section, named in the user's language, ready for shortcuts.
            System.IO.Directory.CreateDirectory(m_Data.PathUserSection + "\\" + frmMain.RM.GetString("NewSection"));
        }

        public class clsData
        {
            public enum enumLanguage
            {
                Auto,
                English,
                Polish
            }

            public delegate void OpacityEvent(double newOpacity);

            public delegate void HotKeyEvent(egSystemHotKey.HotKey newHotKey);

            static public event OpacityEvent Opacity_Change;
            
            static public event HotKeyEvent HotKey_Change;

            public string PathEg;
            public string PathEgLauncher;
            public string PathUserSection;
            public string PathSettings;

            public egSystemHotKey.HotKey m_HotKey = new egSystemHotKey.HotKey(Keys.E, false, true, true, false);

            private double m_opacity = 0.9;

            private enumLanguage m_Language = enumLanguage.Auto;

            public string CultureName
            {
                get
                {
                    string sCultureName = "";
                    switch (m_Language)
                    {
                        case enumLanguage.English: sCultureName = "en-GB"; break;
                        case enumLanguage.Polish: sCultureName = "pl-PL"; break;
                        case enumLanguage.Auto: sCultureName = ""; break;
                    }
                    return sCultureName;
                }
            }

            public enumLanguage Language
            {
                get { return m_Language; }
                set { m_Language = value; }
            }

            public egSystemHotKey.HotKey HotKey
            {
                get { return m_HotKey; }
                set
                {
                    // The event fires before the field changes, so a handler gets the new key as
                    // its argument while HotKey still returns the old one.
                    if (value != m_HotKey)
                    {
                        if (HotKey_Change != null) HotKey_Change(value);
                        m_HotKey = value;
                    }
                }
            }

            public double Opacity
            {
                get { return m_opacity; }
                set
                {
                    if (value != m_opacity)
                    {
                        // As with HotKey, handlers see the new value only through the argument;
                        // setting the same opacity again raises nothing.
                        if (Opacity_Change != null) Opacity_Change(value);
                        m_opacity = value;
                    }
                }
            }

            public clsData()
            {
                PathEg = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\eminence_grise";
                PathEgLauncher = PathEg + "\\eg_launcher\\" + Assembly.GetExecutingAssembly().GetName().Version.ToString().Replace(".", "");
                PathUserSection = PathEgLauncher + "\\user_sections";
                PathSettings = PathEgLauncher + "\\settings";
            }

        }

    }
}
