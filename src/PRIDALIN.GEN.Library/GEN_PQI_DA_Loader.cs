/*
 * Reads and rewrites the parameter block of a converter that is found by its MAC through UDP
 * broadcasts sent from a chosen local adapter. GetParameters broadcasts an identification request;
 * ComposeCSOParametersFromMessage decodes the matching reply into the public fields and checks its
 * CRC, and RewriteParameters copies the fields into the textboxes. Sending goes through
 * btnNewParameters_Click and ResetConverter, which re-reads the device, copies the textboxes back
 * with SaveCSOParameters, rebuilds the block with ComposeCSOParameters and broadcasts it after a
 * separate IP block. The fields are shared state between decoding, display and encoding, and the
 * IP field is scratch that several methods overwrite.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Net;
using System.IO;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using Microsoft.VisualBasic;
using PRIDALIN.App;

using PRIDALIN.GEN.Library;

namespace PRIDALIN.GEN_Library {
    /// <summary>
    /// GEN_PQI_DA_Loader for reading and changing the parameters of a TK400
    /// </summary>
    public class GEN_PQI_DA_LOADER : GEN_MainForm
    {
		/// <summary>
		/// Set by ComposeCSOParametersFromMessage when the received block is longer than 140 bytes.
		/// It makes ResetConverter use the 143-byte block and put the CRC 20 bytes later, and makes
		/// ComposeCSOParameters write the five extra client address entries.
		/// </summary>
		public bool hasACL = false;

		/// <summary>
		/// Raised by DownloadNewParameters after it has copied the textbox values into the fields,
		/// so a handler reads the new addresses, ports and timing values.
		/// </summary>
		public delegate void AkceNewIPParameters();
        public event AkceNewIPParameters OnNewIPParameters;

		private bool IP_CHANGE_ENABLED = false;

		/// <summary>
		/// Chunk size in characters for DownloadFile's TCP transfer: a 5000-character body goes out
		/// as 2048, 2048 and 904.
		/// </summary>
		private const int WRITEBLOCKLENGTH = 2048;
        /// <summary>
        /// Passed as the first argument to Utility.SaveHexFile when DownloadNewParameters writes
        /// its temporary file.
        /// </summary>
        private const ushort HEX_Offset = 0x4b;
        /// <summary>
        /// Written into the IP block: GetNewParametersCRC feeds it to the checksum and
        /// ResetConverter copies its 19 characters into bytes 6 to 24, so a different length shifts
        /// every later offset in that block.
        /// </summary>
        private const string IDENT_CHANGE_IP = "NBOOT IP PARAMETERS";
        /// <summary>
        /// Handshake texts that DownloadFile sends or searches for in replies; each is exactly 13
        /// characters, and the matching properties refuse any other length.
        /// </summary>
        private string IDENT_DOWNLOAD = "TK400 dwnload";
        private string IDENT_UPLOAD = "TK400 upload ";
        private string IDENT_READY = "TK400 ready  ";
        private string IDENT_TRANSM_COMPLETED = "TK400 complet";
        private string IDENT_SUCCESS = "TK400 success";
        private string IDENT_FAILURE = "TK400 failure";

        /// <summary>
        /// Values ComposeCSOParameters writes for parameters the form never edits. szIdentifier is
        /// 30 characters, the slot ComposeCSOParametersFromMessage reads from bytes 0 to 29.
        /// </summary>
        public const string DEF_szIdentifier = "REG-P COM SERVER ONLY SW1.0   ";
        public const byte DEF_byBlank = 32;
        public const byte DEF_byEOFChar = 26;
        public const byte DEF_byIEC = 101;
        public const ushort DEF_byVersionParams = 515;
        public const ushort DEF_w1MsTimerReloadValue = 62464;
        public const ushort DEF_w10MsTimerReloadValue = 0;
        public const ushort DEF_wBaudRateSerial0IEC = 0;
        public const byte DEF_bySerial0LEDTime = 2;
        public const byte DEF_bySerial1LEDTime = 2;
        public const byte DEF_byLinkAddressSize = 2;
        public const ushort DEF_wLinkAddress = 0;
        public const byte DEF_bIs2ByteASDUAddress = 1;
        public const ushort DEF_wASDUAddress = 0;
        public const byte DEF_byInfoAddressLength = 3;
        public const byte DEF_bUseEinzelzeichen = 1;
        public const byte DEF_bUseEinzelzeichenForACK = 1;
        public const byte DEF_Einzelzeichen = 229;
        public const ushort DEF_wIECIntercharTimeout = 0;
        public const byte DEF_byMaxObjectsPerTelegram = 8;
        public const byte DEF_byIECWaitAfterIntercharacterTimeoutInMs = 0;
        public const byte DEF_bDirection = 0;
        public const byte DEF_byIECTimeForSecondaryACK = 0;
        public const byte DEF_byIECPrimaryMaxRepeats = 0;
        public const byte DEF_byRTS_CTS = 0;
        public const byte DEF_byPreRTS = 0;
        public const byte DEF_byPostRTS = 0;
        public const ushort DEF_wTimeTillTK70AfterRestart = 0;
        public const byte DEF_byUsing485 = 0;
        public const byte DEF_byJumperlessFlags6 = 0;
        public const byte DEF_byJumperlessFlags3 = 0;

        /// <summary>
        /// Parallel to the seven rate strings the Load handler adds to cboBaudRate2: item i stores
        /// Serial2REGValues[i], so index 6 stores 2299. Both lists must keep the same order.
        /// </summary>
        public ushort[] Serial2REGValues = { 528, 904, 1220, 1506, 1777, 2038, 2299 };
        /// <summary>
        /// Code the Load handler looks up in Serial2REGValues to preselect a rate; the default
        /// matches index 6.
        /// </summary>
        private ushort BaudRateSerial2REG = 2299; 

        /// <summary>
        /// Steps that DownloadFile records in TRANSFER_STATE as it connects, handshakes, sends data
        /// and waits for the final reply.
        /// </summary>
        public enum TransferStatus : int
        {
            T_Dummy = 0,
            T_Connecting,
            T_Ready,
            T_WaitForACK,
            T_Download,
            T_Upload,
            T_Finish
        }

        /// <summary>
        /// Results of CheckIPConfig; ResetConverter shows a message for each and continues only on
        /// IPMaskOK or on an IPError the user confirms with OK.
        /// </summary>
        private enum IpCheckEnum : int
        {
            MaskError = 1,
            IPError = 2,
            IPMaskOK = 3,
            ElseError = 4,
            IPEqualError = 5
        }

        /// <summary>
        /// Standard output of the last arp run by ExecuteARPCommand, or empty when the process had
        /// not exited; DownloadFile searches it for the converter address.
        /// </summary>
        public string arpS = "";

        /// <summary>
        /// Replaced with today's date in dd.MM.yy form whenever ComposeCSOParameters runs, which
        /// keeps it at the 8 characters the block reserves for it.
        /// </summary>
        public string szDate = "01.03.2008";
        /// <summary>
        /// number of blocks (blocks of WRITEBLOCKLENGTH length)
        /// </summary>
        public ushort wFullBlockSize = 123;
        /// <summary>
        /// Rate code read from bytes 51 and 52 of a received block, or taken from
        /// cboBaudRate2.ValueMember when composing; RewriteParameters selects the combo item whose
        /// Serial2REGValues entry equals it.
        /// </summary>
        public ushort wBaudRateSerial1REG = 0;
        /// <summary>
        /// Not editable in the form; ComposeCSOParameters sends back whatever GetParameters last
        /// read from bytes 77 and 78, or 100 if no block has been read.
        /// </summary>
        public ushort wTimeTillResetIn10Ms = 100;
        /// <summary>
        /// The byReg values back the REG textboxes: ComposeCSOParametersFromMessage fills them from
        /// bytes 80 to 84, SaveCSOParameters from the textboxes, and RewriteTextboxes puts the
        /// first three back to 200, 50 and 0.
        /// </summary>
        public byte byRegRxTimeoutIn10Ms = 200;
        public byte byRegInterCharInTimeout10Ms = 50;
        public byte byRegWaitAfterAnswerReceptionInMs = 0;
        public byte byRegSyncCycleRepeats = 6;
        public byte byRegPollCmdRepeats = 6;
        public byte byMsecRoundDown = 0;
        /// <summary>
        /// Read from the received block and sent back unchanged by ComposeCSOParameters; of these
        /// only wTimeCycSend has a textbox.
        /// </summary>
        public ushort wTimeLeftSel = 0;
        public ushort wTimeCycSend = 0;
        public ushort wTimeStopCommunication = 0;
        public byte byConverterType = 0;
        /// <summary>
        /// Client address entries split by byte position. Element 0 is the address in the
        /// txtClientIP boxes; elements 1 to 5 are read and written only when hasACL is set. All
        /// four bytes zero is shown by RewriteParameters as chkAcceptAnyClientIP checked.
        /// </summary>
        public byte[] byRemoteAddr_MSB = new byte[6];
        public byte[] byRemoteAddr_2 = new byte[6];
        public byte[] byRemoteAddr_3 = new byte[6];
        public byte[] byRemoteAddr_LSB = new byte[6];
        /// <summary>
        /// Converter address, mask and gateway, one byte per octet; SaveCSOParameters fills them
        /// from the New textboxes and ComposeCSOParameters writes them in this order.
        /// </summary>
        public byte byLocalAddr_MSB = 0;
        public byte byLocalAddr_2 = 0;
        public byte byLocalAddr_3 = 0;
        public byte byLocalAddr_LSB = 0;
        public byte bySubnetMask_MSB = 0;
        public byte bySubnetMask_2 = 0;
        public byte bySubnetMask_3 = 0;
        public byte bySubnetMask_LSB = 0;
        public byte byGateway_MSB = 0;
        public byte byGateway_2 = 0;
        public byte byGateway_3 = 0;
        public byte byGateway_LSB = 0;
        /// <summary>
        /// TCP port, packed as two bytes high first: the default 0x3FF, which is 1023, becomes 3
        /// and 255. The Load handler shows this value in txtTK400NewPort in place of ConverterPort.
        /// </summary>
        public int wPort = 0x3FF;
        public byte byMaster = 0;
        public byte byTCPLedTime = 2;
        public int wUDPPort = 12000;
        /// <summary>
        /// Four bytes read big-endian; RewriteParameters shows bits 8 to 15 as the major and bits 0
        /// to 7 as the minor version, so 0x0305 displays as 3 and 5.
        /// </summary>
        public uint dwFlag = 0;
        /// <summary>
        /// Checksum of the composed block with its two bytes swapped; ResetConverter writes its
        /// high byte, then its low byte, after the block.
        /// </summary>
        public ushort wCRC = 0;

        /// <summary>
        /// Local adapter address and new converter address parsed by ResetConverter; IPL is the
        /// bind address of the broadcast socket.
        /// </summary>
        private IPAddress IPL;
        private IPAddress IPR;
        /// <summary>
        /// Scratch address overwritten by the address property setters, DownloadFile, GetParameters
        /// and btnResetOnly_Click. DownloadFile relies on it still holding the converter address
        /// when it later runs arp.
        /// </summary>
        private IPAddress IP;
        /// <summary>
        /// Values handed in through the _PROPERTY setters before the form is shown; the Load
        /// handler and RewriteTextboxes split them into the textboxes, and SaveCSOParameters writes
        /// the edited text back.
        /// </summary>
        private string ConverterIP;
        private string SubnetMask;
        private string ConverterDefaultGatewayIP;
        private int ConverterPort;
        private int ConverterUDPPort;
        private string ConverterMAC;
        private string CSOClientIP;
        private byte MAC1;
        private byte MAC2;
        private byte MAC3;
        private byte MAC4;
        private byte MAC5;
        private byte MAC6;
        /// <summary>
        /// Set by timer1_Tick. DownloadFile clears it, starts timer1 and pumps messages until it
        /// turns true, which pauses without freezing the window.
        /// </summary>
        private bool boWaitTimeout = false;

        // Application components
        protected PRIDALIN.App.App app;
        /// <summary>
        /// Target of every InitCRC, SaveParameter and GetCRC sequence in this class and source of
        /// bDataArray; only the two-argument constructor sets it.
        /// </summary>
        protected GEN_Utility Utility;

        private SocketInformation mySocketInfo;
        /// <summary>
        /// TCP connection used by DownloadFile; GetParameters declares its own local socket with
        /// the same name.
        /// </summary>
        private Socket mySocket;
        /// <summary>
        /// Filled by the Load handler so that cboNetCon item i names myNetworkAdapters[i], which
        /// cboNetCon_SelectedIndexChanged relies on when it indexes this array.
        /// </summary>
        private NetworkInterface[] myNetworkAdapters;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.TextBox txtTK400MAC4;
        private System.Windows.Forms.TextBox txtTK400MAC3;
        private System.Windows.Forms.TextBox txtTK400MAC2;
        private System.Windows.Forms.TextBox txtTK400MAC1;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel StatusHeader;
        private System.Windows.Forms.ToolStripStatusLabel StatusLabel;
        public System.Windows.Forms.TabControl tabControl1;
        public System.Windows.Forms.TabPage tabPage1;
        public System.Windows.Forms.Label lblRA1;
        public System.Windows.Forms.GroupBox groupConnections;
        private System.Windows.Forms.TextBox txtIP;
        public System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txtStatus;
        public System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtDescription;
        public System.Windows.Forms.Label label2;
        public System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cboNetCon;
        private System.Windows.Forms.TabPage tabPage3;
        public System.Windows.Forms.Button btnNewParameters;
        private System.Windows.Forms.TextBox txtTK400MAC6;
        private System.Windows.Forms.TextBox txtTK400MAC5;
        public System.Windows.Forms.GroupBox groupBox1;
        public System.Windows.Forms.Label label15;
        private System.Windows.Forms.TextBox txtTimeCycSend;
        public System.Windows.Forms.Label label14;
        private System.Windows.Forms.TextBox txtRegWaitAfterAnswerReceived;
        public System.Windows.Forms.Label label12;
        private System.Windows.Forms.TextBox txtRegPollCmdRepeats;
        public System.Windows.Forms.Label label11;
        private System.Windows.Forms.TextBox txtRegSyncCycleRepeats;
        public System.Windows.Forms.Label lblBaudRateSerial2REG;
        private System.Windows.Forms.ComboBox cboBaudRate2;
        public System.Windows.Forms.Label lblRegIntercharTimeout;
        private System.Windows.Forms.TextBox txtRegIntercharTimeout;
        public System.Windows.Forms.Label label13;
        private System.Windows.Forms.TextBox txtRegRxTimeout;
        public System.Windows.Forms.GroupBox groupNewParameters;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.CheckBox chkAcceptAnyClientIP;
        private System.Windows.Forms.TextBox txtClientIP_2;
        public System.Windows.Forms.Label label16;
        private System.Windows.Forms.TextBox txtClientIP_MSB;
        private System.Windows.Forms.TextBox txtClientIP_LSB;
        private System.Windows.Forms.TextBox txtClientIP_3;
        public System.Windows.Forms.Label label10;
        private System.Windows.Forms.TextBox txtTK400NewUDPPort;
        public System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox txtTK400NewSubnetMask_LSB;
        private System.Windows.Forms.TextBox txtTK400NewSubnetMask_3;
        private System.Windows.Forms.TextBox txtTK400NewSubnetMask_2;
        private System.Windows.Forms.TextBox txtTK400NewSubnetMask_MSB;
        public System.Windows.Forms.Label lblNewDefaultGateway;
        private System.Windows.Forms.TextBox txtTK400NewDefaultGatewayIP_LSB;
        private System.Windows.Forms.TextBox txtTK400NewDefaultGatewayIP_3;
        private System.Windows.Forms.TextBox txtTK400NewDefaultGatewayIP_2;
        private System.Windows.Forms.TextBox txtTK400NewDefaultGatewayIP_MSB;
        public System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox txtTK400NewPort;
        public System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox txtTK400NewIP_LSB;
        private System.Windows.Forms.TextBox txtTK400NewIP_3;
        private System.Windows.Forms.TextBox txtTK400NewIP_2;
        private System.Windows.Forms.TextBox txtTK400NewIP_MSB;
        private System.Windows.Forms.Panel panel1;
        public System.Windows.Forms.Label lblOldUDPPort;
        private System.Windows.Forms.TextBox txtOldUDPPort;
        public System.Windows.Forms.Button btnGetParameters;
        private System.Windows.Forms.GroupBox groupBox3;
        public System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox txtCSOVersionMinor;
        private System.Windows.Forms.TextBox txtCSOVersionMajor;
        public System.Windows.Forms.Button btnResetCSOToDefault;
        public System.Windows.Forms.Button btnResetRegPLoader;
        public System.Windows.Forms.Button btnEnable;

        public bool IP_CHANGE_ENABLED_PROPERTY
        {
            get
            {
                return IP_CHANGE_ENABLED;
            }
            set
            {
                IP_CHANGE_ENABLED = value;
            }
        }

        /// <summary>
        /// Each IDENT setter checks the length with Visual Basic's Strings.Len, which counts null
        /// as 0, and throws for anything but 13 characters while keeping the previous text.
        /// </summary>
        public string IDENT_DOWNLOAD_PROPERTY
        {
            get
            {
                return IDENT_DOWNLOAD;
            }
            set
            {
                if (Strings.Len(value) != 13)
                {
                    throw new Exception("Internal error: IDENT_DOWNLOAD_PROPERTY has to be 13 chars long");
                }
                IDENT_DOWNLOAD = value;
            }
        }

        public string IDENT_UPLOAD_PROPERTY
        {
            get
            {
                return IDENT_UPLOAD;
            }
            set
            {
                if (Strings.Len(value) != 13)
                {
                    throw new Exception("Internal error: IDENT_UPLOAD_PROPERTY has to be 13 chars long");
                }
                IDENT_UPLOAD = value;
            }
        }

        public string IDENT_READY_PROPERTY
        {
            get
            {
                return IDENT_READY;
            }
            set
            {
                if (Strings.Len(value) != 13)
                {
                    throw new Exception("Internal error: IDENT_READY_PROPERTY has to be 13 chars long");
                }
                IDENT_READY = value;
            }
        }

        public string IDENT_TRANSM_COMPLETED_PROPERTY
        {
            get
            {
                return IDENT_TRANSM_COMPLETED;
            }
            set
            {
                if (Strings.Len(value) != 13)
                {
                    throw new Exception("Internal error: IDENT_TRANSM_COMPLETED_PROPERTY has to be 13 chars long");
                }
                IDENT_TRANSM_COMPLETED = value;
            }
        }

        public string IDENT_SUCCESS_PROPERTY
        {
            get
            {
                return IDENT_SUCCESS;
            }
            set
            {
                if (Strings.Len(value) != 13)
                {
                    throw new Exception("Internal error: IDENT_SUCCESS_PROPERTY has to be 13 chars long");
                }
                IDENT_SUCCESS = value;
            }
        }

        public string IDENT_FAILURE_PROPERTY
        {
            get
            {
                return IDENT_FAILURE;
            }
            set
            {
                if (Strings.Len(value) != 13)
                {
                    throw new Exception("Internal error: IDENT_FAILURE_PROPERTY has to be 13 chars long");
                }
                IDENT_FAILURE = value;
            }
        }

        public string CSOClientIP_PROPERTY
        {
            get
            {
                return CSOClientIP;
            }
            set
            {
                if (!IPAddress.TryParse(value, out IP))
                {
                    CSOClientIP = "";
                    throw new Exception("Invalid CSO Client IP");
                }

                if(value == "0.0.0.0") chkAcceptAnyClientIP.Checked = true;

                CSOClientIP = IP.ToString();
            }
        }

        /// <summary>
        /// The getter rebuilds the MAC from the six textboxes rather than returning the stored
        /// field. The setter only checks the dash-separated shape through TryParseConverterMAC; the
        /// stored text is split into the boxes when the form loads.
        /// </summary>
        public string ConverterMAC_PROPERTY
        {
            get
            {
                return MergeConverterMAC();
            }
            set
            {
                if (TryParseConverterMAC(value))
                {
                    ConverterMAC = value;
                }
                else
                {
                    ConverterMAC = "";
                    throw new Exception("Invalid converter MAC");
                }
            }
        }

        /// <summary>
        /// Stores the parsed address's ToString form, so ParseConverterIP later splits dotted text;
        /// an unreadable value clears the field and throws.
        /// </summary>
        public string ConverterIP_PROPERTY
        {
            get
            {
                return ConverterIP;
            }
            set
            {
                if (!IPAddress.TryParse(value, out IP))
                {
                    ConverterIP = "";
                    throw new Exception("Invalid converter IP");
                }
                ConverterIP = IP.ToString();
            }
        }

        /// <summary>
        /// Keeps the caller's text rather than the parsed form, but still refuses text that
        /// IPAddress.TryParse cannot read.
        /// </summary>
        public string SubnetMask_PROPERTY
        {
            get
            {
                return SubnetMask;
            }
            set
            {
                if (!IPAddress.TryParse(value, out IP))
                {
                    SubnetMask = "";
                    throw new Exception("Invalid subnet mask");
                }
                SubnetMask = value;
            }
        }

        public int ConverterPort_PROPERTY
        {
            get
            {
                return ConverterPort;
            }
            set
            {
                try
                {
                    ConverterPort = value;
                }
                catch
                {
                    ConverterPort = 0;
                    throw new Exception("Invalid converter Port #");
                }
            }
        }

        public int ConverterUDPPort_PROPERTY
        {
            get
            {
                return ConverterUDPPort;
            }
            set
            {
                try
                {
                    ConverterUDPPort = value;
                }
                catch
                {
                    ConverterUDPPort = 0;
                    throw new Exception("Invalid converter UDP Port #");
                }
            }
        }


        public string ConverterDefaultGatewayIP_PROPERTY
        {
            get
            {
                return ConverterDefaultGatewayIP;
            }
            set
            {
                if (!IPAddress.TryParse(value, out IP))
                {
                    ConverterDefaultGatewayIP = "";
                    throw new Exception("Invalid converter default gateway IP");
                }
                ConverterDefaultGatewayIP = IP.ToString();
            }
        }

        public ushort BaudRateSeria2REG_PROPERTY
        {
            get
            {
                return BaudRateSerial2REG;
            }
            set
            {
                try
                {
                    BaudRateSerial2REG = value;
                }
                catch
                {
                    BaudRateSerial2REG = 0;
                    throw new Exception("Invalid converter Port #");
                }
            }
        }

        private TransferStatus TRANSFER_STATE;

#region Methods
        /// <summary>
        /// Copies the localized description into app.Description; GetString comes from the base
        /// form.
        /// </summary>
        private void NewLocalization()
        {
            app.Description = GetString("LocalizedDescription");
        }


        /// <summary>
        /// Designer constructor: builds the controls only, so app and Utility stay null and the
        /// methods that talk to the device through Utility cannot run on a form made this way.
        /// </summary>
        public GEN_PQI_DA_LOADER()
        {
            InitializeComponent();
        }

        /// <summary>
        /// base(app) runs first, so the inherited Language menu is loaded and the saved language
        /// applied before this form's controls exist. Utility must be given here; every CRC and
        /// block method uses it.
        /// </summary>
        public GEN_PQI_DA_LOADER(PRIDALIN.App.App app, GEN_Utility Utility) : base(app)
        {
            InitializeComponent();

            this.app = app;
            this.Utility = Utility;

            NewLocalization();
        }

 

        /// <summary>
        /// Fills the adapter list and the textboxes from the fields and properties set before the
        /// form was shown. Setting cboNetCon.SelectedIndex to 0 raises
        /// cboNetCon_SelectedIndexChanged, which fills the local address, description and status of
        /// the first adapter.
        /// </summary>
        private void GEN_PQI_DA_LOADER_Load(object sender, EventArgs e)
        {
            // Collect network adapters
            myNetworkAdapters = NetworkInterface.GetAllNetworkInterfaces();
            if (myNetworkAdapters == null)
            {
                // We should not be here, but ...
                // just to be safe
                MessageBox.Show("No network adapters");
                this.Close();
            }
            cboNetCon.Items.Clear();
            foreach (NetworkInterface Adapter in myNetworkAdapters)
            {
                cboNetCon.Items.Add(Adapter.Name);
            }
            cboNetCon.SelectedIndex = 0;


            // Fill Converter textboxes
            ParseConverterIP(ConverterIP);
            txtTK400NewPort.Text = Convert.ToString(ConverterPort);
            txtTK400NewUDPPort.Text = Convert.ToString(ConverterUDPPort);
            // txtOldUDPPort starts equal to the new UDP port. GetParameters and ResetConverter
            // broadcast to the port in this box, so it has to be the one the device currently
            // listens on.
            txtOldUDPPort.Text = Convert.ToString(ConverterUDPPort);
            ParseConverterDefaultGateway(ConverterDefaultGatewayIP);
            ParseSubnetMask(SubnetMask);
            ParseClientIP(CSOClientIP);
            ParseConverterMAC(ConverterMAC);
            cboBaudRate2.Items.Clear();
            cboBaudRate2.Items.Add("2400");
            cboBaudRate2.Items.Add("4800");
            cboBaudRate2.Items.Add("9600");
            cboBaudRate2.Items.Add("19200");
            cboBaudRate2.Items.Add("38400");
            cboBaudRate2.Items.Add("57600");
            cboBaudRate2.Items.Add("115200");


            // Preselects the rate whose code equals BaudRateSerial2REG; without a match no item is
            // selected and cboBaudRate2.ValueMember stays empty.
            for (int i=0; i<7; i++)
            {
                if (this.Serial2REGValues[i] ==  BaudRateSerial2REG)
                {
                    cboBaudRate2.SelectedIndex = i;
                    break;
                }
            }
            txtRegRxTimeout.Text = Convert.ToString(byRegRxTimeoutIn10Ms);
            txtRegIntercharTimeout.Text = Convert.ToString(byRegInterCharInTimeout10Ms);
            txtRegSyncCycleRepeats.Text = Convert.ToString(byRegSyncCycleRepeats);
            txtRegPollCmdRepeats.Text = Convert.ToString(byRegPollCmdRepeats);
            txtRegWaitAfterAnswerReceived.Text = Convert.ToString(byRegWaitAfterAnswerReceptionInMs);

            txtTimeCycSend.Text = Convert.ToString(wTimeCycSend);

            // Overwrites the ConverterPort value written above, so the box shows wPort, 1023 until
            // a block has been read.
            txtTK400NewPort.Text = Convert.ToString(wPort);
            
            StatusLabel.Text = "ready";
        }

        /// <summary>
        /// Puts the form back to the values held in the properties: refills the address boxes,
        /// restores the three REG timing defaults, selects rate index 6, clears the version and
        /// disables sending. MAC boxes and txtOldUDPPort keep their text.
        /// </summary>
        public void RewriteTextboxes()
        {
            // Fill Converter textboxes
            ParseConverterIP(ConverterIP);
            txtTK400NewPort.Text = Convert.ToString(ConverterPort);
            txtTK400NewUDPPort.Text = Convert.ToString(ConverterUDPPort);
            ParseConverterDefaultGateway(ConverterDefaultGatewayIP);
            ParseSubnetMask(SubnetMask);
            ParseClientIP(CSOClientIP);

            // The all-zero client address means any client, so the four client boxes are disabled
            // to match the checked box.
            if(CSOClientIP == "0.0.0.0")
            {
                chkAcceptAnyClientIP.Checked = true;
                txtClientIP_MSB.Enabled = false;
                txtClientIP_2.Enabled = false;
                txtClientIP_3.Enabled = false;
                txtClientIP_LSB.Enabled = false;
            }
            else
            {
                chkAcceptAnyClientIP.Checked = false;
                txtClientIP_MSB.Enabled = true;
                txtClientIP_2.Enabled = true;
                txtClientIP_3.Enabled = true;
                txtClientIP_LSB.Enabled = true;
            }

            txtCSOVersionMajor.Text = "";
            txtCSOVersionMinor.Text = "";

            byRegRxTimeoutIn10Ms = 200;
            byRegInterCharInTimeout10Ms = 50;
            byRegWaitAfterAnswerReceptionInMs = 0;

            txtRegIntercharTimeout.Text = byRegInterCharInTimeout10Ms.ToString();
            txtRegRxTimeout.Text = byRegRxTimeoutIn10Ms.ToString();
            txtRegWaitAfterAnswerReceived.Text = byRegWaitAfterAnswerReceptionInMs.ToString();

            // Selecting index 6 makes cboBaudRate2_SelectedIndexChanged store Serial2REGValues[6]
            // in ValueMember whenever the index actually changes.
            cboBaudRate2.SelectedIndex = 6;



            btnNewParameters.Enabled = false;
            // While the combo is enabled, btnEnable_Click takes its disable branch, so the REG
            // controls are locked without the warning prompt.
            if (cboBaudRate2.Enabled) btnEnable_Click(null, EventArgs.Empty);
        }

        private void ParseConverterDefaultGateway(string IP)
        {
            try
            {
                string strBuffer = IP;

                txtTK400NewDefaultGatewayIP_MSB.Text = strBuffer.Substring(0, strBuffer.IndexOf(".", StringComparison.OrdinalIgnoreCase));
                strBuffer = strBuffer.Substring(strBuffer.IndexOf(".", StringComparison.OrdinalIgnoreCase) + 1);

                txtTK400NewDefaultGatewayIP_2.Text = strBuffer.Substring(0, strBuffer.IndexOf(".", StringComparison.OrdinalIgnoreCase));
                strBuffer = strBuffer.Substring(strBuffer.IndexOf(".", StringComparison.OrdinalIgnoreCase) + 1);

                txtTK400NewDefaultGatewayIP_3.Text = strBuffer.Substring(0, strBuffer.IndexOf(".", StringComparison.OrdinalIgnoreCase));
                strBuffer = strBuffer.Substring(strBuffer.IndexOf(".", StringComparison.OrdinalIgnoreCase) + 1);

                txtTK400NewDefaultGatewayIP_LSB.Text = strBuffer;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Joins the six MAC boxes with dashes; the text is not checked here, so empty boxes give
        /// consecutive dashes.
        /// </summary>
        private string MergeConverterMAC()
        {
            string myMAC = "";
            try
            {
                myMAC = txtTK400MAC1.Text + "-" +
                        txtTK400MAC2.Text + "-" +
                        txtTK400MAC3.Text + "-" +
                        txtTK400MAC4.Text + "-" +
                        txtTK400MAC5.Text + "-" +
                        txtTK400MAC6.Text + "";
                return myMAC;
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Joins the four New IP boxes with dots. CheckIPConfig compares this text with txtIP.Text,
        /// and several callers parse it into the IP fields.
        /// </summary>
        private string MergeConverterIP()
        {
            string myIP = "";
            try
            {
                myIP =  txtTK400NewIP_MSB.Text + "." + 
                        txtTK400NewIP_2.Text + "." +
                        txtTK400NewIP_3.Text + "." +
                        txtTK400NewIP_LSB.Text + "";
                return myIP;                       
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Same splitting as ParseConverterDefaultGateway, into the four subnet mask boxes.
        /// </summary>
        private void ParseSubnetMask(string Mask)
        {
            try
            {
                string strBuffer = Mask;


                txtTK400NewSubnetMask_MSB.Text = strBuffer.Substring(0, strBuffer.IndexOf(".", StringComparison.OrdinalIgnoreCase));
                strBuffer = strBuffer.Substring(strBuffer.IndexOf(".", StringComparison.OrdinalIgnoreCase) + 1);

                txtTK400NewSubnetMask_2.Text = strBuffer.Substring(0, strBuffer.IndexOf(".", StringComparison.OrdinalIgnoreCase));
                strBuffer = strBuffer.Substring(strBuffer.IndexOf(".", StringComparison.OrdinalIgnoreCase) + 1);

                txtTK400NewSubnetMask_3.Text = strBuffer.Substring(0, strBuffer.IndexOf(".", StringComparison.OrdinalIgnoreCase));
                strBuffer = strBuffer.Substring(strBuffer.IndexOf(".", StringComparison.OrdinalIgnoreCase) + 1);

                txtTK400NewSubnetMask_LSB.Text = strBuffer;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Checks only the shape: five dashes in sequence. A missing dash makes IndexOf return -1,
        /// Substring throws and the result is false; null fails the same way. The groups themselves
        /// are not checked for hex digits.
        /// </summary>
        private bool TryParseConverterMAC(string MAC)
        {
            try
            {
                string strBuffer = MAC;
                string strDummy;

                strDummy = strBuffer.Substring(0, strBuffer.IndexOf("-", StringComparison.OrdinalIgnoreCase));
                strBuffer = strBuffer.Substring(strBuffer.IndexOf("-", StringComparison.OrdinalIgnoreCase) + 1);

                strDummy = strBuffer.Substring(0, strBuffer.IndexOf("-", StringComparison.OrdinalIgnoreCase));
                strBuffer = strBuffer.Substring(strBuffer.IndexOf("-", StringComparison.OrdinalIgnoreCase) + 1);

                strDummy = strBuffer.Substring(0, strBuffer.IndexOf("-", StringComparison.OrdinalIgnoreCase));
                strBuffer = strBuffer.Substring(strBuffer.IndexOf("-", StringComparison.OrdinalIgnoreCase) + 1);

                strDummy = strBuffer.Substring(0, strBuffer.IndexOf("-", StringComparison.OrdinalIgnoreCase));
                strBuffer = strBuffer.Substring(strBuffer.IndexOf("-", StringComparison.OrdinalIgnoreCase) + 1);

                strDummy = strBuffer.Substring(0, strBuffer.IndexOf("-", StringComparison.OrdinalIgnoreCase));
                strBuffer = strBuffer.Substring(strBuffer.IndexOf("-", StringComparison.OrdinalIgnoreCase) + 1);

                strDummy = strBuffer;

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Splits at each dash into the six MAC boxes; at the first missing dash it stops, and the
        /// remaining boxes keep their old text.
        /// </summary>
        private void ParseConverterMAC(string MAC)
        {
            try
            {
                string strBuffer = MAC;


                txtTK400MAC1.Text = strBuffer.Substring(0, strBuffer.IndexOf("-", StringComparison.OrdinalIgnoreCase));
                strBuffer = strBuffer.Substring(strBuffer.IndexOf("-", StringComparison.OrdinalIgnoreCase) + 1);

                txtTK400MAC2.Text = strBuffer.Substring(0, strBuffer.IndexOf("-", StringComparison.OrdinalIgnoreCase));
                strBuffer = strBuffer.Substring(strBuffer.IndexOf("-", StringComparison.OrdinalIgnoreCase) + 1);

                txtTK400MAC3.Text = strBuffer.Substring(0, strBuffer.IndexOf("-", StringComparison.OrdinalIgnoreCase));
                strBuffer = strBuffer.Substring(strBuffer.IndexOf("-", StringComparison.OrdinalIgnoreCase) + 1);

                txtTK400MAC4.Text = strBuffer.Substring(0, strBuffer.IndexOf("-", StringComparison.OrdinalIgnoreCase));
                strBuffer = strBuffer.Substring(strBuffer.IndexOf("-", StringComparison.OrdinalIgnoreCase) + 1);

                txtTK400MAC5.Text = strBuffer.Substring(0, strBuffer.IndexOf("-", StringComparison.OrdinalIgnoreCase));
                strBuffer = strBuffer.Substring(strBuffer.IndexOf("-", StringComparison.OrdinalIgnoreCase) + 1);

                txtTK400MAC6.Text = strBuffer;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same splitting as ParseConverterDefaultGateway, into the four client address boxes.
        /// </summary>
        private void ParseClientIP(string IP)
        {
            try
            {
                string strBuffer = IP;

                txtClientIP_MSB.Text = strBuffer.Substring(0,strBuffer.IndexOf(".", StringComparison.OrdinalIgnoreCase));
                strBuffer = strBuffer.Substring(strBuffer.IndexOf(".", StringComparison.OrdinalIgnoreCase) + 1);

                txtClientIP_2.Text = strBuffer.Substring(0, strBuffer.IndexOf(".", StringComparison.OrdinalIgnoreCase));
                strBuffer = strBuffer.Substring(strBuffer.IndexOf(".", StringComparison.OrdinalIgnoreCase) + 1);

                txtClientIP_3.Text = strBuffer.Substring(0, strBuffer.IndexOf(".", StringComparison.OrdinalIgnoreCase));
                strBuffer = strBuffer.Substring(strBuffer.IndexOf(".", StringComparison.OrdinalIgnoreCase) + 1);

                txtClientIP_LSB.Text = strBuffer;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same splitting as ParseConverterDefaultGateway, into the four New IP boxes.
        /// </summary>
        private void ParseConverterIP(string IP)
        {
            try
            {
                string strBuffer = IP;

                txtTK400NewIP_MSB.Text = strBuffer.Substring(0, strBuffer.IndexOf(".", StringComparison.OrdinalIgnoreCase));
                strBuffer = strBuffer.Substring(strBuffer.IndexOf(".", StringComparison.OrdinalIgnoreCase) + 1);

                txtTK400NewIP_2.Text = strBuffer.Substring(0, strBuffer.IndexOf(".", StringComparison.OrdinalIgnoreCase));
                strBuffer = strBuffer.Substring(strBuffer.IndexOf(".", StringComparison.OrdinalIgnoreCase) + 1);

                txtTK400NewIP_3.Text = strBuffer.Substring(0, strBuffer.IndexOf(".", StringComparison.OrdinalIgnoreCase));
                strBuffer = strBuffer.Substring(strBuffer.IndexOf(".", StringComparison.OrdinalIgnoreCase) + 1);

                txtTK400NewIP_LSB.Text = strBuffer;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Shows the selected adapter's description, first IPv4 unicast address and operational
        /// status. txtIP becomes the bind address of every socket, so for an adapter with only IPv6
        /// addresses it stays empty and ResetConverter and GetParameters stop with InvalidLocalIP.
        /// </summary>
        private void cboNetCon_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Present only ip adresses of version IP4
            txtDescription.Text = myNetworkAdapters[cboNetCon.SelectedIndex].Description;
            IPInterfaceProperties IpProp = myNetworkAdapters[cboNetCon.SelectedIndex].GetIPProperties();
            // Parse ip address of the nettwork adapter
            txtIP.Text = "";
            if (IpProp.UnicastAddresses.Count > 0)
            {
                IPAddress ip;
                for (int i = 0; i < IpProp.UnicastAddresses.Count; i++)
                {
                    string dr = null;
                    // If its a valid address
                    if (IPAddress.TryParse(Convert.ToString(IpProp.UnicastAddresses[i].Address), out ip))
                    {
                        // Check address version
                        switch (ip.AddressFamily)
                        {
                            case System.Net.Sockets.AddressFamily.InterNetwork:
                                dr = Convert.ToString(IpProp.UnicastAddresses[i].Address);
                                break;
                            case System.Net.Sockets.AddressFamily.InterNetworkV6:
                                dr = null;
                                break;
                        }
                        // If ip address of version IP4 write it to the textbox 
                        if (dr!=null)
                        {
                            // Stops at the first IPv4 address, so an adapter with several shows
                            // only the first.
                            txtIP.Text = Convert.ToString(IpProp.UnicastAddresses[i].Address);
                            break;
                        }
                    }
                }
            }
            else {
                txtIP.Text = "";
            }
            txtStatus.Text = Convert.ToString(myNetworkAdapters[cboNetCon.SelectedIndex].OperationalStatus);
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void checkAdvancedOptions_CheckedChanged(object sender, EventArgs e)
        {
           
        }

        /// <summary>
        /// Checksum of the IP block in the order it occupies bytes 6 to 40 of ResetConverter's
        /// newIPparameters: identifier, address, mask, gateway, then the TCP and UDP ports each
        /// split high byte first. A change to that layout has to be made here as well.
        /// </summary>
        private UInt16 GetNewParametersCRC()
        {
            Utility.InitCRC();
            Utility.SaveParameter("New_IP_Parameters", "IDENT_CHANGE_IP", IDENT_CHANGE_IP, false, true);
            Utility.SaveParameter("New_IP_Parameters", "txtTK400NewIP_MSB", Convert.ToByte(txtTK400NewIP_MSB.Text), false, true);
            Utility.SaveParameter("New_IP_Parameters", "txtTK400NewIP_2", Convert.ToByte(txtTK400NewIP_2.Text), false, true);
            Utility.SaveParameter("New_IP_Parameters", "txtTK400NewIP_3", Convert.ToByte(txtTK400NewIP_3.Text), false, true);
            Utility.SaveParameter("New_IP_Parameters", "txtTK400NewIP_LSB", Convert.ToByte(txtTK400NewIP_LSB.Text), false, true);
            Utility.SaveParameter("New_IP_Parameters", "txtTK400NewSubnetMask_MSB", Convert.ToByte(txtTK400NewSubnetMask_MSB.Text), false, true);
            Utility.SaveParameter("New_IP_Parameters", "txtTK400NewSubnetMask_2", Convert.ToByte(txtTK400NewSubnetMask_2.Text), false, true);
            Utility.SaveParameter("New_IP_Parameters", "txtTK400NewSubnetMask_3", Convert.ToByte(txtTK400NewSubnetMask_3.Text), false, true);
            Utility.SaveParameter("New_IP_Parameters", "txtTK400NewSubnetMask_LSB", Convert.ToByte(txtTK400NewSubnetMask_LSB.Text), false, true);
            Utility.SaveParameter("New_IP_Parameters", "txtTK400NewDefaultGatewayIP_MSB", Convert.ToByte(txtTK400NewDefaultGatewayIP_MSB.Text), false, true);
            Utility.SaveParameter("New_IP_Parameters", "txtTK400NewDefaultGatewayIP_2", Convert.ToByte(txtTK400NewDefaultGatewayIP_2.Text), false, true);
            Utility.SaveParameter("New_IP_Parameters", "txtTK400NewDefaultGatewayIP_3", Convert.ToByte(txtTK400NewDefaultGatewayIP_3.Text), false, true);
            Utility.SaveParameter("New_IP_Parameters", "txtTK400NewDefaultGatewayIP_LSB", Convert.ToByte(txtTK400NewDefaultGatewayIP_LSB.Text), false, true);
            // A port of 1023 is 0x03FF, giving 3 for the high byte and 255 for the low byte.
            Utility.SaveParameter("New_IP_Parameters", "txtTK400NewPort", Convert.ToByte((Convert.ToUInt16(txtTK400NewPort.Text) & 0xFF00) >> 8), false, true);
            Utility.SaveParameter("New_IP_Parameters", "txtTK400NewPort", Convert.ToByte((Convert.ToUInt16(txtTK400NewPort.Text) & 0x00FF)), false, true);
            Utility.SaveParameter("New_IP_Parameters", "txtTK400NewUDPPort", Convert.ToByte((Convert.ToUInt16(txtTK400NewUDPPort.Text) & 0xFF00) >> 8), false, true);
            Utility.SaveParameter("New_IP_Parameters", "txtTK400NewUDPPort", Convert.ToByte((Convert.ToUInt16(txtTK400NewUDPPort.Text) & 0x00FF)), false, true);
            // Keeps the low 16 bits and swaps the bytes: 0x1234 becomes 0x3412, and ResetConverter
            // then writes 0x34 at byte 41 and 0x12 at byte 42, so the original low byte goes
            // first.
            UInt16 wNewParametersCRC = Convert.ToUInt16(Utility.GetCRC() & 0x0000FFFF);
            wNewParametersCRC = Convert.ToUInt16(((wNewParametersCRC & 0x00FF) << 8) + ((wNewParametersCRC & 0xFF00) >> 8));
            return wNewParametersCRC;
        }

        /// <summary>
        /// Checks that the new converter address differs from the local adapter address, that the
        /// mask is contiguous and that both addresses lie in the same network. The first test
        /// compares text, so only identical spelling counts as equal. Any exception inside yields
        /// ElseError.
        /// </summary>
        private IpCheckEnum CheckIPConfig(IPAddress SourceIP, IPAddress DestinationIP, IPAddress Mask)
        {
            try
            {
                string MyIP = MergeConverterIP();

                if(MyIP==txtIP.Text) return IpCheckEnum.IPEqualError;

                byte[] s = SourceIP.GetAddressBytes();
                byte[] d = DestinationIP.GetAddressBytes();
                byte[] m = Mask.GetAddressBytes();
                bool maskstart = true;
                for (int i = 0; i < 32; i++)
                {
                    if ((m[i / 8] & (0x80 >> (i % 8))) == 0)
                    {
                        maskstart = false;
                    }
                    else
                    {
                        if (!maskstart)
                            return IpCheckEnum.MaskError;
                    }
                }
                for (int i = 0; i < 4; i++)
                {
                    if ((s[i] & m[i]) != (d[i] & m[i]))
                        return IpCheckEnum.IPError;
                }
                return IpCheckEnum.IPMaskOK;
            }
            catch
            {
                return IpCheckEnum.ElseError;
            }

        }

        /// <summary>
        /// Sends the edited addresses and parameter block to the device found by its MAC and waits
        /// until it reports flashing. The order is: check local and new addresses, check the
        /// address plan, re-read the device, build the IP block and its checksum, copy the
        /// textboxes into the fields, compose the block, broadcast, wait. Returns true only after
        /// FLASHING OK carrying the same MAC.
        /// </summary>
        private bool ResetConverter()
        {
            // txtIP holds the address of the adapter selected in cboNetCon; it becomes the bind
            // address below.
            if (!IPAddress.TryParse(txtIP.Text, out IPL))
            {
                MessageBox.Show(GetString("InvalidLocalIP"));
                return false;
            }

            if (!IPAddress.TryParse(MergeConverterIP(), out IPR))
            {
                MessageBox.Show(GetString("InvalidIP"));
                return false;
            }

            // Check IP configuration
            // -------------------------
            // IP is not corect (different newtwork or broadcast address)
            DialogResult result;
            // IPAddress.Parse throws on unreadable mask text before CheckIPConfig is reached.
            switch (CheckIPConfig(IPL, IPR, IPAddress.Parse(txtTK400NewSubnetMask_MSB.Text + "." +
                                                            txtTK400NewSubnetMask_2.Text + "." +
                                                            txtTK400NewSubnetMask_3.Text + "." +
                                                            txtTK400NewSubnetMask_LSB.Text)))
            {
                case IpCheckEnum.ElseError:
                    MessageBox.Show("Error in required IP configuration");
                    return false;
                case IpCheckEnum.IPError:
                    // An address outside the local network only warns: OK continues, anything else
                    // returns false.
                    result = MessageBox.Show(this.GetString("InvalidIPCSO"), this.GetString("Warning"), MessageBoxButtons.OKCancel);
                    
                    if (result != DialogResult.OK) return false;
                    break;
                case IpCheckEnum.MaskError:
                    MessageBox.Show(GetString("InvalidMaskCSO"));
                    return false;
                case IpCheckEnum.IPEqualError:
                    MessageBox.Show(GetString("InvalidIPEqual"));
                    return false;

                default: break;
            }
            // ------ End of check

            if(!GetParameters(false))
            {
                // The silent GetParameters call first proves the device answers and refreshes
                // hasACL and the fields the form cannot edit, which ComposeCSOParameters later
                // sends back.
                MessageBox.Show(GetString("NoConnection"));
                return false;
            }
            
            // Each status change is followed by DoEvents so it paints before the blocking socket
            // calls.
            Cursor.Current = Cursors.WaitCursor;
            Application.DoEvents();
            StatusLabel.Text = "resetting MAC " + MergeConverterMAC() + "...";
            Application.DoEvents();

            // send broadcast "reset" packet with new IP parameters
            Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            // Broadcast has to be enabled for SendTo to IPAddress.Broadcast; the device is
            // selected by MAC, so its current address need not be reachable.
            socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, true);
            socket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.DontFragment, true);
            try
            {
                // Binding to the local adapter address makes the broadcast leave through the
                // adapter chosen in cboNetCon.
                IPEndPoint ep = new IPEndPoint(IPL, 0);
                socket.Bind(ep);
            }
            catch (Exception e)
            {
                MessageBox.Show(GetString("InvalidSocketOperation"));
                socket.Close();
                return false;
            }

            // Broadcasts go to the port in txtOldUDPPort, where the device listens now; the new
            // UDP port only travels inside the packet.
            IPEndPoint Broadcast = new IPEndPoint(IPAddress.Broadcast, Convert.ToInt32(txtOldUDPPort.Text));
            IPEndPoint TargetDevice = new IPEndPoint(IPR, Convert.ToInt32(txtTK400NewUDPPort.Text));
            IPEndPoint SenderInfo = new IPEndPoint(IPAddress.Any, 0);



            // Taken from the textboxes before SaveCSOParameters runs, over the same bytes that are
            // placed at 6 to 40 below.
            UInt16 wNewParametersCRC = GetNewParametersCRC();

            byte[] sendbuf;
            byte[] newIPparameters;

            byte[] receivebuf;
            int rc;

            sendbuf = Encoding.ASCII.GetBytes("CSOMAC&IP");
            
            //Default size for PQI - no ACL; extended if hasACL set
            if (hasACL) wFullBlockSize = 143; else wFullBlockSize = 123;


            // Packet size is the 9-character header, the 43-byte IP block and the parameter block:
            // 52 + 123 = 175 bytes, or 195 in the 143-byte ACL layout. wFullBlockSize is set above
            // before ComposeCSOParameters because that method writes it into the block.
            Array.Resize(ref sendbuf, sendbuf.Length + 24 + 19 + wFullBlockSize);

            // IP block layout: MAC at 0 to 5, identifier at 6 to 24, address 25 to 28, mask 29 to
            // 32, gateway 33 to 36, TCP port 37 and 38, UDP port 39 and 40, checksum 41 and 42.
            newIPparameters = new byte[43];
            // Each MAC box is parsed as hex with a 0x prefix, which Convert.ToByte accepts for
            // base 16: 1A gives 26.
            newIPparameters.SetValue(Convert.ToByte("0x"+ txtTK400MAC1.Text, 16), 0);
            newIPparameters.SetValue(Convert.ToByte("0x"+ txtTK400MAC2.Text, 16), 1);
            newIPparameters.SetValue(Convert.ToByte("0x"+ txtTK400MAC3.Text, 16), 2);
            newIPparameters.SetValue(Convert.ToByte("0x"+ txtTK400MAC4.Text, 16), 3);
            newIPparameters.SetValue(Convert.ToByte("0x"+ txtTK400MAC5.Text, 16), 4);
            newIPparameters.SetValue(Convert.ToByte("0x"+ txtTK400MAC6.Text, 16), 5);
            // Strings.Mid is 1-based, so i - 5 runs from 1 to 19 and copies the identifier's 19
            // characters into bytes 6 to 24.
            for (int i = 6; i < 25; i++)
            {
                newIPparameters.SetValue((byte)Strings.Asc(Strings.Mid(IDENT_CHANGE_IP, i - 5, 1)), i);
            }
            newIPparameters.SetValue(Convert.ToByte(txtTK400NewIP_MSB.Text), 25);
            newIPparameters.SetValue(Convert.ToByte(txtTK400NewIP_2.Text), 26);
            newIPparameters.SetValue(Convert.ToByte(txtTK400NewIP_3.Text), 27);
            newIPparameters.SetValue(Convert.ToByte(txtTK400NewIP_LSB.Text), 28);
            newIPparameters.SetValue(Convert.ToByte(txtTK400NewSubnetMask_MSB.Text), 29);
            newIPparameters.SetValue(Convert.ToByte(txtTK400NewSubnetMask_2.Text), 30);
            newIPparameters.SetValue(Convert.ToByte(txtTK400NewSubnetMask_3.Text), 31);
            newIPparameters.SetValue(Convert.ToByte(txtTK400NewSubnetMask_LSB.Text), 32);
            newIPparameters.SetValue(Convert.ToByte(txtTK400NewDefaultGatewayIP_MSB.Text), 33);
            newIPparameters.SetValue(Convert.ToByte(txtTK400NewDefaultGatewayIP_2.Text), 34);
            newIPparameters.SetValue(Convert.ToByte(txtTK400NewDefaultGatewayIP_3.Text), 35);
            newIPparameters.SetValue(Convert.ToByte(txtTK400NewDefaultGatewayIP_LSB.Text), 36);
            newIPparameters.SetValue(Convert.ToByte((Convert.ToUInt16(txtTK400NewPort.Text) & 0xFF00) >> 8), 37);
            newIPparameters.SetValue(Convert.ToByte(Convert.ToUInt16(txtTK400NewPort.Text) & 0x00FF), 38);
            newIPparameters.SetValue(Convert.ToByte((Convert.ToUInt16(txtTK400NewUDPPort.Text) & 0xFF00) >> 8), 39);
            newIPparameters.SetValue(Convert.ToByte(Convert.ToUInt16(txtTK400NewUDPPort.Text) & 0x00FF), 40);
            newIPparameters.SetValue(Convert.ToByte((Convert.ToUInt16(wNewParametersCRC) & 0xFF00) >> 8), 41);
            newIPparameters.SetValue(Convert.ToByte(Convert.ToUInt16(wNewParametersCRC) & 0x00FF), 42);

            // The IP block occupies bytes 9 to 51, right after the 9-character CSOMAC&IP header.
            Array.Copy(newIPparameters, 0, sendbuf, 9, 43);

            // SaveCSOParameters runs after GetParameters has refreshed the fields, so textbox
            // values win for the editable fields while the others keep the device's values.
            SaveCSOParameters();
            ComposeCSOParameters();

            // Copies the first wFullBlockSize - 2 bytes of Utility.bDataArray, 121 or 141, to byte
            // 52 onward, leaving the last two bytes of the packet for wCRC.
            Array.Copy(Utility.bDataArray, 0, sendbuf, 52, wFullBlockSize - 2);
            int aclOffset = 0;
            if (hasACL) aclOffset = 20;
            // The checksum lands in the packet's last two bytes: 173 and 174 for 175 bytes, 193
            // and 194 with the ACL offset of 20.
            sendbuf.SetValue(Convert.ToByte((Convert.ToUInt16(wCRC) & 0xFF00) >> 8), 173+aclOffset);
            sendbuf.SetValue(Convert.ToByte(Convert.ToUInt16(wCRC) & 0x00FF), 174+aclOffset);
            
            try
            {
                // One broadcast; if SendTo throws, its message is shown, the socket closed and
                // false returned.
                rc = socket.SendTo(sendbuf, Broadcast);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                socket.Close();
                return false;
            }

            // From here on only the first three bytes, CSO, are broadcast as the reply to each
            // CSOMAC&IPOK.
            Array.Resize(ref sendbuf, 3);

            string ResponseMAC;
            bool ConfirmationReceived = false;

            receivebuf = new byte[250];

            bool blAcked=false;
            EndPoint Remote = SenderInfo;

            // Each receive waits up to 10 s; a timeout or socket error ends with MsgFail and
            // false. Replies that match neither header are ignored and the wait starts over.
            while (true)
            {
                socket.ReceiveTimeout = 10000;
                try
                {
                    rc = socket.ReceiveFrom(receivebuf, ref Remote);
                }
                catch
                {
                    StatusLabel.Text = "no response from MAC " + MergeConverterMAC();
                    socket.Close();
                    Cursor.Current = Cursors.Default;
                    MessageBox.Show(this.GetString("MsgFail"));
                    return false;
                }

                if (rc == 0)
                {
                    StatusLabel.Text = "Response from MAC " + MergeConverterMAC() + " not OK";
                    socket.Close();
                    Cursor.Current = Cursors.Default;
                    return false;
                }

                //Received something
                ResponseMAC = Encoding.ASCII.GetString(receivebuf, 0, 11);
                // CSOMAC&IPOK and FLASHING OK are both 11 characters, the length decoded above;
                // the sender's MAC follows at bytes 11 to 16.
                if (ResponseMAC == "CSOMAC&IPOK")
                { 
                    // Once acknowledged, every further OK is answered with the 3-byte packet
                    // again, whatever MAC it carries, until FLASHING OK arrives.
                    if (blAcked) 
                    {   rc = socket.SendTo(sendbuf, Broadcast);
                        continue;
                    }
                    // Only an OK carrying the MAC from the six boxes counts; an OK from another
                    // device before that is ignored.
                    if (receivebuf[11] == Convert.ToByte("0x" + txtTK400MAC1.Text, 16) &&
                        receivebuf[12] == Convert.ToByte("0x" + txtTK400MAC2.Text, 16) && 
                        receivebuf[13] == Convert.ToByte("0x" + txtTK400MAC3.Text, 16) && 
                        receivebuf[14] == Convert.ToByte("0x" + txtTK400MAC4.Text, 16) && 
                        receivebuf[15] == Convert.ToByte("0x" + txtTK400MAC5.Text, 16) && 
                        receivebuf[16] == Convert.ToByte("0x" + txtTK400MAC6.Text, 16))
                    {
                        blAcked = true;
                        StatusLabel.Text = "MAC " + MergeConverterMAC() + " reception confirmed";
                        rc = socket.SendTo(sendbuf, Broadcast);
                        Application.DoEvents();
                        continue;
                    }
                    continue;
                }
                // FLASHING OK with the expected MAC ends the loop with success; with any other MAC
                // the method returns false.
                if (ResponseMAC == "FLASHING OK")
                {
                    if (receivebuf[11] == Convert.ToByte("0x" + txtTK400MAC1.Text, 16) &&
                        receivebuf[12] == Convert.ToByte("0x" + txtTK400MAC2.Text, 16) &&
                        receivebuf[13] == Convert.ToByte("0x" + txtTK400MAC3.Text, 16) &&
                        receivebuf[14] == Convert.ToByte("0x" + txtTK400MAC4.Text, 16) &&
                        receivebuf[15] == Convert.ToByte("0x" + txtTK400MAC5.Text, 16) &&
                        receivebuf[16] == Convert.ToByte("0x" + txtTK400MAC6.Text, 16))
                        StatusLabel.Text = "MAC " + MergeConverterMAC() + " flashing OK";
                    else
                    {
                        socket.Close();
                        Cursor.Current = Cursors.Default;
                        return false;
                    }
                    break;
                }
            }

            Cursor.Current = Cursors.Default;
            socket.Close();

            return true;
        }
      
        /// <summary>
        /// Sends a text file to the converter over TCP: trims the OPENCOM/CLOSECOM framing,
        /// connects from the local adapter to the converter's address and TCP port, handshakes with
        /// the IDENT texts, sends the body in 2048-character chunks and waits for IDENT_SUCCESS.
        /// After success it waits for the restart and clears the converter from the ARP cache.
        /// Results only go to StatusLabel and message boxes.
        /// </summary>
        private void DownloadFile(string FileName)
        {
            string response;
            string BodyBuffer;
            byte[] ByteBuffer;
            byte[] receivebuffer;
            Int64 FileSize = 0;


            Cursor.Current = Cursors.WaitCursor;

            try
            {
                StatusLabel.Text = "reading data file";
                //Read the register file
                BodyBuffer=File.ReadAllText(FileName);
                
                // Find data segment (":020000040000FA\r\n")
                if (Strings.InStr(BodyBuffer, "OPENCOM", CompareMethod.Text) == 1)
                {   BodyBuffer = Strings.Right(BodyBuffer, Strings.Len(BodyBuffer) - (Strings.InStr(BodyBuffer, ":", CompareMethod.Text) - 1));
                    // InStr is 1-based and 0 means not found, so 1 means the text starts with the
                    // searched string. Text before the first colon has just been dropped; if what
                    // remains does not start with :0200000400, the first line is dropped as well,
                    // the + 1 also removing the \n after \r.
                    if (Strings.InStr(BodyBuffer, ":0200000400", CompareMethod.Text) != 1)
                    { BodyBuffer = Strings.Right(BodyBuffer, Strings.Len(BodyBuffer) - (Strings.InStr(BodyBuffer, "\r", CompareMethod.Text) + 1)); }
                    // Keeps only the text before CLOSECOM when it is present.
                    if (Strings.InStr(BodyBuffer, "CLOSECOM", CompareMethod.Text) != 0)
                    { BodyBuffer = Strings.Left(BodyBuffer, Strings.InStr(BodyBuffer, "CLOSECOM", CompareMethod.Text) - 1); }
                }
                // Encoding.ASCII yields one byte per character, so this character count is also
                // the number of bytes sent.
                FileSize = Strings.Len(BodyBuffer);
                
                TRANSFER_STATE = TransferStatus.T_Connecting;
                StatusLabel.Text = "connecting...";
                Application.DoEvents();

                //Connect to converter
                
                // blocking mode for sockets
                mySocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                // Blocking socket with a 5 s send timeout; receives wait 5 s for the first
                // handshake and 10 s for the final one.
                mySocket.Blocking = true;
                mySocket.SendTimeout = 5000;
                // set buf lenght
                receivebuffer = new byte[mySocket.ReceiveBufferSize];

                // bind to local IP address
                IPAddress.TryParse(txtIP.Text, out IP);
                // use local m_clientSocket as the selected IP address
                IPEndPoint ipLocal = new IPEndPoint(IP, 0);
                // bind to the selected IP address
                mySocket.Bind(ipLocal);
                ipLocal = null;
                // connect to remote host
                IPAddress.TryParse(txtTK400NewIP_MSB.Text + "." +
                                                            txtTK400NewIP_2.Text + "." +
                                                            txtTK400NewIP_3.Text + "." +
                                                            txtTK400NewIP_LSB.Text, out IP);
                // IP now holds the converter address from the New IP boxes; the arp commands after
                // a successful transfer still use it.
                int con_port = Convert.ToInt32(txtTK400NewPort.Text);
                IPEndPoint ep = new IPEndPoint(IP, con_port);   
                mySocket.Connect(ep);
                ep = null;



                TRANSFER_STATE = TransferStatus.T_WaitForACK;
                StatusLabel.Text = "Handshaking...";
                Application.DoEvents();

                // Initial handshake - send identifier
                ByteBuffer = Encoding.ASCII.GetBytes(IDENT_DOWNLOAD);
                mySocket.Send(ByteBuffer);
                mySocket.ReceiveTimeout = 5000;
                // Only one Receive is read, and the reply is accepted when IDENT_READY appears
                // anywhere in it, compared without case because of CompareMethod.Text.
                int rc = mySocket.Receive(receivebuffer);
                response = Encoding.ASCII.GetString(receivebuffer, 0, rc);
                if (Strings.InStr(response, IDENT_READY, CompareMethod.Text) == 0)
                {
                    // Unexpected response
                    StatusLabel.Text = "Unexpected response";
                }
                else
                {
                    //Serve data from register
                    TRANSFER_STATE = TransferStatus.T_Download;
                    StatusLabel.Text = "Data transfer...";
                    Application.DoEvents();

                    
                    // Sends the body in WRITEBLOCKLENGTH pieces until FileSize reaches 0; 5000
                    // characters go out as 2048, 2048 and a final 904.
                    while (FileSize!=0)
                    {
                        // A full chunk: send exactly 2048 characters and cut them from the front
                        // of BodyBuffer; the shorter remainder goes through the else branch.
                        if (FileSize > WRITEBLOCKLENGTH)
                        {
                            ByteBuffer = Encoding.ASCII.GetBytes(Strings.Left(BodyBuffer, WRITEBLOCKLENGTH));
                            FileSize = FileSize - WRITEBLOCKLENGTH;

                            BodyBuffer = Strings.Right(BodyBuffer, Strings.Len(BodyBuffer) - WRITEBLOCKLENGTH);

                            mySocket.Send(ByteBuffer, WRITEBLOCKLENGTH, SocketFlags.None);
                            Application.DoEvents();
                        }
                        else
                        {
                            ByteBuffer = Encoding.ASCII.GetBytes(Strings.Left(BodyBuffer, Convert.ToInt32(FileSize)));
                            mySocket.Send(ByteBuffer, Convert.ToInt32(FileSize), SocketFlags.None);
                            Application.DoEvents();

                            FileSize = 0;
                        }
                    }

                    // Final handshake
                    TRANSFER_STATE = TransferStatus.T_Finish;
                    StatusLabel.Text = "Waiting for handshake...";
                    Application.DoEvents();

                    ByteBuffer = Encoding.ASCII.GetBytes(IDENT_TRANSM_COMPLETED);
                    mySocket.Send(ByteBuffer);
                    mySocket.ReceiveTimeout = 10000;
                    // Wait for "success" or "failure"
                    rc = mySocket.Receive(receivebuffer);
                    response = Encoding.ASCII.GetString(receivebuffer, 0, rc);
                    // Anything without IDENT_SUCCESS, IDENT_FAILURE included, only sets the status
                    // text.
                    if (Strings.InStr(response, IDENT_SUCCESS, CompareMethod.Text) == 0)
                    {
                        // Unexpected response (IDENT_FAILURE possible here also)
                        StatusLabel.Text = "Unexpected response";
                    }
                    else
                    {
                        //success - restarting CSO

                        // close sockets
                        StatusLabel.Text = "closing connection...";
                        // The TCP connection is shut down before the wait for the restart.
                        mySocket.Shutdown(SocketShutdown.Both);
                        mySocket.Close();

                        // Wait 1 second for CSO to restart
                        timer1.Interval = 1000;
                        // Pauses 1 s through timer1 while pumping messages, so the window stays
                        // responsive while the device restarts.
                        boWaitTimeout = false;
                        timer1.Start();
                        while (boWaitTimeout == false)
                        {
                            System.Windows.Forms.Application.DoEvents();
                        }
                        timer1.Stop();

                        // Deletes the converter's ARP entry, waits 1.5 s and reads the cache. If
                        // the address is still listed, TryCounter allows another pass: counts 1
                        // and 2 continue, 3 breaks, so at most three deletes.
                        int TryCounter = 0;
                        while (true)
                        {
                            // Remove converter from ARP cache
                            rc = ExecuteARPCommand("-d " + IP.ToString(), 0);
                            // A non-zero arp exit code is only shown; the sequence continues.
                            if (rc != 0) MessageBox.Show(rc.ToString());

                            // Wait 1.5 seconds before reading the ARP cache
                            timer1.Interval = 1500;
                            boWaitTimeout = false;
                            timer1.Start();
                            while (boWaitTimeout == false)
                            {
                                System.Windows.Forms.Application.DoEvents();
                            }
                            timer1.Stop();

                            // Read ARP cache
                            rc = ExecuteARPCommand("-a ", 0);
                            if (rc != 0) MessageBox.Show(rc.ToString());

                            if (Strings.InStr(arpS, IP.ToString(), CompareMethod.Text) != 0)
                            {
                                // Try max 3x
                                TryCounter = TryCounter + 1;
                                if (TryCounter < 3) continue;
                            }
                            break;
                        }

                        StatusLabel.Text = "ready";
                        MessageBox.Show(GetString("MsgSuccess"));
                    }
                    
                }

                Cursor.Current = Cursors.Default;
                return;

            }
            catch (Exception ex)
            {

                // On any exception the socket is shut down only if it reports Connected, and the
                // exception text becomes the status.
                if (mySocket.Connected)
                {
                    mySocket.Shutdown(SocketShutdown.Both);
                    mySocket.Close();
                }
                Cursor.Current = Cursors.Default;
                StatusLabel.Text = ex.Message;
                return;
            }
        }


        /// <summary>
        /// Runs arp with the given arguments in a hidden window and captures standard output into
        /// arpS. Timeout 0 waits without limit; otherwise it waits that many milliseconds and
        /// leaves arpS empty if arp is still running. Returns arp's exit code.
        /// </summary>
        private int ExecuteARPCommand(string command, int Timeout)
        {
            System.Diagnostics.ProcessStartInfo procStartInfo =
            new System.Diagnostics.ProcessStartInfo("arp", command);

            procStartInfo.CreateNoWindow = true;
            procStartInfo.UseShellExecute = false;
            //Redirect Standardoutput to get the result (string)
            procStartInfo.RedirectStandardOutput = true;

            System.Diagnostics.Process proc = System.Diagnostics.Process.Start(procStartInfo);
            System.IO.StreamReader output=proc.StandardOutput;
            if (Timeout == 0) proc.WaitForExit(); else proc.WaitForExit(Timeout);
            if (proc.HasExited)
            {
                string result = output.ReadToEnd();
                arpS = result;
            }
            else arpS = "";
            int Exit = proc.ExitCode;
            proc.Close();
            return Exit;

        }

        /// <summary>
        /// Shows MsgSuccess only when ResetConverter returns true; its failure paths have already
        /// shown a message or set the status.
        /// </summary>
        private bool ResetConverterAndChangeParameters()
        {
            if (ResetConverter())
            {
                MessageBox.Show(GetString("MsgSuccess"));
                return true;
            }
            else
            {
                return false;
            }
        }

        private void btnTransferFile_Click(object sender, EventArgs e)
        {
        }

        private void ResetConverterAndDownload()
        {
            ResetConverter();
        }

        private void btnSelectFile_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Copies every editable textbox into the string properties and the byte and word fields.
        /// Convert.ToByte and Convert.ToUInt16 throw on empty or out-of-range text, and assignments
        /// made before the failing one stay in place.
        /// </summary>
        private void SaveCSOParameters()
        {
            ConverterIP = txtTK400NewIP_MSB.Text + "." +
                      txtTK400NewIP_2.Text + "." +
                      txtTK400NewIP_3.Text + "." +
                      txtTK400NewIP_LSB.Text;
            ConverterDefaultGatewayIP = txtTK400NewDefaultGatewayIP_MSB.Text + "." +
                                        txtTK400NewDefaultGatewayIP_2.Text + "." +
                                        txtTK400NewDefaultGatewayIP_3.Text + "." +
                                        txtTK400NewDefaultGatewayIP_LSB.Text;
            SubnetMask = txtTK400NewSubnetMask_MSB.Text + "." +
                         txtTK400NewSubnetMask_2.Text + "." +
                         txtTK400NewSubnetMask_3.Text + "." +
                         txtTK400NewSubnetMask_LSB.Text;
            ConverterPort = Convert.ToInt32(txtTK400NewPort.Text);
            ConverterUDPPort = Convert.ToInt32(txtTK400NewUDPPort.Text);

            byRegRxTimeoutIn10Ms = Convert.ToByte(txtRegRxTimeout.Text);
            byRegInterCharInTimeout10Ms = Convert.ToByte(txtRegIntercharTimeout.Text);
            byRegSyncCycleRepeats = Convert.ToByte(txtRegSyncCycleRepeats.Text);
            byRegPollCmdRepeats = Convert.ToByte(txtRegPollCmdRepeats.Text);
            byRegWaitAfterAnswerReceptionInMs = Convert.ToByte(txtRegWaitAfterAnswerReceived.Text);

            wTimeCycSend = Convert.ToUInt16(txtTimeCycSend.Text);

            // Only element 0 of each client address array comes from the form; elements 1 to 5
            // keep what GetParameters read.
            byRemoteAddr_MSB[0] = Convert.ToByte(txtClientIP_MSB.Text);
            byRemoteAddr_2[0] =  Convert.ToByte(txtClientIP_2.Text);
            byRemoteAddr_3[0] = Convert.ToByte(txtClientIP_3.Text);
            byRemoteAddr_LSB[0] = Convert.ToByte(txtClientIP_LSB.Text);


            byLocalAddr_MSB = Convert.ToByte(txtTK400NewIP_MSB.Text);
            byLocalAddr_2 = Convert.ToByte(txtTK400NewIP_2.Text);
            byLocalAddr_3 = Convert.ToByte(txtTK400NewIP_3.Text);
            byLocalAddr_LSB = Convert.ToByte(txtTK400NewIP_LSB.Text);
            bySubnetMask_MSB = Convert.ToByte(txtTK400NewSubnetMask_MSB.Text);
            bySubnetMask_2 = Convert.ToByte(txtTK400NewSubnetMask_2.Text);
            bySubnetMask_3 = Convert.ToByte(txtTK400NewSubnetMask_3.Text);
            bySubnetMask_LSB = Convert.ToByte(txtTK400NewSubnetMask_LSB.Text);
            byGateway_MSB = Convert.ToByte(txtTK400NewDefaultGatewayIP_MSB.Text);
            byGateway_2 = Convert.ToByte(txtTK400NewDefaultGatewayIP_2.Text);
            byGateway_3 = Convert.ToByte(txtTK400NewDefaultGatewayIP_3.Text);
            byGateway_LSB = Convert.ToByte(txtTK400NewDefaultGatewayIP_LSB.Text);
            wPort = Convert.ToUInt16(txtTK400NewPort.Text);
            wUDPPort = Convert.ToUInt16(txtTK400NewUDPPort.Text);
            
        }
        
        /// <summary>
        /// Writes the parameters to a temporary file and sends it with DownloadFile instead of the
        /// UDP broadcast. When OnNewIPParameters has a handler, the textboxes are first copied into
        /// the fields and the handler raised; without one the fields stay as they are.
        /// </summary>
        private void DownloadNewParameters()
        {
            if (OnNewIPParameters != null)
            {
                ConverterIP = txtTK400NewIP_MSB.Text + "." +
                      txtTK400NewIP_2.Text + "." +
                      txtTK400NewIP_3.Text + "." +
                      txtTK400NewIP_LSB.Text;
                ConverterDefaultGatewayIP = txtTK400NewDefaultGatewayIP_MSB.Text + "." +
                                            txtTK400NewDefaultGatewayIP_2.Text + "." +
                                            txtTK400NewDefaultGatewayIP_3.Text + "." +
                                            txtTK400NewDefaultGatewayIP_LSB.Text;
                SubnetMask = txtTK400NewSubnetMask_MSB.Text + "." +
                             txtTK400NewSubnetMask_2.Text + "." +
                             txtTK400NewSubnetMask_3.Text + "." +
                             txtTK400NewSubnetMask_LSB.Text;
                ConverterPort = Convert.ToInt32(txtTK400NewPort.Text);
                ConverterUDPPort = Convert.ToInt32(txtTK400NewUDPPort.Text);

                byRegRxTimeoutIn10Ms = Convert.ToByte(txtRegRxTimeout.Text);
                byRegInterCharInTimeout10Ms = Convert.ToByte(txtRegIntercharTimeout.Text);
                byRegSyncCycleRepeats = Convert.ToByte(txtRegSyncCycleRepeats.Text);
                byRegPollCmdRepeats = Convert.ToByte(txtRegPollCmdRepeats.Text);
                byRegWaitAfterAnswerReceptionInMs = Convert.ToByte(txtRegWaitAfterAnswerReceived.Text);

                wTimeCycSend = Convert.ToUInt16(txtTimeCycSend.Text);

                byRemoteAddr_MSB[0] = Convert.ToByte(txtClientIP_MSB.Text);
                byRemoteAddr_2[0] = Convert.ToByte(txtClientIP_2.Text);
                byRemoteAddr_3[0] = Convert.ToByte(txtClientIP_3.Text);
                byRemoteAddr_LSB[0] = Convert.ToByte(txtClientIP_LSB.Text);


                byLocalAddr_MSB = Convert.ToByte(txtTK400NewIP_MSB.Text);
                byLocalAddr_2 = Convert.ToByte(txtTK400NewIP_2.Text);
                byLocalAddr_3 = Convert.ToByte(txtTK400NewIP_3.Text);
                byLocalAddr_LSB = Convert.ToByte(txtTK400NewIP_LSB.Text);
                bySubnetMask_MSB = Convert.ToByte(txtTK400NewSubnetMask_MSB.Text);
                bySubnetMask_2 = Convert.ToByte(txtTK400NewSubnetMask_2.Text);
                bySubnetMask_3 = Convert.ToByte(txtTK400NewSubnetMask_3.Text);
                bySubnetMask_LSB = Convert.ToByte(txtTK400NewSubnetMask_LSB.Text);
                byGateway_MSB = Convert.ToByte(txtTK400NewDefaultGatewayIP_MSB.Text);
                byGateway_2 = Convert.ToByte(txtTK400NewDefaultGatewayIP_2.Text);
                byGateway_3 = Convert.ToByte(txtTK400NewDefaultGatewayIP_3.Text);
                byGateway_LSB = Convert.ToByte(txtTK400NewDefaultGatewayIP_LSB.Text);
                wPort = Convert.ToUInt16(txtTK400NewPort.Text);
                wUDPPort = Convert.ToUInt16(txtTK400NewUDPPort.Text);

                OnNewIPParameters();
            }
            
            
            try
            {
                // wCRC is recomputed from the composed block with its bytes swapped, the same way
                // ComposeCSOParameters finishes.
                Utility.InitCRC();
                ComposeCSOParameters();
                wCRC = Convert.ToUInt16(Utility.GetCRC() & 0x0000FFFF);
                wCRC = Convert.ToUInt16(((wCRC & 0x00FF) << 8) + ((wCRC & 0xFF00) >> 8));

                // Feeds the IP block, then the parameter block through ComposeCSOParameters, then
                // wCRC, and appends the resulting swapped checksum under CRC.
                Utility.InitCRC();
                Utility.SaveParameter("New_IP_Parameters", "IDENT_CHANGE_IP", IDENT_CHANGE_IP, false, true);
                Utility.SaveParameter("New_IP_Parameters", "TK400NewIP_MSB", Convert.ToByte(txtTK400NewIP_MSB.Text), false, true);
                Utility.SaveParameter("New_IP_Parameters", "TK400NewIP_2", Convert.ToByte(txtTK400NewIP_2.Text), false, true);
                Utility.SaveParameter("New_IP_Parameters", "TK400NewIP_3", Convert.ToByte(txtTK400NewIP_3.Text), false, true);
                Utility.SaveParameter("New_IP_Parameters", "TK400NewIP_LSB", Convert.ToByte(txtTK400NewIP_LSB.Text), false, true);
                Utility.SaveParameter("New_IP_Parameters", "TK400NewSubnetMask_MSB", Convert.ToByte(txtTK400NewSubnetMask_MSB.Text), false, true);
                Utility.SaveParameter("New_IP_Parameters", "TK400NewSubnetMask_2", Convert.ToByte(txtTK400NewSubnetMask_2.Text), false, true);
                Utility.SaveParameter("New_IP_Parameters", "TK400NewSubnetMask_3", Convert.ToByte(txtTK400NewSubnetMask_3.Text), false, true);
                Utility.SaveParameter("New_IP_Parameters", "TK400NewSubnetMask_LSB", Convert.ToByte(txtTK400NewSubnetMask_LSB.Text), false, true);
                Utility.SaveParameter("New_IP_Parameters", "txtTK400NewDefaultGatewayIP_MSB", Convert.ToByte(txtTK400NewDefaultGatewayIP_MSB.Text), false, true);
                Utility.SaveParameter("New_IP_Parameters", "txtTK400NewDefaultGatewayIP_2", Convert.ToByte(txtTK400NewDefaultGatewayIP_2.Text), false, true);
                Utility.SaveParameter("New_IP_Parameters", "txtTK400NewDefaultGatewayIP_3", Convert.ToByte(txtTK400NewDefaultGatewayIP_3.Text), false, true);
                Utility.SaveParameter("New_IP_Parameters", "txtTK400NewDefaultGatewayIP_LSB", Convert.ToByte(txtTK400NewDefaultGatewayIP_LSB.Text), false, true);
                Utility.SaveParameter("New_IP_Parameters", "TK400NewPort", Convert.ToInt32(txtTK400NewPort.Text), false, true);
                Utility.SaveParameter("New_IP_Parameters", "TK400NewUDPPort", Convert.ToInt32(txtTK400NewUDPPort.Text), false, true);
                
                ComposeCSOParameters();
                
                Utility.SaveParameter("New_CSO_Parameters", "wCRC", wCRC, false, true);

                UInt16 wNewParametersCRC = Convert.ToUInt16(Utility.GetCRC() & 0x0000FFFF);
                wNewParametersCRC = Convert.ToUInt16(((wNewParametersCRC & 0x00FF) << 8) + ((wNewParametersCRC & 0xFF00) >> 8));
                Utility.SaveParameter("CRC", "CRC", wNewParametersCRC, false, true);

                // The temporary file is written with HEX_Offset, handed to DownloadFile and
                // deleted afterwards; any exception on the way ends with an Internal error
                // message.
                Utility.SaveHexFile(HEX_Offset, Path.GetTempPath() + "NewIPParameters.HEX");

                DownloadFile(Path.GetTempPath() + "NewIPParameters.HEX");
                File.Delete(Path.GetTempPath() + "NewIPParameters.HEX");
            }
            catch (Exception e)
            {
                MessageBox.Show("Internal error: " + e.Message);
            }
        }

        /// <summary>
        /// Get CSO's parameters from inside of UDP packet (response on broadcast request)
        /// </summary>
        /// <param name="data">parameters from UDP packet</param>
        /// <returns>true/false - depending on CRC check</returns>
        private bool ComposeCSOParametersFromMessage(byte[] data)
        {
            // Offsets count from the first byte after the 31-byte reply header, and words are
            // big-endian: bytes 0x03 and 0xFF at 40 and 41 give 1023. The SaveParameter calls
            // follow the order of ComposeCSOParameters so both methods agree on the layout.
            System.Text.Encoding enc = new System.Text.ASCIIEncoding();
            Utility.InitCRC();
            // The identifier takes bytes 0 to 29 and the date bytes 31 to 38, decoded as ASCII.
            Utility.SaveParameter("New_CSO_Parameters", "szIdentifier", enc.GetString(data, 0, 30), false, true); //szIdentifier[30]
            Utility.SaveParameter("New_CSO_Parameters", "byBlank", (byte)data.GetValue(30), false, true); //byBlank
            Utility.SaveParameter("New_CSO_Parameters", "szDate", enc.GetString(data, 31, 8), false, true); //szDate[8]
            Utility.SaveParameter("New_CSO_Parameters", "byEOFChar", (byte)data.GetValue(39), false, true); //byEOFChar
            Utility.SaveParameter("New_CSO_Parameters", "wFullBlockSize", Convert.ToUInt16((((byte)data.GetValue(40)) << 8) + ((byte)data.GetValue(41))), false, true); //wFullBlockSize
            Utility.SaveParameter("New_CSO_Parameters", "byIEC", (byte)data.GetValue(42), false, true); //byIEC
            Utility.SaveParameter("New_CSO_Parameters", "byVersionParams", Convert.ToUInt16((((byte)data.GetValue(43)) << 8) + ((byte)data.GetValue(44))), false, true); //byVersionParams
            Utility.SaveParameter("New_CSO_Parameters", "w1MsTimerReloadValue", Convert.ToUInt16((((byte)data.GetValue(45)) << 8) + ((byte)data.GetValue(46))), false, true); //w1MsTimerReloadValue
            Utility.SaveParameter("New_CSO_Parameters", "DEF_w10MsTimerReloadValue", Convert.ToUInt16((((byte)data.GetValue(47)) << 8) + ((byte)data.GetValue(48))), false, true); //DEF_w10MsTimerReloadValue
            Utility.SaveParameter("New_CSO_Parameters", "wBaudRateSerial0IEC", Convert.ToUInt16((((byte)data.GetValue(49)) << 8) + ((byte)data.GetValue(50))), false, true); //wBaudRateSerial0IEC
            // Some values are also kept in fields for display and for sending back; the rest go
            // only to Utility and are replaced by the DEF_ constants when composing.
            wBaudRateSerial1REG = Convert.ToUInt16((((byte)data.GetValue(51)) << 8) + ((byte)data.GetValue(52)));
            Utility.SaveParameter("New_CSO_Parameters", "wBaudRateSerial1REG", wBaudRateSerial1REG, false, true); //wBaudRateSerial1REG
            Utility.SaveParameter("New_CSO_Parameters", "bySerial0LEDTime", (byte)data.GetValue(53), false, true); //bySerial0LEDTime
            Utility.SaveParameter("New_CSO_Parameters", "bySerial1LEDTime", (byte)data.GetValue(54), false, true); //bySerial1LEDTime
            Utility.SaveParameter("New_CSO_Parameters", "byLinkAddressSize", (byte)data.GetValue(55), false, true); //byLinkAddressSize
            Utility.SaveParameter("New_CSO_Parameters", "wLinkAddress", Convert.ToUInt16((((byte)data.GetValue(56)) << 8) + ((byte)data.GetValue(57))), false, true); //wLinkAddress
            Utility.SaveParameter("New_CSO_Parameters", "bIs2ByteASDUAddress", (byte)data.GetValue(58), false, true); //bIs2ByteASDUAddress
            Utility.SaveParameter("New_CSO_Parameters", "wASDUAddress", Convert.ToUInt16((((byte)data.GetValue(59)) << 8) + ((byte)data.GetValue(60))), false, true); //wASDUAddress
            Utility.SaveParameter("New_CSO_Parameters", "byInfoAddressLength", (byte)data.GetValue(61), false, true); //byInfoAddressLength
            Utility.SaveParameter("New_CSO_Parameters", "bUseEinzelzeichen", (byte)data.GetValue(62), false, true); //bUseEinzelzeichen
            Utility.SaveParameter("New_CSO_Parameters", "bUseEinzelzeichenForACK", (byte)data.GetValue(63), false, true); //bUseEinzelzeichenForACK
            Utility.SaveParameter("New_CSO_Parameters", "byEinzelzeichen", (byte)data.GetValue(64), false, true); //byEinzelzeichen
            Utility.SaveParameter("New_CSO_Parameters", "wIECIntercharTimeout", Convert.ToUInt16((((byte)data.GetValue(65)) << 8) + ((byte)data.GetValue(66))), false, true); //wIECIntercharTimeout
            Utility.SaveParameter("New_CSO_Parameters", "byMaxObjectsPerTelegram", (byte)data.GetValue(67), false, true); //byMaxObjectsPerTelegram
            Utility.SaveParameter("New_CSO_Parameters", "byIECWaitAfterIntercharacterTimeoutInMs", (byte)data.GetValue(68), false, true); //byIECWaitAfterIntercharacterTimeoutInMs
            Utility.SaveParameter("New_CSO_Parameters", "bDirection", (byte)data.GetValue(69), false, true); //bDirection
            Utility.SaveParameter("New_CSO_Parameters", "byIECTimeForSecondaryACK", (byte)data.GetValue(70), false, true); //byIECTimeForSecondaryACK
            Utility.SaveParameter("New_CSO_Parameters", "byIECPrimaryMaxRepeats", (byte)data.GetValue(71), false, true); //byIECPrimaryMaxRepeats
            Utility.SaveParameter("New_CSO_Parameters", "byRTS_CTS", (byte)data.GetValue(72), false, true); //byRTS_CTS
            Utility.SaveParameter("New_CSO_Parameters", "byPreRTS", (byte)data.GetValue(73), false, true); //byPreRTS
            Utility.SaveParameter("New_CSO_Parameters", "byPostRTS", (byte)data.GetValue(74), false, true); //byPostRTS
            Utility.SaveParameter("New_CSO_Parameters", "wTimeTillTK70AfterRestart", Convert.ToUInt16((((byte)data.GetValue(75)) << 8) + ((byte)data.GetValue(76))), false, true); //wTimeTillTK70AfterRestart
            wTimeTillResetIn10Ms = Convert.ToUInt16((((byte)data.GetValue(77)) << 8) + ((byte)data.GetValue(78)));
            Utility.SaveParameter("New_CSO_Parameters", "wTimeTillResetIn10Ms", wTimeTillResetIn10Ms, false, true); //wTimeTillResetIn10Ms
            Utility.SaveParameter("New_CSO_Parameters", "byUsing485", (byte)data.GetValue(79), false, true); //byUsing485
            byRegRxTimeoutIn10Ms = (byte)data.GetValue(80);
            Utility.SaveParameter("New_CSO_Parameters", "byRegRxTimeoutIn10Ms", byRegRxTimeoutIn10Ms, false, true); //byRegRxTimeoutIn10Ms
            byRegInterCharInTimeout10Ms = (byte)data.GetValue(81);
            Utility.SaveParameter("New_CSO_Parameters", "byRegInterCharInTimeout10Ms", byRegInterCharInTimeout10Ms, false, true); //byRegInterCharInTimeout10Ms
            byRegSyncCycleRepeats = (byte)data.GetValue(82);
            Utility.SaveParameter("New_CSO_Parameters", "byRegSyncCycleRepeats", byRegSyncCycleRepeats, false, true); //byRegSyncCycleRepeats
            byRegPollCmdRepeats = (byte)data.GetValue(83);
            Utility.SaveParameter("New_CSO_Parameters", "byRegPollCmdRepeats", byRegPollCmdRepeats, false, true); //byRegPollCmdRepeats
            byRegWaitAfterAnswerReceptionInMs = (byte)data.GetValue(84);
            Utility.SaveParameter("New_CSO_Parameters", "byRegWaitAfterAnswerReceptionInMs", byRegWaitAfterAnswerReceptionInMs, false, true); //byRegWaitAfterAnswerReceptionInMs
            Utility.SaveParameter("New_CSO_Parameters", "byMsecRoundDown", (byte)data.GetValue(85), false, true); //byMsecRoundDown
            wTimeLeftSel = Convert.ToUInt16((((byte)data.GetValue(86)) << 8) + ((byte)data.GetValue(87)));
            Utility.SaveParameter("New_CSO_Parameters", "wTimeLeftSel", wTimeLeftSel, false, true); //wTimeLeftSel
            wTimeCycSend = Convert.ToUInt16((((byte)data.GetValue(88)) << 8) + ((byte)data.GetValue(89)));
            Utility.SaveParameter("New_CSO_Parameters", "wTimeCycSend", wTimeCycSend, false, true); //wTimeCycSend
            wTimeStopCommunication = Convert.ToUInt16((((byte)data.GetValue(90)) << 8) + ((byte)data.GetValue(91)));
            Utility.SaveParameter("New_CSO_Parameters", "wTimeStopCommunication", wTimeStopCommunication, false, true); //wTimeStopCommunication
            byConverterType = (byte)data.GetValue(92);
            Utility.SaveParameter("New_CSO_Parameters", "byConverterType", byConverterType, false, true); //byConverterType
            Utility.SaveParameter("New_CSO_Parameters", "byJumperlessFlags6", (byte)data.GetValue(93), false, true); //byJumperlessFlags6
            Utility.SaveParameter("New_CSO_Parameters", "byJumperlessFlags3", (byte)data.GetValue(94), false, true); //byJumperlessFlags3
            byRemoteAddr_MSB[0] = (byte)data.GetValue(95);
            Utility.SaveParameter("New_CSO_Parameters", "byRemoteAddr_MSB0", byRemoteAddr_MSB[0], false, true); //byRemoteAddr_MSB[6]
            byRemoteAddr_2[0] = (byte)data.GetValue(96);
            Utility.SaveParameter("New_CSO_Parameters", "byRemoteAddr_20", byRemoteAddr_2[0], false, true); //byRemoteAddr_2[6]
            byRemoteAddr_3[0] = (byte)data.GetValue(97);
            Utility.SaveParameter("New_CSO_Parameters", "byRemoteAddr_30", byRemoteAddr_3[0], false, true); //byRemoteAddr_3[6]
            byRemoteAddr_LSB[0] = (byte)data.GetValue(98);
            Utility.SaveParameter("New_CSO_Parameters", "byRemoteAddr_LSB0", byRemoteAddr_LSB[0], false, true);//byRemoteAddr_LSB[6]
            // A payload longer than 140 bytes is read as the 143-byte layout: five more client
            // entries of four bytes at 99 to 118, entry 1 at 99 to 102 and entry 5 at 115 to 118,
            // and every later field moves by 20. The 123-byte layout leaves entries 1 to 5
            // untouched and clears hasACL.
            int aclOffset = 0;
            hasACL = false;
            if(data.Length > 140)
            {   aclOffset = 20;
                for (int i = 1; i < 6; i++)
                {
                    byRemoteAddr_MSB[i] = (byte)data.GetValue((99 + ((i - 1) * 4)));
                    Utility.SaveParameter("New_CSO_Parameters", "byRemoteAddr_MSB" + i.ToString(), byRemoteAddr_MSB[i], false, true); //byRemoteAddr_MSB[6]
                    byRemoteAddr_2[i] = (byte)data.GetValue((100 + ((i - 1) * 4)));
                    Utility.SaveParameter("New_CSO_Parameters", "byRemoteAddr_2" + i.ToString(), byRemoteAddr_2[i], false, true); //byRemoteAddr_2[6]
                    byRemoteAddr_3[i] = (byte)data.GetValue((101 + ((i - 1) * 4)));
                    Utility.SaveParameter("New_CSO_Parameters", "byRemoteAddr_3" + i.ToString(), byRemoteAddr_3[i], false, true); //byRemoteAddr_3[6]
                    byRemoteAddr_LSB[i] = (byte)data.GetValue((102 + ((i - 1) * 4)));
                    Utility.SaveParameter("New_CSO_Parameters", "byRemoteAddr_LSB" + i.ToString(), byRemoteAddr_LSB[i], false, true);//byRemoteAddr_LSB[6]
                    }
                hasACL = true;
            }
            // Converter address, mask and gateway follow the client entries: at 99 to 110 in the
            // short layout, 119 to 130 with ACL.
            byLocalAddr_MSB = (byte)data.GetValue(99 + aclOffset);
            Utility.SaveParameter("New_CSO_Parameters", "byLocalAddr_MSB", byLocalAddr_MSB, false, true); //byLocalAddr_MSB
            byLocalAddr_2 = (byte)data.GetValue(100 + aclOffset);
            Utility.SaveParameter("New_CSO_Parameters", "byLocalAddr_2", byLocalAddr_2, false, true); //byLocalAddr_2
            byLocalAddr_3 = (byte)data.GetValue(101 + aclOffset);
            Utility.SaveParameter("New_CSO_Parameters", "byLocalAddr_3", byLocalAddr_3, false, true); //byLocalAddr_3
            byLocalAddr_LSB = (byte)data.GetValue(102 + aclOffset);
            Utility.SaveParameter("New_CSO_Parameters", "byLocalAddr_LSB", byLocalAddr_LSB, false, true); //byLocalAddr_LSB
            bySubnetMask_MSB = (byte)data.GetValue(103 + aclOffset);
            Utility.SaveParameter("New_CSO_Parameters", "bySubnetMask_MSB", bySubnetMask_MSB, false, true); //bySubnetMask_MSB
            bySubnetMask_2 = (byte)data.GetValue(104 + aclOffset);
            Utility.SaveParameter("New_CSO_Parameters", "bySubnetMask_2", bySubnetMask_2, false, true); //bySubnetMask_2
            bySubnetMask_3 = (byte)data.GetValue(105 + aclOffset);
            Utility.SaveParameter("New_CSO_Parameters", "bySubnetMask_3", bySubnetMask_3, false, true); //bySubnetMask_3
            bySubnetMask_LSB = (byte)data.GetValue(106 + aclOffset);
            Utility.SaveParameter("New_CSO_Parameters", "bySubnetMask_LSB", bySubnetMask_LSB, false, true); //bySubnetMask_LSB
            byGateway_MSB = (byte)data.GetValue(107  + aclOffset);
            Utility.SaveParameter("New_CSO_Parameters", "byGateway_MSB", byGateway_MSB, false, true); //byGateway_MSB
            byGateway_2 = (byte)data.GetValue(108  + aclOffset);
            Utility.SaveParameter("New_CSO_Parameters", "byGateway_2", byGateway_2, false, true); //byGateway_2
            byGateway_3 = (byte)data.GetValue(109  + aclOffset);
            Utility.SaveParameter("New_CSO_Parameters", "byGateway_3", byGateway_3, false, true); //byGateway_3
            byGateway_LSB = (byte)data.GetValue(110  + aclOffset);
            Utility.SaveParameter("New_CSO_Parameters", "byGateway_LSB", byGateway_LSB, false, true); //byGateway_LSB
            wPort = Convert.ToUInt16((((byte)data.GetValue(111 + aclOffset)) << 8) + ((byte)data.GetValue(112 + aclOffset)));
            Utility.SaveParameter("New_CSO_Parameters", "wPort", wPort, false, true); //wPort
            byMaster = (byte)data.GetValue(113 + aclOffset);
            Utility.SaveParameter("New_CSO_Parameters", "byMaster", byMaster, false, true); //byMaster
            byTCPLedTime = (byte)data.GetValue(114 + aclOffset);
            Utility.SaveParameter("New_CSO_Parameters", "byTCPLedTime", byTCPLedTime, false, true); //byTCPLedTime
            wUDPPort = Convert.ToUInt16((((byte)data.GetValue(115 + aclOffset)) << 8) + ((byte)data.GetValue(116 + aclOffset)));
            Utility.SaveParameter("New_CSO_Parameters", "wUDPPort", wUDPPort, false, true); //wUDPPort
            // dwFlag takes four bytes, most significant first, at 117 to 120 plus the offset.
            dwFlag = Convert.ToUInt32((((byte)data.GetValue(117 + aclOffset)) << 24) + ((byte)data.GetValue(118 + aclOffset) << 16) + ((byte)data.GetValue(119 + aclOffset) << 8) + (byte)data.GetValue(120 + aclOffset));
            Utility.SaveParameter("New_CSO_Parameters", "dwFlag", dwFlag, false, true); //dwFlag
            // The two stored CRC bytes are fed too; the method reports success only when the
            // 16-bit result after them is zero.
            Utility.SaveParameter("New_CSO_Parameters", "CRC1", (byte)data.GetValue(121  + aclOffset), false, true); //CRC1
            Utility.SaveParameter("New_CSO_Parameters", "CRC2", (byte)data.GetValue(122  + aclOffset), false, true); //CRC2

            if (Convert.ToUInt16(Utility.GetCRC() & 0x0000FFFF) == 0)
                return true;
            else return false;
        }

        /// <summary>
        /// Rebuilds the outgoing block through Utility in the same order
        /// ComposeCSOParametersFromMessage reads, taking DEF_ constants for fields the form never
        /// edits and the current fields for the rest, and leaves the byte-swapped checksum in wCRC.
        /// hasACL and wFullBlockSize have to match before it is called.
        /// </summary>
        private void ComposeCSOParameters()
        {

            Utility.InitCRC();
            Utility.SaveParameter("New_CSO_Parameters", "szIdentifier", DEF_szIdentifier, false, true); //szIdentifier[30]
            Utility.SaveParameter("New_CSO_Parameters", "byBlank", DEF_byBlank, false, true); //byBlank
            // Today's date in dd.MM.yy form is 8 characters, the width the block reserves for it.
            szDate = System.DateTime.Today.ToString("dd.MM.yy");
            Utility.SaveParameter("New_CSO_Parameters", "szDate", this.szDate, false, true); //szDate[8]
            Utility.SaveParameter("New_CSO_Parameters", "byEOFChar", DEF_byEOFChar, false, true); //byEOFChar
            // Written into the block, so callers set it to 123 or 143 first.
            Utility.SaveParameter("New_CSO_Parameters", "wFullBlockSize", wFullBlockSize, false, true); //wFullBlockSize
            Utility.SaveParameter("New_CSO_Parameters", "byIEC", DEF_byIEC, false, true); //byIEC
            Utility.SaveParameter("New_CSO_Parameters", "byVersionParams", DEF_byVersionParams, false, true); //byVersionParams
            Utility.SaveParameter("New_CSO_Parameters", "w1MsTimerReloadValue", DEF_w1MsTimerReloadValue, false, true); //w1MsTimerReloadValue
            Utility.SaveParameter("New_CSO_Parameters", "DEF_w10MsTimerReloadValue", DEF_w10MsTimerReloadValue, false, true); //DEF_w10MsTimerReloadValue
            Utility.SaveParameter("New_CSO_Parameters", "wBaudRateSerial0IEC", DEF_wBaudRateSerial0IEC, false, true); //wBaudRateSerial0IEC
            // cboBaudRate2.ValueMember is used as storage for the selected rate code, set by
            // cboBaudRate2_SelectedIndexChanged. When RewriteParameters found no matching code it
            // is empty, and Convert.ToUInt16 throws a FormatException.
            wBaudRateSerial1REG = Convert.ToUInt16(cboBaudRate2.ValueMember);
            Utility.SaveParameter("New_CSO_Parameters", "wBaudRateSerial1REG", wBaudRateSerial1REG, false, true); //wBaudRateSerial1REG

            Utility.SaveParameter("New_CSO_Parameters", "bySerial0LEDTime", DEF_bySerial0LEDTime, false, true);
            Utility.SaveParameter("New_CSO_Parameters", "bySerial1LEDTime", DEF_bySerial1LEDTime, false, true);
            Utility.SaveParameter("New_CSO_Parameters", "byLinkAddressSize", DEF_byLinkAddressSize, false, true); //byLinkAddressSize
            Utility.SaveParameter("New_CSO_Parameters", "wLinkAddress", DEF_wLinkAddress, false, true); //wLinkAddress
            Utility.SaveParameter("New_CSO_Parameters", "bIs2ByteASDUAddress", DEF_bIs2ByteASDUAddress, false, true); //bIs2ByteASDUAddress
            Utility.SaveParameter("New_CSO_Parameters", "wASDUAddress", DEF_wASDUAddress, false, true); //wASDUAddress
            Utility.SaveParameter("New_CSO_Parameters", "byInfoAddressLength", DEF_byInfoAddressLength, false, true); //byInfoAddressLength
            Utility.SaveParameter("New_CSO_Parameters", "bUseEinzelzeichen", DEF_bUseEinzelzeichen, false, true); //bUseEinzelzeichen
            Utility.SaveParameter("New_CSO_Parameters", "bUseEinzelzeichenForACK", DEF_bUseEinzelzeichenForACK, false, true); //bUseEinzelzeichenForACK
            Utility.SaveParameter("New_CSO_Parameters", "byEinzelzeichen", DEF_Einzelzeichen, false, true); //byEinzelzeichen
            Utility.SaveParameter("New_CSO_Parameters", "wIECIntercharTimeout", DEF_wIECIntercharTimeout, false, true); //wIECIntercharTimeout
            Utility.SaveParameter("New_CSO_Parameters", "byMaxObjectsPerTelegram", DEF_byMaxObjectsPerTelegram, false, true); //byMaxObjectsPerTelegram
            Utility.SaveParameter("New_CSO_Parameters", "byIECWaitAfterIntercharacterTimeoutInMs", DEF_byIECWaitAfterIntercharacterTimeoutInMs, false, true); //byIECWaitAfterIntercharacterTimeoutInMs
            Utility.SaveParameter("New_CSO_Parameters", "bDirection", DEF_bDirection, false, true); //bDirection
            Utility.SaveParameter("New_CSO_Parameters", "byIECTimeForSecondaryACK", DEF_byIECTimeForSecondaryACK, false, true); //byIECTimeForSecondaryACK
            Utility.SaveParameter("New_CSO_Parameters", "byIECPrimaryMaxRepeats", DEF_byIECPrimaryMaxRepeats, false, true); //byIECPrimaryMaxRepeats

            Utility.SaveParameter("New_CSO_Parameters", "byRTS_CTS", DEF_byRTS_CTS, false, true);
            Utility.SaveParameter("New_CSO_Parameters", "byPreRTS", DEF_byPreRTS, false, true);
            Utility.SaveParameter("New_CSO_Parameters", "byPostRTS", DEF_byPostRTS, false, true);
            Utility.SaveParameter("New_CSO_Parameters", "wTimeTillTK70AfterRestart", DEF_wTimeTillTK70AfterRestart, false, true);
            Utility.SaveParameter("New_CSO_Parameters", "wTimeTillResetIn10Ms", wTimeTillResetIn10Ms, false, true); //wTimeTillResetIn10Ms
            Utility.SaveParameter("New_CSO_Parameters", "byUsing485", DEF_byUsing485, false, true); //byUsing485
            Utility.SaveParameter("New_CSO_Parameters", "byRegRxTimeoutIn10Ms", byRegRxTimeoutIn10Ms, false, true); //byRegRxTimeoutIn10Ms
            Utility.SaveParameter("New_CSO_Parameters", "byRegInterCharInTimeout10Ms", byRegInterCharInTimeout10Ms, false, true); //byRegInterCharInTimeout10Ms
            Utility.SaveParameter("New_CSO_Parameters", "byRegSyncCycleRepeats", byRegSyncCycleRepeats, false, true); //byRegSyncCycleRepeats
            Utility.SaveParameter("New_CSO_Parameters", "byRegPollCmdRepeats", byRegPollCmdRepeats, false, true); //byRegPollCmdRepeats
            Utility.SaveParameter("New_CSO_Parameters", "byRegWaitAfterAnswerReceptionInMs", byRegWaitAfterAnswerReceptionInMs, false, true); //byRegWaitAfterAnswerReceptionInMs
            Utility.SaveParameter("New_CSO_Parameters", "byMsecRoundDown", byMsecRoundDown, false, true); //byMsecRoundDown
            Utility.SaveParameter("New_CSO_Parameters", "wTimeLeftSel", wTimeLeftSel, false, true); //wTimeLeftSel
            Utility.SaveParameter("New_CSO_Parameters", "wTimeCycSend", wTimeCycSend, false, true); //wTimeCycSend
            Utility.SaveParameter("New_CSO_Parameters", "wTimeStopCommunication", wTimeStopCommunication, false, true); //wTimeStopCommunication
            Utility.SaveParameter("New_CSO_Parameters", "byConverterType", byConverterType, false, true); //byConverterType
            Utility.SaveParameter("New_CSO_Parameters", "byJumperlessFlags6", DEF_byJumperlessFlags6, false, true); //byJumperlessFlags6
            Utility.SaveParameter("New_CSO_Parameters", "byJumperlessFlags3", DEF_byJumperlessFlags3, false, true); //byJumperlessFlags3
            Utility.SaveParameter("New_CSO_Parameters", "byRemoteAddr_MSB0", byRemoteAddr_MSB[0], false, true); //byRemoteAddr_MSB[6]
            Utility.SaveParameter("New_CSO_Parameters", "byRemoteAddr_20", byRemoteAddr_2[0], false, true); //byRemoteAddr_2[6]
            Utility.SaveParameter("New_CSO_Parameters", "byRemoteAddr_30", byRemoteAddr_3[0], false, true); //byRemoteAddr_3[6]
            Utility.SaveParameter("New_CSO_Parameters", "byRemoteAddr_LSB0", byRemoteAddr_LSB[0], false, true);//byRemoteAddr_LSB[6]

            //Reserved for ACL
            if (hasACL)
            {
                // Entries 1 to 5 are written only in the ACL layout, which makes the block 20
                // bytes longer.
                for (int i = 1; i < 6; i++)
                {
                    Utility.SaveParameter("New_CSO_Parameters", "byRemoteAddr_MSB" + i.ToString(), byRemoteAddr_MSB[i], false, true); //byRemoteAddr_MSB[6]
                    Utility.SaveParameter("New_CSO_Parameters", "byRemoteAddr_2" + i.ToString(), byRemoteAddr_2[i], false, true); //byRemoteAddr_2[6]
                    Utility.SaveParameter("New_CSO_Parameters", "byRemoteAddr_3" + i.ToString(), byRemoteAddr_3[i], false, true); //byRemoteAddr_3[6]
                    Utility.SaveParameter("New_CSO_Parameters", "byRemoteAddr_LSB" + i.ToString(), byRemoteAddr_LSB[i], false, true);//byRemoteAddr_LSB[6]
                }
            }
            Utility.SaveParameter("New_CSO_Parameters", "byLocalAddr_MSB", byLocalAddr_MSB, false, true); //byLocalAddr_MSB
            Utility.SaveParameter("New_CSO_Parameters", "byLocalAddr_2", byLocalAddr_2, false, true); //byLocalAddr_2
            Utility.SaveParameter("New_CSO_Parameters", "byLocalAddr_3", byLocalAddr_3, false, true); //byLocalAddr_3
            Utility.SaveParameter("New_CSO_Parameters", "byLocalAddr_LSB", byLocalAddr_LSB, false, true); //byLocalAddr_LSB
            Utility.SaveParameter("New_CSO_Parameters", "bySubnetMask_MSB", bySubnetMask_MSB, false, true); //bySubnetMask_MSB
            Utility.SaveParameter("New_CSO_Parameters", "bySubnetMask_2", bySubnetMask_2, false, true); //bySubnetMask_2
            Utility.SaveParameter("New_CSO_Parameters", "bySubnetMask_3", bySubnetMask_3, false, true); //bySubnetMask_3
            Utility.SaveParameter("New_CSO_Parameters", "bySubnetMask_LSB", bySubnetMask_LSB, false, true); //bySubnetMask_LSB
            Utility.SaveParameter("New_CSO_Parameters", "byGateway_MSB", byGateway_MSB, false, true); //byGateway_MSB
            Utility.SaveParameter("New_CSO_Parameters", "byGateway_2", byGateway_2, false, true); //byGateway_2
            Utility.SaveParameter("New_CSO_Parameters", "byGateway_3", byGateway_3, false, true); //byGateway_3


            Utility.SaveParameter("New_CSO_Parameters", "byGateway_LSB", byGateway_LSB, false, true); //byGateway_LSB
            Utility.SaveParameter("New_CSO_Parameters", "wPort", wPort, false, true); //wPort
            Utility.SaveParameter("New_CSO_Parameters", "byMaster", byMaster, false, true); //byMaster
            Utility.SaveParameter("New_CSO_Parameters", "byTCPLedTime", byTCPLedTime, false, true); //byTCPLedTime
            Utility.SaveParameter("New_CSO_Parameters", "wUDPPort", wUDPPort, false, true); //wUDPPort
            Utility.SaveParameter("New_CSO_Parameters", "dwFlag", dwFlag, false, true); //dwFlag


            // Low 16 bits with the bytes swapped, as in GetNewParametersCRC: 0x1234 is stored as
            // 0x3412.
            wCRC = Convert.ToUInt16(Utility.GetCRC() & 0x0000FFFF);
            wCRC = Convert.ToUInt16(((wCRC & 0x00FF) << 8) + ((wCRC & 0xFF00) >> 8));
        }


        private bool IsGWReachable(string mask, string gw_ip, string tk_ip)
        {
            IPAddress subnet;
            if (!IPAddress.TryParse(mask, out subnet))
                return false;

            IPAddress gw;
            if (!IPAddress.TryParse(gw_ip, out gw))
                return false;
            
            IPAddress myip;

            if (!IPAddress.TryParse(tk_ip, out myip))
                return false;

            // check if default gateway is 0.0.0.0
            if (gw.Address == 0)
                return true;
            
            // check if default gateway is reachable from the converter
            bool ret = (gw.Address & subnet.Address) == (myip.Address & subnet.Address);
            return ret;
        }

        
        /// <summary>
        /// Checks the gateway against the new address and mask before anything is sent; an
        /// unreachable gateway only shows WarnWrongGWIP.
        /// </summary>
        public void btnNewParameters_Click(object sender, EventArgs e)
        {
            string subnetStr = txtTK400NewSubnetMask_MSB.Text + "." +
                txtTK400NewSubnetMask_2.Text + "." +
                txtTK400NewSubnetMask_3.Text + "." +
                txtTK400NewSubnetMask_LSB.Text;

            string gwStr = txtTK400NewDefaultGatewayIP_MSB.Text + "." +
                txtTK400NewDefaultGatewayIP_2.Text + "." +
                txtTK400NewDefaultGatewayIP_3.Text + "." +
                txtTK400NewDefaultGatewayIP_LSB.Text;


            string myIp = txtTK400NewIP_MSB.Text + "." +
                          txtTK400NewIP_2.Text + "." +
                          txtTK400NewIP_3.Text + "." +
                          txtTK400NewIP_LSB.Text;

            // check if default gateway is 0.0.0.0 or reachable from the converter
            // warn the user and stop if it is not
            if (!IsGWReachable(subnetStr, gwStr, myIp))
            {
                MessageBox.Show(GetString("WarnWrongGWIP"));
                return;
            }
            

            if (ResetConverterAndChangeParameters())
            {
                // After a successful send the REG controls are locked and sending stays disabled
                // until a validator or the combo enables it again.
                DisableREGTextboxes();
                btnNewParameters.Enabled = false;
            }
        }

        /// <summary>
        /// Accepts one hex byte: the text gets a 0x prefix and is parsed base 16, so 1A passes as
        /// 26 and 100 is 256 and refused. Text that does not parse lands in the catch; e.Cancel
        /// keeps the focus in the box.
        /// </summary>
        private void textBoxHEXByte_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                if (Convert.ToUInt16("0x"+((TextBox)(sender)).Text, 16) > 255)
                {
                    MessageBox.Show(GetString("ErrValidatingHEX"));
                    e.Cancel = true;
                }
            }
            catch
            {
                MessageBox.Show(GetString("ErrValidatingHEX"));
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Asks for confirmation before any value is accepted; Cancel keeps the focus in the box.
        /// After OK it applies the same decimal 0 to 255 check as textBoxByte_Validating.
        /// </summary>
        private void textBoxByte_ValidatingWithWarning(object sender, System.ComponentModel.CancelEventArgs e)
        {
            DialogResult result = MessageBox.Show(this.GetString("WarningRegParams"), this.GetString("Warning"), MessageBoxButtons.OKCancel);
            if (result != DialogResult.OK)
            {
                e.Cancel = true;
            }
            else
            {
                try
                {
                    if (Convert.ToUInt16(((TextBox)(sender)).Text) > 255)
                    {
                        MessageBox.Show(GetString("ErrValidatingByte"));
                        e.Cancel = true;
                    }
                }
                catch
                {
                    MessageBox.Show(GetString("ErrValidatingByte"));
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Same check as textBoxByte_Validating, and it enables the send button once the text
        /// parses.
        /// </summary>
        private void textBoxByte_ValidatingWSendButtonEnable(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                if (Convert.ToUInt16(((TextBox)(sender)).Text) > 255)
                {
                    MessageBox.Show(GetString("ErrValidatingByte"));
                    e.Cancel = true;
                }
                btnNewParameters.Enabled = true;
            }
            catch
            {
                MessageBox.Show(GetString("ErrValidatingByte"));
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Accepts decimal 0 to 255: 256 to 65535 parse and fail the comparison, while empty text,
        /// letters or larger numbers throw and fail in the catch. e.Cancel keeps the focus in the
        /// box.
        /// </summary>
        private void textBoxByte_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                if (Convert.ToUInt16(((TextBox)(sender)).Text) > 255)
                {
                    MessageBox.Show(GetString("ErrValidatingByte"));
                    e.Cancel = true;
                }
            }
            catch
            {
                MessageBox.Show(GetString("ErrValidatingByte"));
                e.Cancel = true;
            }
        }
        /// <summary>
        /// Shared by every numeric box: textBox_KeyDown decides, and the KeyPress that follows for
        /// the same key drops the character.
        /// </summary>
        private bool nonNumberEntered = false;
        /// <summary>
        /// Top-row and keypad digits and Backspace clear the flag; any other key sets it. Keys such
        /// as Delete or the arrows raise no KeyPress, so they are not blocked.
        /// </summary>
        private void textBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Initialize the flag to false.
            nonNumberEntered = false;

            // Determine whether the keystroke is a number from the top of the keyboard.
            if (e.KeyCode < Keys.D0 || e.KeyCode > Keys.D9)
            {
                // Determine whether the keystroke is a number from the keypad.
                if (e.KeyCode < Keys.NumPad0 || e.KeyCode > Keys.NumPad9)
                {
                    // Determine whether the keystroke is a backspace.
                    if (e.KeyCode != Keys.Back)
                    {
                        // A non-numerical keystroke was pressed.
                        // Set the flag to true and evaluate in KeyPress event.
                        nonNumberEntered = true;
                    }
                }
            }
        }

        /// <summary>
        /// Setting Handled stops the character from reaching the box.
        /// </summary>
        private void textBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Check for the flag being set in the KeyDown event.
            if (nonNumberEntered == true)
            {
                // Stop the character from being entered into the control since it is non-numerical.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Same check as textBoxWord_Validating, and it enables the send button once the text
        /// parses.
        /// </summary>
        private void textBoxWord_ValidatingWSendButtonEnable(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                if (Convert.ToUInt32(((TextBox)(sender)).Text) > 65535)
                {
                    MessageBox.Show(GetString("ErrValidatingWord"));
                    e.Cancel = true;
                }
                btnNewParameters.Enabled = true;
            }
            catch
            {
                MessageBox.Show(GetString("ErrValidatingWord"));
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Accepts 0 to 65535: 70000 parses as UInt32 and fails the comparison, while a sign,
        /// letters or empty text throw and fail in the catch.
        /// </summary>
        private void textBoxWord_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                if (Convert.ToUInt32(((TextBox)(sender)).Text) > 65535)
                {
                    MessageBox.Show(GetString("ErrValidatingWord"));
                    e.Cancel = true;
                }
            }
            catch
            {
                MessageBox.Show(GetString("ErrValidatingWord"));
                e.Cancel = true;
            }
        }

        private void txtTK400NewSubnetMask_3_TextChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Ends the spin-wait in DownloadFile.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            boWaitTimeout = true;
        }

        private void lblNewDefaultGateway_Click(object sender, EventArgs e)
        {

        }


        /// <summary>
        /// Stores the code paired with the selected item in ValueMember as text: index 2, shown as
        /// 9600, stores "1220". Index -1, set when no code matched, changes nothing.
        /// </summary>
        private void cboBaudRate2_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cboBaudRate2.SelectedIndex != -1) cboBaudRate2.ValueMember = Convert.ToString(Serial2REGValues[cboBaudRate2.SelectedIndex]);
        }


        private void label17_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Disables the four client boxes while any client is accepted and enables them otherwise.
        /// </summary>
        private void chkAcceptAnyClientIP_CheckedChanged(object sender, EventArgs e)
        {
            if (chkAcceptAnyClientIP.Checked)
            {
                txtClientIP_MSB.Enabled = false;
                txtClientIP_2.Enabled = false;
                txtClientIP_3.Enabled = false;
                txtClientIP_LSB.Enabled = false;
            }
            else
            {
                txtClientIP_MSB.Enabled = true;
                txtClientIP_2.Enabled = true;
                txtClientIP_3.Enabled = true;
                txtClientIP_LSB.Enabled = true;
            }
        }


        /// <summary>
        /// Send TK400 "restart" packet (without new parameters in the packet)  
        /// </summary>
        private void btnResetOnly_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            String tk_ip = MergeConverterIP();
            StatusLabel.Text = "Resetting IP " + tk_ip + "...";
            Application.DoEvents();
            // Sends straight to the converter address at the new UDP port rather than
            // broadcasting, so that address has to be reachable from the selected adapter.
            Socket mysocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);

            // bind to local IP adress
            if (IPAddress.TryParse(txtIP.Text, out IP) == false)
            {
                MessageBox.Show(GetString("InvalidIP"));
                return;
            }
            IPEndPoint ep = new IPEndPoint(IP, 0);
            mysocket.Bind(ep);
            IP = null;
            if (IPAddress.TryParse(MergeConverterIP(), out IP) == false)
            {
                MessageBox.Show(GetString("InvalidIP"));
                return;
            }

            // send "reset only" packet to the converter
            IPEndPoint TargetDevice = new IPEndPoint(IP, Convert.ToInt32(txtTK400NewUDPPort.Text));
            // reset without parameters --> restart
            //Send only "RestartComServer" to converter's IP
            byte[] transmitbuf = Encoding.ASCII.GetBytes("RestartComServer");
            // Packet: RestartComServer, 16 characters, followed by the four New IP bytes at 16 to
            // 19.
            Array.Resize(ref transmitbuf, transmitbuf.Length + 4);
            byte[] ByteBuffer = new byte[4];
            ByteBuffer.SetValue(Convert.ToByte(txtTK400NewIP_MSB.Text), 0);
            ByteBuffer.SetValue(Convert.ToByte(txtTK400NewIP_2.Text), 1);
            ByteBuffer.SetValue(Convert.ToByte(txtTK400NewIP_3.Text), 2);
            ByteBuffer.SetValue(Convert.ToByte(txtTK400NewIP_LSB.Text), 3);
            Array.Copy(ByteBuffer, 0, transmitbuf, 16, 4);
            mysocket.SendTo(transmitbuf, TargetDevice);

            string ResponseMAC = string.Empty;
            bool ok = false;
            byte[] receivebuf = new byte[22];
            
            try
            {
                EndPoint Remote = TargetDevice;
                // Waits up to 5 s for a reply of up to 22 bytes; on timeout only the status text
                // changes.
                IAsyncResult iftParallelSocketRequest = mysocket.BeginReceiveFrom(receivebuf, 0, 22, SocketFlags.None, ref Remote, null, null);
                ok = iftParallelSocketRequest.AsyncWaitHandle.WaitOne(5000, false);
                if (ok)
                {

                    //get data from buffer
                    int rc = mysocket.EndReceiveFrom(iftParallelSocketRequest, ref Remote);

                    // restart confirmed; device's IP is tk_ip
                    ResponseMAC = Encoding.ASCII.GetString(receivebuf, 0, 18);
                    // The first 18 bytes of the reply are shown as the status text.
                    StatusLabel.Text = ResponseMAC;
                    Cursor.Current = Cursors.Default;
                    return;
                }
                StatusLabel.Text = "no response from IP " + tk_ip;
                mysocket.Close();
                Cursor.Current = Cursors.Default;
            }
            catch (Exception ex)
            {
                mysocket.Close();
                StatusLabel.Text = ex.Message;
                Cursor.Current = Cursors.Default;
            }
        }

        private void chkAcceptAnyClientIP_Click(object sender, EventArgs e)
        {
            if (chkAcceptAnyClientIP.Checked)
            {
                txtClientIP_MSB.Text = "0";
                txtClientIP_2.Text = "0";
                txtClientIP_3.Text = "0";
                txtClientIP_LSB.Text = "0";
            }
        }

        /// <summary>
        /// Connect to CSO via broadcast packets
        /// - send broadcast packet (packet identification and CSO's MAC address)
        /// - get response on that packet, containing CSO's MAC address
        /// - if CSO's MAC address in the response is the same as CSO'S MAC address in the request packet
        ///  we know, that the response is from the CSO we are trying to connect
        /// </summary>
        ///
        /// <returns>True - CSO response OK.</returns>
        /// <returns>False - No response from CSO</returns>
        private bool GetParameters(bool boShowMessage)
        {
            // With boShowMessage false, as ResetConverter calls it, the no-connection and success
            // messages are skipped; the messages for a wrong reply are shown either way.
            Cursor.Current = Cursors.WaitCursor;
            StatusLabel.Text = "Establishing connection to MAC " +MergeConverterMAC() +" ...";
            Application.DoEvents();
            Socket mySocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            mySocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, true);
            mySocket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.DontFragment, true);
            // bind to local IP adress
            if (IPAddress.TryParse(txtIP.Text, out IP) == false)
            {
                MessageBox.Show(GetString("InvalidLocalIP"));
                mySocket.Close();
                return false;
            }
            try
            {
                IPEndPoint ep = new IPEndPoint(IP, 0);
                mySocket.Bind(ep);
            }
            catch
            {
                MessageBox.Show(GetString("InvalidSocketOperation"));
                mySocket.Close();
                return false;
            }
            
            

            // broadcast packet
            IPEndPoint Broadcast = new IPEndPoint(IPAddress.Broadcast, Convert.ToInt32(txtOldUDPPort.Text));




            // check the converter ip
            IP = null;
            // The converter address is only checked for form here; the request is broadcast and
            // matched by MAC.
            if (IPAddress.TryParse(MergeConverterIP(), out IP) == false)
            {
                MessageBox.Show(GetString("InvalidIP"));
                mySocket.Close();
                return false;
            }
            IPEndPoint TargetDevice = new IPEndPoint(IPAddress.Any, 0);

            // byte array - packet identification
            byte[] transmitbuf = Encoding.ASCII.GetBytes("CSOMAC&IPIDENTIFICATION");

            // Request: the 23-character header at 0 to 22 and the MAC bytes at 23 to 28, 29 bytes
            // in all.
            Array.Resize(ref transmitbuf, transmitbuf.Length + 6);

            // byte array - MAC of the reciever (CSO)
            transmitbuf.SetValue(Convert.ToByte("0x" + txtTK400MAC1.Text, 16), 23);
            transmitbuf.SetValue(Convert.ToByte("0x" + txtTK400MAC2.Text, 16), 24);
            transmitbuf.SetValue(Convert.ToByte("0x" + txtTK400MAC3.Text, 16), 25);
            transmitbuf.SetValue(Convert.ToByte("0x" + txtTK400MAC4.Text, 16), 26);
            transmitbuf.SetValue(Convert.ToByte("0x" + txtTK400MAC5.Text, 16), 27);
            transmitbuf.SetValue(Convert.ToByte("0x" + txtTK400MAC6.Text, 16), 28);

            // transmit the request packet
            int rc;
            try
            {
                rc = mySocket.SendTo(transmitbuf, Broadcast);
            }
            catch(Exception ex)
            {
                MessageBox.Show(ex.Message);
                mySocket.Close();
                return false;
            }
            

            string ResponseMAC = string.Empty;
            bool ConfirmationReceived = false;

            // response packet
            // name of the sender (TK) + MAC of the sender + CSO parameters
            byte[] receivebuf = new byte[250];

            EndPoint Remote = TargetDevice;

            // Each receive waits up to 10 s; a timeout or error ends with false. Replies whose
            // first 25 characters are not the OK header are ignored and the wait starts over.
            while (true)
            {
                
                mySocket.ReceiveTimeout = 10000;
                try
                {
                    rc = mySocket.ReceiveFrom(receivebuf, ref Remote);
                }
                catch
                {
                    StatusLabel.Text = "no response from MAC " + MergeConverterMAC();
                    mySocket.Close();
                    Cursor.Current = Cursors.Default;
                    if (boShowMessage) MessageBox.Show(this.GetString("NoConnection"));
                    return false;
                }
                if (rc == 0)
                {
                    break;
                }

                // Received something
                ResponseMAC = Encoding.ASCII.GetString(receivebuf, 0, 25);
                // Reply: 25-character header, MAC at 25 to 30, parameter bytes from 31 to the end.
                // rc - 31 is 123 or 143 for the two layouts, which ComposeCSOParametersFromMessage
                // tells apart by length; the 250-byte buffer holds both.
                if (ResponseMAC == "CSOMAC&IPIDENTIFICATIONOK")
                {
                    if (receivebuf[25] == Convert.ToByte("0x" + txtTK400MAC1.Text, 16) &&
                        receivebuf[26] == Convert.ToByte("0x" + txtTK400MAC2.Text, 16) &&
                        receivebuf[27] == Convert.ToByte("0x" + txtTK400MAC3.Text, 16) &&
                        receivebuf[28] == Convert.ToByte("0x" + txtTK400MAC4.Text, 16) &&
                        receivebuf[29] == Convert.ToByte("0x" + txtTK400MAC5.Text, 16) &&
                        receivebuf[30] == Convert.ToByte("0x" + txtTK400MAC6.Text, 16))
                    {
                        byte[] parameters = new byte[rc - 31];
                        Array.Copy(receivebuf, 31, parameters, 0, rc - 31);
                        if (ComposeCSOParametersFromMessage(parameters))
                            StatusLabel.Text = "MAC " + MergeConverterMAC() + " parameters transferred";
                        else
                        {
                            //CRC not OK!
                            StatusLabel.Text = "MAC " + MergeConverterMAC() + " wrong response";
                            mySocket.Close();
                            Cursor.Current = Cursors.Default;
                            MessageBox.Show(GetString( "MsgFailGetParameters"));
                            return false;
                        }

                    }
                    else
                    {
                        StatusLabel.Text = "MAC " + MergeConverterMAC() + " wrong response";
                        mySocket.Close();
                        Cursor.Current = Cursors.Default;
                        MessageBox.Show(GetString("MsgFailGetParameters"));
                        return false;
                    }
                    break;
                }
            }
            mySocket.Close();
            Cursor.Current = Cursors.Default;

            if (boShowMessage) MessageBox.Show(GetString("MsgSuccessGetParameters"));
            return true;
        }

        /// <summary>
        /// btnGetParameters event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnGetParameters_Click(object sender, EventArgs e)
        {    
            
            // Fields reach the textboxes only after a successful read, and sending is enabled
            // then.
            if (GetParameters(true)) {
                RewriteParameters();
                btnNewParameters.Enabled = true;
            }
        }

        /// <summary>
        /// Update the textboxes from the fields
        /// </summary>
        private void RewriteParameters()
        {
            txtRegRxTimeout.Text = Convert.ToString(byRegRxTimeoutIn10Ms);
            txtRegIntercharTimeout.Text = Convert.ToString(byRegInterCharInTimeout10Ms);
            txtRegSyncCycleRepeats.Text = Convert.ToString(byRegSyncCycleRepeats);
            txtRegPollCmdRepeats.Text = Convert.ToString(byRegPollCmdRepeats);
            txtRegWaitAfterAnswerReceived.Text = Convert.ToString(byRegWaitAfterAnswerReceptionInMs);

            txtTimeCycSend.Text = Convert.ToString(wTimeCycSend);

            // Looks up wBaudRateSerial1REG in Serial2REGValues; a code not in the list clears the
            // selection and ValueMember.
            for (int i = 0; i <= 6; i++)
            {
                if (wBaudRateSerial1REG == Serial2REGValues[i])
                {
                    cboBaudRate2.SelectedIndex = i;
                    cboBaudRate2.ValueMember = Convert.ToString(Serial2REGValues[i]);
                    break;
                }
                else
                {
                    if (i == 6)
                    {
                        cboBaudRate2.SelectedIndex = -1;
                        cboBaudRate2.ValueMember = "";
                    }
                }
            }
                                                       
            txtClientIP_MSB.Text = Convert.ToString(byRemoteAddr_MSB[0]);
            txtClientIP_2.Text = Convert.ToString(byRemoteAddr_2[0]);
            txtClientIP_3.Text = Convert.ToString(byRemoteAddr_3[0]);
            txtClientIP_LSB.Text = Convert.ToString(byRemoteAddr_LSB[0]);
            // All four bytes zero is shown as accepting any client, with the client boxes
            // disabled.
            if((byRemoteAddr_MSB[0]==0)&&(byRemoteAddr_2[0]==0)&&(byRemoteAddr_3[0]==0)&&(byRemoteAddr_LSB[0]==0))
            {
                chkAcceptAnyClientIP.Checked = true;
                txtClientIP_MSB.Enabled = false;
                txtClientIP_2.Enabled = false;
                txtClientIP_3.Enabled = false;
                txtClientIP_LSB.Enabled = false;
            }
            else
            {
                chkAcceptAnyClientIP.Checked = false;
                txtClientIP_MSB.Enabled = true;
                txtClientIP_2.Enabled = true;
                txtClientIP_3.Enabled = true;
                txtClientIP_LSB.Enabled = true;
            }

            txtTK400NewIP_MSB.Text = Convert.ToString(byLocalAddr_MSB);
            txtTK400NewIP_2.Text = Convert.ToString(byLocalAddr_2);
            txtTK400NewIP_3.Text = Convert.ToString(byLocalAddr_3);
            txtTK400NewIP_LSB.Text = Convert.ToString(byLocalAddr_LSB);
            txtTK400NewSubnetMask_MSB.Text = Convert.ToString(bySubnetMask_MSB);
            txtTK400NewSubnetMask_2.Text = Convert.ToString(bySubnetMask_2);
            txtTK400NewSubnetMask_3.Text = Convert.ToString(bySubnetMask_3);
            txtTK400NewSubnetMask_LSB.Text = Convert.ToString(bySubnetMask_LSB);
            txtTK400NewDefaultGatewayIP_MSB.Text = Convert.ToString(byGateway_MSB);
            txtTK400NewDefaultGatewayIP_2.Text = Convert.ToString(byGateway_2);
            txtTK400NewDefaultGatewayIP_3.Text = Convert.ToString(byGateway_3);
            txtTK400NewDefaultGatewayIP_LSB.Text = Convert.ToString(byGateway_LSB);

            txtTK400NewPort.Text = Convert.ToString(wPort);
            txtTK400NewUDPPort.Text = Convert.ToString(wUDPPort);
            // txtOldUDPPort follows the UDP port the device reported, and later broadcasts go to
            // that port.
            txtOldUDPPort.Text = Convert.ToString(wUDPPort);

            // The version comes from the low 16 bits of dwFlag: 0x0305 gives 3 and 5.
            txtCSOVersionMajor.Text = Convert.ToString((dwFlag & 0x0000FF00) >> 8);
            txtCSOVersionMinor.Text = Convert.ToString((dwFlag & 0x000000FF));

        }



        /// <summary>
        /// Toggles only the rate, intercharacter, receive timeout and wait controls with their
        /// labels; btnEnable's caption switches to the opposite action.
        /// </summary>
        private void EnableREGTextboxes()
        {
            cboBaudRate2.Enabled = true;
            txtRegIntercharTimeout.Enabled = true;
            txtRegRxTimeout.Enabled = true;
            txtRegWaitAfterAnswerReceived.Enabled = true;

            lblBaudRateSerial2REG.Enabled = true;
            lblRegIntercharTimeout.Enabled = true;
            label13.Enabled = true;
            label14.Enabled = true;

            btnEnable.Text = this.GetString("Disable");
        }

        private void DisableREGTextboxes()
        {
            cboBaudRate2.Enabled = false;
            txtRegIntercharTimeout.Enabled = false;
            txtRegRxTimeout.Enabled = false;
            txtRegWaitAfterAnswerReceived.Enabled = false;

            lblBaudRateSerial2REG.Enabled = false;
            lblRegIntercharTimeout.Enabled = false;
            label13.Enabled = false;
            label14.Enabled = false;

            btnEnable.Text = this.GetString("Enable");
        }

        /// <summary>
        /// cboBaudRate2.Enabled serves as the toggle state; enabling needs the warning confirmed,
        /// disabling does not.
        /// </summary>
        private void btnEnable_Click(object sender, EventArgs e)
        {
            if (cboBaudRate2.Enabled) 
                DisableREGTextboxes();
            else
            {
                DialogResult result = MessageBox.Show(this.GetString("WarningRegParams"), this.GetString("Warning"), MessageBoxButtons.OKCancel);
                if (result != DialogResult.OK)
                {
                    return;
                }
                EnableREGTextboxes();
            }
        }

        /// <summary>
        /// Leaving the combo enables sending.
        /// </summary>
        private void cboBaudRate2_Validated(object sender, EventArgs e)
        {
            btnNewParameters.Enabled = true;
        }

        private void btnResetCSOToDefault_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Disposes this form's own components container, which owns timer1, before the base form
        /// disposes its own.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: creates the controls, applies localized resources and wires handlers.
        /// Numeric boxes share textBox_KeyDown and textBox_KeyPress with a byte or word validator,
        /// MAC boxes use the hex validator, and timer1_Tick drives the pauses in DownloadFile.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GEN_PQI_DA_LOADER));
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.groupConnections = new System.Windows.Forms.GroupBox();
            this.txtIP = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.txtStatus = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txtDescription = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.cboNetCon = new System.Windows.Forms.ComboBox();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.btnResetRegPLoader = new System.Windows.Forms.Button();
            this.btnResetCSOToDefault = new System.Windows.Forms.Button();
            this.btnGetParameters = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnEnable = new System.Windows.Forms.Button();
            this.label14 = new System.Windows.Forms.Label();
            this.lblBaudRateSerial2REG = new System.Windows.Forms.Label();
            this.txtRegWaitAfterAnswerReceived = new System.Windows.Forms.TextBox();
            this.cboBaudRate2 = new System.Windows.Forms.ComboBox();
            this.lblRegIntercharTimeout = new System.Windows.Forms.Label();
            this.txtRegIntercharTimeout = new System.Windows.Forms.TextBox();
            this.label13 = new System.Windows.Forms.Label();
            this.txtRegRxTimeout = new System.Windows.Forms.TextBox();
            this.btnNewParameters = new System.Windows.Forms.Button();
            this.groupNewParameters = new System.Windows.Forms.GroupBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.label7 = new System.Windows.Forms.Label();
            this.txtCSOVersionMinor = new System.Windows.Forms.TextBox();
            this.txtCSOVersionMajor = new System.Windows.Forms.TextBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.chkAcceptAnyClientIP = new System.Windows.Forms.CheckBox();
            this.txtClientIP_2 = new System.Windows.Forms.TextBox();
            this.label16 = new System.Windows.Forms.Label();
            this.txtClientIP_MSB = new System.Windows.Forms.TextBox();
            this.txtClientIP_LSB = new System.Windows.Forms.TextBox();
            this.txtClientIP_3 = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.txtTK400NewUDPPort = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.txtTK400NewSubnetMask_LSB = new System.Windows.Forms.TextBox();
            this.txtTK400NewSubnetMask_3 = new System.Windows.Forms.TextBox();
            this.txtTK400NewSubnetMask_2 = new System.Windows.Forms.TextBox();
            this.txtTK400NewSubnetMask_MSB = new System.Windows.Forms.TextBox();
            this.lblNewDefaultGateway = new System.Windows.Forms.Label();
            this.txtTK400NewDefaultGatewayIP_LSB = new System.Windows.Forms.TextBox();
            this.txtTK400NewDefaultGatewayIP_3 = new System.Windows.Forms.TextBox();
            this.txtTK400NewDefaultGatewayIP_2 = new System.Windows.Forms.TextBox();
            this.txtTK400NewDefaultGatewayIP_MSB = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.txtTK400NewPort = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.txtTK400NewIP_LSB = new System.Windows.Forms.TextBox();
            this.txtTK400NewIP_3 = new System.Windows.Forms.TextBox();
            this.txtTK400NewIP_2 = new System.Windows.Forms.TextBox();
            this.txtTK400NewIP_MSB = new System.Windows.Forms.TextBox();
            this.label15 = new System.Windows.Forms.Label();
            this.txtTimeCycSend = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.txtRegPollCmdRepeats = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.txtRegSyncCycleRepeats = new System.Windows.Forms.TextBox();
            this.txtTK400MAC6 = new System.Windows.Forms.TextBox();
            this.txtTK400MAC5 = new System.Windows.Forms.TextBox();
            this.lblRA1 = new System.Windows.Forms.Label();
            this.txtTK400MAC4 = new System.Windows.Forms.TextBox();
            this.txtTK400MAC3 = new System.Windows.Forms.TextBox();
            this.txtTK400MAC2 = new System.Windows.Forms.TextBox();
            this.txtTK400MAC1 = new System.Windows.Forms.TextBox();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.StatusHeader = new System.Windows.Forms.ToolStripStatusLabel();
            this.StatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblOldUDPPort = new System.Windows.Forms.Label();
            this.txtOldUDPPort = new System.Windows.Forms.TextBox();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.groupConnections.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupNewParameters.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage3);
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            // 
            // tabPage1
            // 
            this.tabPage1.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.tabPage1.Controls.Add(this.groupConnections);
            resources.ApplyResources(this.tabPage1, "tabPage1");
            this.tabPage1.Name = "tabPage1";
            // 
            // groupConnections
            // 
            resources.ApplyResources(this.groupConnections, "groupConnections");
            this.groupConnections.Controls.Add(this.txtIP);
            this.groupConnections.Controls.Add(this.label4);
            this.groupConnections.Controls.Add(this.txtStatus);
            this.groupConnections.Controls.Add(this.label3);
            this.groupConnections.Controls.Add(this.txtDescription);
            this.groupConnections.Controls.Add(this.label2);
            this.groupConnections.Controls.Add(this.label1);
            this.groupConnections.Controls.Add(this.cboNetCon);
            this.groupConnections.Name = "groupConnections";
            this.groupConnections.TabStop = false;
            // 
            // txtIP
            // 
            resources.ApplyResources(this.txtIP, "txtIP");
            this.txtIP.Name = "txtIP";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // txtStatus
            // 
            resources.ApplyResources(this.txtStatus, "txtStatus");
            this.txtStatus.Name = "txtStatus";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // txtDescription
            // 
            resources.ApplyResources(this.txtDescription, "txtDescription");
            this.txtDescription.Name = "txtDescription";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // cboNetCon
            // 
            this.cboNetCon.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cboNetCon, "cboNetCon");
            this.cboNetCon.FormattingEnabled = true;
            this.cboNetCon.Name = "cboNetCon";
            this.cboNetCon.SelectedIndexChanged += new System.EventHandler(this.cboNetCon_SelectedIndexChanged);
            // 
            // tabPage3
            // 
            this.tabPage3.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.tabPage3.Controls.Add(this.btnResetRegPLoader);
            this.tabPage3.Controls.Add(this.btnResetCSOToDefault);
            this.tabPage3.Controls.Add(this.btnGetParameters);
            this.tabPage3.Controls.Add(this.groupBox1);
            this.tabPage3.Controls.Add(this.btnNewParameters);
            this.tabPage3.Controls.Add(this.groupNewParameters);
            resources.ApplyResources(this.tabPage3, "tabPage3");
            this.tabPage3.Name = "tabPage3";
            // 
            // btnResetRegPLoader
            // 
            resources.ApplyResources(this.btnResetRegPLoader, "btnResetRegPLoader");
            this.btnResetRegPLoader.Name = "btnResetRegPLoader";
            this.btnResetRegPLoader.UseVisualStyleBackColor = true;
            // 
            // btnResetCSOToDefault
            // 
            resources.ApplyResources(this.btnResetCSOToDefault, "btnResetCSOToDefault");
            this.btnResetCSOToDefault.Name = "btnResetCSOToDefault";
            this.btnResetCSOToDefault.UseVisualStyleBackColor = true;
            this.btnResetCSOToDefault.Click += new System.EventHandler(this.btnResetCSOToDefault_Click);
            // 
            // btnGetParameters
            // 
            resources.ApplyResources(this.btnGetParameters, "btnGetParameters");
            this.btnGetParameters.Name = "btnGetParameters";
            this.btnGetParameters.UseVisualStyleBackColor = true;
            this.btnGetParameters.Click += new System.EventHandler(this.btnGetParameters_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btnEnable);
            this.groupBox1.Controls.Add(this.label14);
            this.groupBox1.Controls.Add(this.lblBaudRateSerial2REG);
            this.groupBox1.Controls.Add(this.txtRegWaitAfterAnswerReceived);
            this.groupBox1.Controls.Add(this.cboBaudRate2);
            this.groupBox1.Controls.Add(this.lblRegIntercharTimeout);
            this.groupBox1.Controls.Add(this.txtRegIntercharTimeout);
            this.groupBox1.Controls.Add(this.label13);
            this.groupBox1.Controls.Add(this.txtRegRxTimeout);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // btnEnable
            // 
            resources.ApplyResources(this.btnEnable, "btnEnable");
            this.btnEnable.Name = "btnEnable";
            this.btnEnable.UseVisualStyleBackColor = true;
            this.btnEnable.Click += new System.EventHandler(this.btnEnable_Click);
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.Name = "label14";
            // 
            // lblBaudRateSerial2REG
            // 
            resources.ApplyResources(this.lblBaudRateSerial2REG, "lblBaudRateSerial2REG");
            this.lblBaudRateSerial2REG.Name = "lblBaudRateSerial2REG";
            // 
            // txtRegWaitAfterAnswerReceived
            // 
            this.txtRegWaitAfterAnswerReceived.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystem;
            resources.ApplyResources(this.txtRegWaitAfterAnswerReceived, "txtRegWaitAfterAnswerReceived");
            this.txtRegWaitAfterAnswerReceived.Name = "txtRegWaitAfterAnswerReceived";
            this.txtRegWaitAfterAnswerReceived.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
            this.txtRegWaitAfterAnswerReceived.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
            this.txtRegWaitAfterAnswerReceived.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxByte_Validating);
            // 
            // cboBaudRate2
            // 
            resources.ApplyResources(this.cboBaudRate2, "cboBaudRate2");
            this.cboBaudRate2.FormattingEnabled = true;
            this.cboBaudRate2.Name = "cboBaudRate2";
            this.cboBaudRate2.SelectedIndexChanged += new System.EventHandler(this.cboBaudRate2_SelectedIndexChanged);
            // 
            // lblRegIntercharTimeout
            // 
            resources.ApplyResources(this.lblRegIntercharTimeout, "lblRegIntercharTimeout");
            this.lblRegIntercharTimeout.Name = "lblRegIntercharTimeout";
            // 
            // txtRegIntercharTimeout
            // 
            this.txtRegIntercharTimeout.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystem;
            resources.ApplyResources(this.txtRegIntercharTimeout, "txtRegIntercharTimeout");
            this.txtRegIntercharTimeout.Name = "txtRegIntercharTimeout";
            this.txtRegIntercharTimeout.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
            this.txtRegIntercharTimeout.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
            this.txtRegIntercharTimeout.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxByte_Validating);
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            // 
            // txtRegRxTimeout
            // 
            this.txtRegRxTimeout.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystem;
            resources.ApplyResources(this.txtRegRxTimeout, "txtRegRxTimeout");
            this.txtRegRxTimeout.Name = "txtRegRxTimeout";
            this.txtRegRxTimeout.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
            this.txtRegRxTimeout.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
            this.txtRegRxTimeout.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxByte_Validating);
            // 
            // btnNewParameters
            // 
            resources.ApplyResources(this.btnNewParameters, "btnNewParameters");
            this.btnNewParameters.Name = "btnNewParameters";
            this.btnNewParameters.UseVisualStyleBackColor = true;
            this.btnNewParameters.Click += new System.EventHandler(this.btnNewParameters_Click);
            // 
            // groupNewParameters
            // 
            this.groupNewParameters.Controls.Add(this.groupBox3);
            this.groupNewParameters.Controls.Add(this.groupBox2);
            this.groupNewParameters.Controls.Add(this.label10);
            this.groupNewParameters.Controls.Add(this.txtTK400NewUDPPort);
            this.groupNewParameters.Controls.Add(this.label8);
            this.groupNewParameters.Controls.Add(this.txtTK400NewSubnetMask_LSB);
            this.groupNewParameters.Controls.Add(this.txtTK400NewSubnetMask_3);
            this.groupNewParameters.Controls.Add(this.txtTK400NewSubnetMask_2);
            this.groupNewParameters.Controls.Add(this.txtTK400NewSubnetMask_MSB);
            this.groupNewParameters.Controls.Add(this.lblNewDefaultGateway);
            this.groupNewParameters.Controls.Add(this.txtTK400NewDefaultGatewayIP_LSB);
            this.groupNewParameters.Controls.Add(this.txtTK400NewDefaultGatewayIP_3);
            this.groupNewParameters.Controls.Add(this.txtTK400NewDefaultGatewayIP_2);
            this.groupNewParameters.Controls.Add(this.txtTK400NewDefaultGatewayIP_MSB);
            this.groupNewParameters.Controls.Add(this.label6);
            this.groupNewParameters.Controls.Add(this.txtTK400NewPort);
            this.groupNewParameters.Controls.Add(this.label5);
            this.groupNewParameters.Controls.Add(this.txtTK400NewIP_LSB);
            this.groupNewParameters.Controls.Add(this.txtTK400NewIP_3);
            this.groupNewParameters.Controls.Add(this.txtTK400NewIP_2);
            this.groupNewParameters.Controls.Add(this.txtTK400NewIP_MSB);
            resources.ApplyResources(this.groupNewParameters, "groupNewParameters");
            this.groupNewParameters.Name = "groupNewParameters";
            this.groupNewParameters.TabStop = false;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.label7);
            this.groupBox3.Controls.Add(this.txtCSOVersionMinor);
            this.groupBox3.Controls.Add(this.txtCSOVersionMajor);
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // txtCSOVersionMinor
            // 
            this.txtCSOVersionMinor.AcceptsReturn = true;
            resources.ApplyResources(this.txtCSOVersionMinor, "txtCSOVersionMinor");
            this.txtCSOVersionMinor.Name = "txtCSOVersionMinor";
            // 
            // txtCSOVersionMajor
            // 
            this.txtCSOVersionMajor.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystem;
            resources.ApplyResources(this.txtCSOVersionMajor, "txtCSOVersionMajor");
            this.txtCSOVersionMajor.Name = "txtCSOVersionMajor";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.chkAcceptAnyClientIP);
            this.groupBox2.Controls.Add(this.txtClientIP_2);
            this.groupBox2.Controls.Add(this.label16);
            this.groupBox2.Controls.Add(this.txtClientIP_MSB);
            this.groupBox2.Controls.Add(this.txtClientIP_LSB);
            this.groupBox2.Controls.Add(this.txtClientIP_3);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // chkAcceptAnyClientIP
            // 
            resources.ApplyResources(this.chkAcceptAnyClientIP, "chkAcceptAnyClientIP");
            this.chkAcceptAnyClientIP.Name = "chkAcceptAnyClientIP";
            this.chkAcceptAnyClientIP.UseVisualStyleBackColor = true;
            this.chkAcceptAnyClientIP.CheckedChanged += new System.EventHandler(this.chkAcceptAnyClientIP_CheckedChanged);
            this.chkAcceptAnyClientIP.Click += new System.EventHandler(this.chkAcceptAnyClientIP_Click);
            // 
            // txtClientIP_2
            // 
            resources.ApplyResources(this.txtClientIP_2, "txtClientIP_2");
            this.txtClientIP_2.Name = "txtClientIP_2";
            this.txtClientIP_2.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
            this.txtClientIP_2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
            this.txtClientIP_2.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxByte_Validating);
            // 
            // label16
            // 
            resources.ApplyResources(this.label16, "label16");
            this.label16.Name = "label16";
            // 
            // txtClientIP_MSB
            // 
            this.txtClientIP_MSB.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystem;
            resources.ApplyResources(this.txtClientIP_MSB, "txtClientIP_MSB");
            this.txtClientIP_MSB.Name = "txtClientIP_MSB";
            this.txtClientIP_MSB.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
            this.txtClientIP_MSB.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
            this.txtClientIP_MSB.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxByte_Validating);
            // 
            // txtClientIP_LSB
            // 
            resources.ApplyResources(this.txtClientIP_LSB, "txtClientIP_LSB");
            this.txtClientIP_LSB.Name = "txtClientIP_LSB";
            this.txtClientIP_LSB.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
            this.txtClientIP_LSB.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
            this.txtClientIP_LSB.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxByte_Validating);
            // 
            // txtClientIP_3
            // 
            resources.ApplyResources(this.txtClientIP_3, "txtClientIP_3");
            this.txtClientIP_3.Name = "txtClientIP_3";
            this.txtClientIP_3.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
            this.txtClientIP_3.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
            this.txtClientIP_3.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxByte_Validating);
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // txtTK400NewUDPPort
            // 
            this.txtTK400NewUDPPort.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystem;
            resources.ApplyResources(this.txtTK400NewUDPPort, "txtTK400NewUDPPort");
            this.txtTK400NewUDPPort.Name = "txtTK400NewUDPPort";
            this.txtTK400NewUDPPort.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
            this.txtTK400NewUDPPort.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
            this.txtTK400NewUDPPort.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxWord_Validating);
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // txtTK400NewSubnetMask_LSB
            // 
            resources.ApplyResources(this.txtTK400NewSubnetMask_LSB, "txtTK400NewSubnetMask_LSB");
            this.txtTK400NewSubnetMask_LSB.Name = "txtTK400NewSubnetMask_LSB";
            this.txtTK400NewSubnetMask_LSB.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
            this.txtTK400NewSubnetMask_LSB.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
            this.txtTK400NewSubnetMask_LSB.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxByte_Validating);
            // 
            // txtTK400NewSubnetMask_3
            // 
            resources.ApplyResources(this.txtTK400NewSubnetMask_3, "txtTK400NewSubnetMask_3");
            this.txtTK400NewSubnetMask_3.Name = "txtTK400NewSubnetMask_3";
            this.txtTK400NewSubnetMask_3.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
            this.txtTK400NewSubnetMask_3.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
            this.txtTK400NewSubnetMask_3.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxByte_Validating);
            // 
            // txtTK400NewSubnetMask_2
            // 
            resources.ApplyResources(this.txtTK400NewSubnetMask_2, "txtTK400NewSubnetMask_2");
            this.txtTK400NewSubnetMask_2.Name = "txtTK400NewSubnetMask_2";
            this.txtTK400NewSubnetMask_2.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
            this.txtTK400NewSubnetMask_2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
            this.txtTK400NewSubnetMask_2.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxByte_Validating);
            // 
            // txtTK400NewSubnetMask_MSB
            // 
            this.txtTK400NewSubnetMask_MSB.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystem;
            resources.ApplyResources(this.txtTK400NewSubnetMask_MSB, "txtTK400NewSubnetMask_MSB");
            this.txtTK400NewSubnetMask_MSB.Name = "txtTK400NewSubnetMask_MSB";
            this.txtTK400NewSubnetMask_MSB.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
            this.txtTK400NewSubnetMask_MSB.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
            this.txtTK400NewSubnetMask_MSB.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxByte_Validating);
            // 
            // lblNewDefaultGateway
            // 
            resources.ApplyResources(this.lblNewDefaultGateway, "lblNewDefaultGateway");
            this.lblNewDefaultGateway.Name = "lblNewDefaultGateway";
            // 
            // txtTK400NewDefaultGatewayIP_LSB
            // 
            resources.ApplyResources(this.txtTK400NewDefaultGatewayIP_LSB, "txtTK400NewDefaultGatewayIP_LSB");
            this.txtTK400NewDefaultGatewayIP_LSB.Name = "txtTK400NewDefaultGatewayIP_LSB";
            this.txtTK400NewDefaultGatewayIP_LSB.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
            this.txtTK400NewDefaultGatewayIP_LSB.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
            this.txtTK400NewDefaultGatewayIP_LSB.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxByte_Validating);
            // 
            // txtTK400NewDefaultGatewayIP_3
            // 
            resources.ApplyResources(this.txtTK400NewDefaultGatewayIP_3, "txtTK400NewDefaultGatewayIP_3");
            this.txtTK400NewDefaultGatewayIP_3.Name = "txtTK400NewDefaultGatewayIP_3";
            this.txtTK400NewDefaultGatewayIP_3.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
            this.txtTK400NewDefaultGatewayIP_3.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
            this.txtTK400NewDefaultGatewayIP_3.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxByte_Validating);
            // 
            // txtTK400NewDefaultGatewayIP_2
            // 
            resources.ApplyResources(this.txtTK400NewDefaultGatewayIP_2, "txtTK400NewDefaultGatewayIP_2");
            this.txtTK400NewDefaultGatewayIP_2.Name = "txtTK400NewDefaultGatewayIP_2";
            this.txtTK400NewDefaultGatewayIP_2.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
            this.txtTK400NewDefaultGatewayIP_2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
            this.txtTK400NewDefaultGatewayIP_2.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxByte_Validating);
            // 
            // txtTK400NewDefaultGatewayIP_MSB
            // 
            this.txtTK400NewDefaultGatewayIP_MSB.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystem;
            resources.ApplyResources(this.txtTK400NewDefaultGatewayIP_MSB, "txtTK400NewDefaultGatewayIP_MSB");
            this.txtTK400NewDefaultGatewayIP_MSB.Name = "txtTK400NewDefaultGatewayIP_MSB";
            this.txtTK400NewDefaultGatewayIP_MSB.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
            this.txtTK400NewDefaultGatewayIP_MSB.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
            this.txtTK400NewDefaultGatewayIP_MSB.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxByte_Validating);
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // txtTK400NewPort
            // 
            this.txtTK400NewPort.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystem;
            resources.ApplyResources(this.txtTK400NewPort, "txtTK400NewPort");
            this.txtTK400NewPort.Name = "txtTK400NewPort";
            this.txtTK400NewPort.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
            this.txtTK400NewPort.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
            this.txtTK400NewPort.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxWord_Validating);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // txtTK400NewIP_LSB
            // 
            resources.ApplyResources(this.txtTK400NewIP_LSB, "txtTK400NewIP_LSB");
            this.txtTK400NewIP_LSB.Name = "txtTK400NewIP_LSB";
            this.txtTK400NewIP_LSB.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
            this.txtTK400NewIP_LSB.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
            this.txtTK400NewIP_LSB.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxByte_Validating);
            // 
            // txtTK400NewIP_3
            // 
            resources.ApplyResources(this.txtTK400NewIP_3, "txtTK400NewIP_3");
            this.txtTK400NewIP_3.Name = "txtTK400NewIP_3";
            this.txtTK400NewIP_3.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
            this.txtTK400NewIP_3.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
            this.txtTK400NewIP_3.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxByte_Validating);
            // 
            // txtTK400NewIP_2
            // 
            resources.ApplyResources(this.txtTK400NewIP_2, "txtTK400NewIP_2");
            this.txtTK400NewIP_2.Name = "txtTK400NewIP_2";
            this.txtTK400NewIP_2.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
            this.txtTK400NewIP_2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
            this.txtTK400NewIP_2.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxByte_Validating);
            // 
            // txtTK400NewIP_MSB
            // 
            this.txtTK400NewIP_MSB.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystem;
            resources.ApplyResources(this.txtTK400NewIP_MSB, "txtTK400NewIP_MSB");
            this.txtTK400NewIP_MSB.Name = "txtTK400NewIP_MSB";
            this.txtTK400NewIP_MSB.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
            this.txtTK400NewIP_MSB.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
            this.txtTK400NewIP_MSB.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxByte_Validating);
            // 
            // label15
            // 
            resources.ApplyResources(this.label15, "label15");
            this.label15.Name = "label15";
            // 
            // txtTimeCycSend
            // 
            this.txtTimeCycSend.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystem;
            resources.ApplyResources(this.txtTimeCycSend, "txtTimeCycSend");
            this.txtTimeCycSend.Name = "txtTimeCycSend";
            this.txtTimeCycSend.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
            this.txtTimeCycSend.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
            this.txtTimeCycSend.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxWord_Validating);
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            // 
            // txtRegPollCmdRepeats
            // 
            this.txtRegPollCmdRepeats.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystem;
            resources.ApplyResources(this.txtRegPollCmdRepeats, "txtRegPollCmdRepeats");
            this.txtRegPollCmdRepeats.Name = "txtRegPollCmdRepeats";
            this.txtRegPollCmdRepeats.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
            this.txtRegPollCmdRepeats.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
            this.txtRegPollCmdRepeats.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxByte_Validating);
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // txtRegSyncCycleRepeats
            // 
            this.txtRegSyncCycleRepeats.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystem;
            resources.ApplyResources(this.txtRegSyncCycleRepeats, "txtRegSyncCycleRepeats");
            this.txtRegSyncCycleRepeats.Name = "txtRegSyncCycleRepeats";
            this.txtRegSyncCycleRepeats.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
            this.txtRegSyncCycleRepeats.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
            this.txtRegSyncCycleRepeats.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxByte_Validating);
            // 
            // txtTK400MAC6
            // 
            resources.ApplyResources(this.txtTK400MAC6, "txtTK400MAC6");
            this.txtTK400MAC6.Name = "txtTK400MAC6";
            this.txtTK400MAC6.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxHEXByte_Validating);
            // 
            // txtTK400MAC5
            // 
            resources.ApplyResources(this.txtTK400MAC5, "txtTK400MAC5");
            this.txtTK400MAC5.Name = "txtTK400MAC5";
            this.txtTK400MAC5.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxHEXByte_Validating);
            // 
            // lblRA1
            // 
            resources.ApplyResources(this.lblRA1, "lblRA1");
            this.lblRA1.Name = "lblRA1";
            // 
            // txtTK400MAC4
            // 
            resources.ApplyResources(this.txtTK400MAC4, "txtTK400MAC4");
            this.txtTK400MAC4.Name = "txtTK400MAC4";
            this.txtTK400MAC4.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxHEXByte_Validating);
            // 
            // txtTK400MAC3
            // 
            resources.ApplyResources(this.txtTK400MAC3, "txtTK400MAC3");
            this.txtTK400MAC3.Name = "txtTK400MAC3";
            this.txtTK400MAC3.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxHEXByte_Validating);
            // 
            // txtTK400MAC2
            // 
            resources.ApplyResources(this.txtTK400MAC2, "txtTK400MAC2");
            this.txtTK400MAC2.Name = "txtTK400MAC2";
            this.txtTK400MAC2.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxHEXByte_Validating);
            // 
            // txtTK400MAC1
            // 
            this.txtTK400MAC1.AcceptsReturn = true;
            this.txtTK400MAC1.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystem;
            resources.ApplyResources(this.txtTK400MAC1, "txtTK400MAC1");
            this.txtTK400MAC1.Name = "txtTK400MAC1";
            this.txtTK400MAC1.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxHEXByte_Validating);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.StatusHeader,
            this.StatusLabel});
            resources.ApplyResources(this.statusStrip1, "statusStrip1");
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.SizingGrip = false;
            // 
            // StatusHeader
            // 
            this.StatusHeader.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.StatusHeader.BorderStyle = System.Windows.Forms.Border3DStyle.Raised;
            this.StatusHeader.Name = "StatusHeader";
            resources.ApplyResources(this.StatusHeader, "StatusHeader");
            // 
            // StatusLabel
            // 
            resources.ApplyResources(this.StatusLabel, "StatusLabel");
            this.StatusLabel.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.StatusLabel.BorderStyle = System.Windows.Forms.Border3DStyle.Sunken;
            this.StatusLabel.Name = "StatusLabel";
            this.StatusLabel.Spring = true;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.Info;
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.lblOldUDPPort);
            this.panel1.Controls.Add(this.txtOldUDPPort);
            this.panel1.Controls.Add(this.txtTK400MAC5);
            this.panel1.Controls.Add(this.txtTK400MAC6);
            this.panel1.Controls.Add(this.txtTK400MAC1);
            this.panel1.Controls.Add(this.txtTK400MAC2);
            this.panel1.Controls.Add(this.txtTK400MAC3);
            this.panel1.Controls.Add(this.lblRA1);
            this.panel1.Controls.Add(this.txtTK400MAC4);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // lblOldUDPPort
            // 
            resources.ApplyResources(this.lblOldUDPPort, "lblOldUDPPort");
            this.lblOldUDPPort.Name = "lblOldUDPPort";
            // 
            // txtOldUDPPort
            // 
            this.txtOldUDPPort.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystem;
            resources.ApplyResources(this.txtOldUDPPort, "txtOldUDPPort");
            this.txtOldUDPPort.Name = "txtOldUDPPort";
            // 
            // GEN_PQI_DA_LOADER
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label15);
            this.Controls.Add(this.txtTimeCycSend);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.label12);
            this.Controls.Add(this.txtRegSyncCycleRepeats);
            this.Controls.Add(this.txtRegPollCmdRepeats);
            this.Controls.Add(this.label11);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Name = "GEN_PQI_DA_LOADER";
            this.Load += new System.EventHandler(this.GEN_PQI_DA_LOADER_Load);
            this.Controls.SetChildIndex(this.label11, 0);
            this.Controls.SetChildIndex(this.txtRegPollCmdRepeats, 0);
            this.Controls.SetChildIndex(this.txtRegSyncCycleRepeats, 0);
            this.Controls.SetChildIndex(this.label12, 0);
            this.Controls.SetChildIndex(this.statusStrip1, 0);
            this.Controls.SetChildIndex(this.tabControl1, 0);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.Controls.SetChildIndex(this.txtTimeCycSend, 0);
            this.Controls.SetChildIndex(this.label15, 0);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.groupConnections.ResumeLayout(false);
            this.groupConnections.PerformLayout();
            this.tabPage3.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupNewParameters.ResumeLayout(false);
            this.groupNewParameters.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
#endregion
}
