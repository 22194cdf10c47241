/*
 * Runs the serial and Ethernet loader dialogs against separate processes: a card script reached
 * through a pseudo-terminal at a fixed device path, and the converter process from ConverterTests.
 * Show builds each form on the shared UI thread with a Dialogs recorder, pumps messages so the
 * form appears, runs the script, rethrows any error from a dialog script and closes everything.
 * The tests feed hex files with CRLF line ends, then check message texts, labels and what the
 * other process logged.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using PRIDALIN.App;
using PRIDALIN.GEN.Library;
using PRIDALIN.GEN_Library;
using Xunit;

namespace REGPLoader.Tests
{
    /// <summary>Karta TK400 na COM portu (stubs/tk400card): pty spojeny jako /dev/ttyUSB9</summary>
    class CardProcess : IDisposable
    {
        /// <summary>
        /// This path is passed to start.sh, and the constructor waits until it exists.
        /// </summary>
        public const string Port = "/dev/ttyUSB9";
        /// <summary>
        /// Log path given to the card script; Lines reads it back.
        /// </summary>
        public string Log = Path.GetTempFileName();
        Process p;

        public CardProcess()
        {
            // Five directories above the test output directory is taken as the root that holds the
            // card start script.
            string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../.."));
            p = Process.Start(new ProcessStartInfo("bash", root + "/stubs/tk400card/start.sh " + Port + " " + Log) { UseShellExecute = false });
            // Waits at most 50 x 100 ms = 5 s for the device path; the constructor continues
            // either way.
            for (int i = 0; i < 50 && !File.Exists(Port); i++) Thread.Sleep(100);
        }

        public string[] Lines() { return File.ReadAllLines(Log); }

        /// <summary>
        /// Deletes the device path as well, so the next card starts without it.
        /// </summary>
        public void Dispose() { p.Kill(); p.WaitForExit(); File.Delete(Port); }
    }

    [Collection("gui")]
    public class LoaderDialogTests
    {
        static string HexFile(string text)
        {
            string f = Path.GetTempFileName();
            // Stores the text with CRLF line ends in a new temp file.
            File.WriteAllText(f, text.Replace("\n", "\r\n"));
            return f;
        }

        // dialog jako v prikladu examples/GenDialogs, bez modalni smycky
        static void Show(Func<App, Form> create, Action<Form, Dialogs> script)
        {
            string dir = Loader.NewDir();
            // bez obrazku v adresari: vlakno nahledu Mono FileDialog se pri Open zablokuje s UI vlaknem
            File.Delete(Path.Combine(dir, "TD_LOGO.tif"));
            Gui.Run(() =>
            {
                // The working directory is set on the UI thread before App is built.
                Environment.CurrentDirectory = dir;
                App app = new App();
                using (Dialogs d = new Dialogs())
                using (Form f = create(app))
                {
                    f.Show();
                    // 200 ms of pumping lets the form finish showing, and lets the Dialogs timer
                    // tick, before the script runs.
                    Gui.Pump(200);
                    script(f, d);
                    // Errors raised in OnForm are rethrown here, so Gui.Run fails the test with
                    // them.
                    if (d.Error != null) throw d.Error;
                    f.Close();
                }
                app.Dispose();
            });
        }

        const string TwoBanks = "OPENCOM TK400 programmer\n:020000040001F9\n:100000000102030405060708090A0B0C0D0E0F1068\n:10001000FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF0\n:020000040002F8\n:04000000DEADBEEFC4\n:00000001FF\nCLOSECOM\n";

        [Fact]
        public void SerialLoaderTransfersBankByBank()
        {
            using (CardProcess card = new CardProcess())
                Show(app => new GEN_SerialLoader(app), (form, d) =>
                {
                    GEN_SerialLoader f = (GEN_SerialLoader)form;
                    // The card's device path must be offered among the ports.
                    Assert.Contains(CardProcess.Port, f.cboPorts.Items.Cast<string>());
                    f.cboPorts.SelectedItem = CardProcess.Port;

                    string file = HexFile(TwoBanks);
                    // Dialogs runs this when the modal file dialog opens, so the selection
                    // completes without a user.
                    d.OnForm = dialog => // vyber souboru: jmeno do pole, tlacitko Open
                    {
                        dialog.Controls.OfType<ComboBox>().Single(c => c.Text == "openFileDialog1").Text = file;
                        dialog.Controls.OfType<Button>().Single(b => b.Text == "Open").PerformClick();
                    };
                    f.btnSelectFile.PerformClick();
                    Assert.Equal(file, f.txtSelectedFile.Text);

                    // druhy klik behem prenosu (DoEvents ve Wait): tlacitko vypnute, druhy prenos nezacne
                    bool enabledWhileBusy = true;
                    // 500 ms into the transfer this timer records whether the button was enabled
                    // and clicks it again. A WinForms timer can only fire if the transfer pumps
                    // messages.
                    System.Windows.Forms.Timer again = new System.Windows.Forms.Timer { Interval = 500 };
                    again.Tick += (s, e) => { again.Stop(); enabledWhileBusy = f.btnTransferFile.Enabled; f.btnTransferFile.PerformClick(); };
                    again.Start();
                    f.btnTransferFile.PerformClick();
                    Assert.False(enabledWhileBusy);
                    Assert.True(f.btnTransferFile.Enabled);
                    Assert.Equal(new[] { f.GetString("MsgSuccess") }, d.Texts);
                    Assert.Equal("done", f.ActionLabel.Text);
                    // Gives the card time to write its log before it is read.
                    Thread.Sleep(300);
                    // hlavicka OPENCOM/CLOSECOM odriznuta, banky 01/02 jako 48/49, radek 16x FF vynechan
                    Assert.Equal(new[] { "bank 48 loaded: 3 records, 0 bad", "bank 49 loaded: 3 records, 0 bad", "end" }, card.Lines());

                    d.Texts.Clear();
                    // A file with a data record and no extended address record is refused with
                    // "Wrong data structure", and the card log stays at three lines.
                    f.txtSelectedFile.Text = HexFile(":10000000000102030405060708090A0B0C0D0E0F78\n:00000001FF\n");
                    f.btnTransferFile.PerformClick();
                    Assert.Equal(new[] { "Wrong data structure" }, d.Texts);
                    Assert.Equal("error", f.ActionLabel.Text);
                    Assert.Equal(3, card.Lines().Length); // nic neposlano
                });
        }

        static GEN_EthernetLoader Ethernet(App app)
        {
            GEN_EthernetLoader f = new GEN_EthernetLoader(app, new GEN_Utility(app));
            f.ConverterIP_PROPERTY = "127.0.0.2";
            f.SubnetMask_PROPERTY = "255.0.0.0";
            f.ConverterDefaultGatewayIP_PROPERTY = "0.0.0.0";
            f.ConverterPort_PROPERTY = 1023;
            f.IP_CHANGE_ENABLED_PROPERTY = true;
            return f;
        }

        [Fact]
        public void EthernetLoaderTransfersHexAndNewIpParameters()
        {
            using (ConverterProcess converter = new ConverterProcess())
                Show(Ethernet, (f, d) =>
                {
                    Loader.SelectLoopback(f);
                    Assert.Equal("2", Loader.Text(f, "txtTK400IP_LSB"));
                    Loader.SetText(f, "txtSelectedFile", HexFile(TwoBanks));
                    Gui.Get<Button>(f, "btnTransferFile").PerformClick();
                    Assert.Equal(((PRIDALIN_Form)f).GetString("MsgSuccess"), d.Texts.Last());
                    Assert.Equal("ready", Gui.Get<ToolStripStatusLabel>(f, "StatusLabel").Text);

                    // vadny kontrolni soucet: prevodnik odpovi failure
                    d.Texts.Clear();
                    Loader.SetText(f, "txtSelectedFile", HexFile(":020000040001F9\n:0400000001020304F0\n:00000001FF\n"));
                    Gui.Get<Button>(f, "btnTransferFile").PerformClick();
                    // A failed transfer shows only in the status label, with no message box.
                    Assert.Empty(d.Texts);
                    Assert.Equal("Unexpected response", Gui.Get<ToolStripStatusLabel>(f, "StatusLabel").Text);

                    // rozsirene volby: nove IP parametry jako HEX soubor; posluchaci je dostanou az po uspesnem prenosu
                    GEN_EthernetLoader loader = (GEN_EthernetLoader)f;
                    int notified = 0;
                    // Counts how often OnNewIPParameters fires.
                    loader.OnNewIPParameters += () => notified++;
                    Gui.Get<CheckBox>(f, "checkAdvancedOptions").Checked = true;
                    Assert.True(Gui.Get<GroupBox>(f, "groupNewParameters").Visible);
                    // The first attempt, on port 1, reaches no converter: no event fires and the
                    // IP property keeps 127.0.0.2.
                    Loader.SetText(f, "txtTK400Port", "1"); // na portu 1 prevodnik neni
                    Loader.SetText(f, "txtTK400NewIP_LSB", "5");
                    Gui.Get<Button>(f, "btnNewParameters").PerformClick();
                    Assert.Equal(0, notified);
                    Assert.Equal("127.0.0.2", loader.ConverterIP_PROPERTY);
                    Loader.SetText(f, "txtTK400Port", "1023");
                    Loader.SetText(f, "txtTK400NewSubnetMask_2", "255");
                    Loader.SetText(f, "txtTK400NewPort", "1024");
                    Gui.Get<Button>(f, "btnNewParameters").PerformClick();
                    Assert.Equal(((PRIDALIN_Form)f).GetString("MsgSuccess"), d.Texts.Last());
                    Assert.Equal(1, notified);
                    Assert.Equal(new[] { "127.0.0.5", "255.255.0.0", "1024" }, new[] { loader.ConverterIP_PROPERTY, loader.SubnetMask_PROPERTY, loader.ConverterPort_PROPERTY.ToString() });
                    // The lock is needed because converter.Output is filled on the process reader
                    // thread.
                    lock (converter.Output)
                        Assert.Contains("new IP parameters stored: IP 127.0.0.5, port 1024", converter.Output);
                });
        }
    }
}
