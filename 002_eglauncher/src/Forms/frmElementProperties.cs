/*
 * Edits one clsElement in a fixed dialog. The constructor fills the key list, Load copies the
 * element's caption, tray flag and hotkey into the controls, and OK writes them back, saves the
 * element and closes with DialogResult.OK. Element must be set before the form is shown, because
 * Load reads it without a null check. A refused hotkey registration only raises a warning: the
 * tray flag is still applied and Save still runs. Cancel closes through its DialogResult and
 * leaves the element alone.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using selreNia;

namespace eg_launcher.Forms
{
    /// <summary>
    /// Properties of one element: whether it is in the tray menu and its system hotkey. OK applies
    /// both and saves them with the element; Cancel changes nothing.
    /// </summary>
    public class frmElementProperties : Form
    {
        private clsElement m_Element;

        private IContainer components = null;
        private Label lblCaption;
        private CheckBox chkTrayMenu;
        private GroupBox grpHotKey;
        private ComboBox cmbKey;
        private CheckBox chkAlt;
        private CheckBox chkCtrl;
        private CheckBox chkShift;
        private Button cmdOK;
        private Button cmdCancel;

        #region "  Initialize ..."

        public frmElementProperties()
        {
            InitializeComponent();
            // The list is filled before Load runs, so Load's SelectedItem assignment can find the
            // element's key among the items.
            FillKeys(cmbKey);
        }

        /// <summary>
        /// The element shown and edited; set it before ShowDialog.
        /// </summary>
        public clsElement Element
        {
            get { return m_Element; }
            set { m_Element = value; }
        }

        /// <summary>
        /// The keys a system hotkey can use: None, the letters, the digits and F1 to F12.
        /// </summary>
        internal static void FillKeys(ComboBox cmb)
        {
            cmb.Items.Add(Keys.None);
            // Keys values are contiguous in each range (A..Z, D0..D9, F1..F12), so incrementing
            // walks a whole range. The items are boxed Keys values, which is why callers cast
            // SelectedItem back to Keys.
            for (Keys k = Keys.A; k <= Keys.Z; k++) cmb.Items.Add(k);
            for (Keys k = Keys.D0; k <= Keys.D9; k++) cmb.Items.Add(k);
            for (Keys k = Keys.F1; k <= Keys.F12; k++) cmb.Items.Add(k);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(eg_launcher.Forms.frmElementProperties));
            this.lblCaption = new System.Windows.Forms.Label();
            this.chkTrayMenu = new System.Windows.Forms.CheckBox();
            this.grpHotKey = new System.Windows.Forms.GroupBox();
            this.cmbKey = new System.Windows.Forms.ComboBox();
            this.chkAlt = new System.Windows.Forms.CheckBox();
            this.chkCtrl = new System.Windows.Forms.CheckBox();
            this.chkShift = new System.Windows.Forms.CheckBox();
            this.cmdOK = new System.Windows.Forms.Button();
            this.cmdCancel = new System.Windows.Forms.Button();
            this.grpHotKey.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblCaption
            // 
            resources.ApplyResources(this.lblCaption, "lblCaption");
            this.lblCaption.Name = "lblCaption";
            // 
            // chkTrayMenu
            // 
            resources.ApplyResources(this.chkTrayMenu, "chkTrayMenu");
            this.chkTrayMenu.Name = "chkTrayMenu";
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
            // cmdOK
            // 
            resources.ApplyResources(this.cmdOK, "cmdOK");
            this.cmdOK.Name = "cmdOK";
            this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
            // 
            // cmdCancel
            // 
            resources.ApplyResources(this.cmdCancel, "cmdCancel");
            this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cmdCancel.Name = "cmdCancel";
            // 
            // frmElementProperties
            // 
            this.AcceptButton = this.cmdOK;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.cmdCancel;
            this.Controls.Add(this.lblCaption);
            this.Controls.Add(this.chkTrayMenu);
            this.Controls.Add(this.grpHotKey);
            this.Controls.Add(this.cmdOK);
            this.Controls.Add(this.cmdCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmElementProperties";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.frmElementProperties_Load);
            this.grpHotKey.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        #region "  Events ..."

        private void frmElementProperties_Load(object sender, EventArgs e)
        {
            egSystemHotKey.HotKey hk = m_Element.SystemHotKey;

            lblCaption.Text = m_Element.Caption;
            chkTrayMenu.Checked = m_Element.inTrayMenu;
            cmbKey.SelectedItem = hk.Key;
            chkAlt.Checked = hk.Alt;
            chkCtrl.Checked = hk.Ctrl;
            chkShift.Checked = hk.Shift;
        }

        private void cmdOK_Click(object sender, EventArgs e)
        {
            m_Element.inTrayMenu = chkTrayMenu.Checked;
            try
            {
                // A new instance, because the setter compares by reference; a key of None or one
                // without a modifier clears the hotkey.
                m_Element.SystemHotKey = new egSystemHotKey.HotKey((Keys)cmbKey.SelectedItem, chkAlt.Checked, chkCtrl.Checked, chkShift.Checked, false);
            }
            catch (Exception ex)
            {
                // Only the registration failure, recognised by this exact message text, becomes a
                // warning. Any other exception leaves the handler before Save runs, so nothing is
                // saved.
                if (ex.Message != "RegisterHotKeyError") throw;
                MessageBox.Show(this, frmMain.RM.GetString("RegisterHotKeyError"), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            m_Element.Save();
            // cmdOK has no DialogResult of its own, so the modal dialog closes here, only after
            // the element has been saved.
            DialogResult = DialogResult.OK;
        }

        #endregion
    }
}
