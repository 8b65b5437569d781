/*
 * Main window of a launcher that keeps sections of shortcuts ("elements") and stays alive in the
 * tray. The constructor loads settings, sets the UI culture, builds the controls from localized
 * resources and subscribes to static events from clsTrayMenu, clsSysHotKey and clsConfig. Load
 * then loads the tray entries, registers the global hotkey on this window's handle and creates
 * objSec, which drives both list views. WndProc marks whether a close came from the user, and
 * Closing uses that to hide the window instead of closing it. Closed saves settings and tray
 * entries and unregisters the hotkey.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Data;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using HotKey = selreNia.egSystemHotKey.HotKey;

using System.Resources;

namespace eg_launcher
{
    public class frmMain : Form
    {
        /// <summary>
        /// Win32 message and system-command codes that WndProc checks.
        /// </summary>
        private const int WM_CLOSE = 0x0010;
        private const int WM_HOTKEY = 0x0312;
        private const int WM_SYSCOMMAND = 0x0112;
        private const int SC_CLOSE = 0xF060;

        private NotifyIcon notifyIcon;
        private IContainer components;
        private ListView lstElement;
        private ListView lstSection;
        private ImageList imageSectionList;
        private ImageList imageElementList;
        /// <summary>
        /// Set by the exit commands just before Close, so that Closing lets the close go ahead
        /// instead of hiding the window.
        /// </summary>
        private bool blnCmdExit;
        /// <summary>
        /// Set in WndProc when a close comes from the user; each Closing reads it and then resets
        /// it.
        /// </summary>
        private bool blnUserWmClose;
        /// <summary>
        /// Null until frmEG_Load creates it; every list, key and menu handler depends on it.
        /// </summary>
        private clsSection objSec;
        private ContextMenuStrip contextOutsideElement;
        private ToolStripMenuItem cmdPasteShortcut;
        private ContextMenuStrip contextElement;
        private ContextMenuStrip contextTray;
        private ToolStripSeparator toolStripSeparator1;
        private ContextMenuStrip contextOutsideSection;
        private ContextMenuStrip contextSection;
        private ToolStripMenuItem newSectionToolStripMenuItem;
        private ToolStripMenuItem renameToolStripMenuItem;
        private ToolStripMenuItem deleteToolStripMenuItem;
        private ToolStripMenuItem renameToolStripMenuItem1;
        private ToolStripMenuItem deleteToolStripMenuItem1;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem propertiesToolStripMenuItem;
        private MenuStrip menuMain;
        private ToolStripMenuItem toolsToolStripMenuItem;
        private ToolStripMenuItem optionsToolStripMenuItem1;
        private ToolStripMenuItem helpToolStripMenuItem;
        private ToolStripMenuItem indexToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripMenuItem aboutToolStripMenuItem;
        private HelpProvider helpProvider1;
        private ToolStripMenuItem exitToolStripMenuItem;

        /// <summary>
        /// Shared lookup of localized strings from the eg_launcher_res resources embedded in this
        /// assembly.
        /// </summary>
        public static ResourceManager RM = new ResourceManager("eg_launcher.eg_launcher_res", typeof(eg_launcher.frmMain).Assembly);

        #region "  Initialize ..."

        public frmMain()
        {
            // Settings are loaded and the culture is set before InitializeComponent, because
            // ApplyResources picks the localized resources by CurrentUICulture; setting the
            // culture later would leave the controls in the default language.
            clsConfig.Load();
            if(clsConfig.Data.Language != clsConfig.clsData.enumLanguage.Auto)
            {
                System.Threading.Thread.CurrentThread.CurrentUICulture              = new System.Globalization.CultureInfo(clsConfig.Data.CultureName);
                System.Threading.Thread.CurrentThread.CurrentCulture                = new System.Globalization.CultureInfo(clsConfig.Data.CultureName);
            }

            InitializeComponent();

            // These are static events, so they hold a reference to this form for as long as the
            // process runs.
            clsTrayMenu.AddElementEvent             += new clsTrayMenu.ElementEvent(TrayMenu_AddElement);
            clsTrayMenu.RemoveElementEvent          += new clsTrayMenu.ElementEvent(TrayMenu_RemoveElement);
            clsSysHotKey.ShowEgLauncher             += new clsSysHotKey.ShowEvent(SysHotKey_ShowEgLauncher);

            clsConfig.clsData.Opacity_Change        += new clsConfig.clsData.OpacityEvent(Config_Opacity_Change);
            clsConfig.clsData.HotKey_Change         += new clsConfig.clsData.HotKeyEvent(Config_HotKey_Change);

            blnCmdExit                              = false;
            blnUserWmClose                          = false;
        }

        /// <summary>
        /// Re-registers with the new key only while hotkey processing is active; otherwise nothing
        /// is done here.
        /// </summary>
        private void Config_HotKey_Change(HotKey newEgLauncherHotKey)
        {
            if(clsSysHotKey.Processing)
                clsSysHotKey.EgLauncherHotKey       = newEgLauncherHotKey;
        }

        /// <summary>
        /// Form and tray menu get the same opacity so they stay in step.
        /// </summary>
        private void Config_Opacity_Change(double newOpacity)
        {
            this.Opacity = newOpacity;
            contextTray.Opacity = newOpacity; 
        }

        /// <summary>
        /// Insert at index 0 keeps elements above the separator and Exit item, which
        /// InitializeComponent adds last. The Name holds the path so TrayMenu_RemoveElement can
        /// find the item by key, and the Tag holds the element for contextTray_ItemClicked.
        /// </summary>
        private void TrayMenu_AddElement(clsElement e)
        {
            ToolStripMenuItem                       item = new ToolStripMenuItem();
            item.Text                               = e.Caption;
            item.Name                               = e.Path; // this.Name never changes
            item.Tag                                = e;
            contextTray.Items.Insert(0, item);
        }

        private void TrayMenu_RemoveElement(clsElement e)
        {
            // Looks the item up by the Name key that TrayMenu_AddElement set from the path.
            contextTray.Items.Remove(contextTray.Items[e.Path]);
        }

        private void SysHotKey_ShowEgLauncher()
        {
            ShowForm();
        }

        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case WM_CLOSE:
                    // An lParam of zero counts as a user close. Other closes leave the flag false,
                    // so Closing lets them through.
                    if ((int)m.LParam == 0) // USER !!!
                        blnUserWmClose               = true;
                    
                    base.WndProc(ref m);
                    break;

                case WM_SYSCOMMAND:
                    // The close button comes as SC_CLOSE before its WM_CLOSE, whose lParam Mono
                    // does not clear, so this too marks the close as the user's.
                    if ((int)m.WParam == SC_CLOSE)
                        blnUserWmClose               = true;

                    base.WndProc(ref m);
                    break;

                case WM_HOTKEY:
                    // The hotkey message goes to clsSysHotKey before default processing; that
                    // class raises ShowEgLauncher, which this form handles.
                    clsSysHotKey.Process(m);   
                    base.WndProc(ref m);
                    break;

                default:
                    base.WndProc(ref m);
                    break;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            
            base.Dispose(disposing);
        }

        /// <summary>
        /// Text, layout and images of each control come from ApplyResources, keyed by control name.
        /// The tray menu starts with only a separator and Exit, and element entries are inserted
        /// above them at run time.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(eg_launcher.frmMain));
            this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.contextTray = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.lstElement = new System.Windows.Forms.ListView();
            this.contextOutsideElement = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cmdPasteShortcut = new System.Windows.Forms.ToolStripMenuItem();
            this.imageElementList = new System.Windows.Forms.ImageList(this.components);
            this.lstSection = new System.Windows.Forms.ListView();
            this.contextOutsideSection = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.newSectionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.imageSectionList = new System.Windows.Forms.ImageList(this.components);
            this.contextElement = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.renameToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.propertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextSection = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.renameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuMain = new System.Windows.Forms.MenuStrip();
            this.toolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.optionsToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.indexToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            this.contextTray.SuspendLayout();
            this.contextOutsideElement.SuspendLayout();
            this.contextOutsideSection.SuspendLayout();
            this.contextElement.SuspendLayout();
            this.contextSection.SuspendLayout();
            this.menuMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // notifyIcon
            // 
            resources.ApplyResources(this.notifyIcon, "notifyIcon");
            this.notifyIcon.ContextMenuStrip = this.contextTray;
            this.notifyIcon.MouseUp += new System.Windows.Forms.MouseEventHandler(this.notifyIcon_MouseUp);
            // 
            // contextTray
            // 
            this.contextTray.AccessibleDescription = null;
            this.contextTray.AccessibleName = null;
            resources.ApplyResources(this.contextTray, "contextTray");
            this.contextTray.BackgroundImage = null;
            this.contextTray.Font = null;
            this.helpProvider1.SetHelpKeyword(this.contextTray, null);
            this.helpProvider1.SetHelpNavigator(this.contextTray, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("contextTray.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.contextTray, null);
            this.contextTray.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripSeparator1,
            this.exitToolStripMenuItem});
            this.contextTray.Name = "contextTray";
            this.contextTray.Opacity = 0.9;
            this.contextTray.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            this.helpProvider1.SetShowHelp(this.contextTray, ((bool)(resources.GetObject("contextTray.ShowHelp"))));
            this.contextTray.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.contextTray_ItemClicked);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.AccessibleDescription = null;
            this.toolStripSeparator1.AccessibleName = null;
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.AccessibleDescription = null;
            this.exitToolStripMenuItem.AccessibleName = null;
            resources.ApplyResources(this.exitToolStripMenuItem, "exitToolStripMenuItem");
            this.exitToolStripMenuItem.BackgroundImage = null;
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.ShortcutKeyDisplayString = null;
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // lstElement
            // 
            this.lstElement.AccessibleDescription = null;
            this.lstElement.AccessibleName = null;
            resources.ApplyResources(this.lstElement, "lstElement");
            this.lstElement.AllowColumnReorder = true;
            this.lstElement.AllowDrop = true;
            this.lstElement.AutoArrange = false;
            this.lstElement.BackColor = System.Drawing.Color.White;
            this.lstElement.BackgroundImage = null;
            this.lstElement.ContextMenuStrip = this.contextOutsideElement;
            this.lstElement.Font = null;
            this.helpProvider1.SetHelpKeyword(this.lstElement, null);
            this.helpProvider1.SetHelpNavigator(this.lstElement, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("lstElement.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.lstElement, resources.GetString("lstElement.HelpString"));
            this.lstElement.LargeImageList = this.imageElementList;
            this.lstElement.MultiSelect = false;
            this.lstElement.Name = "lstElement";
            this.helpProvider1.SetShowHelp(this.lstElement, ((bool)(resources.GetObject("lstElement.ShowHelp"))));
            this.lstElement.UseCompatibleStateImageBehavior = false;
            this.lstElement.DragEnter += new System.Windows.Forms.DragEventHandler(this.lstElement_DragEnter);
            this.lstElement.DragDrop += new System.Windows.Forms.DragEventHandler(this.lstElement_DragDrop);
            this.lstElement.DoubleClick += new System.EventHandler(this.lstElement_DoubleClick);
            this.lstElement.SelectedIndexChanged += new System.EventHandler(this.lstElement_SelectedIndexChanged);
            this.lstElement.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.lstElement_KeyPress);
            this.lstElement.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.lstElement_AfterLabelEdit);
            // 
            // contextOutsideElement
            // 
            this.contextOutsideElement.AccessibleDescription = null;
            this.contextOutsideElement.AccessibleName = null;
            resources.ApplyResources(this.contextOutsideElement, "contextOutsideElement");
            this.contextOutsideElement.BackgroundImage = null;
            this.contextOutsideElement.Font = null;
            this.helpProvider1.SetHelpKeyword(this.contextOutsideElement, null);
            this.helpProvider1.SetHelpNavigator(this.contextOutsideElement, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("contextOutsideElement.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.contextOutsideElement, null);
            this.contextOutsideElement.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmdPasteShortcut});
            this.contextOutsideElement.Name = "contextOutsideElement";
            this.helpProvider1.SetShowHelp(this.contextOutsideElement, ((bool)(resources.GetObject("contextOutsideElement.ShowHelp"))));
            this.contextOutsideElement.Opening += new System.ComponentModel.CancelEventHandler(this.contextOutsideElement_Opening);
            // 
            // cmdPasteShortcut
            // 
            this.cmdPasteShortcut.AccessibleDescription = null;
            this.cmdPasteShortcut.AccessibleName = null;
            resources.ApplyResources(this.cmdPasteShortcut, "cmdPasteShortcut");
            this.cmdPasteShortcut.BackgroundImage = null;
            this.cmdPasteShortcut.Name = "cmdPasteShortcut";
            this.cmdPasteShortcut.ShortcutKeyDisplayString = null;
            this.cmdPasteShortcut.Click += new System.EventHandler(this.pasteShortcutToolStripMenuItem_Click);
            // 
            // imageElementList
            // 
            this.imageElementList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageElementList.ImageStream")));
            this.imageElementList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageElementList.Images.SetKeyName(0, "");
            // 
            // lstSection
            // 
            this.lstSection.AccessibleDescription = null;
            this.lstSection.AccessibleName = null;
            resources.ApplyResources(this.lstSection, "lstSection");
            this.lstSection.AllowColumnReorder = true;
            this.lstSection.AllowDrop = true;
            this.lstSection.AutoArrange = false;
            this.lstSection.BackgroundImage = null;
            this.lstSection.ContextMenuStrip = this.contextOutsideSection;
            this.lstSection.Font = null;
            this.helpProvider1.SetHelpKeyword(this.lstSection, null);
            this.helpProvider1.SetHelpNavigator(this.lstSection, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("lstSection.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.lstSection, resources.GetString("lstSection.HelpString"));
            this.lstSection.HideSelection = false;
            this.lstSection.LargeImageList = this.imageSectionList;
            this.lstSection.MultiSelect = false;
            this.lstSection.Name = "lstSection";
            this.helpProvider1.SetShowHelp(this.lstSection, ((bool)(resources.GetObject("lstSection.ShowHelp"))));
            this.lstSection.UseCompatibleStateImageBehavior = false;
            this.lstSection.ItemActivate += new System.EventHandler(this.lstSection_ItemActivate);
            this.lstSection.SelectedIndexChanged += new System.EventHandler(this.lstSection_SelectedIndexChanged);
            this.lstSection.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.lstSection_ItemCheck);
            this.lstSection.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.lstSection_KeyPress);
            this.lstSection.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.lstSection_AfterLabelEdit);
            // 
            // contextOutsideSection
            // 
            this.contextOutsideSection.AccessibleDescription = null;
            this.contextOutsideSection.AccessibleName = null;
            resources.ApplyResources(this.contextOutsideSection, "contextOutsideSection");
            this.contextOutsideSection.BackgroundImage = null;
            this.contextOutsideSection.Font = null;
            this.helpProvider1.SetHelpKeyword(this.contextOutsideSection, null);
            this.helpProvider1.SetHelpNavigator(this.contextOutsideSection, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("contextOutsideSection.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.contextOutsideSection, null);
            this.contextOutsideSection.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newSectionToolStripMenuItem});
            this.contextOutsideSection.Name = "contextOutsideSection";
            this.helpProvider1.SetShowHelp(this.contextOutsideSection, ((bool)(resources.GetObject("contextOutsideSection.ShowHelp"))));
            // 
            // newSectionToolStripMenuItem
            // 
            this.newSectionToolStripMenuItem.AccessibleDescription = null;
            this.newSectionToolStripMenuItem.AccessibleName = null;
            resources.ApplyResources(this.newSectionToolStripMenuItem, "newSectionToolStripMenuItem");
            this.newSectionToolStripMenuItem.BackgroundImage = null;
            this.newSectionToolStripMenuItem.Name = "newSectionToolStripMenuItem";
            this.newSectionToolStripMenuItem.ShortcutKeyDisplayString = null;
            this.newSectionToolStripMenuItem.Click += new System.EventHandler(this.newSectionToolStripMenuItem_Click);
            // 
            // imageSectionList
            // 
            this.imageSectionList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageSectionList.ImageStream")));
            this.imageSectionList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageSectionList.Images.SetKeyName(0, "");
            this.imageSectionList.Images.SetKeyName(1, "");
            this.imageSectionList.Images.SetKeyName(2, "");
            // 
            // contextElement
            // 
            this.contextElement.AccessibleDescription = null;
            this.contextElement.AccessibleName = null;
            resources.ApplyResources(this.contextElement, "contextElement");
            this.contextElement.BackgroundImage = null;
            this.contextElement.Font = null;
            this.helpProvider1.SetHelpKeyword(this.contextElement, null);
            this.helpProvider1.SetHelpNavigator(this.contextElement, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("contextElement.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.contextElement, null);
            this.contextElement.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.renameToolStripMenuItem1,
            this.deleteToolStripMenuItem1,
            this.toolStripSeparator2,
            this.propertiesToolStripMenuItem});
            this.contextElement.Name = "contextElement";
            this.helpProvider1.SetShowHelp(this.contextElement, ((bool)(resources.GetObject("contextElement.ShowHelp"))));
            // 
            // renameToolStripMenuItem1
            // 
            this.renameToolStripMenuItem1.AccessibleDescription = null;
            this.renameToolStripMenuItem1.AccessibleName = null;
            resources.ApplyResources(this.renameToolStripMenuItem1, "renameToolStripMenuItem1");
            this.renameToolStripMenuItem1.BackgroundImage = null;
            this.renameToolStripMenuItem1.Name = "renameToolStripMenuItem1";
            this.renameToolStripMenuItem1.ShortcutKeyDisplayString = null;
            this.renameToolStripMenuItem1.Click += new System.EventHandler(this.renameToolStripMenuItem1_Click);
            // 
            // deleteToolStripMenuItem1
            // 
            this.deleteToolStripMenuItem1.AccessibleDescription = null;
            this.deleteToolStripMenuItem1.AccessibleName = null;
            resources.ApplyResources(this.deleteToolStripMenuItem1, "deleteToolStripMenuItem1");
            this.deleteToolStripMenuItem1.BackgroundImage = null;
            this.deleteToolStripMenuItem1.Name = "deleteToolStripMenuItem1";
            this.deleteToolStripMenuItem1.ShortcutKeyDisplayString = null;
            this.deleteToolStripMenuItem1.Click += new System.EventHandler(this.deleteToolStripMenuItem1_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.AccessibleDescription = null;
            this.toolStripSeparator2.AccessibleName = null;
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            // 
            // propertiesToolStripMenuItem
            // 
            this.propertiesToolStripMenuItem.AccessibleDescription = null;
            this.propertiesToolStripMenuItem.AccessibleName = null;
            resources.ApplyResources(this.propertiesToolStripMenuItem, "propertiesToolStripMenuItem");
            this.propertiesToolStripMenuItem.BackgroundImage = null;
            this.propertiesToolStripMenuItem.Name = "propertiesToolStripMenuItem";
            this.propertiesToolStripMenuItem.ShortcutKeyDisplayString = null;
            this.propertiesToolStripMenuItem.Click += new System.EventHandler(this.propertiesToolStripMenuItem_Click);
            // 
            // contextSection
            // 
            this.contextSection.AccessibleDescription = null;
            this.contextSection.AccessibleName = null;
            resources.ApplyResources(this.contextSection, "contextSection");
            this.contextSection.BackgroundImage = null;
            this.contextSection.Font = null;
            this.helpProvider1.SetHelpKeyword(this.contextSection, null);
            this.helpProvider1.SetHelpNavigator(this.contextSection, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("contextSection.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.contextSection, null);
            this.contextSection.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.renameToolStripMenuItem,
            this.deleteToolStripMenuItem});
            this.contextSection.Name = "contextSection";
            this.helpProvider1.SetShowHelp(this.contextSection, ((bool)(resources.GetObject("contextSection.ShowHelp"))));
            // 
            // renameToolStripMenuItem
            // 
            this.renameToolStripMenuItem.AccessibleDescription = null;
            this.renameToolStripMenuItem.AccessibleName = null;
            resources.ApplyResources(this.renameToolStripMenuItem, "renameToolStripMenuItem");
            this.renameToolStripMenuItem.BackgroundImage = null;
            this.renameToolStripMenuItem.Name = "renameToolStripMenuItem";
            this.renameToolStripMenuItem.ShortcutKeyDisplayString = null;
            this.renameToolStripMenuItem.Click += new System.EventHandler(this.renameToolStripMenuItem_Click);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.AccessibleDescription = null;
            this.deleteToolStripMenuItem.AccessibleName = null;
            resources.ApplyResources(this.deleteToolStripMenuItem, "deleteToolStripMenuItem");
            this.deleteToolStripMenuItem.BackgroundImage = null;
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            this.deleteToolStripMenuItem.ShortcutKeyDisplayString = null;
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
            // 
            // menuMain
            // 
            this.menuMain.AccessibleDescription = null;
            this.menuMain.AccessibleName = null;
            resources.ApplyResources(this.menuMain, "menuMain");
            this.menuMain.BackgroundImage = null;
            this.menuMain.Font = null;
            this.helpProvider1.SetHelpKeyword(this.menuMain, null);
            this.helpProvider1.SetHelpNavigator(this.menuMain, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("menuMain.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.menuMain, null);
            this.menuMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolsToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.menuMain.Name = "menuMain";
            this.helpProvider1.SetShowHelp(this.menuMain, ((bool)(resources.GetObject("menuMain.ShowHelp"))));
            // 
            // toolsToolStripMenuItem
            // 
            this.toolsToolStripMenuItem.AccessibleDescription = null;
            this.toolsToolStripMenuItem.AccessibleName = null;
            resources.ApplyResources(this.toolsToolStripMenuItem, "toolsToolStripMenuItem");
            this.toolsToolStripMenuItem.BackgroundImage = null;
            this.toolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.optionsToolStripMenuItem1});
            this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
            this.toolsToolStripMenuItem.ShortcutKeyDisplayString = null;
            // 
            // optionsToolStripMenuItem1
            // 
            this.optionsToolStripMenuItem1.AccessibleDescription = null;
            this.optionsToolStripMenuItem1.AccessibleName = null;
            resources.ApplyResources(this.optionsToolStripMenuItem1, "optionsToolStripMenuItem1");
            this.optionsToolStripMenuItem1.BackgroundImage = null;
            this.optionsToolStripMenuItem1.Name = "optionsToolStripMenuItem1";
            this.optionsToolStripMenuItem1.ShortcutKeyDisplayString = null;
            this.optionsToolStripMenuItem1.Click += new System.EventHandler(this.optionsToolStripMenuItem1_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.AccessibleDescription = null;
            this.helpToolStripMenuItem.AccessibleName = null;
            resources.ApplyResources(this.helpToolStripMenuItem, "helpToolStripMenuItem");
            this.helpToolStripMenuItem.BackgroundImage = null;
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.indexToolStripMenuItem,
            this.toolStripSeparator3,
            this.aboutToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.ShortcutKeyDisplayString = null;
            // 
            // indexToolStripMenuItem
            // 
            this.indexToolStripMenuItem.AccessibleDescription = null;
            this.indexToolStripMenuItem.AccessibleName = null;
            resources.ApplyResources(this.indexToolStripMenuItem, "indexToolStripMenuItem");
            this.indexToolStripMenuItem.BackgroundImage = null;
            this.indexToolStripMenuItem.Name = "indexToolStripMenuItem";
            this.indexToolStripMenuItem.ShortcutKeyDisplayString = null;
            this.indexToolStripMenuItem.Click += new System.EventHandler(this.indexToolStripMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.AccessibleDescription = null;
            this.toolStripSeparator3.AccessibleName = null;
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.AccessibleDescription = null;
            this.aboutToolStripMenuItem.AccessibleName = null;
            resources.ApplyResources(this.aboutToolStripMenuItem, "aboutToolStripMenuItem");
            this.aboutToolStripMenuItem.BackgroundImage = null;
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.ShortcutKeyDisplayString = null;
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // helpProvider1
            // 
            this.helpProvider1.HelpNamespace = null;
            // 
            // frmMain
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.BackgroundImage = null;
            this.Controls.Add(this.menuMain);
            this.Controls.Add(this.lstSection);
            this.Controls.Add(this.lstElement);
            this.DoubleBuffered = true;
            this.Font = null;
            this.HelpButton = true;
            this.helpProvider1.SetHelpKeyword(this, null);
            this.helpProvider1.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this, null);
            this.MainMenuStrip = this.menuMain;
            this.MinimizeBox = false;
            this.Name = "frmMain";
            this.Opacity = 0.9;
            this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
            this.ShowInTaskbar = false;
            this.Closed += new System.EventHandler(this.frmEG_Closed);
            this.Activated += new System.EventHandler(this.frmEG_Activated);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.frmEG_Closing);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.frmEG_KeyPress);
            this.Load += new System.EventHandler(this.frmEG_Load);
            this.contextTray.ResumeLayout(false);
            this.contextOutsideElement.ResumeLayout(false);
            this.contextOutsideSection.ResumeLayout(false);
            this.contextElement.ResumeLayout(false);
            this.contextSection.ResumeLayout(false);
            this.menuMain.ResumeLayout(false);
            this.menuMain.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #region "  Application events ..."
        /// <summary>
        /// Główny punkt startowy
        /// </summary>
        [STAThread]
        private static void Main()
        {
            // The message loop runs until the form really closes, which Closing allows only for
            // forced closes.
            Application.Run(new frmMain());
        }
        #endregion

        #region "  Events ..."

        private void cmdExit_Click(object sender, EventArgs e)
        {
            // The flag is set before Close so that frmEG_Closing sees it and does not cancel.
            blnCmdExit = true;
            this.Close();
        }


        /// <summary>
        /// A close is forced when an exit command requested it or when it did not come from the
        /// user. For example, the title-bar X sets blnUserWmClose while blnCmdExit is false, so
        /// blnForce stays false and the window is hidden. The Exit menu sets blnCmdExit, so the
        /// form closes. The reset means a later close from another source is not mistaken for a
        /// user close.
        /// </summary>
        private void frmEG_Closing(object sender, CancelEventArgs e)
        {
            bool                                    blnForce = false;

            if (blnCmdExit) blnForce = true;
            if (!blnUserWmClose) blnForce = true;
            blnUserWmClose = false;

            if (!blnForce)
            {
                this.Hide();
                e.Cancel = true;
            }
        }

        private void frmEG_Load(object sender, EventArgs e)
        {
            // Appends the assembly version to the caption.
            this.Text += " " + Assembly.GetExecutingAssembly().GetName().Version.ToString();

            // Tray entries are loaded after the constructor has subscribed to the tray add and
            // remove events.
            clsTrayMenu.Load();

            // Reading Handle creates the window handle if needed, and WM_HOTKEY messages then
            // arrive at this window's WndProc.
            clsSysHotKey.Start(this.Handle, new HotKey(clsConfig.Data.HotKey));

            objSec = new clsSection(lstSection, lstElement);
            objSec.RefreshSectionList();

            lstSection.Focus();
            // Selecting the first section raises SelectedIndexChanged, which fills the element
            // list through ChangeSection.
            if (lstSection.Items.Count > 0) {
                lstSection.Items[0].Focused = true;
                lstSection.Items[0].Selected = true;
            }
        }

        /// <summary>
        /// Brings the window back from the tray. A window whose Location has a negative coordinate,
        /// for example (-8, 100), is moved to (0, 0) and maximized before it is shown.
        /// </summary>
        private void ShowForm()
        {
            if ((Location.X < 0) || (Location.Y < 0)) {
                Point pnt = new Point(); pnt.X = 0; pnt.Y = 0;
                this.Location = pnt;
                this.WindowState = FormWindowState.Maximized;
            }

            this.Show();
            Activate();
        }

        private void lstSection_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Right-clicking on empty space offers "new section", and right-clicking on a selected
            // section offers rename and delete.
            if (lstSection.SelectedItems.Count == 0)
                lstSection.ContextMenuStrip = contextOutsideSection;
            else
                lstSection.ContextMenuStrip = contextSection;

            objSec.ChangeSection();
        }

        private void cmdSms_Click(object sender, EventArgs e)
        {
            string                                  file;
            Process                                 prc = new Process();

            // Starts egSms.exe from the egTools folder under the process's current working
            // directory.
            file = Directory.GetCurrentDirectory() + "//egTools//egSms.exe";

            prc.StartInfo.FileName                  = file;
            prc.Start();
        }

        private void notifyIcon_MouseUp(object sender, MouseEventArgs e)
        {
            // Only the left button opens the window; the right button opens contextTray, which is
            // attached as the icon's ContextMenuStrip.
            if(e.Button == MouseButtons.Left)
            {
                ShowForm();
            }
        }

        private void lstElement_DoubleClick(object sender, EventArgs e)
        {
            // Runs the element currently selected in objSec.
            objSec.GetCurrentElement().Execute();
        }

        private void contextSections_Popup(object sender, EventArgs e)
        {
        }

        private void lstSection_ItemCheck(object sender, ItemCheckEventArgs e)
        {
        }

        private void lstSection_ItemActivate(object sender, EventArgs e)
        {
        }

        private void cmdNewSection_Click(object sender, EventArgs e)
        {
            objSec.AddSection();
        }

        private void frmEG_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Key presses on the form and on both lists all go to DoubleHotKey. Setting Handled
            // stops the control from doing its own handling of the character.
            objSec.DoubleHotKey(e.KeyChar);
            e.Handled = true;
        }

        private void lstSection_KeyPress(object sender, KeyPressEventArgs e)
        {
            objSec.DoubleHotKey(e.KeyChar);
            e.Handled = true;
        }

        private void lstElement_KeyPress(object sender, KeyPressEventArgs e)
        {
            objSec.DoubleHotKey(e.KeyChar);
            e.Handled = true;
        }

        private void frmEG_Activated(object sender, EventArgs e)
        {

            // The window handle can change when the window is recreated. When the registered
            // handle no longer matches, the hotkey is unregistered and registered again on the
            // current handle so WM_HOTKEY keeps arriving here.
            if(clsSysHotKey.Processing)
            {
                if(this.Handle != clsSysHotKey.WindowHandle)
                {
                    clsSysHotKey.Stop();
                    clsSysHotKey.Start(this.Handle, new HotKey(clsConfig.Data.HotKey));
                }
            }
        }

        private void frmEG_Closed(object sender, EventArgs e)
        {
            // Settings are saved, the hotkey is unregistered and the tray entries are saved, in
            // that order.
            clsConfig.Save();
            clsSysHotKey.Stop();
            clsTrayMenu.Save();
            // Under Mono, a tray icon still shown when the form is disposed can hang the process at
            // exit while a tray hosts it, so it is hidden first.
            notifyIcon.Visible = false;
        }

        private void cmdDelete_Click(object sender, EventArgs e)
        {
            objSec.DeleteSection();
        }

        private void cmdRename_Click(object sender, EventArgs e)
        {
            objSec.StartEditSectionName();
        }

        private void lstSection_AfterLabelEdit(object sender, LabelEditEventArgs e)
        {
            objSec.AfterEditSectionName(e);
        }

        private void lstElement_DragEnter(object sender, DragEventArgs e)
        {
            // Only file drops are accepted, as a copy; everything else shows the no-drop cursor.
            if(e.Data.GetDataPresent(DataFormats.FileDrop))
                e.Effect = DragDropEffects.Copy;
            else
                e.Effect = DragDropEffects.None;
        }

        private void lstElement_DragDrop(object sender, DragEventArgs e)
        {
            // Only the first dropped path becomes a new element, and a null or empty drop does
            // nothing.
            Array                   a = (Array)e.Data.GetData(DataFormats.FileDrop);
            if (a != null)
            {
                if (a.Length>0)
                    objSec.CreateNewElement(a.GetValue(0).ToString());
            }
        }

        private void pasteShortcutToolStripMenuItem_Click(object sender, EventArgs e)
        {

            // Same as the drop handler, but takes the file list from the clipboard; only the first
            // path is used.
            Array                   a = (Array)Clipboard.GetData(DataFormats.FileDrop);
            if (a != null)
            {
                if (a.Length>0)
                    objSec.CreateNewElement(a.GetValue(0).ToString());
            }
        }

        private void lstElement_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Picks the context menu the same way as for sections: paste on empty space, element
            // commands on a selection.
            if (lstElement.SelectedItems.Count == 0)
                lstElement.ContextMenuStrip = contextOutsideElement;
            else
                lstElement.ContextMenuStrip = contextElement;
        }

        private void toolStripMenuItem1_Click(object sender, EventArgs e)
        {

        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            blnCmdExit = true;
            this.Close();
        }

        private void newSectionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            objSec.AddSection();
        }

        private void renameToolStripMenuItem_Click(object sender, EventArgs e)
        {
            objSec.StartEditSectionName();
        }

        private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            objSec.DeleteSection();
        }

        private void renameToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            objSec.StartEditElementName();
        }

        private void lstElement_AfterLabelEdit(object sender, LabelEditEventArgs e)
        {
            objSec.AfterEditElementName(e);
        }

        private void deleteToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            objSec.DeleteElement();
        }

        private void contextOutsideElement_Opening(object sender, CancelEventArgs e)
        {
            // Paste is enabled only when the clipboard holds a file list, the format the paste
            // handler reads.
            if (Clipboard.ContainsData(DataFormats.FileDrop))
                cmdPasteShortcut.Enabled = true;
            else
                cmdPasteShortcut.Enabled = false;
        }

        private void propertiesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            eg_launcher.Forms.frmElementProperties  f = new eg_launcher.Forms.frmElementProperties();
            // The dialog edits the element currently selected in objSec.
            f.Element                               = objSec.GetCurrentElement();
            // The dialog is modal and owned by this form; a closed modal dialog is not disposed
            // on its own.
            f.ShowDialog(this);
            f.Dispose();
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            eg_launcher.Forms.frmAbout              f = new eg_launcher.Forms.frmAbout();
            // Modal and owned by this form, and disposed once it closes.
            f.ShowDialog(this);
            f.Dispose();
        }

        private void contextTray_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // The separator and Exit item have no Tag, so only inserted element entries run; Exit
            // closes through its own Click handler.
            clsElement                              en = (clsElement)e.ClickedItem.Tag;
            if (en != null)
                en.Execute();
        }

        private void optionsToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            // Shown modeless without an owner, so this method returns right away.
            eg_launcher.Forms.frmOptions f = new eg_launcher.Forms.frmOptions();
            f.Show();
        }

        private void indexToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Opens the help page through the shell, which normally means the default browser.
            Process.Start("http://launcher-help.example/eg_launcher");
        }
        #endregion

    }
}
