/*
 * Drives two ListViews. The section list shows the subfolders of the user section folder, with
 * each item's Tag holding the folder's full path. The element list shows the .lnk and .url files
 * of the focused section, with a clsElement in each item's Tag. Adding, renaming and deleting
 * change the folders and files on disk first and then the list items to match. Start...Name
 * methods switch LabelEdit on, and the After...Name handlers switch it off again. Key presses go
 * through an egHotKey: a two-key sequence picks a section by its first key, then picks and runs an
 * element by its second.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using selreNia;


namespace eg_launcher
{
    public class clsSection
    {

        private ListView m_lstSection;

        private ListView m_lstElement;

        private egHotKey m_HotKey;


        public clsSection(ListView lstSection, ListView lstElement)
        {
            m_lstSection = lstSection;
            m_lstElement = lstElement;
            m_HotKey = new egHotKey();
        }

        public void ChangeSection()
        {
            // RefreshElementList reads FocusedItem.Tag without a check, so this guard is what
            // keeps it from failing when nothing is focused.
            if (m_lstSection.FocusedItem != null)
                RefreshElementList();
        }


        public void RefreshSectionList()
        {
            m_lstSection.Clear();

            ListViewItem[] lst;

            string path = clsConfig.Data.PathUserSection;

            // Every section gets image 2; a null result, as when the folder cannot be read, leaves
            // the list empty.
            lst = DirList(path, "*.*", 2);
            if (lst != null) m_lstSection.Items.AddRange(lst);


        }

        private ArrayList GetElementsList(string sPath)
        {
            int i;
            DirectoryInfo di = new DirectoryInfo(sPath);
            FileInfo[] fi = di.GetFiles("*.*");
            ArrayList arLst = new ArrayList();
            for (i = 0; i < fi.GetLength(0); i++)
            {
                // Extension comparison is exact, so a file ending in ".LNK" is not listed.
                if (fi[i].Extension != ".lnk" && fi[i].Extension != ".url")
                {
                }
                else
                    arLst.Add(fi[i].FullName);

            }
            return arLst;
        }

        public void RefreshElementList()
        {
            clsElement elem;
            ListViewItem item;
            int imgIndex;
            ArrayList arLst = GetElementsList(m_lstSection.FocusedItem.Tag.ToString());

            m_lstElement.Clear();
            // Clearing the images together with the items makes each added icon's index equal
            // Count - 1, so the third icon added gets index 2.
            m_lstElement.LargeImageList.Images.Clear();

            foreach (string strPath in arLst)
            {
                elem = new clsElement(strPath);
                if (elem.Icon != null)
                {
                    m_lstElement.LargeImageList.Images.Add(elem.Icon);
                    imgIndex = m_lstElement.LargeImageList.Images.Count - 1;
                }
                else
                    imgIndex = -1;
                if (imgIndex >= 0)
                    item = new ListViewItem(elem.Caption, imgIndex);
                else
                    item = new ListViewItem(elem.Caption);
                item.Tag = elem;
                m_lstElement.Items.Add(item);
            }
        }


        private ListViewItem[] DirList(string strPath, string searchPattern, int imageIndex)
        {
            try
            {
                
                ListViewItem[] items;
                
                DirectoryInfo dir = new DirectoryInfo(strPath);

                DirectoryInfo[] dirs = dir.GetDirectories(searchPattern);

                // If the folder is missing, GetDirectories throws and the catch below turns that
                // into null.
                items = new ListViewItem[dirs.GetLength(0)];

                for (int i = 0; i < dirs.GetLength(0); i++)
                {                    
                    items[i] = new ListViewItem(dirs[i].Name, imageIndex);
                    items[i].Tag = dirs[i].FullName;
                }
                return items;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Appends (1), (2) and so on to the original name until no item text equals it: with "New"
        /// and "New(1)" taken, the result is "New(2)". The name must be non-empty, because
        /// VerifyName rejects empty names on every pass.
        /// </summary>
        private string CorrectName(string sName, ListView lstView)
        {
            string sResult = sName;
            int i = 1;
            bool b = false;
            while (!b)
            {
                b = VerifyName(sResult, lstView);

                if (!b)
                {
                    sResult = sName + "(" + i.ToString() + ")";
                    i = i + 1;
                }
            }
            return sResult;
        }

        /// <summary>
        /// Returns false for a null name, which is what a cancelled label edit passes, and for an
        /// empty one. The comparison is culture-aware and exact, so "abc" and "ABC" count as
        /// different.
        /// </summary>
        private bool VerifyName(string sName, ListView lstView)
        {
            bool bResult = false;
            if (sName == null || sName.Length == 0) return false;




            bResult = true;
            // The item being edited still shows its old text here, so renaming "Games" to "Games"
            // counts as a clash and the edit is cancelled.
            foreach (ListViewItem curItem in lstView.Items)
            {
                if (sName.CompareTo(curItem.Text) == 0)
                {
                    bResult = false;
                    break;
                }
            }
            return bResult;
        }

        public void AddSection()
        {
            string sName = frmMain.RM.GetString("NewSection");

            sName = CorrectName(sName, m_lstSection);

            // The folder is created before the item is added; uniqueness was checked only against
            // the texts in the list.
            string strPath = clsConfig.Data.PathUserSection + "\\" + sName; Directory.CreateDirectory(strPath);
            ListViewItem item = m_lstSection.Items.Add(sName, 2);
            item.Tag = strPath;
            // A new section goes straight into label edit so the user can replace the default
            // name.
            StartEditSectionName(item);
        }

        public void DeleteElement()
        {
            ListViewItem item = GetCurrentItem(m_lstElement);
            if (item != null)
            {
                clsElement elem = (clsElement)item.Tag;
                elem.Delete();
                item.Focused = false;
                m_lstElement.Items.Remove(item);
            }
        }

        public void DeleteSection()
        {
            ListViewItem item = GetCurrentItem(m_lstSection);
            if (item != null)
            {
                // The recursive delete also removes every shortcut in the section. The element
                // list is then cleared whichever section it was showing.
                Directory.Delete(item.Tag.ToString(), true);
                item.Focused = false;
                m_lstSection.Items.Remove(item);

                m_lstElement.Clear();
            }
        }

        /// <summary>
        /// The edited label without the line break that Mono's label edit box leaves at its end
        /// when Enter ends the edit.
        /// </summary>
        private static string LabelText(LabelEditEventArgs e)
        {
            // A null label stays null, and VerifyName then rejects it.
            return e.Label == null ? null : e.Label.TrimEnd('\r', '\n');
        }

        /// <summary>
        /// A label that had to be trimmed is shown by hand, and the list's own copy is cancelled.
        /// </summary>
        private static void ShowLabel(ListViewItem item, LabelEditEventArgs e, string sLabel)
        {
            // With nothing trimmed, the list applies the label itself. Otherwise the trimmed text
            // is set by hand and the edit is cancelled, so the list does not overwrite it with the
            // raw label.
            if (sLabel == e.Label) return;
            item.Text = sLabel;
            e.CancelEdit = true;
        }

        public void AfterEditElementName(LabelEditEventArgs ea)
        {
            string sLabel = LabelText(ea);
            if (VerifyName(sLabel, m_lstElement))
            {
                clsElement elem = (clsElement)m_lstElement.Items[ea.Item].Tag;
                // A failed rename cancels the edit, so the caption keeps its old text.
                if (!elem.Rename(sLabel)) ea.CancelEdit = true;
                else ShowLabel(m_lstElement.Items[ea.Item], ea, sLabel);
            }
            else
            {
                ea.CancelEdit = true;
            }
            // Turned off after every edit, accepted or not, so only the Start...Name methods can
            // begin another one.
            m_lstElement.LabelEdit = false;
        }

        public void AfterEditSectionName(LabelEditEventArgs e)
        {
            string sLabel = LabelText(e);
            if (VerifyName(sLabel, m_lstSection))
            {
                ListViewItem item = m_lstSection.Items[e.Item];
                string sNewPath = Path.GetDirectoryName(item.Tag.ToString()) + "\\" + sLabel;
                string sOldPath = item.Tag.ToString();
                // A rename that only changes letter case, such as "games" to "Games", goes through
                // "games_". A direct move would name what a case-insensitive file system treats as
                // the same path.
                if (sOldPath.ToLower().CompareTo(sNewPath.ToLower()) == 0)
                {
                    Directory.Move(sOldPath, sOldPath + "_");
                    Directory.Move(sOldPath + "_", sNewPath);
                }
                else
                    Directory.Move(sOldPath, sNewPath);
                item.Tag = sNewPath;
                ShowLabel(item, e, sLabel);

                clsElement elem;
                string sElemNewPath;
                int i;
                // The shown elements are rebased onto the new folder so later actions find their
                // files, but only those that were in the renamed folder.
                for (i = 0; i < m_lstElement.Items.Count; i++)
                {
                    elem = (clsElement) m_lstElement.Items[i].Tag;
                    // GetFullPath normalises the stored section path so it compares equal to the
                    // directory part of an element's full path.
                    if (Path.GetDirectoryName(elem.Path) != Path.GetFullPath(sOldPath)) continue;
                    sElemNewPath = sNewPath + "\\" + Path.GetFileName(elem.Path);
                    elem.Path = sElemNewPath;
                }
            }
            else
            {
                e.CancelEdit = true;
            }
            m_lstSection.LabelEdit = false;
        }

        public void StartEditSectionName(ListViewItem item)
        {
            if (item != null)
            {
                m_lstSection.LabelEdit = true;
                item.BeginEdit();
            }
        }

        public void StartEditElementName()
        {
            if (m_lstElement.SelectedItems.Count > 0) StartEditElementName(m_lstElement.SelectedItems[0]);
        }

        private void StartEditElementName(ListViewItem item)
        {
            if (item != null)
            {
                m_lstElement.LabelEdit = true;
                item.BeginEdit();
            }
        }

        public void StartEditSectionName()
        {
            if (m_lstSection.SelectedItems.Count > 0) StartEditSectionName(m_lstSection.SelectedItems[0]);
        }

        /// <summary>
        /// Returns the first item whose text contains the character anywhere, and the match is
        /// case-sensitive. Because callers upper-case the key, 'g' finds "Games" but not "big".
        /// </summary>
        private ListViewItem SearchHotKeyItem(ListView.ListViewItemCollection list, char hotKey)
        {
            foreach (ListViewItem item in list)
            {
                if (item.Text.IndexOf(hotKey) != -1)
                {
                    return item;
                }
            }
            return null;
        }

        public void DoubleHotKey(char key)
        {
            m_HotKey.Key(key);
            ListViewItem item;
            ListView lst;
            clsElement elem;

            // Two-key mode: the first key selects a section, and the second is looked up among the
            // elements currently listed, then that element is run.
            if (m_HotKey.DoubleHotKey)
            {
                lst = m_lstSection;
                item = SearchHotKeyItem(lst.Items, Char.ToUpper(m_HotKey.FirstKey));
                if (item != null)
                {
                    lst.Focus();
                    item.Focused = true;
                    item.Selected = true;
                }

                lst = m_lstElement;
                item = SearchHotKeyItem(lst.Items, Char.ToUpper(m_HotKey.SecondKey));
                if (item != null)
                {
                    lst.Focus();
                    item.Focused = true;
                    item.Selected = true;
                    elem = (clsElement)item.Tag;
                    elem.Execute();
                }
            }
            else
            {
                // Single-key mode: Enter in the element list runs the selected element. The key is
                // then also used to move the selection in whichever list is the target.
                if (m_lstElement.Focused)
                {
                    lst = m_lstElement;
                    if (key == '\r')
                    {
                        elem = GetCurrentElement();
                        if (elem != null) elem.Execute();
                    }
                }
                else lst = m_lstSection;
                item = SearchHotKeyItem(lst.Items, Char.ToUpper(key));
                if (item != null)
                {
                    lst.Focus();
                    item.Focused = true;
                    item.Selected = true;
                }
            }
        }

        public clsElement GetCurrentElement()
        {
            ListViewItem item = GetCurrentItem(m_lstElement);
            if (item == null) return null;
            else return (clsElement)item.Tag;
        }

        /// <summary>
        /// Only the first selected item counts; null means nothing is selected.
        /// </summary>
        public ListViewItem GetCurrentItem(ListView lstView)
        {
            if (lstView.SelectedItems.Count > 0)
                return lstView.SelectedItems[0];
            else
                return null;
        }

        public string GetCurrentPath(ListView lstView)
        {
            if (lstView.SelectedItems.Count > 0)
                return lstView.SelectedItems[0].Tag.ToString();
            else
                return null;
        }

        /// <summary>
        /// Needs a selected section, otherwise nothing happens. The name comes from the source file
        /// and is made unique among element captions, so "C:\Tools\app.exe" with "app" already
        /// shown becomes "app(1).lnk". An existing .lnk is copied as-is, and any other file gets a
        /// new shortcut.
        /// </summary>
        public void CreateNewElement(string sPathToSourceApp)
        {
            string sPath = GetCurrentPath(m_lstSection);
            if (sPath == null) return;
            string sName = Path.GetFileNameWithoutExtension(sPathToSourceApp);
            sName = CorrectName(sName, m_lstElement);
            sPath = sPath + "\\" + sName + ".lnk";

            if (sPathToSourceApp.EndsWith(".lnk"))
            {
                File.Copy(sPathToSourceApp, sPath);
            }
            else
            {
                egFileShortcut.CreateShortcut(sPathToSourceApp, sPath);
            }

            RefreshElementList();
        }
    }
}
