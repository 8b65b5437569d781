/*
 * Tests the launcher through one shared frmMain from TestEnv and a fresh clsSection wrapped around
 * that form's section and element list views. Each test drives the same classes the main window
 * uses and checks their effects on disk under clsConfig.Data.PathUserSection. Tests use section
 * names of their own, so the shared window and folders build up state across tests. The helpers
 * build a section holding one shortcut to a target that creates the marker file when run, and
 * select list items by caption. Several tests send real key presses and clicks with xdotool, then
 * poll with TestEnv.WaitFor.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using eg_launcher;
using selreNia;
using Xunit;

namespace eg_tests
{
    /// <summary>
    /// What the launcher does, through its own classes as frmMain joins them: one launcher is
    /// started for the run, and clsSection works on its real list views.
    /// </summary>
    public class LauncherTests
    {
        private readonly frmMain m_Launcher;
        private readonly ListView m_lstSection;
        private readonly ListView m_lstElement;
        private readonly clsSection m_Sec;

        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own clsSection but the
        /// same launcher window and list views.
        /// </summary>
        public LauncherTests()
        {
            m_Launcher = TestEnv.Launcher;
            m_lstSection = TestEnv.Find<ListView>(m_Launcher, "lstSection");
            m_lstElement = TestEnv.Find<ListView>(m_Launcher, "lstElement");
            m_Sec = new clsSection(m_lstSection, m_lstElement);
        }

        private string[] Captions(ListView lst)
        {
            return lst.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
        }

        /// <summary>Makes a section folder holding one shortcut to a script, and selects it.</summary>
        private clsElement NewSectionWithElement(string sSection, string sElement, out string marker)
        {
            // The folder is made on disk first; RefreshSectionList then rebuilds the list from the
            // folders, so the new section appears as an item to select.
            Directory.CreateDirectory(clsConfig.Data.PathUserSection + "/" + sSection);
            m_Sec.RefreshSectionList();
            Select(m_lstSection, sSection);
            m_Sec.CreateNewElement(TestEnv.Target(TestEnv.NewDir(), sElement, out marker));
            // The clsElement comes from the item's Tag; Single fails the test if the caption is
            // missing or appears twice.
            return (clsElement)m_lstElement.Items.Cast<ListViewItem>().Single(i => i.Text == sElement).Tag;
        }

        private static void Select(ListView lst, string caption)
        {
            ListViewItem item = lst.Items.Cast<ListViewItem>().Single(i => i.Text == caption);
            // Both focus and selection move to the item, so code reading either one sees the same
            // item.
            item.Focused = true;
            item.Selected = true;
        }

        [Fact]
        public void FirstStartMakesTheDefaultSectionAndShowsTheWindow()
        {
            Assert.Equal(new[] { "New section" }, TestEnv.SectionsAtStart);
            Assert.Equal("Éminence Grise Launcher " + typeof(frmMain).Assembly.GetName().Version, m_Launcher.Text);
            Assert.Equal(2, m_lstSection.Items[0].ImageIndex);
            Assert.True(Directory.Exists(clsConfig.Data.PathSettings));
            Assert.True(TestEnv.Field<NotifyIcon>(m_Launcher, "notifyIcon").Visible);
        }

        [Fact]
        public void SectionsAreAddedRenamedAndDeleted()
        {
            m_Sec.RefreshSectionList();
            // The default name is taken, so the two new sections are named with the suffixes (1)
            // and (2).
            m_Sec.AddSection();
            m_Sec.AddSection();
            Assert.Contains("New section(1)", Captions(m_lstSection));
            Assert.Contains("New section(2)", Captions(m_lstSection));
            int i = m_lstSection.Items.Cast<ListViewItem>().Single(x => x.Text == "New section(2)").Index;

            // A taken or empty name is refused and the folder stays.
            foreach (string taken in new[] { "New section(1)", "" })
            {
                LabelEditEventArgs refused = new LabelEditEventArgs(i, taken);
                m_Sec.AfterEditSectionName(refused);
                // CancelEdit set to true makes the list view keep the old label.
                Assert.True(refused.CancelEdit);
            }
            Assert.True(Directory.Exists(clsConfig.Data.PathUserSection + "/New section(2)"));

            // Mono ends a label edited with Enter with a line break.
            m_Sec.AfterEditSectionName(new LabelEditEventArgs(i, "Games\n"));
            Assert.Equal("Games", m_lstSection.Items[i].Text);
            // A change of letter case only: the folder must end up as "games" with no "Games"
            // left, which only shows on a case-sensitive file system.
            m_Sec.AfterEditSectionName(new LabelEditEventArgs(i, "games"));
            Assert.Contains("games", Directory.GetDirectories(clsConfig.Data.PathUserSection).Select(Path.GetFileName));
            Assert.DoesNotContain("Games", Directory.GetDirectories(clsConfig.Data.PathUserSection).Select(Path.GetFileName));

            m_lstSection.Items[i].Selected = true;
            // DeleteSection works on the selected item; refreshing from disk afterwards shows the
            // folder itself is gone, not just the list item.
            m_Sec.DeleteSection();
            m_Sec.RefreshSectionList();
            Assert.DoesNotContain("games", Captions(m_lstSection));
        }

        [Fact]
        public void ElementsOfTheSectionAreListedWithIcons()
        {
            string dir = clsConfig.Data.PathUserSection + "/Listed";
            Directory.CreateDirectory(dir);
            // The expected captions hold the .url and .lnk files but not the .txt file; the order
            // is not checked, so captions are sorted before comparing.
            File.WriteAllText(dir + "/Site.url", "[InternetShortcut]\nURL=http://localhost/\n");
            File.WriteAllText(dir + "/notes.txt", "not an element");
            egFileShortcut.CreateShortcut("/bin/true", dir + "/True.lnk");
            m_Sec.RefreshSectionList();
            Select(m_lstSection, "Listed");
            m_Sec.ChangeSection();

            Assert.Equal(new[] { "Site", "True" }, Captions(m_lstElement).OrderBy(s => s));
            // Each item has an icon; an ImageIndex of -1 would mean none.
            Assert.All(m_lstElement.Items.Cast<ListViewItem>(), item => Assert.True(item.ImageIndex >= 0));
        }

        [Fact]
        public void AddedElementsAreUniqueShortcutsThatRunTheirTarget()
        {
            string marker;
            clsElement first = NewSectionWithElement("Added", "tool", out marker);
            // The same target added again, then the .lnk itself, must give new unique names: tool,
            // tool(1), tool(2).
            m_Sec.CreateNewElement(new egFileShortcut(first.Path).TargetPath);
            // A dropped .lnk is copied as it is.
            m_Sec.CreateNewElement(first.Path);

            Assert.Equal(new[] { "tool", "tool(1)", "tool(2)" }, Captions(m_lstElement).OrderBy(s => s));
            clsElement copy = (clsElement)m_lstElement.Items.Cast<ListViewItem>().Single(i => i.Text == "tool(2)").Tag;
            // Running the copy must reach the original target, shown by the marker file appearing.
            copy.Execute();
            Assert.True(TestEnv.WaitFor(() => File.Exists(marker)));
        }

        [Fact]
        public void ElementsAreRenamedWithTheirSettingsAndDeleted()
        {
            string marker;
            clsElement elem = NewSectionWithElement("Renamed", "Notepad", out marker);
            int i = m_lstElement.Items.Cast<ListViewItem>().Single(x => x.Text == "Notepad").Index;

            // No settings file yet: the rename still goes through.
            m_Sec.AfterEditElementName(new LabelEditEventArgs(i, "Editor\n"));
            Assert.Equal("Editor", m_lstElement.Items[i].Text);
            // The element's Path follows the rename, so the same clsElement stays valid.
            Assert.EndsWith("Editor.lnk", elem.Path);

            elem.inTrayMenu = true;
            elem.Save();
            // Rename is called directly here. With a settings file saved, the .xml beside the .lnk
            // must be renamed to match, and the tray list must hold the new path.
            Assert.True(elem.Rename("Writer"));
            Assert.True(File.Exists(Path.GetDirectoryName(elem.Path) + "/Writer.xml"));
            Assert.Contains(elem.Path, clsTrayMenu.m_ElementsPaths.Cast<string>());

            // Its section renamed, the element still saves its settings beside it.
            m_Sec.AfterEditSectionName(new LabelEditEventArgs(m_Sec.GetCurrentItem(m_lstSection).Index, "Renamed2"));
            // The settings file is deleted, so the next Save must write a fresh one; that shows
            // elem.Path now points into Renamed2.
            File.Delete(Path.GetDirectoryName(elem.Path) + "/Writer.xml");
            elem.Save();
            Assert.True(File.Exists(clsConfig.Data.PathUserSection + "/Renamed2/Writer.xml"));
            // A section added and named meanwhile leaves the shown elements in their own folder.
            m_Sec.AddSection();
            m_Sec.AfterEditSectionName(new LabelEditEventArgs(m_lstSection.Items.Count - 1, "Renamed3"));
            Assert.True(File.Exists(elem.Path));

            m_lstElement.Items[i].Selected = true;
            m_Sec.DeleteElement();
            // Deleting the element removes both the .lnk and its .xml, so the folder holds no
            // files.
            Assert.Empty(Directory.GetFiles(Path.GetDirectoryName(elem.Path)));
            Assert.DoesNotContain(elem.Path, clsTrayMenu.m_ElementsPaths.Cast<string>());
        }

        [Fact]
        public void PropertiesPutTheElementInTheTrayAndGiveItAHotKey()
        {
            string marker;
            clsElement elem = NewSectionWithElement("Props", "Calc", out marker);
            using (eg_launcher.Forms.frmElementProperties f = new eg_launcher.Forms.frmElementProperties())
            {
                f.Element = elem;
                // Show instead of ShowDialog, so the test can set controls and click OK without
                // blocking. Show raises Load, which fills the controls from elem before the test
                // overwrites them.
                f.Show();
                TestEnv.Find<CheckBox>(f, "chkTrayMenu").Checked = true;
                TestEnv.Find<ComboBox>(f, "cmbKey").SelectedItem = Keys.K;
                TestEnv.Find<CheckBox>(f, "chkCtrl").Checked = true;
                TestEnv.Find<CheckBox>(f, "chkAlt").Checked = true;
                TestEnv.Find<Button>(f, "cmdOK").PerformClick();
            }
            Assert.Contains(elem.Path, clsTrayMenu.m_ElementsPaths.Cast<string>());
            Assert.Contains(elem.Path, clsSysHotKey.m_ElementsPaths.Cast<string>());
            // A new clsElement from the same path reads the saved settings back, which shows that
            // Save wrote them.
            clsElement reread = new clsElement(elem.Path);
            Assert.True(reread.inTrayMenu);
            Assert.Equal(Keys.K, reread.SystemHotKey.Key);

            // The launcher's own combination is held already: refused, and the hotkey is cleared.
            Exception e = Assert.Throws<Exception>(() => elem.SystemHotKey = new egSystemHotKey.HotKey(clsConfig.Data.HotKey));
            Assert.Equal("RegisterHotKeyError", e.Message);
            Assert.Equal(Keys.None, elem.SystemHotKey.Key);
        }

        [Fact]
        public void TwoQuickLettersPickASectionThenRunAnElement()
        {
            string marker;
            NewSectionWithElement("Quick", "Zed", out marker);
            m_lstElement.Items[0].Focused = false;
            // q then z in quick succession: the first letter picks section Quick, the second runs
            // its element Zed.
            m_Sec.DoubleHotKey('q');
            m_Sec.DoubleHotKey('z');
            Assert.True(TestEnv.WaitFor(() => File.Exists(marker)));

            // A single letter in the section list selects the first section whose caption holds it.
            System.Threading.Thread.Sleep(1200);
            m_Launcher.Show();
            Select(m_lstSection, "New section");
            m_lstSection.Focus();
            m_Sec.DoubleHotKey('q');
            // Of the sections these tests create, only Quick contains a q, so the match is
            // unambiguous.
            Assert.Equal("Quick", m_Sec.GetCurrentItem(m_lstSection).Text);
        }

        [Fact]
        public void HotKeysShowTheLauncherAndRunElements()
        {
            string marker;
            clsElement elem = NewSectionWithElement("Keys", "Runner", out marker);
            // The flags after the key are Alt, Ctrl, Shift and a last flag, as in the dialogs, so
            // this is Ctrl+Alt+J.
            elem.SystemHotKey = new egSystemHotKey.HotKey(Keys.J, true, true, false, false);
            // Hidden first, so the second key press can show that the launcher's own hotkey brings
            // the window back.
            m_Launcher.Hide();

            System.Diagnostics.Process.Start("xdotool", "key ctrl+alt+j").WaitForExit();
            Assert.True(TestEnv.WaitFor(() => File.Exists(marker)));
            System.Diagnostics.Process.Start("xdotool", "key ctrl+shift+e").WaitForExit();
            Assert.True(TestEnv.WaitFor(() => m_Launcher.Visible));
        }

        [Fact]
        public void HotKeyIdsAreNotReusedWhileHeld()
        {
            string markerAlpha, markerBeta;
            clsElement alpha = NewSectionWithElement("Ids", "Alpha", out markerAlpha);
            m_Sec.CreateNewElement(TestEnv.Target(TestEnv.NewDir(), "Beta", out markerBeta));
            clsElement beta = (clsElement)m_lstElement.Items.Cast<ListViewItem>().Single(i => i.Text == "Beta").Tag;
            alpha.SystemHotKey = new egSystemHotKey.HotKey(Keys.D, true, true, false, false);
            beta.SystemHotKey = new egSystemHotKey.HotKey(Keys.F, true, true, false, false);
            // Properties confirmed again: the first key is released and registered once more.
            alpha.SystemHotKey = new egSystemHotKey.HotKey(alpha.SystemHotKey);

            // Each press must run its own element. An id still held by beta and given again to
            // alpha would send one press to the wrong element or to none.
            System.Diagnostics.Process.Start("xdotool", "key ctrl+alt+f").WaitForExit();
            Assert.True(TestEnv.WaitFor(() => File.Exists(markerBeta)));
            System.Diagnostics.Process.Start("xdotool", "key ctrl+alt+d").WaitForExit();
            Assert.True(TestEnv.WaitFor(() => File.Exists(markerAlpha)));
        }

        [Fact]
        public void TrayMenuListsTrayElementsAndComesBackAfterASave()
        {
            string marker;
            clsElement elem = NewSectionWithElement("Tray", "Mail", out marker);
            elem.inTrayMenu = true;
            ContextMenuStrip tray = TestEnv.Field<ContextMenuStrip>(m_Launcher, "contextTray");
            tray.Show(0, 0);
            // A condition that is never true turns WaitFor into a fixed one-second wait while the
            // menu opens.
            TestEnv.WaitFor(() => false, 1000);
            // Menu items are keyed by the element's path, which is how both lookups in this test
            // find the entry.
            Rectangle item = tray.Items[elem.Path].Bounds;
            // Clicks 10 pixels in from the item's left edge, at half its height.
            System.Diagnostics.Process.Start("xdotool", "mousemove " + (item.X + 10) + " " + (item.Y + item.Height / 2) + " click 1").WaitForExit();
            Assert.True(TestEnv.WaitFor(() => File.Exists(marker)));

            clsTrayMenu.Save();
            tray.Items.RemoveByKey(elem.Path);
            // Removing the item and emptying the path list leave only what Save wrote, so Load
            // alone must bring the entry back.
            clsTrayMenu.m_ElementsPaths = new System.Collections.ArrayList();
            clsTrayMenu.Load();
            Assert.Equal("Mail", tray.Items[elem.Path].Text);
        }

        [Fact]
        public void TheCloseButtonOnlyHidesTheWindow()
        {
            m_Launcher.Show();
            // As Mono sends the close button: SC_CLOSE, then WM_CLOSE with an lParam left set.
            Win32.SendMessage((int)m_Launcher.Handle, Win32.WM_SYSCOMMAND, Win32.SC_CLOSE, 0);
            Win32.SendMessage((int)m_Launcher.Handle, Win32.WM_CLOSE, 0, 0x1230318);
            Assert.True(TestEnv.WaitFor(() => !m_Launcher.Visible));
            // Not disposed: the form was hidden, not closed.
            Assert.False(m_Launcher.IsDisposed);
        }

        [Fact]
        public void OptionsApplyOpacityAndTheLauncherHotKeyAtOnce()
        {
            egSystemHotKey.HotKey old = clsConfig.Data.HotKey;
            using (eg_launcher.Forms.frmOptions f = new eg_launcher.Forms.frmOptions())
            {
                f.Show();
                // 60 percent becomes an Opacity of 0.6 through the OK handler's division by 100.
                TestEnv.Find<NumericUpDown>(f, "numOpacity").Value = 60;
                TestEnv.Find<ComboBox>(f, "cmbKey").SelectedItem = Keys.L;
                TestEnv.Find<Button>(f, "cmdOK").PerformClick();
            }
            Assert.Equal(0.6, m_Launcher.Opacity, 2);
            Assert.Contains("<Key>L</Key>", File.ReadAllText(clsConfig.Data.PathSettings + "/eg_launcher.xml"));
            Assert.Equal(Keys.L, clsSysHotKey.EgLauncherHotKey.Key);
            // The new combination is held now, the old one free again.
            using (Form other = new Form())
            {
                egSystemHotKey hk = new egSystemHotKey(other.Handle);
                // Register returns -1 when the combination is already held, and a positive id when
                // it succeeds.
                Assert.Equal(-1, hk.Register(clsConfig.Data.HotKey));
                Assert.True(hk.Register(old) > 0);
                hk.UnregisterHotKeys();
            }
            // Puts the original combination back in the shared configuration for the tests that
            // follow.
            clsConfig.Data.HotKey = new egSystemHotKey.HotKey(old);
        }

        [Fact]
        public void PolishTextsComeFromTheSatelliteAssembly()
        {
            CultureInfo pl = new CultureInfo(new clsConfig.clsData { Language = clsConfig.clsData.enumLanguage.Polish }.CultureName);
            Assert.Equal("Nowa sekcja", frmMain.RM.GetString("NewSection", pl));
            // Each form's texts are looked up through its own ComponentResourceManager, as its
            // InitializeComponent does.
            Assert.Equal("Wklej skrót", new System.ComponentModel.ComponentResourceManager(typeof(frmMain)).GetString("cmdPasteShortcut.Text", pl));
            Assert.Equal("Opcje", new System.ComponentModel.ComponentResourceManager(typeof(eg_launcher.Forms.frmOptions)).GetString("$this.Text", pl));
        }

        [Fact]
        public void AboutShowsTheVersion()
        {
            using (eg_launcher.Forms.frmAbout f = new eg_launcher.Forms.frmAbout())
            {
                f.Show();
                // The resource text, a space and the assembly version, as frmAbout's Load builds
                // it.
                Assert.Equal("Version " + typeof(frmMain).Assembly.GetName().Version, TestEnv.Find<Label>(f, "lblVersion").Text);
            }
        }

        [Fact]
        public void ListsCarryTheirHelpString()
        {
            HelpProvider help = TestEnv.Field<HelpProvider>(m_Launcher, "helpProvider1");
            Assert.NotEmpty(help.GetHelpString(m_lstElement));
            Assert.True(help.GetShowHelp(m_lstSection));
        }
    }
}
