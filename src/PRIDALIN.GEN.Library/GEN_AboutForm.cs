using System;
using System.ComponentModel;
using System.Windows.Forms;
using PRIDALIN.App;

namespace PRIDALIN.GEN.Library
{
    /// <summary>
    /// O programu: logo v levem panelu, nazev, verze, popis, copyright, firma, e-mail a web
    /// </summary>
    public class GEN_AboutForm : PRIDALIN_Form
    {
        private IContainer components = null;
        private Panel panelLeft;
        private PictureBox picLogo;
        private Label lblName;
        private Label lblDescription;
        private Label lblCopyright;
        private Label lblFirm;
        private Label lblEmail;
        private Label lblWWW;
        private Button btnOK;

        public GEN_AboutForm(PRIDALIN.App.App app) : base(app)
        {
            InitializeComponent();

            panelLeft.Width = app.WidthLeftPanel;
            picLogo.Image = app.LogoImage;
            lblName.Text = app.NameApp + " " + app.Version;
            lblDescription.Text = app.Description;
            lblCopyright.Text = app.Copyright + " " + app.YearCopyright;
            lblFirm.Text = app.Firm;
            lblEmail.Text = app.Email;
            lblWWW.Text = app.WWW;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var manager = new ComponentResourceManager(typeof(GEN_AboutForm));
            this.panelLeft = new Panel();
            this.picLogo = new PictureBox();
            this.lblName = new Label();
            this.lblDescription = new Label();
            this.lblCopyright = new Label();
            this.lblFirm = new Label();
            this.lblEmail = new Label();
            this.lblWWW = new Label();
            this.btnOK = new Button();
            this.panelLeft.SuspendLayout();
            ((ISupportInitialize)(this.picLogo)).BeginInit();
            this.SuspendLayout();

            manager.ApplyResources(this.panelLeft, "panelLeft");
            this.panelLeft.Controls.Add(this.picLogo);
            this.panelLeft.Dock = DockStyle.Left;
            this.panelLeft.Name = "panelLeft";

            manager.ApplyResources(this.picLogo, "picLogo");
            this.picLogo.Dock = DockStyle.Fill;
            this.picLogo.Name = "picLogo";
            this.picLogo.SizeMode = PictureBoxSizeMode.Zoom;
            this.picLogo.TabStop = false;

            manager.ApplyResources(this.lblName, "lblName");
            this.lblName.Name = "lblName";
            manager.ApplyResources(this.lblDescription, "lblDescription");
            this.lblDescription.Name = "lblDescription";
            manager.ApplyResources(this.lblCopyright, "lblCopyright");
            this.lblCopyright.Name = "lblCopyright";
            manager.ApplyResources(this.lblFirm, "lblFirm");
            this.lblFirm.Name = "lblFirm";
            manager.ApplyResources(this.lblEmail, "lblEmail");
            this.lblEmail.Name = "lblEmail";
            manager.ApplyResources(this.lblWWW, "lblWWW");
            this.lblWWW.Name = "lblWWW";

            manager.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);

            manager.ApplyResources(this, "$this");
            this.AcceptButton = this.btnOK;
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lblWWW);
            this.Controls.Add(this.lblEmail);
            this.Controls.Add(this.lblFirm);
            this.Controls.Add(this.lblCopyright);
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.panelLeft);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GEN_AboutForm";
            this.panelLeft.ResumeLayout(false);
            ((ISupportInitialize)(this.picLogo)).EndInit();
            this.ResumeLayout(false);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // btnOK also has DialogResult OK and is the AcceptButton, so Enter closes the form;
            // this explicit Close also covers a form shown non-modally.
            Close();
        }
    }
}
