/*
 * Runs the loader's main form against a separate converter process started under mono. The tests
 * check that reading parameters fills the address, port, serial and version fields, and that sent
 * parameters are stored and read back. They also check that a wrong MAC or a bad address stops the
 * exchange, and that the parameter block is built and parsed both ways. Each converter test holds
 * a ConverterProcess in a using block, so the process is killed once the form script returns.
 * Loader.Run hands the script the form and a recorder whose Texts list collects message box texts
 * in the order they appeared.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using REGPLOADER;
using Xunit;

namespace REGPLoader.Tests
{
    /// <summary>Stand-in prevodniku TK400/CSO jako samostatny proces (stubs/TK400Converter)</summary>
    class ConverterProcess : IDisposable
    {
        /// <summary>
        /// The fixed MAC given to the converter on its command line. Tests that expect a reply put
        /// this same value into the form, while WrongMacGivesNoResponse uses a different one.
        /// </summary>
        public const string Mac = "00-60-35-01-02-03";
        /// <summary>
        /// Lines the converter writes to standard output, added on the process reader thread under
        /// lock (Output). Readers on other threads take the same lock, as the Ethernet loader test
        /// does.
        /// </summary>
        public List<string> Output = new List<string>();
        Process p;

        /// <summary>
        /// Any extra args are appended after the --mac option.
        /// </summary>
        public ConverterProcess(string args = "")
        {
            // Output redirection requires UseShellExecute to be false. The working directory is
            // the test output directory, so mono resolves the relative exe name there.
            p = Process.Start(new ProcessStartInfo("mono", "TK400Converter.exe --mac " + Mac + " " + args)
            {
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            // A null Data marks the end of the stream and is skipped. The handler is attached
            // before BeginOutputReadLine, so no early line is lost.
            p.OutputDataReceived += (s, e) => { if (e.Data != null) lock (Output) Output.Add(e.Data); };
            p.BeginOutputReadLine();
            // Waits at most 100 x 50 ms = 5 s for the first output line, taken as the sign that
            // the converter is up. If no line arrives, the constructor returns anyway.
            for (int i = 0; i < 100 && Output.Count == 0; i++) System.Threading.Thread.Sleep(50); // nastartovano
        }

        /// <summary>
        /// Kill is followed by WaitForExit so the process is gone before the next test starts
        /// another one.
        /// </summary>
        public void Dispose() { p.Kill(); p.WaitForExit(); }
    }

    /// <summary>
    /// Shares the gui collection with the other window tests, so none of them run at the same time.
    /// </summary>
    [Collection("gui")]
    public class ConverterTests
    {
        static string[] Ip(Form f, string prefix)
        {
            return new[] { "_MSB", "_2", "_3", "_LSB" }.Select(s => Loader.Text(f, prefix + s)).ToArray();
        }

        /// <summary>
        /// Common setup: the loopback adapter, tab index 1, then the MAC the form will address.
        /// </summary>
        static void Prepare(FRM_GEN_PQI_DA_LOADER f, string mac)
        {
            Loader.SelectLoopback(f);
            f.tabControl1.SelectedIndex = 1;
            Loader.SetMac(f, mac);
        }

        [Fact]
        public void GetParametersFillsTheFieldsFromTheConverter()
        {
            using (new ConverterProcess())
                Loader.Run(Loader.NewDir(), (f, d) =>
                {
                    Prepare(f, ConverterProcess.Mac);
                    f.btnGetParameters.PerformClick();
                    // A single message, the success text, shows that the converter answered.
                    Assert.Equal(new[] { f.GetString("MsgSuccessGetParameters") }, d.Texts);
                    // These values come from the converter and differ from the form defaults (the
                    // IP box starts at 192, see WrongMacGivesNoResponse), so the fields really
                    // were filled.
                    Assert.Equal(new[] { "127", "0", "0", "2" }, Ip(f, "txtTK400NewIP"));
                    Assert.Equal(new[] { "255", "0", "0", "0" }, Ip(f, "txtTK400NewSubnetMask"));
                    Assert.Equal(new[] { "0", "0", "0", "0" }, Ip(f, "txtTK400NewDefaultGatewayIP"));
                    Assert.Equal(new[] { "0", "0", "0", "0" }, Ip(f, "txtClientIP"));
                    Assert.True(Loader.Ctl<CheckBox>(f, "chkAcceptAnyClientIP").Checked);
                    Assert.Equal("1023", Loader.Text(f, "txtTK400NewPort"));
                    Assert.Equal("12000", Loader.Text(f, "txtTK400NewUDPPort"));
                    Assert.Equal("115200", Loader.Text(f, "cboBaudRate2"));
                    Assert.Equal("200", Loader.Text(f, "txtRegRxTimeout"));
                    Assert.Equal("50", Loader.Text(f, "txtRegIntercharTimeout"));
                    // Major and minor are separate boxes; they are joined here only to compare
                    // them.
                    Assert.Equal("1.3", Loader.Text(f, "txtCSOVersionMajor") + "." + Loader.Text(f, "txtCSOVersionMinor"));
                    // After a successful read the send button is enabled.
                    Assert.True(f.btnNewParameters.Enabled);
                });
        }

        [Fact]
        public void SendNewParametersIsStoredAndReadBack()
        {
            using (new ConverterProcess())
                Loader.Run(Loader.NewDir(), (f, d) =>
                {
                    Prepare(f, ConverterProcess.Mac);
                    f.btnGetParameters.PerformClick();
                    Loader.SetText(f, "txtTK400NewIP_LSB", "3");
                    // btnEnable shows a warning box that Dialogs answers with OK by default. That
                    // is why WarningRegParams sits between the two success texts expected below.
                    f.btnEnable.PerformClick(); // varovani: OK
                    Loader.SetText(f, "txtRegRxTimeout", "150");
                    // Index 4 of the baud list reads back as 38400 further down.
                    Loader.Ctl<ComboBox>(f, "cboBaudRate2").SelectedIndex = 4;
                    f.btnNewParameters.PerformClick();
                    // Select(f.GetString) turns the resource keys into the displayed texts, in the
                    // order they were shown.
                    Assert.Equal(new[] { "MsgSuccessGetParameters", "WarningRegParams", "MsgSuccess" }.Select(f.GetString), d.Texts);
                    // After a send, both the send button and the baud combo are disabled.
                    Assert.False(f.btnNewParameters.Enabled);
                    Assert.False(Loader.Ctl<ComboBox>(f, "cboBaudRate2").Enabled);

                    // Typing 9 before the read proves that the 3 checked below comes back from the
                    // converter and not from the box.
                    Loader.SetText(f, "txtTK400NewIP_LSB", "9");
                    f.btnGetParameters.PerformClick();
                    Assert.Equal(new[] { "127", "0", "0", "3" }, Ip(f, "txtTK400NewIP"));
                    Assert.Equal("150", Loader.Text(f, "txtRegRxTimeout"));
                    Assert.Equal("38400", Loader.Text(f, "cboBaudRate2"));
                });
        }

        [Fact]
        public void WrongMacGivesNoResponse()
        {
            using (new ConverterProcess())
                Loader.Run(Loader.NewDir(), (f, d) =>
                {
                    Prepare(f, "00-60-35-99-99-99");
                    f.btnGetParameters.PerformClick();
                    // With no answer the only message is NoConnection.
                    Assert.Equal(new[] { f.GetString("NoConnection") }, d.Texts);
                    Assert.StartsWith("no response from MAC", Gui.Get<ToolStripStatusLabel>(f, "StatusLabel").Text);
                    // The first octet keeps the form default of 192, so no field was overwritten.
                    Assert.Equal("192", Loader.Text(f, "txtTK400NewIP_MSB"));
                });
        }

        [Fact]
        public void ResetRegPLoaderAndResetCsoToDefault()
        {
            using (new ConverterProcess())
                Loader.Run(Loader.NewDir(), (f, d) =>
                {
                    Prepare(f, ConverterProcess.Mac);
                    f.btnGetParameters.PerformClick();
                    Loader.SetText(f, "txtTK400NewPort", "2000");
                    // The reset brings back the form defaults: the port typed as 2000 returns to
                    // 1023, the version boxes are emptied, and sending is disabled again.
                    f.btnResetRegPLoader.PerformClick();
                    Assert.Equal(new[] { "192", "168", "1", "216" }, Ip(f, "txtTK400NewIP"));
                    Assert.Equal(new[] { "255", "255", "255", "0" }, Ip(f, "txtTK400NewSubnetMask"));
                    Assert.Equal(new[] { "192", "168", "1", "216" }, Ip(f, "txtTK400NewDefaultGatewayIP"));
                    Assert.Equal("1023", Loader.Text(f, "txtTK400NewPort"));
                    Assert.Equal("", Loader.Text(f, "txtCSOVersionMajor"));
                    Assert.False(f.btnNewParameters.Enabled);

                    // vychozi hodnoty do prevodniku: jina sit nez lokalni adapter -> dotaz, OK
                    Loader.SetText(f, "txtTK400NewIP_LSB", "7");
                    // The LSB box was changed to 7, yet the read-back below is .216, so the values
                    // sent come from the defaults and not from the box. The InvalidIPCSO question
                    // is answered OK by default.
                    f.btnResetCSOToDefault.PerformClick();
                    Assert.Equal(new[] { "MsgSuccessGetParameters", "InvalidIPCSO", "MsgSuccess" }.Select(f.GetString), d.Texts);
                    f.btnGetParameters.PerformClick();
                    Assert.Equal(new[] { "192", "168", "1", "216" }, Ip(f, "txtTK400NewIP"));
                    Assert.Equal(new[] { "255", "255", "255", "0" }, Ip(f, "txtTK400NewSubnetMask"));
                });
        }

        [Fact]
        public void IpChecksStopBeforeSending()
        {
            Loader.Run(Loader.NewDir(), (f, d) =>
            {
                // No ConverterProcess is started here, so every case must stop at a check.
                Prepare(f, ConverterProcess.Mac); // zadny prevodnik: nic se nesmi poslat
                // Splits each dotted address into four octets and fills the IP, mask and gateway
                // boxes. It then clears earlier messages and calls the click handler directly;
                // exactly the expected message must follow.
                Action<string, string, string, string> send = (ip, mask, gw, expected) =>
                {
                    string[] i = ip.Split('.'), m = mask.Split('.'), g = gw.Split('.');
                    string[] s = { "_MSB", "_2", "_3", "_LSB" };
                    for (int k = 0; k < 4; k++)
                    {
                        Loader.SetText(f, "txtTK400NewIP" + s[k], i[k]);
                        Loader.SetText(f, "txtTK400NewSubnetMask" + s[k], m[k]);
                        Loader.SetText(f, "txtTK400NewDefaultGatewayIP" + s[k], g[k]);
                    }
                    d.Texts.Clear();
                    f.btnNewParameters_Click(null, EventArgs.Empty);
                    Assert.Equal(new[] { f.GetString(expected) }, d.Texts);
                };
                send("127.0.0.2", "255.255.255.0", "10.0.0.1", "WarnWrongGWIP");
                send("127.0.0.1", "255.0.0.0", "0.0.0.0", "InvalidIPEqual");
                send("127.0.0.2", "255.0.255.0", "0.0.0.0", "InvalidMaskCSO");
                // Cancel is queued so the InvalidIPCSO question is refused; only that one message
                // may appear.
                d.Answers.Enqueue(DialogResult.Cancel);
                send("10.0.0.2", "255.0.0.0", "0.0.0.0", "InvalidIPCSO");
            });
        }

        /// <summary>
        /// Calls the private SaveCSOParameters and then ComposeCSOParameters, in that order. It
        /// takes the Utility's data array up to wCRCIndex and appends f.wCRC high byte first,
        /// giving the block as it is sent.
        /// </summary>
        static byte[] Block(FRM_GEN_PQI_DA_LOADER f)
        {
            Gui.Call(f, "SaveCSOParameters");
            Gui.Call(f, "ComposeCSOParameters");
            PRIDALIN.GEN.Library.GEN_Utility u = Gui.Get<PRIDALIN.GEN.Library.GEN_Utility>(f, "Utility");
            return u.bDataArray.Take(u.wCRCIndex).Concat(new[] { (byte)(f.wCRC >> 8), (byte)f.wCRC }).ToArray(); // jako v paketu CSOMAC&IP
        }

        [Fact]
        public void ParameterBlockLayoutAndCrcBothWays()
        {
            Loader.Run(Loader.NewDir(), (f, d) =>
            {
                byte[] block = Block(f);
                // Without ACL the block is 123 bytes, CRC included.
                Assert.Equal(123, block.Length);
                Assert.Equal("REG-P COM SERVER ONLY SW1.0   ", System.Text.Encoding.ASCII.GetString(block, 0, 30));
                // Bytes 40-41 hold 123 big-endian, the same as the block length.
                Assert.Equal(new byte[] { 0, 123 }, block.Skip(40).Take(2));
                Assert.Equal(new byte[] { 0x08, 0xFB }, block.Skip(51).Take(2)); // 2299 = 115200 Bd
                Assert.Equal(200, block[80]);
                // From offset 99: IP, mask and gateway as four bytes each, then 0x03FF = 1023, the
                // port.
                Assert.Equal(new byte[] { 192, 168, 1, 216, 255, 255, 255, 0, 192, 168, 1, 216, 0x03, 0xFF }, block.Skip(99).Take(14));
                // 0x2EE0 = 12000, the same as the UDP port value read in the first test.
                Assert.Equal(new byte[] { 0x2E, 0xE0 }, block.Skip(115).Take(2));

                // Setting the LSB to 1 first lets the parse be seen putting 216 back.
                Loader.SetText(f, "txtTK400NewIP_LSB", "1");
                // Parsing returns true for a block whose CRC matches its contents.
                Assert.True((bool)Gui.Call(f, "ComposeCSOParametersFromMessage", block));
                Assert.Equal(216, f.byLocalAddr_LSB);
                Assert.False(f.hasACL);
                // Flipping one bit of byte 80 breaks the CRC, so parsing returns false.
                block[80] ^= 1;
                Assert.False((bool)Gui.Call(f, "ComposeCSOParametersFromMessage", block));

                // blok s ACL: 5 dalsich adres klientu, o 20 bajtu delsi
                f.hasACL = true;
                // With hasACL set and the size at 143, the block grows by 20 bytes: five more
                // four-byte client addresses.
                f.wFullBlockSize = 143;
                f.byRemoteAddr_LSB[5] = 55;
                block = Block(f);
                Assert.Equal(143, block.Length);
                Assert.Equal(55, block[118]);
                Assert.Equal(new byte[] { 192, 168, 1, 1 }, block.Skip(119).Take(4));
                // Zeroing the value before parsing shows that the 55 is restored from the block,
                // and that hasACL is taken from the longer block.
                f.byRemoteAddr_LSB[5] = 0;
                Assert.True((bool)Gui.Call(f, "ComposeCSOParametersFromMessage", block));
                Assert.True(f.hasACL);
                Assert.Equal(55, f.byRemoteAddr_LSB[5]);
            });
        }
    }
}
