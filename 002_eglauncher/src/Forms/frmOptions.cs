/*
 * Edits the launcher-wide settings in clsConfig.Data. Load copies opacity, hotkey and language
 * into the controls. OK writes them back, saves, closes the form and then, only if the language
 * index differs from before, asks whether to restart. RestartApp closes the main window with a
 * message and starts a new process once that window has closed. Cancel only closes, so the data
 * stays as it was.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using selreNia;

namespace eg_launcher.Forms
{
    /// <summary>
    /// The launcher's options: opacity, its own system hotkey and the language. OK applies them at
    /// once (through clsConfig's events), saves them, and offers a restart when the language
    /// changed.
    /// </summary>
    public class frmOptions : Form
    {
        private IContainer components = null;
        private Label lblOpacity;
        private NumericUpDown numOpacity;
        private GroupBox grpHotKey;
        private ComboBox cmbKey;
        private CheckBox chkAlt;
        private CheckBox chkCtrl;
        private CheckBox chkShift;
        private Label lblLanguage;
        private ComboBox cmbLanguage;
        private Button cmdOK;
        private Button cmdCancel;

        #region "  Initialize ..."

        public frmOptions()
        {
            InitializeComponent();
            // Both dialogs offer the same key list, from the element dialog's filler.
            frmElementProperties.FillKeys(cmbKey);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(eg_launcher.Forms.frmOptions));
            this.lblOpacity = new System.Windows.Forms.Label();
            this.numOpacity = new System.Windows.Forms.NumericUpDown();
            this.grpHotKey = new System.Windows.Forms.GroupBox();
            this.cmbKey = new System.Windows.Forms.ComboBox();
            this.chkAlt = new System.Windows.Forms.CheckBox();
            this.chkCtrl = new System.Windows.Forms.CheckBox();
            this.chkShift = new System.Windows.Forms.CheckBox();
            this.lblLanguage = new System.Windows.Forms.Label();
            this.cmbLanguage = new System.Windows.Forms.ComboBox();
            this.cmdOK = new System.Windows.Forms.Button();
            this.cmdCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numOpacity)).BeginInit();
            this.grpHotKey.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblOpacity
            // 
            resources.ApplyResources(this.lblOpacity, "lblOpacity");
            this.lblOpacity.Name = "lblOpacity";
            // 
            // numOpacity
            // 
            resources.ApplyResources(this.numOpacity, "numOpacity");
            this.numOpacity.Minimum = new decimal(new int[] { 20, 0, 0, 0 });
            this.numOpacity.Maximum = new decimal(new int[] { 100, 0, 0, 0 });
            this.numOpacity.Increment = new decimal(new int[] { 5, 0, 0, 0 });
            this.numOpacity.Name = "numOpacity";
            // 
            // grpHotKey
            // 
            resources.ApplyResources(this.grpHotKey, "grpHotKey");
            this.grpHotKey.Controls.Add(this.cmbKey);
            this.grpHotKey.Controls.Add(this.chkAlt);
            this.grpHotKey.Controls.Add(this.chkCtrl);
            this.grpHotKey.Controls.Add(this.chkShift);
            this.grpHotKey.Name = "grpHotKey";
            // 
            // cmbKey
            // 
            resources.ApplyResources(this.cmbKey, "cmbKey");
            this.cmbKey.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbKey.Name = "cmbKey";
            // 
            // chkAlt
            // 
            resources.ApplyResources(this.chkAlt, "chkAlt");
            this.chkAlt.Name = "chkAlt";
            // 
            // chkCtrl
            // 
            resources.ApplyResources(this.chkCtrl, "chkCtrl");
            this.chkCtrl.Name = "chkCtrl";
            // 
            // chkShift
            // 
            resources.ApplyResources(this.chkShift, "chkShift");
            this.chkShift.Name = "chkShift";
            // 
            // lblLanguage
            // 
            resources.ApplyResources(this.lblLanguage, "lblLanguage");
            this.lblLanguage.Name = "lblLanguage";
            // 
            // cmbLanguage
            // 
            resources.ApplyResources(this.cmbLanguage, "cmbLanguage");
            this.cmbLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbLanguage.Items.AddRange(new object[] {
            resources.GetString("cmbLanguage.Items"),
            resources.GetString("cmbLanguage.Items1"),
            resources.GetString("cmbLanguage.Items2")});
            this.cmbLanguage.Name = "cmbLanguage";
            // 
            // cmdOK
            // 
            resources.ApplyResources(this.cmdOK, "cmdOK");
            this.cmdOK.Name = "cmdOK";
            this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
            // 
            // cmdCancel
            // 
            resources.ApplyResources(this.cmdCancel, "cmdCancel");
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
            // 
            // frmOptions
            // 
            this.AcceptButton = this.cmdOK;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.cmdCancel;
            this.Controls.Add(this.lblOpacity);
            this.Controls.Add(this.numOpacity);
            this.Controls.Add(this.grpHotKey);
            this.Controls.Add(this.lblLanguage);
            this.Controls.Add(this.cmbLanguage);
            this.Controls.Add(this.cmdOK);
            this.Controls.Add(this.cmdCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmOptions";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.frmOptions_Load);
            ((System.ComponentModel.ISupportInitialize)(this.numOpacity)).EndInit();
            this.grpHotKey.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        #region "  Events ..."

        private void frmOptions_Load(object sender, EventArgs e)
        {
            clsConfig.clsData data = clsConfig.Data;

            // Opacity is stored as a fraction and shown as a percentage: 0.6 shows as 60. The
            // control accepts 20 to 100 in steps of 5.
            numOpacity.Value = (decimal)Math.Round(data.Opacity * 100);
            cmbKey.SelectedItem = data.HotKey.Key;
            chkAlt.Checked = data.HotKey.Alt;
            chkCtrl.Checked = data.HotKey.Ctrl;
            chkShift.Checked = data.HotKey.Shift;
            // The enum's numeric value is used as an index into the three items from resources, so
            // the item order must follow the enum order.
            cmbLanguage.SelectedIndex = (int)data.Language;
        }

        private void cmdOK_Click(object sender, EventArgs e)
        {
            clsConfig.clsData data = clsConfig.Data;
            clsConfig.clsData.enumLanguage language = (clsConfig.clsData.enumLanguage)cmbLanguage.SelectedIndex;
            // Compared before data.Language is overwritten below; afterwards the difference could
            // no longer be seen.
            bool blnLanguageChanged = language != data.Language;

            // Opacity_Change and HotKey_Change apply the new values to the running launcher.
            data.Opacity = (double)numOpacity.Value / 100;
            data.HotKey = new egSystemHotKey.HotKey((Keys)cmbKey.SelectedItem, chkAlt.Checked, chkCtrl.Checked, chkShift.Checked, false);
            data.Language = language;
            clsConfig.Save();
            // The options form is already closed when the question appears, so the prompt is shown
            // without an owner.
            Close();

            if (blnLanguageChanged && MessageBox.Show(frmMain.RM.GetString("RestartApp"), Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                RestartApp();
        }

        private void cmdCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Closes the main window for real, which saves the settings and releases the hotkeys,
        /// then starts a new launcher with the same command line.
        /// </summary>
        private static void RestartApp()
        {
            Form main = Application.OpenForms["frmMain"];
            // If no main window is open, there is nothing to close, and no new launcher is
            // started.
            if (main == null) return;
            // Runs after frmMain's own Closed handler, so the new launcher finds the hotkeys free.
            main.Closed += delegate
            {
                Process.Start(Process.GetCurrentProcess().MainModule.FileName, "\"" + string.Join("\" \"", Environment.GetCommandLineArgs()) + "\"");
            };
            // A close that is not the user's (lParam 1), as eg_app_mgr sends it, so the window
            // closes instead of hiding.
            Win32.SendMessage((int)main.Handle, Win32.WM_CLOSE, 1, 1);
        }

        #endregion
    }
}
