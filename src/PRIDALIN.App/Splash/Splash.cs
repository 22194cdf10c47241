/*
 * Borderless splash form, centered and kept off the taskbar, showing the application's logo and
 * its name with version.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace PRIDALIN.App.Splash
{
    /// <summary>
    /// Uvodni okno (intro) s logem, nazvem a verzi aplikace
    /// </summary>
    public class Splash : Form
    {
        private IContainer components = null;
        private PictureBox picLogo;
        private Label lblName;

        public Splash(App app)
        {
            // InitializeComponent must run first because it creates picLogo and lblName, which the
            // next lines fill from app.
            InitializeComponent();
            picLogo.Image = app.LogoImage;
            lblName.Text = app.NameApp + " " + app.Version;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Splash));
            this.picLogo = new PictureBox();
            this.lblName = new Label();
            ((ISupportInitialize)(this.picLogo)).BeginInit();
            this.SuspendLayout();
            // 
            // picLogo
            // 
            resources.ApplyResources(this.picLogo, "picLogo");
            this.picLogo.Name = "picLogo";
            this.picLogo.SizeMode = PictureBoxSizeMode.Zoom;
            this.picLogo.TabStop = false;
            // 
            // lblName
            // 
            resources.ApplyResources(this.lblName, "lblName");
            this.lblName.Name = "lblName";
            // 
            // Splash
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.picLogo);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "Splash";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            ((ISupportInitialize)(this.picLogo)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
