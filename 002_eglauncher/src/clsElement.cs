using System;
using System.Linq;
using System.IO;
using System.Drawing;
using selreNia;
using System.Diagnostics;

namespace eg_launcher
{
  public class clsElement
  {
    // serialized settings
    private clsSettings m_settings;
    public class clsSettings
    {
      public Boolean m_inTrayMenu;  // if true is in systray menu
      public egSystemHotKey.HotKey m_sysHotKey; // the HotKey defined for the element

      // for serialization
      public clsSettings() 
      {
        // default parameters
        m_inTrayMenu = false;
        m_sysHotKey = new egSystemHotKey.HotKey();
      }
    };
    // xml file for serialized settings
    private string m_settingsFile;
    // complete path for element
    private string m_path;
    // Icon for element
    private Icon m_icon;

    /////////////////////////////////////////////////////////////////
    // constructor
    public clsElement(string sElementPath)
    {
      // keep element path
      m_path = sElementPath;
      // get icon associated with file
      egFileInfo fileInfo = new egFileInfo(sElementPath);
      m_icon = fileInfo.Icon(egFileInfo.enIconType.MEDIUM);
      // try to load settings from serialized file
      m_settings = new clsSettings();
      // The settings file sits beside the element with its name and an .xml extension, e.g.
      // C:\links\Notepad.lnk uses C:\links\Notepad.xml.
      m_settingsFile = System.IO.Path.GetDirectoryName(m_path) + "\\" + System.IO.Path.GetFileNameWithoutExtension(m_path) + ".xml";
      Load();
    } 
    /////////////////////////////////////////////////////////////////
    // destructor
    ~clsElement()
    {
    }

    ///////////////////////////////////////////////////////////////
    // Load settings from serialized file
    private void Load()
    {
      egSerializer cSer = new egSerializer(m_settings);
      cSer.Load(m_settingsFile);
      m_settings = (clsSettings)cSer.SerObject;
    }
    ///////////////////////////////////////////////////////////////
    // Save settings in serialized file
    public void Save() {
      egSerializer cSer = new egSerializer(m_settings);
      cSer.Save(m_settingsFile);
    }

    ///////////////////////////////////////////////////////////////
    // is in system tray menu
    public Boolean inTrayMenu {
      get {
        return m_settings.m_inTrayMenu;
      }
      set {
        m_settings.m_inTrayMenu = value;
        // Adds or removes on every assignment, even when the value is unchanged.
        if (m_settings.m_inTrayMenu) clsTrayMenu.AddElement(this);
        else clsTrayMenu.RemoveElement(this);
      }
    }
    ///////////////////////////////////////////////////////////////
    // caption of element
    public string Caption {
      get {  
        return System.IO.Path.GetFileNameWithoutExtension(m_path); 
      }
    }
    ///////////////////////////////////////////////////////////////
    // icon of the element
    public Icon Icon {
      get {
        return m_icon;
      }
    }
    ///////////////////////////////////////////////////////////////
    // path for element
    public string Path {
      get {
        return m_path;
      }
      set {
        if (m_path.CompareTo(value) != 0) {
          // Tray menu and hotkey entries are looked up by the old path, so they are renamed before
          // m_path changes.
          clsTrayMenu.RenameElement(m_path, value);
          clsSysHotKey.RenameElement(m_path, value);
          m_path = value;
          // The settings file moves with its folder when the section is renamed; Rename renames it.
          m_settingsFile = System.IO.Path.GetDirectoryName(value) + "\\" + System.IO.Path.GetFileName(m_settingsFile);
        }
      }
    }

    ///////////////////////////////////////////////////////////////
    // delete the element from file system
    public void Delete()
    {
      File.Delete(m_path);
      File.Delete(m_settingsFile);
      // Goes through the setter so the tray menu entry is removed too.
      inTrayMenu = false;
    }

    ///////////////////////////////////////////////////////////////
    // rename element if possible 
    public Boolean Rename(string sNewCaption)
    {
      try
      {
        // rename the real file
        string sNewPath = System.IO.Path.GetDirectoryName(m_path) + "\\" + sNewCaption + System.IO.Path.GetExtension(m_path);
        // If this move throws, nothing has changed yet and false is returned.
        File.Move(m_path, sNewPath);
        // change path on all required references
        Path = sNewPath;
        
        // also rename the settings files, if the element has one yet..
        string sNewSettingsFile = System.IO.Path.GetDirectoryName(m_settingsFile) + "\\" + sNewCaption + System.IO.Path.GetExtension(m_settingsFile);
        if (File.Exists(m_settingsFile)) File.Move(m_settingsFile, sNewSettingsFile);
        m_settingsFile = sNewSettingsFile;
        return true;
      }
      catch (Exception)
      {
      }
      return false;
    }
    ///////////////////////////////////////////////////////////////
    // execute the element
    public void Execute()
    {
      Process process = new Process();
      process.StartInfo.FileName = m_path;
      // With the default shell execute, shortcuts and documents open with their associated
      // program.
      process.Start();
    }
    ///////////////////////////////////////////////////////////////
    // property for configured HotKey for this element
    public egSystemHotKey.HotKey SystemHotKey {
      get {
        // return hotkey 
        return m_settings.m_sysHotKey;
      }
      set {
        egSystemHotKey.HotKey newHotKey = value;
        // Compared by reference, so assigning the instance already held does nothing, even if its
        // fields were edited in place.
        if (m_settings.m_sysHotKey != newHotKey) { 
          // the new hotkey key has to be applicable
          if (newHotKey.Key != System.Windows.Forms.Keys.None && (newHotKey.Alt || newHotKey.Ctrl || newHotKey.Shift)) {
            // remove old
            clsSysHotKey.RemoveElement(this);
            // set new
            m_settings.m_sysHotKey = value;
            // add HotKey
            bool bSucess;
            // AddElement reads the hotkey from this element, so the new value has to be stored
            // first. On failure the old hotkey has already been removed and is not restored; the
            // element is left with an empty hotkey.
            bSucess = clsSysHotKey.AddElement(this);
            // show error
            if (!bSucess) {
              // reset value
              m_settings.m_sysHotKey = new egSystemHotKey.HotKey();
              throw new Exception("RegisterHotKeyError");
            }
          } else {
            // remove hotkey if new/old configuration is to remove HotKey
            clsSysHotKey.RemoveElement(this);
            // A key of None, or a key with no Alt, Ctrl or Shift, clears the hotkey.
            m_settings.m_sysHotKey = new egSystemHotKey.HotKey();
          }         
        }
      }
    }
  }
}
