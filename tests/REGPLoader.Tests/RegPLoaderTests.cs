using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PRIDALIN.App;
using REGPLOADER;
using Xunit;

namespace REGPLoader.Tests
{
    /// <summary>REG-P-Loader spusteny pres Program.Main v kopii vystupniho adresare</summary>
    static class Loader
    {
        public static string NewDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "regp_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            foreach (string f in new[] { "REG-P-Loader.xml", "TD_LOGO.tif" })
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, f), Path.Combine(dir, f));
            return dir;
        }

        public static void Run(string dir, Action<FRM_GEN_PQI_DA_LOADER, Dialogs> script)
        {
            Gui.Run(() =>
            {
                Environment.CurrentDirectory = dir;
                Exception error = null;
                using (Dialogs dialogs = new Dialogs())
                {
                    Timer start = new Timer();
                    start.Interval = 100;
                    start.Tick += (s, e) =>
                    {
                        FRM_GEN_PQI_DA_LOADER frm = Application.OpenForms.OfType<FRM_GEN_PQI_DA_LOADER>().FirstOrDefault();
                        if (frm == null || !frm.Visible) return;
                        start.Stop();
                        dialogs.Main = frm;
                        try { script(frm, dialogs); }
                        catch (Exception ex) { error = ex; }
                        error = error ?? dialogs.Error;
                        frm.FormClosing += (fs, fe) => fe.Cancel = false;
                        if (!frm.IsDisposed && frm.Visible) frm.Close();
                    };
                    start.Start();
                    typeof(FRM_GEN_PQI_DA_LOADER).Assembly.GetType("REGPLOADER.Program")
                        .GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
                    start.Dispose();
                }
                if (error != null) throw new Exception(error.Message, error);
            });
        }

        public static T Ctl<T>(Form f, string name) { return Gui.Get<T>(f, name); }

        public static string Text(Form f, string name) { return Gui.Get<Control>(f, name).Text; }

        public static void SetText(Form f, string name, string text) { Gui.Get<Control>(f, name).Text = text; }

        public static void SelectLoopback(Form f)
        {
            ComboBox cbo = Ctl<ComboBox>(f, "cboNetCon");
            for (int i = 0; i < cbo.Items.Count; i++)
            {
                cbo.SelectedIndex = i;
                if (Text(f, "txtIP") == "127.0.0.1") return;
            }
            throw new Exception("no loopback adapter");
        }

        public static void SetMac(Form f, string mac)
        {
            string[] p = mac.Split('-');
            for (int i = 0; i < 6; i++) SetText(f, "txtTK400MAC" + (i + 1), p[i]);
        }

        public static string Config(string dir, string key)
        {
            System.Xml.XmlDocument xml = new System.Xml.XmlDocument();
            xml.Load(Path.Combine(dir, "REG-P-Loader.xml"));
            System.Xml.XmlNode n = xml.SelectSingleNode("/config/" + key.Replace('.', '/'));
            return n == null ? null : n.Attributes["value"].Value;
        }
    }

    [Collection("gui")]
    public class RegPLoaderTests
    {
        [Fact]
        public void StartShowsConnectionTabWithAdapters()
        {
            Loader.Run(Loader.NewDir(), (f, d) =>
            {
                Assert.Equal("REG-P-Loader", f.Text);
                Assert.Same(f.tabPage1, f.tabControl1.SelectedTab);
                Assert.True(Loader.Ctl<ComboBox>(f, "cboNetCon").Items.Count > 0);
                Loader.SelectLoopback(f);
                Assert.NotEqual("", Loader.Text(f, "txtDescription"));
                Assert.NotEqual("", Loader.Text(f, "txtStatus"));
                Assert.Equal("00-60-35-FF-FF-FF", f.ConverterMAC_PROPERTY); // vychozi MAC programu
                Assert.Empty(d.Texts);
            });
        }

        [Fact]
        public void EnableAsksItsWarningAndSwitchesTheRegBoxes()
        {
            Loader.Run(Loader.NewDir(), (f, d) =>
            {
                f.tabControl1.SelectedIndex = 1;
                ComboBox baud = Loader.Ctl<ComboBox>(f, "cboBaudRate2");
                Assert.False(baud.Enabled);
                d.Answers.Enqueue(DialogResult.Cancel);
                f.btnEnable.PerformClick();
                Assert.False(baud.Enabled);
                Assert.Equal(new[] { f.GetString("WarningRegParams") }, d.Texts);

                f.btnEnable.PerformClick();
                Assert.True(baud.Enabled && Loader.Ctl<TextBox>(f, "txtRegRxTimeout").Enabled);
                Assert.Equal("Disable", f.btnEnable.Text);
                Assert.Equal(2, d.Texts.Count);

                f.btnEnable.PerformClick();
                Assert.False(Loader.Ctl<TextBox>(f, "txtRegIntercharTimeout").Enabled);
                Assert.Equal("Enable", f.btnEnable.Text);
                Assert.Equal(2, d.Texts.Count); // vypnuti bez varovani
            });
        }

        [Fact]
        public void InputChecksShowTheirMessages()
        {
            Loader.Run(Loader.NewDir(), (f, d) =>
            {
                f.tabControl1.SelectedIndex = 1;
                TextBox port = Loader.Ctl<TextBox>(f, "txtTK400NewPort");
                TextBox ip = Loader.Ctl<TextBox>(f, "txtTK400NewIP_LSB");
                TextBox mac = Loader.Ctl<TextBox>(f, "txtTK400MAC6");

                port.Text = "65535";
                Assert.True(Gui.Validate(port));
                port.Text = "65536";
                Assert.False(Gui.Validate(port));
                ip.Text = "256";
                Assert.False(Gui.Validate(ip));
                ip.Text = "";
                Assert.False(Gui.Validate(ip));
                ip.Text = "255";
                Assert.True(Gui.Validate(ip));
                mac.Text = "1G";
                Assert.False(Gui.Validate(mac));
                mac.Text = "fe";
                Assert.True(Gui.Validate(mac));
                port.Text = "1023";
                Assert.Equal(new[] { "ErrValidatingWord", "ErrValidatingByte", "ErrValidatingByte", "ErrValidatingHEX" }.Select(f.GetString), d.Texts);

                // jen cislice
                KeyEventArgs letter = new KeyEventArgs(Keys.A);
                Gui.Call(f, "textBox_KeyDown", ip, letter);
                KeyPressEventArgs press = new KeyPressEventArgs('a');
                Gui.Call(f, "textBox_KeyPress", ip, press);
                Assert.True(press.Handled);
                Gui.Call(f, "textBox_KeyDown", ip, new KeyEventArgs(Keys.D7));
                press = new KeyPressEventArgs('7');
                Gui.Call(f, "textBox_KeyPress", ip, press);
                Assert.False(press.Handled);
            });
        }

        [Fact]
        public void LanguageMenuChangesTextsAndTheChoiceStays()
        {
            string dir = Loader.NewDir();
            Loader.Run(dir, (f, d) =>
            {
                ToolStripMenuItem menu = Loader.Ctl<ToolStripMenuItem>(f, "MenuLanguage");
                Assert.Equal(new[] { "English", "Deutsch" }, menu.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
                Assert.Equal("Get parameters", f.btnGetParameters.Text);
                menu.DropDownItems[1].PerformClick();
                Assert.Equal("Parameter lesen", f.btnGetParameters.Text);
                Assert.Equal("Verbindung", f.tabPage1.Text);
                Assert.Equal("Keine Antwort vom Umsetzer.", f.GetString("NoConnection"));
                Assert.False(Loader.Ctl<ToolStripMenuItem>(f, "openToolStripMenuItem").Available);
                menu.DropDownItems[0].PerformClick();
                Assert.Equal("Get parameters", f.btnGetParameters.Text);
                menu.DropDownItems[1].PerformClick();
            });
            Assert.Equal("2", Loader.Config(dir, "languages.select"));
            Loader.Run(dir, (f, d) =>
            {
                Assert.Equal("Parameter lesen", f.btnGetParameters.Text);
                Assert.True(((ToolStripMenuItem)Loader.Ctl<ToolStripMenuItem>(f, "MenuLanguage").DropDownItems[1]).Checked);
            });
        }

        [Fact]
        public void AboutShowsTheProgramData()
        {
            Loader.Run(Loader.NewDir(), (f, d) =>
            {
                string texts = null;
                d.OnForm = form =>
                {
                    texts = string.Join("|", form.Controls.OfType<Label>().Select(l => l.Text));
                    Assert.NotNull(form.Controls.OfType<Panel>().Single().Controls.OfType<PictureBox>().Single().Image);
                };
                Loader.Ctl<ToolStripMenuItem>(f, "aboutToolStripMenuItem").PerformClick();
                foreach (string s in new[] { "REG-P-LOADER 1.9", "2008 - 2019", "Copyright ©", "Sample Vendor", "info@sample-vendor.example", "www.sample-vendor.example", "TK400/CSO" })
                    Assert.Contains(s, texts);
            });
        }

        [Fact]
        public void ExitStoresMacAndWindowStateForTheNextStart()
        {
            string dir = Loader.NewDir();
            Loader.Run(dir, (f, d) =>
            {
                Loader.SetMac(f, "00-60-35-0A-0B-0C");
                Loader.Ctl<ToolStripMenuItem>(f, "exitToolStripMenuItem").PerformClick();
                Assert.False(f.Visible);
            });
            Assert.Equal("00-60-35-0A-0B-0C", Loader.Config(dir, "global.MAC"));
            Assert.Equal("0", Loader.Config(dir, "global.FormMaximized_REG-P-Loader"));
            Assert.NotNull(Loader.Config(dir, "global.FormsPosition_REG-P-Loader_Left"));

            Loader.Run(dir, (f, d) =>
            {
                Assert.Equal("0A", Loader.Text(f, "txtTK400MAC4"));
                Assert.Equal("00-60-35-0A-0B-0C", f.ConverterMAC_PROPERTY);
            });
        }
    }
}
