/*
 * Provides the base main window that the loader form extends: a menu strip with File, About and
 * Language entries, and events that bracket the modal About dialog. Given an app object, the
 * constructor fills the Language menu from configuration and clicks the saved entry, which
 * switches localization and writes the choice back. MenuMove lets a host window take over these
 * menu items into its own strip.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Resources;
using System.Windows.Forms;
using PRIDALIN.App;
using PRIDALIN.GEN.Library.Properties;

namespace PRIDALIN.GEN.Library
{
    public class GEN_MainForm : PRIDALIN_Form
    {
        private IContainer components;
        private MenuStrip menuStrip1;

        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem openToolStripMenuItem;
        private ToolStripMenuItem newToolStripMenuItem;
        private ToolStripMenuItem saveToolStripMenuItem;
        private ToolStripMenuItem saveAsToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem exitToolStripMenuItem;
        private ToolStripMenuItem aboutToolStripMenuItem;

        private OpenFileDialog openFileDialog1;
        private ToolStripMenuItem MenuLanguage;
        private SaveFileDialog saveFileDialog1;

        public delegate void AkceParameterFileNew(DialogResult ReturnValue);
        public delegate void AkceParameterFileOpen(DialogResult ReturnValue);
        public delegate void AkceParameterFileSaveAs(DialogResult ReturnValue);
        public delegate void AkceParameterFileSave(DialogResult ReturnValue);
        public delegate void AkceShowAbout();
        public delegate void AkceHideAbout();

        public event AkceParameterFileNew OnParameterFileNew;
        public event AkceParameterFileOpen OnParameterFileOpen;
        public event AkceParameterFileSaveAs OnParameterFileSaveAs;
        public event AkceParameterFileSave OnParameterFileSave;
        /// <summary>
        /// Raised just before the modal About dialog opens; OnHideAboutEvent follows after the
        /// dialog has closed and been disposed.
        /// </summary>
        public event AkceShowAbout OnShowAboutEvent;
        public event AkceHideAbout OnHideAboutEvent;

        private PRIDALIN.App.App app;

        /// <summary>
        /// Designer constructor: no app is stored and LoadLanguages is not run, so the Language
        /// menu stays empty; keyConfigPosition is set to Main.
        /// </summary>
        public GEN_MainForm()
        {
            this.InitializeComponent();
            this.keyConfigPosition = "Main";
        }

        /// <summary>
        /// app is stored before LoadLanguages because that method reads app.config and, through the
        /// simulated click, calls app.localization.
        /// </summary>
        public GEN_MainForm(PRIDALIN.App.App app) : base(app)
        {
            this.InitializeComponent();
            this.app = app;

            #region loading language menu

            LoadLanguages();

            #endregion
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
            var manager = new ComponentResourceManager(typeof (GEN_MainForm));
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new ToolStripMenuItem();
            this.openToolStripMenuItem = new ToolStripMenuItem();
            this.newToolStripMenuItem = new ToolStripMenuItem();
            this.saveToolStripMenuItem = new ToolStripMenuItem();
            this.saveAsToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.exitToolStripMenuItem = new ToolStripMenuItem();
            this.aboutToolStripMenuItem = new ToolStripMenuItem();
            this.MenuLanguage = new System.Windows.Forms.ToolStripMenuItem();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();

            manager.ApplyResources(this.menuStrip1, "menuStrip1");
            this.menuStrip1.Items.AddRange(new ToolStripItem[]
            {this.fileToolStripMenuItem, this.aboutToolStripMenuItem, this.MenuLanguage});
            this.menuStrip1.Name = "menuStrip1";


            manager.ApplyResources(this.fileToolStripMenuItem, "fileToolStripMenuItem");
            this.fileToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[]
            {
                this.openToolStripMenuItem, this.newToolStripMenuItem, this.saveToolStripMenuItem,
                this.saveAsToolStripMenuItem, this.toolStripSeparator1, this.exitToolStripMenuItem
            });
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";

            manager.ApplyResources(this.openToolStripMenuItem, "openToolStripMenuItem");
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.Click += new EventHandler(this.openToolStripMenuItem_Click);

            manager.ApplyResources(this.newToolStripMenuItem, "newToolStripMenuItem");
            this.newToolStripMenuItem.Name = "newToolStripMenuItem";
            this.newToolStripMenuItem.Click += new EventHandler(this.newToolStripMenuItem_Click);

            manager.ApplyResources(this.saveToolStripMenuItem, "saveToolStripMenuItem");
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.Click += new System.EventHandler(this.saveToolStripMenuItem_Click);

            manager.ApplyResources(this.saveAsToolStripMenuItem, "saveAsToolStripMenuItem");
            this.saveAsToolStripMenuItem.Name = "saveAsToolStripMenuItem";
            this.saveAsToolStripMenuItem.Click += new System.EventHandler(this.saveAsToolStripMenuItem_Click);

            manager.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            this.toolStripSeparator1.Name = "toolStripSeparator1";

            manager.ApplyResources(this.exitToolStripMenuItem, "exitToolStripMenuItem");
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Click += new EventHandler(this.exitToolStripMenuItem_Click);

            manager.ApplyResources(this.aboutToolStripMenuItem, "aboutToolStripMenuItem");
            this.aboutToolStripMenuItem.Alignment = ToolStripItemAlignment.Right;
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);

            manager.ApplyResources(this.MenuLanguage, "MenuLanguage");
            this.MenuLanguage.Name = "MenuLanguage";

            this.openFileDialog1.FileName = "openFileDialog1";
            this.openFileDialog1.Title = Resources.Heading2;
            this.saveFileDialog1.Title = Resources.Heading2;

            manager.ApplyResources(this, "$this");

            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;

            this.Controls.Add(this.menuStrip1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "GEN_MainForm";
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Moves every item of this form's strip into myMenu and hides the emptied strip.
        /// Left-aligned items go to the front in their original order and right-aligned ones to the
        /// end, so File, About (right), Language become File, Language, myMenu's own items, then
        /// About.
        /// </summary>
        public void MenuMove(MenuStrip myMenu)
        {
            {
                // Counting down matters: adding a ToolStripItem to another strip removes it from
                // menuStrip1, so the indices not yet visited stay valid.
                for (int i = menuStrip1.Items.Count - 1; i >= 0; i--)
                {
                    var item = menuStrip1.Items[i];
                    if (item.Alignment == ToolStripItemAlignment.Left)
                        myMenu.Items.Insert(0, item);
                    else
                        myMenu.Items.Insert(myMenu.Items.Count, item);
                }
                menuStrip1.Visible = false;
            }
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (OnShowAboutEvent != null)
                OnShowAboutEvent();

            var frmAbout = new GEN_AboutForm(this.app);
            frmAbout.ShowDialog();
            frmAbout.Dispose();

            if (OnHideAboutEvent != null)
                OnHideAboutEvent();
        }

        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        private void saveAsToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Adds one item per consecutive key languages.name1, languages.name2 and so on, stopping
        /// at the first empty name, and keeps name, code and number in the item's Tag. Any
        /// exception, including a saved number beyond the item count, is logged and leaves the menu
        /// as built so far.
        /// </summary>
        private void LoadLanguages()
        {
            try
            {
                int n = 1;
                string lng = app.config.GetValue("languages.select");
                // The leading zero makes an empty saved value parse as 0, which becomes 1: "3"
                // gives "03" and selects the third item.
                int i = Convert.ToInt32("0" + lng);
                if (i == 0) i = 1;

                ToolStripMenuItem p;

                while (true)
                {
                    lng = app.config.GetValue("languages.name" + n);
                    if (string.IsNullOrEmpty(lng)) break;

                    p = new ToolStripMenuItem(lng);
                    var hashtable = new Hashtable();
                    hashtable.Add("LngName", lng);
                    hashtable.Add("LngCode", app.config.GetValue("languages.code" + n));
                    hashtable.Add("LngID", n);
                    p.Tag = hashtable;
                    p.Click += MenuLanguageClick;
                    MenuLanguage.DropDownItems.AddRange(new ToolStripItem[] {p});
                    n = n + 1;
                }

                // With one language or none the menu is hidden, but a single item is still checked
                // and clicked below.
                if (MenuLanguage.DropDownItems.Count <= 1)
                    MenuLanguage.Visible = false;
                if (MenuLanguage.DropDownItems.Count > 0)
                {
                    // PerformClick runs MenuLanguageClick, so the saved language is applied at
                    // startup and saved again.
                    p = MenuLanguage.DropDownItems[i - 1] as ToolStripMenuItem;
                    p.Checked = true;
                    p.PerformClick();
                }
            }
            catch (Exception e)
            {
                app.log.Write(this, "LoadLanguages", e.ToString(), Log.eCategory.Failure);
            }
        }

        /// <summary>
        /// Leaves only the clicked item checked, switches localization to its LngCode and stores
        /// its LngID under languages.select, which LoadLanguages reads next time; failures are
        /// logged.
        /// </summary>
        private void MenuLanguageClick(object sender, EventArgs e)
        {
            try
            {
                foreach (ToolStripItem item in MenuLanguage.DropDownItems)
                {
                    ((ToolStripMenuItem) item).Checked = false;
                }

                ((ToolStripMenuItem) sender).Checked = true;

                var myHashtable = ((ToolStripMenuItem) sender).Tag as Hashtable;
                app.localization.Change(myHashtable["LngCode"].ToString());
                app.config.SetValue("languages.select", myHashtable["LngID"].ToString());
                app.config.SaveExt();
            }
            catch (Exception ex)
            {
                app.log.Write(this, "MenuLanguageClick", ex.ToString(), Log.eCategory.Failure);
            }
        }

        private void newToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }
    }
}
