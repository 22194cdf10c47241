/*
 * Base window for the application's forms. When built with an App, it subscribes to the
 * localization event. On load, and whenever the language changes, it reapplies resources from the
 * runtime form type to the caption, the controls and the menu items. On load it also restores the
 * maximized state, position and size from config entries named after keyPosition, and on closing
 * it writes them back and saves. AutoConnection shows ConnectSQL when the SQL test fails, and an
 * optional tray icon starts out hidden.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using System.Globalization;
using PRIDALIN.App.Language;

namespace PRIDALIN.App
{
    public class PRIDALIN_Form : System.Windows.Forms.Form
    {
        /// <summary>
        /// When empty, the caption is used as the config key instead. Set this to keep stored
        /// positions under one key even when localization changes the caption.
        /// </summary>
        public string keyConfigPosition = "";

        /// <summary>
        /// This constructor leaves app null, so Load fails at its first line and the error is
        /// caught without being logged.
        /// </summary>
        public PRIDALIN_Form()
        {
            InitializeComponent();
        }

        public PRIDALIN_Form(App app)
        {
            this.app = app;

            // Dispose removes the handler using a new delegate for the same method and target.
            // Delegate equality matches on method and target, so the removal works.
            app.localization.OnLocalizationEvent += new Localization.AkceLocalization(mLocalization);

            InitializeComponent();
            // The tray icon takes the form's icon and stays hidden until NotifyIconEnabled is set.
            this.notifyIcon.Icon = Icon;
            NotifyIconEnabled = false;
        }

        public string GetString(string key)
        {
            try
            {
                // Resources are looked up by the runtime type, so a derived form reads its own
                // resources. A missing key or any exception returns an empty string.
                ComponentResourceManager component_resource_manager = new ComponentResourceManager(this.GetType());
                CultureInfo culture_info = new CultureInfo(app.localization.Language);
                string sText = component_resource_manager.GetString(key, culture_info);
                return sText == null ? "" : sText;
            }
            catch (Exception err)
            {
                app.log.Write(this, "GetString", err.ToString(), Log.eCategory.Error);
                return "";
            }
        }

        /// <summary>
        /// Lokalizace formuláře
        /// </summary>
        private void mLocalization()
        {
            try
            {
                string language = app.localization.Language;
                CultureInfo culture_info = new CultureInfo(language);
        
                System.ComponentModel.ComponentResourceManager component_resource_manager = new System.ComponentModel.ComponentResourceManager(this.GetType());

                // The caption is replaced only when a non-blank localized text exists.
                string sText = GetString("$this.Text").Trim();
                if (sText != "") this.Text = sText;

                // Zpracování formulářů
                mLocalizationControl(this.Controls, component_resource_manager, culture_info);

            }
            catch (Exception err)
            {
                app.log.Write(this, "mLocalization", err.ToString(), Log.eCategory.Error);
            }
        }

        private void mLocalizationControl(Control.ControlCollection controls, System.ComponentModel.ComponentResourceManager component_resource_manager, CultureInfo culture_info)
        {
            try
            {
                Control c;
                foreach (Control main_control in controls)
                {
                    c = main_control;

                    // Matches the exact type name, so subclasses of MenuStrip are not handled
                    // here. Only the top items and their direct ToolStripMenuItem children are
                    // localized.
                    if (main_control.GetType().Name == "MenuStrip")
                        foreach (ToolStripMenuItem mnu in ((MenuStrip)main_control).Items)
                        {
                            component_resource_manager.ApplyResources(mnu, mnu.Name, culture_info);
                            for (int i = 0; i < mnu.DropDownItems.Count; i++)
                            {
                                if (mnu.DropDownItems[i].GetType().Name == "ToolStripMenuItem")
                                {
                                    ToolStripMenuItem itemToolStrip = mnu.DropDownItems[i] as ToolStripMenuItem;
                                    component_resource_manager.ApplyResources(itemToolStrip, itemToolStrip.Name, culture_info);
                                }
                            }

                        }

                    // A control tagged "NotLocalization" keeps its text, but its children are
                    // still visited by the recursion below.
                    if (main_control.Tag == null || main_control.Tag.ToString() != "NotLocalization")
                        component_resource_manager.ApplyResources(main_control, main_control.Name, culture_info);

                    // The walk is depth-first. Because each call has its own catch, an exception
                    // skips only the remaining controls of that one collection.
                    mLocalizationControl(c.Controls, component_resource_manager, culture_info);
                }
            }
            catch (Exception err)
            {
                app.log.Write(this, "mLocalizationControl", err.ToString(), Log.eCategory.Error);
            }
        }

        private void Formular_Load(object sender, EventArgs e)
        {
            try
            {
                // Set both before and after localization, so log entries written during
                // mLocalization carry the old caption and later entries the localized one.
                app.log.NameAplication = this.Text;

                mLocalization();

                app.log.NameAplication = this.Text;

                // - Form z configu
                int iMaximaze = Convert.ToInt32("0" + app.config.GetValue("global.FormMaximized_" + keyPosition));
                // The "0" prefix turns a missing value into "0", while "1" becomes "01" and parses
                // as 1. A maximized form returns early, so the stored position and size are not
                // applied.
                if (iMaximaze == 1)
                {
                    WindowState = FormWindowState.Maximized;
                    return;
                }

                // - Pozice nastavene
                if (StartPosition == FormStartPosition.Manual)
                {
                    // Used only when the form starts at a manual position. A missing entry gives
                    // 0, which places the form at the screen edge.
                    this.Left = Convert.ToInt32(app.config.GetValue("global.FormsPosition_" + keyPosition + "_Left") ?? "0");
                    this.Top = Convert.ToInt32(app.config.GetValue("global.FormsPosition_" + keyPosition + "_Top") ?? "0");
                }

                // - Velikost pokud je dovolena
                if (FormBorderStyle == FormBorderStyle.Sizable || FormBorderStyle == FormBorderStyle.SizableToolWindow)
                {
                    // A missing or zero width or height keeps the designer size.
                    int iWidth = Convert.ToInt32("0" + app.config.GetValue("global.FormsPosition_" + keyPosition + "_Width"));
                    if (iWidth != 0) this.Width = iWidth;

                    int iHeight = Convert.ToInt32("0" + app.config.GetValue("global.FormsPosition_" + keyPosition + "_Height"));
                    if (iHeight != 0) this.Height = iHeight;
                }

            }
            catch (Exception err)
            {
                if (app != null)
                    app.log.Write(this, "Load base form", err.ToString(), Log.eCategory.Error);
            }

        }

        /// <summary>
        /// Example: a caption of "Main Window" gives "Main_Window", and the entry names become
        /// global.FormsPosition_Main_Window_Left and similar.
        /// </summary>
        private string keyPosition
        {
            get
            {
                string sKey;
                if (keyConfigPosition == "")
                {
                    sKey = this.Text;
                }
                else
                {
                    sKey = keyConfigPosition;
                }
                return sKey.Replace(" ", "_");
            }
        }

        private void Formular_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (app != null)
            {
                // ShowUnload runs only for forms that set bFormClosing.
                if (bFormClosing) app.ShowUnload();

                // Pamatoval si maximalizovane okno
                if (WindowState == FormWindowState.Maximized)
                {
                    // Only the flag is written when maximized. Earlier position and size entries
                    // are kept.
                    app.config.SetValue("global.FormMaximized_" + keyPosition, "1");
                    app.config.SaveExt();
                }
                else
                {
                    app.config.SetValue("global.FormMaximized_" + keyPosition, "0");
                    app.config.SetValue("global.FormsPosition_" + keyPosition + "_Left", this.Left.ToString());
                    app.config.SetValue("global.FormsPosition_" + keyPosition + "_Top", this.Top.ToString());

                    if (FormBorderStyle == FormBorderStyle.Sizable || FormBorderStyle == FormBorderStyle.SizableToolWindow)
                    {
                        app.config.SetValue("global.FormsPosition_" + keyPosition + "_Width", this.Width.ToString());
                        app.config.SetValue("global.FormsPosition_" + keyPosition + "_Height", this.Height.ToString());
                    }
                    else
                    {
                        // For non-sizable forms the size entries are removed, matching Load, which
                        // applies them only to sizable forms.
                        app.config.DelKey("global.FormsPosition_" + keyPosition + "_Width");
                        app.config.DelKey("global.FormsPosition_" + keyPosition + "_Height");
                    }

                    app.config.SaveExt();
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Unsubscribing keeps the App's event from holding this form and calling mLocalization
            // after the form is disposed.
            if (disposing && app != null) app.localization.OnLocalizationEvent -= new Localization.AkceLocalization(mLocalization);
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.NotifyIcon notifyIcon;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.SuspendLayout();
            // 
            // PRIDALIN_Form
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(389, 324);
            this.Font = new System.Drawing.Font("Tahoma", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "PRIDALIN_Form";
            this.Text = "Formular";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Formular_FormClosing);
            this.Load += new System.EventHandler(this.Formular_Load);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Automatické připojení k SQL. pokud se to nepovede otevře se nastavovací okno.
        /// </summary>
        /// <returns>TRUE - pokud se nastavovní zdařilo a spojení funguje</returns>
        public bool AutoConnection()
        {
            // Test SQL pripojeni
            if (!app.sql.ConnectionTest())
            {
                // Schovani intro logo
                if (app.IsShowIntro) app.HideIntro();

                // The dialog is disposed before connectOK is read. This works because the value is
                // a plain field on the object, not on a window resource.
                ConnectSQL frm = new ConnectSQL(app);
                frm.ShowDialog();
                frm.Dispose();

                // Zobrazeni intro logo
                if (app.IsShowIntro) app.ShowIntro();

                // Returns false only when the user leaves the dialog without a successful test. If
                // the first test passes, no dialog appears and the method returns true.
                if (!frm.connectOK)
                {
                    return false;
                }

                return true;
            }
            return true;
        }

        protected App app;

        /// <summary>
        /// TRUE - při zavírání okna se volá ShowUnload
        /// </summary>
        public bool bFormClosing = false;

        /// <summary>
        /// TRUE - je viditelný NotifyIcon. FALSE - není viditelný NotifyIcon
        /// </summary>
        public bool NotifyIconEnabled
        {
            get
            {
                // Both the getter and the setter go straight to the tray icon's own visibility.
                return notifyIcon.Visible;
            }
            set
            {
                notifyIcon.Visible = value;
            }
        }

        /// <summary>
        /// Vrací NotifyIcon tohoto okna, pokud je viditelný, jinak null
        /// </summary>
        public NotifyIcon GetNotifyIcon()
        {
            // Callers receive null while the icon is hidden, so they should check the result
            // before using it.
            return notifyIcon.Visible ? notifyIcon : null;
        }
    }
}
