/*
 * Shows a fixed dialog with a picture, a product label and a version label. On Load, the running
 * assembly's version is appended to whatever text the resources gave lblVersion. cmdOK is both the
 * accept and the cancel button, so Enter and Escape both close it with OK.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;

namespace eg_launcher.Forms
{
    /// <summary>
    /// The product name and the version of the running launcher.
    /// </summary>
    public class frmAbout : Form
    {
        private IContainer components = null;
        private PictureBox picDesktop;
        private Label lblProduct;
        private Label lblVersion;
        private Button cmdOK;

        #region "  Initialize ..."

        public frmAbout()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(eg_launcher.Forms.frmAbout));
            this.picDesktop = new System.Windows.Forms.PictureBox();
            this.lblProduct = new System.Windows.Forms.Label();
            this.lblVersion = new System.Windows.Forms.Label();
            this.cmdOK = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.picDesktop)).BeginInit();
            this.SuspendLayout();
            // 
            // picDesktop
            // 
            resources.ApplyResources(this.picDesktop, "picDesktop");
            this.picDesktop.Image = global::eg_launcher.Properties.Resources.desktop;
            this.picDesktop.Name = "picDesktop";
            this.picDesktop.TabStop = false;
            // 
            // lblProduct
            // 
            resources.ApplyResources(this.lblProduct, "lblProduct");
            this.lblProduct.Name = "lblProduct";
            // 
            // lblVersion
            // 
            resources.ApplyResources(this.lblVersion, "lblVersion");
            this.lblVersion.Name = "lblVersion";
            // 
            // cmdOK
            // 
            resources.ApplyResources(this.cmdOK, "cmdOK");
            this.cmdOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.cmdOK.Name = "cmdOK";
            // 
            // frmAbout
            // 
            this.AcceptButton = this.cmdOK;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.cmdOK;
            this.Controls.Add(this.picDesktop);
            this.Controls.Add(this.lblProduct);
            this.Controls.Add(this.lblVersion);
            this.Controls.Add(this.cmdOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAbout";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.frmAbout_Load);
            ((System.ComponentModel.ISupportInitialize)(this.picDesktop)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        #region "  Events ..."

        private void frmAbout_Load(object sender, EventArgs e)
        {
            lblVersion.Text += " " + Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        #endregion
    }
}
