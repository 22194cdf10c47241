/*
 * Runs a fixed dialog that sends a hex record file to a card over a chosen serial port. The Load
 * handler fills the port list and adjusts the layout. The file button fills the path box, and the
 * transfer button runs DownloadTK400File. That method splits the file into address-record segments
 * and, for each one, exchanges a short command and reply with the card before sending the records
 * line by line. Every pause goes through Wait, which pumps the message loop until timer1_Tick sets
 * boWaitTimeout, so the form keeps responding while the controls that could close it or restart a
 * transfer are disabled.
 */
#region Using Directives
using System;
using System.IO;
using System.IO.Ports;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Microsoft.VisualBasic;

using PRIDALIN.App;
using PRIDALIN.GEN.Library.Properties;
#endregion

namespace PRIDALIN.GEN_Library
{
    public class GEN_SerialLoader : PRIDALIN_Form
    {
        /// <summary>
        /// Owns timer1, which is passed to its constructor in InitializeComponent, so Dispose
        /// releases the timer along with this container.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        public Label label1;
        public StatusStrip statusStrip1;
        public ToolStripStatusLabel StatusHeader;
        public ToolStripStatusLabel StatusLabel;
        public ToolStripStatusLabel ActionHeader;
        public ToolStripStatusLabel ActionLabel;
        public OpenFileDialog openFileDialog1;
        public System.Windows.Forms.Button btnClose;
        /// <summary>
        /// Drives Wait: each call sets its Interval, and its Tick only raises boWaitTimeout.
        /// </summary>
        private System.Windows.Forms.Timer timer1;
        /// <summary>
        /// Receive buffer for Port.Read. DownloadTK400File resizes it before each reply to 200, 25,
        /// 1 or 8 chars, and every char in it is appended to the reply string that gets searched,
        /// not just the chars read.
        /// </summary>
        private char[] RecArray = new char[0];
        public ToolStripProgressBar ProgressBar;
        public System.Windows.Forms.Button btnSelectFile;
        public GroupBox groupBox1;
        public System.Windows.Forms.Button btnTransferFile;
        public Label label2;
        public TextBox txtSelectedFile;
        public Label label3;
        public ComboBox cboPorts;

        /// <summary>
        /// Disposes the container of non-visual components first, then lets the base form release
        /// its own resources.
        /// </summary>
        protected override void Dispose(bool disposing) {
		if (disposing && (components != null)) { components.Dispose(); }
		base.Dispose(disposing);
	}

        /// <summary>
        /// Builds the controls, applies their texts and layout from the form's resource file, and
        /// wires the Click, Tick and Load handlers; the Tick hookup is what lets Wait ever return.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GEN_SerialLoader));
            this.label1 = new System.Windows.Forms.Label();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.StatusHeader = new System.Windows.Forms.ToolStripStatusLabel();
            this.StatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.ActionHeader = new System.Windows.Forms.ToolStripStatusLabel();
            this.ActionLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.ProgressBar = new System.Windows.Forms.ToolStripProgressBar();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.btnClose = new System.Windows.Forms.Button();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.btnSelectFile = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnTransferFile = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.txtSelectedFile = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.cboPorts = new System.Windows.Forms.ComboBox();
            this.statusStrip1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.ImageKey = global::PRIDALIN.GEN.Library.Properties.Resources.Heading2;
            this.label1.Name = "label1";
            // 
            // statusStrip1
            // 
            resources.ApplyResources(this.statusStrip1, "statusStrip1");
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.StatusHeader,
            this.StatusLabel,
            this.ActionHeader,
            this.ActionLabel,
            this.ProgressBar});
            this.statusStrip1.Name = "statusStrip1";
            // 
            // StatusHeader
            // 
            resources.ApplyResources(this.StatusHeader, "StatusHeader");
            this.StatusHeader.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Top)
            | System.Windows.Forms.ToolStripStatusLabelBorderSides.Right)
            | System.Windows.Forms.ToolStripStatusLabelBorderSides.Bottom)));
            this.StatusHeader.BorderStyle = System.Windows.Forms.Border3DStyle.Raised;
            this.StatusHeader.Name = "StatusHeader";
            // 
            // StatusLabel
            // 
            resources.ApplyResources(this.StatusLabel, "StatusLabel");
            this.StatusLabel.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Top)
            | System.Windows.Forms.ToolStripStatusLabelBorderSides.Right)
            | System.Windows.Forms.ToolStripStatusLabelBorderSides.Bottom)));
            this.StatusLabel.BorderStyle = System.Windows.Forms.Border3DStyle.Sunken;
            this.StatusLabel.Name = "StatusLabel";
            // 
            // ActionHeader
            // 
            resources.ApplyResources(this.ActionHeader, "ActionHeader");
            this.ActionHeader.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Top)
            | System.Windows.Forms.ToolStripStatusLabelBorderSides.Right)
            | System.Windows.Forms.ToolStripStatusLabelBorderSides.Bottom)));
            this.ActionHeader.BorderStyle = System.Windows.Forms.Border3DStyle.Raised;
            this.ActionHeader.Name = "ActionHeader";
            // 
            // ActionLabel
            // 
            resources.ApplyResources(this.ActionLabel, "ActionLabel");
            this.ActionLabel.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Top)
            | System.Windows.Forms.ToolStripStatusLabelBorderSides.Right)
            | System.Windows.Forms.ToolStripStatusLabelBorderSides.Bottom)));
            this.ActionLabel.BorderStyle = System.Windows.Forms.Border3DStyle.Sunken;
            this.ActionLabel.Name = "ActionLabel";
            // 
            // ProgressBar
            // 
            resources.ApplyResources(this.ProgressBar, "ProgressBar");
            this.ProgressBar.Name = "ProgressBar";
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            this.openFileDialog1.Title = global::PRIDALIN.GEN.Library.Properties.Resources.Heading2;
            // 
            // btnClose
            // 
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.ImageKey = global::PRIDALIN.GEN.Library.Properties.Resources.Heading2;
            this.btnClose.Name = "btnClose";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // btnSelectFile
            // 
            resources.ApplyResources(this.btnSelectFile, "btnSelectFile");
            this.btnSelectFile.ImageKey = global::PRIDALIN.GEN.Library.Properties.Resources.Heading2;
            this.btnSelectFile.Name = "btnSelectFile";
            this.btnSelectFile.UseVisualStyleBackColor = true;
            this.btnSelectFile.Click += new System.EventHandler(this.btnSelectFile_Click);
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.btnTransferFile);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.btnSelectFile);
            this.groupBox1.Controls.Add(this.txtSelectedFile);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.cboPorts);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // btnTransferFile
            // 
            resources.ApplyResources(this.btnTransferFile, "btnTransferFile");
            this.btnTransferFile.ImageKey = global::PRIDALIN.GEN.Library.Properties.Resources.Heading2;
            this.btnTransferFile.Name = "btnTransferFile";
            this.btnTransferFile.UseVisualStyleBackColor = true;
            this.btnTransferFile.Click += new System.EventHandler(this.btnTransferFile_Click);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.ImageKey = global::PRIDALIN.GEN.Library.Properties.Resources.Heading2;
            this.label2.Name = "label2";
            // 
            // txtSelectedFile
            // 
            resources.ApplyResources(this.txtSelectedFile, "txtSelectedFile");
            this.txtSelectedFile.Name = "txtSelectedFile";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.ImageKey = global::PRIDALIN.GEN.Library.Properties.Resources.Heading2;
            this.label3.Name = "label3";
            // 
            // cboPorts
            // 
            resources.ApplyResources(this.cboPorts, "cboPorts");
            this.cboPorts.FormattingEnabled = true;
            this.cboPorts.Name = "cboPorts";
            // 
            // GEN_SerialLoader
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.statusStrip1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GEN_SerialLoader";
            this.Load += new System.EventHandler(this.GEN_SerialLoader_Load);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #region Declarations
        /// <summary>
        /// Protected, so derived forms can reach the application object given to the second
        /// constructor.
        /// </summary>
        protected PRIDALIN.App.App app;
        #region SerialPort
        /// <summary>
        /// Filled from SerialPort.GetPortNames and sorted in GEN_SerialLoader_Load, then copied
        /// into cboPorts.
        /// </summary>
        private string[] ports;
        /// <summary>
        /// Created on the first segment of a transfer from the name in cboPorts and null until
        /// then, which is why both exit paths check it before closing.
        /// </summary>
        private SerialPort Port;
        #endregion
        #endregion

        //***********************************************************
        public GEN_SerialLoader() {
            InitializeComponent();
        }
        //***********************************************************
        public GEN_SerialLoader(PRIDALIN.App.App app) : base(app) {
            // Controls are built before app is stored. RecArray is resized again on Load and at
            // every transfer step, so its size here is only a starting value.
            InitializeComponent();
            this.app = app;
            RecArray = new char[6];
        }
        //***********************************************************
        private void btnSelectFile_Click(System.Object sender, System.EventArgs e) {
            // Only an OK result replaces the path; Cancel keeps the earlier choice.
            if (openFileDialog1.ShowDialog() == DialogResult.OK) { txtSelectedFile.Text = openFileDialog1.FileName; }
        }
        //***********************************************************
        private void GEN_SerialLoader_Load(System.Object sender, System.EventArgs e) {
            ports = SerialPort.GetPortNames();
            Array.Sort(ports);
            cboPorts.Items.Clear();
            ushort ui;
            // ushort ui is compared as an int with GetUpperBound, so an empty array, whose upper
            // bound is -1, skips the loop.
            for (ui = 0; ui <= ports.GetUpperBound(0); ui++) {
                cboPorts.Items.Add(ports[ui]);
            }
            // The first port is preselected so cboPorts.Text names a port when the transfer builds
            // the SerialPort. With no ports, the form closes as soon as loading ends.
            if (cboPorts.Items.Count != 0) {
                cboPorts.SelectedIndex = 0;
            } else {
                MessageBox.Show("No available COM ports");
                this.Close();
            }
            RecArray = new char[6];
            // Gives the file button the text box's height while keeping its own width, then places
            // it against the text box's right edge.
            Size tmpSize = txtSelectedFile.Size;
            tmpSize.Width = btnSelectFile.Size.Width;
            btnSelectFile.Size = tmpSize;
            btnSelectFile.Left = txtSelectedFile.Left + txtSelectedFile.Size.Width;
            Point tmpLocation = cboPorts.Location;
            // Moves label3 to 7% past the combo box's right edge on its current row. A combo at
            // X=10 that is 90 wide ends at 100, so label3 lands at X=107.
            tmpLocation.X = (int)((cboPorts.Location.X + cboPorts.Size.Width) * 1.07);
            tmpLocation.Y = label3.Location.Y;
            label3.Location = tmpLocation;
            // Sizes the form from its stacked parts with 45% extra height and 5% extra width;
            // parts totalling 200 px high give a 290 px form.
            this.Height = Convert.ToInt32((label1.Height + groupBox1.Height + btnClose.Height + statusStrip1.Height) * 1.45);
            this.Width = Convert.ToInt32(groupBox1.Width * 1.05);
        }
        //***********************************************************
        private void DownloadTK400File(string FileName) {
            // strCommands holds the unsent rest of the file and strCommand the two-digit bank code
            // used in the Z and B commands. strCommand2 holds the segment's header line as sent,
            // strEntry its records, and strAddress first the B command and then the whole L block.
            string strCommands, strRec, strCommand, strCommand2, strAddress, strEntry, strLine;
            bool boFirstLine = default(bool);
            ushort ui;
            int iBytesRead;
            string strJunk;
            bool Success = false;
            bool boAborted = false;
            // Cleared on structure errors and on a failed reset. Aborts after a missing or
            // unexpected reply leave it set, so E+CR is still written after the loop.
            bool boSendEnd = true;
            try {
                // Disabling these stops the DoEvents loop in Wait from letting the user close the
                // form, change the port or start a second transfer mid-run.
                btnClose.Enabled = false;
                cboPorts.Enabled = false;
                btnTransferFile.Enabled = false;
                ProgressBar.Value = 0;
                Cursor.Current = Cursors.WaitCursor;
                StatusLabel.Text = "reading file ...";
                ActionLabel.Text = "";
                strCommands = File.ReadAllText(FileName);
                boFirstLine = true;
                // A file that starts with OPENCOM, in any case, is trimmed to begin at its first
                // colon. If that line is not a :0200000400 record, one more line is dropped
                // through its CR and the next char, and everything from CLOSECOM on is cut off.
                if (Strings.InStr(strCommands, "OPENCOM", CompareMethod.Text) == 1) {
                    // Keeps the text from the first colon onward; with the colon at position 12,
                    // the 11 chars before it are dropped.
                    strCommands = Strings.Right(strCommands, Strings.Len(strCommands) - (Strings.InStr(strCommands, ":", CompareMethod.Text) - 1));

                    if (Strings.InStr(strCommands, ":0200000400", CompareMethod.Text) != 1) { strCommands = Strings.Right(strCommands, Strings.Len(strCommands) - (Strings.InStr(strCommands, Constants.vbCr, CompareMethod.Text) + 1)); }
                    if (Strings.InStr(strCommands, "CLOSECOM", CompareMethod.Text) != 0) { strCommands = Strings.Left(strCommands, Strings.InStr(strCommands, "CLOSECOM", CompareMethod.Text) - 1); }
                }
                // One pass per segment. Each segment must start with a :0200000400 extended linear
                // address record (Intel HEX), whose next byte picks the card bank.
                while (true) {
                    if (Strings.InStr(strCommands, ":0200000400", CompareMethod.Text) != 1) {
                        MessageBox.Show("Wrong data structure");
                        ActionLabel.Text = "error";
                        boAborted = true;
                        boSendEnd = false;
                        break;
                    }
                    // The prefix :0200000400 is 11 chars long, so Mid from position 12 takes the
                    // next two hex digits, e.g. 01 from a line starting :020000040001.
                    strCommand = Strings.Mid(strCommands, 12, 2);
                    // Codes 01 and 02 become bank codes 48 and 49, and their header line is
                    // replaced by a fixed record. Any other value is used unchanged as the bank
                    // code, and its header line is sent as read, including its CRLF.
                    switch (strCommand) {
                        case "01":
                            strCommand = "48";
                            strCommand2 = ":020000040048B2" + Constants.vbCrLf;
                            break;
                        case "02":
                            strCommand = "49";
                            strCommand2 = ":020000040049B1" + Constants.vbCrLf;
                            break;
                        default:
                            strCommand2 = Strings.Left(strCommands, Strings.InStr(strCommands, Constants.vbCrLf, CompareMethod.Text) + 1);
                            break;
                    }
                    // Drops the header line and its CRLF, which the switch above has already
                    // captured.
                    strCommands = Strings.Right(strCommands, Strings.Len(strCommands) - (Strings.InStr(strCommands, Constants.vbCrLf, CompareMethod.Text) + 1));
                    strEntry = "";
                    // A segment's records run up to the next :0200000400 header or, for the last
                    // segment, up to the :00000001FF end-of-file record. If neither is present,
                    // the file is rejected.
                    if (Strings.InStr(strCommands, ":0200000400", CompareMethod.Text) != 0) {
                        strEntry += Strings.Left(strCommands, Strings.InStr(strCommands, ":0200000400", CompareMethod.Text) - 1);
                        strCommands = Strings.Right(strCommands, Strings.Len(strCommands) - (Strings.InStr(strCommands, ":0200000400", CompareMethod.Text) - 1));
                    } else {
                        if (Strings.InStr(strCommands, ":00000001FF", CompareMethod.Text) == 0) {
                            MessageBox.Show("Wrong data structure");
                            ActionLabel.Text = "error";
                            boAborted = true;
                            boSendEnd = false;
                            break;
                        } else {
                            strEntry += Strings.Left(strCommands, Strings.InStr(strCommands, ":00000001FF", CompareMethod.Text) - 1);
                            strCommands = Strings.Right(strCommands, Strings.Len(strCommands) - (Strings.InStr(strCommands, ":00000001FF", CompareMethod.Text) - 1));
                        }
                    }
                    // After the last segment only the end-of-file record and any trailer are left.
                    // Clearing the text here is what ends the loop at the bottom.
                    if (Strings.InStr(strCommands, ":00000001FF", CompareMethod.Text) == 1) { strCommands = ""; }
                    // Port setup, card reset and the loader handshake run only once; later
                    // segments reuse the open port.
                    if (boFirstLine) {
                        // initialize serial port
                        Port = new SerialPort(cboPorts.Text, 19200, Parity.None, 8, StopBits.One);
                        try { Port.ReceivedBytesThreshold = 1; } catch (NotImplementedException) { } // Mono SerialPort nema
                        // reset card
                        StatusLabel.Text = "card reset";
                        if (!ResetTK400Card())
                        {
                            ActionLabel.Text = "error";
                            boAborted = true;
                            boSendEnd = false;
                            break;
                        }
                        // Opened only after the reset pulse, since ResetTK400Card leaves the port
                        // closed.
                        Port.Open();
                        // initialize
                        StatusLabel.Text = "Initialization";
                        Array.Resize(ref RecArray, 200);
                        strRec = "";
                        // Sends two CRs with pauses, then reads up to 200 chars within 250 ms; the
                        // reply must contain Loader.
                        Port.Write("\r");
                        Wait(100);
                        Port.Write("\r");
                        Wait(250);
                        iBytesRead = 0;
                        Port.ReadTimeout = 250;
                        try
                        {
                            // Read returns as soon as any chars are available, so iBytesRead can
                            // be smaller than the buffer. A timeout throws and ends in the catch.
                            iBytesRead = Port.Read(RecArray, 0, RecArray.Length);
                        } catch { 
                            ActionLabel.Text = "No response";
                            boAborted = true;
                            break;
                        }
                        for (ui = 0; ui < RecArray.Length; ui++)
                        {
                            strRec += RecArray[ui];
                        }
                        if (iBytesRead == 0)
                        {
                            StatusLabel.Text = "No response";
                            boAborted = true;
                            break;
                        }
                        for (ui = 0; ui < RecArray.Length; ui++)
                        {
                            strRec += RecArray[ui];
                        }
                        if (Strings.InStr(strRec, "Loader", CompareMethod.Text) == 0)
                        {
                            ActionLabel.Text = "Unexpected response";
                            boAborted = true;
                            break;
                        }
                        ActionLabel.Text = "Initialization OK";
                        // Leftover reply chars are discarded so they cannot appear in the next
                        // command's reply.
                        if (Port.BytesToRead != 0) { strJunk = Port.ReadExisting(); }
                    }
                    // reset bank
                    StatusLabel.Text = "Bank reset";
                    ActionLabel.Text = "Bank " + strCommand;
                    // Bank reset: Z plus the bank code and a CR must get a reply containing 'You
                    // sure? ', and then Y must be echoed back before anything else is sent.
                    Array.Resize(ref RecArray, 25);
                    strRec = "";
                    Port.Write("Z" + strCommand + Constants.vbCr);
                    Wait(100);
                    iBytesRead = 0;
                    Port.ReadTimeout = 150;
                    try
                    {
                        iBytesRead = Port.Read(RecArray, 0, RecArray.Length);
                    }
                    catch {
                        ActionLabel.Text = "No response";
                        boAborted = true;
                        break;
                    }
                    if (iBytesRead == 0)
                    {
                        StatusLabel.Text = "No response";
                        boAborted = true;
                        break;
                    }
                    for (ui = 0; ui < RecArray.Length; ui++)
                    {
                        strRec += RecArray[ui];
                    }
                    if (Strings.InStr(strRec, "You sure? ", CompareMethod.Text) == 0)
                    {
                        ActionLabel.Text = "Unexpected response";
                        boAborted = true;
                        break;
                    }
                    if (Port.BytesToRead != 0) { strJunk = Port.ReadExisting(); }
                    Wait(100);
                    Array.Resize(ref RecArray, 1);
                    strRec = "";
                    Port.Write("Y");
                    Wait(10);
                    iBytesRead = 0;
                    // The single-char Y echo gets a 1350 ms timeout, followed by a 1350 ms pause.
                    Port.ReadTimeout = 1350;
                    try
                    {
                        iBytesRead = Port.Read(RecArray, 0, RecArray.Length);
                    }
                    catch {
                        ActionLabel.Text = "No response";
                        boAborted = true;
                        break;
                    }
                    if (iBytesRead == 0)
                    {
                        StatusLabel.Text = "No response";
                        boAborted = true;
                        break;
                    }
                    for (ui = 0; ui < RecArray.Length; ui++)
                    {
                        strRec += RecArray[ui];
                    }
                    if (Strings.InStr(strRec, "Y", CompareMethod.Text) == 0)
                    {
                        ActionLabel.Text = "Unexpected response";
                        boAborted = true;
                        break;
                    }
                    if (Port.BytesToRead != 0) { strJunk = Port.ReadExisting(); }
                    Wait(1350);
                    // Drained both before and after the long pause, so nothing left from the reset
                    // reaches the B reply check.
                    if (Port.BytesToRead != 0) { strJunk = Port.ReadExisting(); }
                    // bank select
                    strAddress = "B" + strCommand + Constants.vbCr;
                    // The card must echo B plus the bank code within 500 ms after the 70 ms pause.
                    Array.Resize(ref RecArray, 8);
                    strRec = "";
                    Port.Write(strAddress);
                    Wait(70);
                    iBytesRead = 0;
                    Port.ReadTimeout = 500;
                    try
                    {
                        iBytesRead = Port.Read(RecArray, 0, RecArray.Length);
                    }
                    catch {
                        ActionLabel.Text = "No response";
                        boAborted = true;
                        break;
                    }
                    if (iBytesRead == 0)
                    {
                        StatusLabel.Text = "No response";
                        boAborted = true;
                        break;
                    }
                    for (ui = 0; ui < RecArray.Length; ui++)
                    {
                        strRec += RecArray[ui];
                    }
                    if (Strings.InStr(strRec, "B" + strCommand, CompareMethod.Text) == 0)
                    {
                        ActionLabel.Text = "Unexpected response";
                        boAborted = true;
                        break;
                    }
                    // data transfer
                    StatusLabel.Text = "Data transfer";
                    // The L command is joined onto the header line, so the block is L, the header,
                    // the segment's records and an end-of-file record, each line ending in CRLF.
                    strAddress = "L" + strCommand2 + strEntry + ":00000001FF" + Constants.vbCrLf;
                    ProgressBar.Minimum = 0;
                    // Progress counts the chars of the whole block. Skipped lines don't advance
                    // it, so the bar can stop short of full.
                    ProgressBar.Maximum = Strings.Len(strAddress);
                    ProgressBar.Value = 0;
                    while (strAddress != "") {
                        strLine = Strings.Left(strAddress, Strings.InStr(strAddress, Constants.vbCrLf, CompareMethod.Text) + 1);
                        strAddress = Strings.Right(strAddress, Strings.Len(strAddress) - (Strings.InStr(strAddress, Constants.vbCrLf, CompareMethod.Text) + 1));
                        // Data starts at char 10, after the colon, 2 count digits, 4 address
                        // digits and 2 type digits. So 32 or 64 F digits mean a 16- or 32-byte
                        // record of only 0xFF, which is not sent. The first line starts with L and
                        // is never skipped.
                        if (Strings.InStr(strLine, ":10", CompareMethod.Text) == 1 && Strings.Mid(strLine, 10, 32) == "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF") {
                            // skip entries of 16 bytes of 0xFF
                            continue;
                        } else if (Strings.InStr(strLine, ":20", CompareMethod.Text) == 1 && Strings.Mid(strLine, 10, 64) == "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF") {
                            // skip entries of 32 bytes of 0xFF
                            continue;
                        }
                        // Waits for the output buffer to empty before each line and pauses 50 ms
                        // after it, so lines go out one at a time.
                        while (Port.BytesToWrite != 0) { Application.DoEvents(); }
                        Port.Write(strLine);
                        Wait(50);
                        ProgressBar.Value += Strings.Len(strLine);
                    }
                    Wait(200);
                    // Anything the card sent during streaming is read and dropped without being
                    // checked.
                    if (Port.BytesToRead != 0) { strJunk = Port.ReadExisting(); }
                    // If segments remain, loop again without reinitializing the port; otherwise
                    // leave the loop.
                    if (strCommands != "") { boFirstLine = false; } else { break; }
                }
                if (!boAborted) {
                    ActionLabel.Text = "done";
                    Wait(50);
                    Success = true;
                }
                // E+CR ends the session on the card whenever boSendEnd is still set, including
                // after a missing reply.
                if (boSendEnd) { Port.Write("E" + Constants.vbCr); }
                if (Port != null && Port.IsOpen) { Port.Close(); }
                StatusLabel.Text = "Ready";
                btnClose.Enabled = true;
                cboPorts.Enabled = true;
                btnTransferFile.Enabled = true;
                // The success message appears only when no step aborted; GetString comes from the
                // base form.
                if (Success) { MessageBox.Show(GetString("MsgSuccess")); }
                Cursor.Current = Cursors.Default;                
            }
            catch (Exception e)
            {
                // Any exception, for example from reading the file or opening the port, ends here.
                // The UI is restored as on the normal path, but E is not sent.
                MessageBox.Show("Error: " + e.Message);
                if (Port != null && Port.IsOpen) { Port.Close(); }
                StatusLabel.Text = "Ready";
                btnClose.Enabled = true;
                cboPorts.Enabled = true;
                btnTransferFile.Enabled = true;
                Cursor.Current = Cursors.Default;
            }
        }
        //***********************************************************
        /// <summary>
        /// Resets the card by pulsing the DTR line of the serial port
        /// </summary>
        /// <returns>true if the reset succeeded</returns>
        private bool ResetTK400Card()
        {
            try
            {
                // DTR is set while the port is closed, so Open raises it and Close drops it,
                // giving one short pulse. The port must not already be open, or Open throws and
                // the method returns false.
                Port.DtrEnable = true;
                Port.Open();
                Port.Close();
                Port.DtrEnable = false;
                return true;
            }
            catch (Exception e)
            {
                MessageBox.Show("Error: " + e.Message);
                return false;
            }
        }
        //***********************************************************
        /// <summary>
        /// Waits until a timeout occurs while keeping the app responsive to user input.
        /// </summary>
        /// <param name="iMsToWait">Number of ms to wait</param>
        private void Wait(int iMsToWait) {
            // The flag is cleared before Start because the previous Wait left it true.
            timer1.Interval = iMsToWait;
            boWaitTimeout = false;
            timer1.Start();
            // Pumps the message loop so timer1_Tick can run on this thread; the first tick sets
            // the flag, and Stop prevents further ticks.
            while (!boWaitTimeout) { Application.DoEvents(); }
            timer1.Stop();
        }
        /// <summary>
        /// Set only by timer1_Tick and cleared only by Wait.
        /// </summary>
        private bool boWaitTimeout;
        //***********************************************************
        private void btnClose_Click(System.Object sender, System.EventArgs e) {
            Close();
        }
        //***********************************************************
        private void timer1_Tick(System.Object sender, System.EventArgs e)
        {
            boWaitTimeout = true;
        }

        private void btnTransferFile_Click(object sender, EventArgs e)
        {
            // An empty path box is refused. Otherwise the path is passed as typed, and a missing
            // file is reported by the catch in DownloadTK400File.
            if (txtSelectedFile.Text == "") { MessageBox.Show("No file selected"); }
            else { DownloadTK400File(txtSelectedFile.Text); }
            return;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            btnSelectFile.Left = txtSelectedFile.Left + txtSelectedFile.Size.Width;
        }
    }
}
