/*
 * Sends a text data file to a network converter over TCP and can build and send a file of new IP
 * settings for it. The user picks a local adapter, whose first IPv4 address becomes the socket's
 * source, and types the converter address as four byte boxes plus a port. DownloadFile runs the
 * whole exchange on the UI thread, pumping messages with Application.DoEvents: header, ready
 * reply, body in blocks, completion header, success reply, then ARP cache cleanup.
 * btnNewParameters_Click writes the new settings through GEN_Utility into a temporary hex file,
 * sends it with DownloadFile, and raises OnNewIPParameters only after success.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using System.Diagnostics;
using System.IO;
using Microsoft.VisualBasic;

namespace PRIDALIN.GEN_Library
{
  public class GEN_EthernetLoader : PRIDALIN.App.PRIDALIN_Form
  {
      #region public enums and delegates
    public delegate void AkceNewIPParameters();
    public enum TransferStatus {T_Dummy, T_Connecting, T_Ready, T_WaitForACK, T_Download, T_Upload, T_Finish};
      #endregion

      #region private variables
    /// <summary>
    /// When false, Load hides the advanced options checkbox, so the new-parameter group stays
    /// hidden.
    /// </summary>
    private bool IP_CHANGE_ENABLED = false;
    /// <summary>
    /// Block size in characters for the data phase of DownloadFile.
    /// </summary>
    private const int WRITEBLOCKLENGTH = 2048;
    /// <summary>
    /// Handshake markers; the setters below accept only exactly 13 characters, which is why some
    /// defaults end in padding spaces.
    /// </summary>
    private string IDENT_DOWNLOAD = "TK400 dwnload";
    private string IDENT_UPLOAD = "TK400 upload ";
    private string IDENT_READY = "TK400 ready  ";
    private string IDENT_TRANSM_COMPLETED = "TK400 complet";
    private string IDENT_SUCCESS = "TK400 success";
    private string IDENT_FAILURE = "TK400 failure";
    private const string  IDENT_CHANGE_IP = "NBOOT IP PARAMETERS";
    /// <summary>
    /// Passed as the offset argument to Utility.SaveHexFile when the new-parameter file is built.
    /// </summary>
    private const UInt16 HEX_Offset = 75;
    private AkceNewIPParameters newIPParametersHandler;
    /// <summary>
    /// Shared scratch target for every IPAddress.TryParse in this class. The property setters and
    /// DownloadFile all overwrite it, and after the connect step it holds the converter address
    /// used in the ARP cleanup.
    /// </summary>
    private IPAddress IP;
    private string ConverterIP;
    private string SubnetMask;
    private string ConverterDefaultGatewayIP;
    private int ConverterPort;
    /// <summary>
    /// Set by timer1_Tick and polled by the wait loops in DownloadFile.
    /// </summary>
    private bool boWaitTimeout;
    protected  PRIDALIN.App.App app;
    protected PRIDALIN.GEN.Library.GEN_Utility Utility;

    private IContainer components = null;
    private Socket mySocket;
    /// <summary>
    /// Records the stage DownloadFile has reached.
    /// </summary>
    private TransferStatus TRANSFER_STATE;
    private NetworkInterface[] myNetworkAdapters;
    /// <summary>
    /// Standard output of the last arp run, or empty when the process had not exited by the
    /// timeout.
    /// </summary>
    public String ArpOutput = "";
#endregion
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
    /// <summary>
    /// Set by textBox_KeyDown for every key that is not a digit or Backspace, and read by
    /// textBox_KeyPress right after.
    /// </summary>
    private bool nonNumberEntered = false;
    /// <summary>
    /// Leaves app and Utility unset; the other constructor supplies them.
    /// </summary>
    public GEN_EthernetLoader()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Keeps app and Utility; Utility is needed by btnNewParameters_Click to build the parameter
    /// file.
    /// </summary>
    public GEN_EthernetLoader(PRIDALIN.App.App app, PRIDALIN.GEN.Library.GEN_Utility Utility)
		: base(app)
	{
       
        InitializeComponent();

        this.app = app;
        this.Utility = Utility;
    }

    /// <summary>
    /// Raised only from btnNewParameters_Click, after a successful transfer, and only once the
    /// stored converter fields hold the new values.
    /// </summary>
    public event AkceNewIPParameters OnNewIPParameters
    {
        add { newIPParametersHandler += value; }
        remove { newIPParametersHandler -= value; }
    }

    public bool IP_CHANGE_ENABLED_PROPERTY
    {
        get { return IP_CHANGE_ENABLED; }
        set { IP_CHANGE_ENABLED = value; }
    }
    public string IDENT_DOWNLOAD_PROPERTY
    {
        get { return IDENT_DOWNLOAD; }
        set 
        { 
            // Strings.Len counts null as 0, so null is rejected here as well.
            if (Strings.Len(value) != 13) throw new Exception("Internal error: IDENT_DOWNLOAD_PROPERTY has to be 13 chars long");
            IDENT_DOWNLOAD = value; 
        }
    }
    public string IDENT_UPLOAD_PROPERTY
    {
        get { return IDENT_UPLOAD; }
        set 
        {
            if (Strings.Len(value) != 13) throw new Exception("Internal error: IDENT_UPLOAD_PROPERTY has to be 13 chars long");
            IDENT_UPLOAD = value; 
        }
    }
    public string IDENT_READY_PROPERTY
    {
        get { return IDENT_READY; }
        set 
        {
            if (Strings.Len(value) != 13) throw new Exception("Internal error: IDENT_READY_PROPERTY has to be 13 chars long");
            IDENT_READY = value; 
        }
    }
    public string IDENT_TRANSM_COMPLETED_PROPERTY
    {
        get { return IDENT_TRANSM_COMPLETED; }
        set 
        {
            if (Strings.Len(value) != 13) throw new Exception("Internal error: IDENT_TRANSM_COMPLETED_PROPERTY has to be 13 chars long");
            IDENT_TRANSM_COMPLETED = value; 
        }
    }

    public string IDENT_SUCCESS_PROPERTY
    {
        get { return IDENT_SUCCESS; }
        set 
        {
            if (Strings.Len(value) != 13) throw new Exception("Internal error: IDENT_SUCCESS_PROPERTY has to be 13 chars long");
            IDENT_SUCCESS = value; 
        }
    }
    public string IDENT_FAILURE_PROPERTY
    {
        get { return IDENT_FAILURE; }
        set 
        {
            if (Strings.Len(value) != 13) throw new Exception("Internal error: IDENT_FAILURE_PROPERTY has to be 13 chars long");
            IDENT_FAILURE = value; 
        }
    }
    public string ConverterIP_PROPERTY
    {
        get { return ConverterIP; }
        set 
        {
            // Parses into the shared IP field. An invalid address clears the stored value before
            // throwing, and a valid one is stored in its normalized text form.
            if (!IPAddress.TryParse(value, out IP))
            {
                ConverterIP = "";
                throw (new Exception("Invalid converter IP"));
            }
            ConverterIP = IP.ToString(); 
        }
    }
    public string SubnetMask_PROPERTY
    {
        get { return SubnetMask; }
        set
        {
            if (!IPAddress.TryParse(value, out IP))
            {
                SubnetMask = "";
                throw (new Exception("Invalid subnet mask"));
            }
            // Keeps the text exactly as passed once it parses as an address.
            SubnetMask = value; 
        }
    }
    public int ConverterPort_PROPERTY
    {
        get { return ConverterPort; }
        set 
        {
            try
            {
                ConverterPort = value;
            }
            catch
            {
                ConverterPort = 0;
                throw (new Exception("Invalid converter Port #"));
            }
        }
    }
    public string ConverterDefaultGatewayIP_PROPERTY
    {
        get { return ConverterDefaultGatewayIP; }
        set 
        {
            if (!IPAddress.TryParse(value, out IP))
            {
                ConverterDefaultGatewayIP = "";
                throw (new Exception("Invalid converter default gateway IP"));
            }
            ConverterDefaultGatewayIP = IP.ToString(); 
        }
    }

    /// <summary>
    /// Runs when the form loads. It lists the adapters, fills the converter boxes from the stored
    /// strings and collapses the advanced section.
    /// </summary>
    private void GEN_EthernetLoader_Load(object sender, EventArgs e)
    {
        //Initialize network adapters combo box
        myNetworkAdapters = NetworkInterface.GetAllNetworkInterfaces();
        if (myNetworkAdapters == null) 
        {
            MessageBox.Show("No network adapters");
            Close();
        }
        cboNetCon.Items.Clear();
        foreach (NetworkInterface adapter in myNetworkAdapters)
        {
            cboNetCon.Items.Add(adapter.Name);
        }
        // Selecting the first adapter fires cboNetCon_SelectedIndexChanged, which fills in the
        // description, the local IPv4 address and the status.
        cboNetCon.SelectedIndex = 0;
        //Initialize Advanced options
        ParseConverterIP(ConverterIP);
        txtTK400Port.Text = Convert.ToString(ConverterPort);
        txtTK400NewPort.Text = Convert.ToString(ConverterPort);
        
        ParseConverterDefaultGateway(ConverterDefaultGatewayIP);
        ParseSubnetMask(SubnetMask);
        // The designer starts this box checked, so clearing it here fires
        // checkAdvancedOptions_CheckedChanged and shrinks the form to the compact height.
        checkAdvancedOptions.Checked = false;
        StatusLabel.Text = "ready";
        if (IP_CHANGE_ENABLED == false)
        {
            checkAdvancedOptions.Visible = false;
        }
    }

    private void ParseConverterDefaultGateway(String IP)
    {
        try
        {
            String s = IP;
            txtTK400NewDefaultGatewayIP_MSB.Text = Strings.Left(s, Strings.InStr(s, ".") - 1);
            s = Strings.Right(s, s.Length - Strings.InStr(s, "."));
            txtTK400NewDefaultGatewayIP_2.Text = Strings.Left(s, Strings.InStr(s, ".") - 1);
            s = Strings.Right(s, s.Length - Strings.InStr(s, "."));
            txtTK400NewDefaultGatewayIP_3.Text = Strings.Left(s, Strings.InStr(s, ".") - 1);
            s = Strings.Right(s, s.Length - Strings.InStr(s, "."));
            txtTK400NewDefaultGatewayIP_LSB.Text = s;
        }
        catch
        { }
    }
    private void ParseSubnetMask(String Mask)
    {
        try
        {
            String s = Mask;
            txtTK400NewSubnetMask_MSB.Text = Strings.Left(s, Strings.InStr(s, ".")-1);
            s=Strings.Right(s,s.Length-Strings.InStr(s,"."));
            txtTK400NewSubnetMask_2.Text = Strings.Left(s, Strings.InStr(s, ".") - 1);
            s=Strings.Right(s,s.Length-Strings.InStr(s,"."));
            txtTK400NewSubnetMask_3.Text = Strings.Left(s, Strings.InStr(s, ".") - 1);
            s=Strings.Right(s,s.Length-Strings.InStr(s,"."));
            txtTK400NewSubnetMask_LSB.Text = s;
        }
        catch
        { }
    }

    /// <summary>
    /// Same split as ParseConverterDefaultGateway, but each part is also copied into the matching
    /// new-IP box, so the new parameters start equal to the current ones.
    /// </summary>
    private void ParseConverterIP(String IP)
    {
        try
        {
            String s = IP;
            txtTK400IP_MSB.Text = Strings.Left(s, Strings.InStr(s, ".") - 1);
            txtTK400NewIP_MSB.Text = txtTK400IP_MSB.Text;
            s = Strings.Right(s, s.Length - Strings.InStr(s,"."));
            txtTK400IP_2.Text = Strings.Left(s, Strings.InStr(s, ".") - 1);
            txtTK400NewIP_2.Text = txtTK400IP_2.Text;
            s = Strings.Right(s, s.Length - Strings.InStr(s, "."));
            txtTK400IP_3.Text = Strings.Left(s, Strings.InStr(s, ".") - 1);
            txtTK400NewIP_3.Text = txtTK400IP_3.Text;
            s = Strings.Right(s, s.Length - Strings.InStr(s, "."));
            txtTK400IP_LSB.Text = s;
            txtTK400NewIP_LSB.Text = txtTK400IP_LSB.Text;
        }
        catch
        { }
    }

    /// <summary>
    /// Only the first IPv4 unicast address is shown. An adapter without one leaves txtIP empty, and
    /// DownloadFile later binds to whatever txtIP holds.
    /// </summary>
    private void cboNetCon_SelectedIndexChanged(object sender, EventArgs e)
    {
        txtDescription.Text = myNetworkAdapters[cboNetCon.SelectedIndex].Description;
        IPInterfaceProperties AdapterProperites = myNetworkAdapters[cboNetCon.SelectedIndex].GetIPProperties();
        txtIP.Text = "";
        foreach (UnicastIPAddressInformation Unicast in AdapterProperites.UnicastAddresses)
            if (Unicast.Address.AddressFamily == AddressFamily.InterNetwork) { txtIP.Text = Convert.ToString(Unicast.Address); break; }
        txtStatus.Text = Convert.ToString(myNetworkAdapters[cboNetCon.SelectedIndex].OperationalStatus);
    }

    private void btnClose_Click(object sender, EventArgs e)
    {
        Close();
    }

    private void checkAdvancedOptions_CheckedChanged(object sender, EventArgs e)
    {
        // The form size is derived from the group sizes. Example: groups of heights 100, 80 and 60
        // with a 30-pixel button give 270 * 1.28 = 345.6, rounded to 346. When checked, the
        // new-parameter group height is added and the factor is 1.23 instead.
        this.Width = Convert.ToInt32(groupConnections.Width * 1.06);
        if (checkAdvancedOptions.Checked == false)
        {
            this.Height = Convert.ToInt32((groupConnections.Height +
                            groupIPParameters.Height +
                            groupFile.Height +
                            btnClose.Height) * 1.28);
            groupNewParameters.Visible = false;
        }
        else
        {
            this.Height = Convert.ToInt32((groupConnections.Height +
                            groupIPParameters.Height +
                            groupFile.Height +
                            btnClose.Height +
                            groupNewParameters.Height) * 1.23);
            groupNewParameters.Visible = true;
       }
    }

    /// <summary>
    /// Returns true only when the converter answered both handshakes and the ARP cleanup finished.
    /// Every failure, including socket timeouts, ends with the status label showing the reason and
    /// a result of false.
    /// </summary>
    private bool DownloadFile(String FileName)
    {
        bool Success = false;
        String Response, Body;
        byte[] ByteHeader, ByteBody, ReceiveBuffer;
        Int32 BytesRead;
        Int64 BytesToGo = 0;

        // The wait cursor is reset on both the normal path and the exception path.
        Cursor.Current = Cursors.WaitCursor;
        try
        {
            StatusLabel.Text = "reading data file";
            Body = File.ReadAllText(FileName);
            //if it is OpenCOM Pro of form text, chop extra stuff
            if (Strings.InStr(Body, "OPENCOM", CompareMethod.Text) == 1)
            {
                // The file began with OPENCOM (case-insensitive, at position 1), so this keeps the
                // text from the first colon on. Example: a colon at position 12 keeps Length - 11
                // characters from the right, colon included.
                Body = Strings.Right(Body, Body.Length - (Strings.InStr(Body, ":", CompareMethod.Text)-1));
                // Unless the text now starts with :0200000400, the first line is dropped: removing
                // InStr of the carriage return plus one more character takes the line break with
                // it.
                if (Strings.InStr(Body, ":0200000400", CompareMethod.Text) != 1)
                    Body = Strings.Right(Body, Body.Length - (Strings.InStr(Body, "\r", CompareMethod.Text) + 1));
                // Everything from CLOSECOM onward is cut off.
                if (Strings.InStr(Body, "CLOSECOM", CompareMethod.Text) != 0)
                    Body = Strings.Left(Body, Strings.InStr(Body, "CLOSECOM", CompareMethod.Text) - 1);
            }
            // Counted in characters; they are sent as ASCII, one byte per character.
            BytesToGo = Strings.Len(Body);
            TRANSFER_STATE = TransferStatus.T_Connecting;
            StatusLabel.Text = "connecting...";
            Application.DoEvents();
            mySocket=new Socket(AddressFamily.InterNetwork,SocketType.Stream,ProtocolType.Tcp);
            // Blocking sends time out after 5 s, and a timeout throws into the catch below.
            mySocket.Blocking = true;
            mySocket.SendTimeout = 5000;
            ReceiveBuffer = new byte[mySocket.ReceiveBufferSize];
            System.Net.IPAddress.TryParse(txtIP.Text, out IP);//txtIP contains the IP that is assigned to this PC
            IPEndPoint IPep=new IPEndPoint(IP,0);
            // Port 0 lets the system pick the local port, while the bound address makes the
            // selected adapter's address the source.
            mySocket.Bind(IPep);
            IPep=null;
            // IP now becomes the converter address and stays that way for the ARP cleanup below.
            System.Net.IPAddress.TryParse(txtTK400IP_MSB.Text + "." + txtTK400IP_2.Text + "." + txtTK400IP_3.Text + "." + txtTK400IP_LSB.Text, out IP);//txtTK400IP contains the IP of the converter
            int i=Convert.ToInt32(txtTK400Port.Text);
            IPep=new IPEndPoint(IP,i);
            mySocket.Connect(IPep);
            IPep=null;
            TRANSFER_STATE = TransferStatus.T_WaitForACK;
            StatusLabel.Text = "Handshaking...";
            Application.DoEvents();
            ByteHeader = Encoding.ASCII.GetBytes(IDENT_DOWNLOAD);
            mySocket.Send(ByteHeader);
            mySocket.ReceiveTimeout=5000;
            // A single Receive with a 5 s timeout; the reply only has to contain IDENT_READY
            // somewhere, compared case-insensitively.
            BytesRead=mySocket.Receive(ReceiveBuffer);
            Response = Encoding.ASCII.GetString(ReceiveBuffer, 0, BytesRead);
            if (Strings.InStr(Response, IDENT_READY, CompareMethod.Text) == 0 )
                StatusLabel.Text = "Unexpected response";
            else
            {
                TRANSFER_STATE = TransferStatus.T_Download;
                StatusLabel.Text = "Data transfer...";
                Application.DoEvents();
                // Example: 5000 characters go out as 2048, 2048 and then the remaining 904, after
                // which BytesToGo is 0.
                while (BytesToGo != 0)
                {
                    if (BytesToGo > WRITEBLOCKLENGTH)
                    {
                        ByteBody=Encoding.ASCII.GetBytes(Strings.Left(Body,WRITEBLOCKLENGTH));
                        BytesToGo-=WRITEBLOCKLENGTH;
                        // Body shrinks with each block, so Left always takes the next unsent part.
                        Body=Strings.Right(Body,Body.Length-WRITEBLOCKLENGTH);
                        mySocket.Send(ByteBody,WRITEBLOCKLENGTH,SocketFlags.None);
                        Application.DoEvents();
                    }
                    else
                    {
                        ByteBody=Encoding.ASCII.GetBytes(Strings.Left(Body,Convert.ToInt32(BytesToGo)));
                        mySocket.Send(ByteBody,Convert.ToInt32(BytesToGo),SocketFlags.None);
                        Application.DoEvents();
                        BytesToGo = 0;
                    }
                }
                TRANSFER_STATE = TransferStatus.T_Finish;
                StatusLabel.Text = "Waiting for handshake...";
                Application.DoEvents();
                ByteHeader = Encoding.ASCII.GetBytes(IDENT_TRANSM_COMPLETED);
                mySocket.Send(ByteHeader);
                // The success reply gets 10 s instead of the 5 s allowed for the ready reply.
                mySocket.ReceiveTimeout=10000;
                BytesRead=mySocket.Receive(ReceiveBuffer);
                Response = Encoding.ASCII.GetString(ReceiveBuffer, 0, BytesRead);
                
                if (Strings.InStr(Response, IDENT_SUCCESS, CompareMethod.Text) == 0)
                    StatusLabel.Text = "Unexpected response";
                else
                {
                    StatusLabel.Text = "closing connection...";
                    mySocket.Shutdown(SocketShutdown.Both);
                    mySocket.Close();
                    // Waits 1 s by polling a flag that timer1_Tick sets, pumping messages so the
                    // form stays responsive; this timer ticks only while messages are being
                    // processed.
                    timer1.Interval = 1000;
                    boWaitTimeout = false;
                    timer1.Start();
                    while (boWaitTimeout == false)
                    {
                        Application.DoEvents();
                    }
                    timer1.Stop();
                    //Check if there is anything in ARP cache, and/or delete the TK400 IP
                    Int32 T=0;
                    // Deletes the converter's ARP entry, waits 1.5 s and lists the table. While
                    // the address still appears, the delete is retried, for at most three
                    // attempts: T counts 1, 2, 3 and the loop breaks at 3. A nonzero arp exit code
                    // is shown but does not stop the loop.
                    while (true)
                    {
                        Int32 retval;
                        retval=ExecuteARPCommand("-d " + IP.ToString(),0);
                        if (retval != 0) MessageBox.Show(retval.ToString());
                        timer1.Interval=1500;
                        boWaitTimeout=false;
                        timer1.Start();
                        while (boWaitTimeout == false)
                            Application.DoEvents();
                        timer1.Stop();
                        retval=ExecuteARPCommand("-a ",0);
                        if (retval != 0) MessageBox.Show(retval.ToString());
                        // A substring match on the address text anywhere in the arp listing.
                        if (Strings.InStr(ArpOutput, IP.ToString(), CompareMethod.Text)!=0)
                        {
                            T++;
                            if (T<3) continue;
                        }
                        break;
                    }
                    StatusLabel.Text = "ready";
                    MessageBox.Show(GetString("MsgSuccess"));
                    Success = true;
                }
            }

            mySocket.Close();
            Cursor.Current = Cursors.Default;
        }
            catch (Exception E)
        {
            // Shutdown is called only on a connected socket; Close runs either way so the socket
            // is released.
            if (mySocket != null)
            {
                if (mySocket.Connected) mySocket.Shutdown(SocketShutdown.Both);
                mySocket.Close();
            }
            Cursor.Current = Cursors.Default;
            StatusLabel.Text = E.Message;
        }
        return Success;
   }
    /// <summary>
    /// Runs the arp tool hidden, captures its output and returns its exit code. A Timeout of 0
    /// waits without limit; any other value is the wait in milliseconds.
    /// </summary>
    private Int32 ExecuteARPCommand(String command, Int32 Timeout)
    {
        Int32 retval;

        ProcessStartInfo startInfo=new ProcessStartInfo("arp",command);
        startInfo.CreateNoWindow=true;
        startInfo.UseShellExecute=false;
        startInfo.RedirectStandardOutput=true;
        Process process = Process.Start(startInfo);
        StreamReader reader = process.StandardOutput;
        // Reading starts before the wait, so a full output pipe cannot stall the child process.
        System.Threading.Tasks.Task<String> ReadOutput = reader.ReadToEndAsync();
        if (Timeout==0) process.WaitForExit();
        else process.WaitForExit(Timeout);
        // ArpOutput is taken only from an exited process; otherwise it is cleared.
        if (process.HasExited)
        {
            String output = ReadOutput.Result;
            ArpOutput=output;
        }
        else ArpOutput = "";
        retval = process.ExitCode;
        process.Close();
       return retval;

}

    private void btnTransferFile_Click(object sender, EventArgs e)
    {
        // DownloadFile reports its own outcome through the status label and message boxes.
        if (txtSelectedFile.Text == "") MessageBox.Show("No file was selected");
        else DownloadFile(txtSelectedFile.Text);
    }

    private void btnSelectFile_Click(object sender, EventArgs e)
    {
        if (openFileDialog1.ShowDialog() == DialogResult.OK) txtSelectedFile.Text = openFileDialog1.FileName;
    }

    /// <summary>
    /// Builds the new-parameter file and sends it. The order matters: InitCRC first, then every
    /// parameter in a fixed sequence, then the CRC over them, then the hex file at HEX_Offset in
    /// the temp folder. Convert.ToByte throws for empty boxes or values above 255, and any
    /// exception ends in a single message box.
    /// </summary>
    private void btnNewParameters_Click(object sender, EventArgs e)
    {
        UInt16 CRC;

        try
        {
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
            Utility.SaveParameter("New_IP_Parameters", "TK400NewPort", Convert.ToInt32 (txtTK400NewPort.Text), false, true);
            // Only the low 16 bits are kept, and then the two bytes swap. Example: 0x1234 becomes
            // (0x34 << 8) + 0x12 = 0x3412.
            CRC = Convert.ToUInt16(Utility.GetCRC() & 0xffff);
            CRC = Convert.ToUInt16(((CRC & 0x00ff) << 8) + ((CRC & 0xff00) >> 8));
            Utility.SaveParameter("CRC", "CRC", CRC, false, true);
            Utility.SaveHexFile(HEX_Offset, Path.GetTempPath() + "NewIPParameters.HEX");
            bool Success = DownloadFile(Path.GetTempPath() + "NewIPParameters.HEX");
            // The temporary file is removed whatever DownloadFile returned, since that method
            // catches its own errors.
            File.Delete(Path.GetTempPath() + "NewIPParameters.HEX");
            // listeners get the new parameters only after a successful transfer
            if (Success && newIPParametersHandler!=null)
            {
                // With no subscriber, these stored fields keep their old values even after a
                // successful transfer.
                ConverterIP=txtTK400NewIP_MSB.Text + "." + txtTK400NewIP_2.Text + "." + txtTK400NewIP_3.Text + "." + txtTK400NewIP_LSB.Text;
                SubnetMask=txtTK400NewSubnetMask_MSB.Text + "." + txtTK400NewSubnetMask_2.Text + "." + txtTK400NewSubnetMask_3.Text + "." + txtTK400NewSubnetMask_LSB.Text;
                ConverterDefaultGatewayIP=txtTK400NewDefaultGatewayIP_MSB.Text + "." +
                                        txtTK400NewDefaultGatewayIP_2.Text + "." +
                                        txtTK400NewDefaultGatewayIP_3.Text + "." +
                                        txtTK400NewDefaultGatewayIP_LSB.Text;
                ConverterPort=Convert.ToInt32(txtTK400NewPort.Text);
                newIPParametersHandler();
            }
        }
        catch (Exception E)
        {
            MessageBox.Show("Internal error: " + E.Message);
        }
    }

    /// <summary>
    /// Byte boxes: parsing as UInt16 lets the range check catch 256 to 65535, while empty text,
    /// non-digits or larger numbers throw and get the same message. Setting Cancel keeps focus in
    /// the box.
    /// </summary>
    private void textBoxByte_Validating(object sender, CancelEventArgs e)
    {
        try
        {
            if (Convert.ToUInt16(((TextBox)sender).Text) > 255)
            {
                MessageBox.Show("Valid range is 0 to 255");
                e.Cancel = true;
            }
        }
        catch
        {
            MessageBox.Show("Valid range is 0 to 255");
            e.Cancel = true;
        }
    }

    /// <summary>
    /// Works with textBox_KeyPress: only digit-row keys, numpad digits and Backspace leave the flag
    /// clear, so KeyPress suppresses every other character. Keys that produce no character, such as
    /// arrows, are unaffected because no KeyPress follows them.
    /// </summary>
    private void textBox_KeyDown(object sender, KeyEventArgs e)
    {
        nonNumberEntered = false;
        if (e.KeyCode < Keys.D0 || e.KeyCode > Keys.D9)
        {
            if (e.KeyCode < Keys.NumPad0 || e.KeyCode > Keys.NumPad9)
            {
                if (e.KeyCode != Keys.Back)
                {
                    nonNumberEntered = true;
                }
            }
        }

    }

    private void textBox_KeyPress(object sender, KeyPressEventArgs e)
    {
        if (nonNumberEntered == true)
        {
            e.Handled = true;
        }

    }

    /// <summary>
    /// Same as textBoxByte_Validating, but for the port boxes, with a 0 to 65535 range parsed as
    /// UInt32.
    /// </summary>
    private void textBoxWord_Validating(object sender, CancelEventArgs e)
    {
        try
        {
            if (Convert.ToUInt32(((TextBox)sender).Text) > 65535)
            {
                MessageBox.Show("Valid range is 0 to 65535");
                e.Cancel = true;
            }
        }
        catch
        {
            MessageBox.Show("Valid range is 0 to 65535");
            e.Cancel = true;
        }
    }

    private void txtTK400NewSubnetMask_3_TextChanged(object sender, EventArgs e)
    {

    }

    /// <summary>
    /// Ends the current wait loop in DownloadFile; the loop itself stops the timer.
    /// </summary>
    private void timer1_Tick(object sender, EventArgs e)
    {
        boWaitTimeout = true;
    }

    private void lblRA1_Click(object sender, EventArgs e)
    {

    }

      #region Windows Form Designer generated code
    /// <summary>
    /// Designer layout. Byte validation is wired to the address and gateway boxes, word validation
    /// to the port boxes, and the digit-only key filter to all of them, the subnet mask boxes
    /// included. timer1 belongs to components, so Dispose releases it; its interval is set in
    /// DownloadFile.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GEN_EthernetLoader));
        this.groupConnections = new System.Windows.Forms.GroupBox();
        this.txtIP = new System.Windows.Forms.TextBox();
        this.label4 = new System.Windows.Forms.Label();
        this.txtStatus = new System.Windows.Forms.TextBox();
        this.label3 = new System.Windows.Forms.Label();
        this.txtDescription = new System.Windows.Forms.TextBox();
        this.label2 = new System.Windows.Forms.Label();
        this.label1 = new System.Windows.Forms.Label();
        this.cboNetCon = new System.Windows.Forms.ComboBox();
        this.groupIPParameters = new System.Windows.Forms.GroupBox();
        this.checkAdvancedOptions = new System.Windows.Forms.CheckBox();
        this.lblPort = new System.Windows.Forms.Label();
        this.txtTK400Port = new System.Windows.Forms.TextBox();
        this.lblRA1 = new System.Windows.Forms.Label();
        this.txtTK400IP_LSB = new System.Windows.Forms.TextBox();
        this.txtTK400IP_3 = new System.Windows.Forms.TextBox();
        this.txtTK400IP_2 = new System.Windows.Forms.TextBox();
        this.txtTK400IP_MSB = new System.Windows.Forms.TextBox();
        this.groupFile = new System.Windows.Forms.GroupBox();
        this.btnTransferFile = new System.Windows.Forms.Button();
        this.btnSelectFile = new System.Windows.Forms.Button();
        this.txtSelectedFile = new System.Windows.Forms.TextBox();
        this.btnClose = new System.Windows.Forms.Button();
        this.groupNewParameters = new System.Windows.Forms.GroupBox();
        this.label8 = new System.Windows.Forms.Label();
        this.txtTK400NewSubnetMask_LSB = new System.Windows.Forms.TextBox();
        this.txtTK400NewSubnetMask_3 = new System.Windows.Forms.TextBox();
        this.txtTK400NewSubnetMask_2 = new System.Windows.Forms.TextBox();
        this.txtTK400NewSubnetMask_MSB = new System.Windows.Forms.TextBox();
        this.btnNewParameters = new System.Windows.Forms.Button();
        this.label7 = new System.Windows.Forms.Label();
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
        this.statusStrip1 = new System.Windows.Forms.StatusStrip();
        this.StatusHeader = new System.Windows.Forms.ToolStripStatusLabel();
        this.StatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
        this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
        this.timer1 = new System.Windows.Forms.Timer(this.components);
        this.groupConnections.SuspendLayout();
        this.groupIPParameters.SuspendLayout();
        this.groupFile.SuspendLayout();
        this.groupNewParameters.SuspendLayout();
        this.statusStrip1.SuspendLayout();
        this.SuspendLayout();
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
        this.label4.ImageKey = PRIDALIN.GEN.Library.Properties.Resources.Heading2;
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
        this.label3.ImageKey = PRIDALIN.GEN.Library.Properties.Resources.Heading2;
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
        this.label2.ImageKey = PRIDALIN.GEN.Library.Properties.Resources.Heading2;
        this.label2.Name = "label2";
        // 
        // label1
        // 
        resources.ApplyResources(this.label1, "label1");
        this.label1.ImageKey = PRIDALIN.GEN.Library.Properties.Resources.Heading2;
        this.label1.Name = "label1";
        // 
        // cboNetCon
        // 
        resources.ApplyResources(this.cboNetCon, "cboNetCon");
        this.cboNetCon.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.cboNetCon.FormattingEnabled = true;
        this.cboNetCon.Name = "cboNetCon";
        this.cboNetCon.SelectedIndexChanged += new System.EventHandler(this.cboNetCon_SelectedIndexChanged);
        // 
        // groupIPParameters
        // 
        resources.ApplyResources(this.groupIPParameters, "groupIPParameters");
        this.groupIPParameters.Controls.Add(this.checkAdvancedOptions);
        this.groupIPParameters.Controls.Add(this.lblPort);
        this.groupIPParameters.Controls.Add(this.txtTK400Port);
        this.groupIPParameters.Controls.Add(this.lblRA1);
        this.groupIPParameters.Controls.Add(this.txtTK400IP_LSB);
        this.groupIPParameters.Controls.Add(this.txtTK400IP_3);
        this.groupIPParameters.Controls.Add(this.txtTK400IP_2);
        this.groupIPParameters.Controls.Add(this.txtTK400IP_MSB);
        this.groupIPParameters.Name = "groupIPParameters";
        this.groupIPParameters.TabStop = false;
        // 
        // checkAdvancedOptions
        // 
        resources.ApplyResources(this.checkAdvancedOptions, "checkAdvancedOptions");
        this.checkAdvancedOptions.Checked = true;
        this.checkAdvancedOptions.CheckState = System.Windows.Forms.CheckState.Checked;
        this.checkAdvancedOptions.ImageKey = PRIDALIN.GEN.Library.Properties.Resources.Heading2;
        this.checkAdvancedOptions.Name = "checkAdvancedOptions";
        this.checkAdvancedOptions.UseVisualStyleBackColor = true;
        this.checkAdvancedOptions.CheckedChanged += new System.EventHandler(this.checkAdvancedOptions_CheckedChanged);
        // 
        // lblPort
        // 
        resources.ApplyResources(this.lblPort, "lblPort");
        this.lblPort.ImageKey = PRIDALIN.GEN.Library.Properties.Resources.Heading2;
        this.lblPort.Name = "lblPort";
        // 
        // txtTK400Port
        // 
        resources.ApplyResources(this.txtTK400Port, "txtTK400Port");
        this.txtTK400Port.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystem;
        this.txtTK400Port.Name = "txtTK400Port";
        this.txtTK400Port.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
        this.txtTK400Port.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
        this.txtTK400Port.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxWord_Validating);
        // 
        // lblRA1
        // 
        resources.ApplyResources(this.lblRA1, "lblRA1");
        this.lblRA1.ImageKey = PRIDALIN.GEN.Library.Properties.Resources.Heading2;
        this.lblRA1.Name = "lblRA1";
        this.lblRA1.Click += new System.EventHandler(this.lblRA1_Click);
        // 
        // txtTK400IP_LSB
        // 
        resources.ApplyResources(this.txtTK400IP_LSB, "txtTK400IP_LSB");
        this.txtTK400IP_LSB.Name = "txtTK400IP_LSB";
        this.txtTK400IP_LSB.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
        this.txtTK400IP_LSB.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
        this.txtTK400IP_LSB.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxByte_Validating);
        // 
        // txtTK400IP_3
        // 
        resources.ApplyResources(this.txtTK400IP_3, "txtTK400IP_3");
        this.txtTK400IP_3.Name = "txtTK400IP_3";
        this.txtTK400IP_3.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
        this.txtTK400IP_3.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
        this.txtTK400IP_3.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxByte_Validating);
        // 
        // txtTK400IP_2
        // 
        resources.ApplyResources(this.txtTK400IP_2, "txtTK400IP_2");
        this.txtTK400IP_2.Name = "txtTK400IP_2";
        this.txtTK400IP_2.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
        this.txtTK400IP_2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
        this.txtTK400IP_2.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxByte_Validating);
        // 
        // txtTK400IP_MSB
        // 
        this.txtTK400IP_MSB.AcceptsReturn = true;
        resources.ApplyResources(this.txtTK400IP_MSB, "txtTK400IP_MSB");
        this.txtTK400IP_MSB.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystem;
        this.txtTK400IP_MSB.Name = "txtTK400IP_MSB";
        this.txtTK400IP_MSB.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
        this.txtTK400IP_MSB.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
        this.txtTK400IP_MSB.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxByte_Validating);
        // 
        // groupFile
        // 
        resources.ApplyResources(this.groupFile, "groupFile");
        this.groupFile.Controls.Add(this.btnTransferFile);
        this.groupFile.Controls.Add(this.btnSelectFile);
        this.groupFile.Controls.Add(this.txtSelectedFile);
        this.groupFile.Name = "groupFile";
        this.groupFile.TabStop = false;
        // 
        // btnTransferFile
        // 
        resources.ApplyResources(this.btnTransferFile, "btnTransferFile");
        this.btnTransferFile.ImageKey = PRIDALIN.GEN.Library.Properties.Resources.Heading2;
        this.btnTransferFile.Name = "btnTransferFile";
        this.btnTransferFile.UseVisualStyleBackColor = true;
        this.btnTransferFile.Click += new System.EventHandler(this.btnTransferFile_Click);
        // 
        // btnSelectFile
        // 
        resources.ApplyResources(this.btnSelectFile, "btnSelectFile");
        this.btnSelectFile.ImageKey = PRIDALIN.GEN.Library.Properties.Resources.Heading2;
        this.btnSelectFile.Name = "btnSelectFile";
        this.btnSelectFile.UseVisualStyleBackColor = true;
        this.btnSelectFile.Click += new System.EventHandler(this.btnSelectFile_Click);
        // 
        // txtSelectedFile
        // 
        resources.ApplyResources(this.txtSelectedFile, "txtSelectedFile");
        this.txtSelectedFile.Name = "txtSelectedFile";
        // 
        // btnClose
        // 
        resources.ApplyResources(this.btnClose, "btnClose");
        this.btnClose.ImageKey = PRIDALIN.GEN.Library.Properties.Resources.Heading2;
        this.btnClose.Name = "btnClose";
        this.btnClose.UseVisualStyleBackColor = true;
        this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
        // 
        // groupNewParameters
        // 
        resources.ApplyResources(this.groupNewParameters, "groupNewParameters");
        this.groupNewParameters.Controls.Add(this.label8);
        this.groupNewParameters.Controls.Add(this.txtTK400NewSubnetMask_LSB);
        this.groupNewParameters.Controls.Add(this.txtTK400NewSubnetMask_3);
        this.groupNewParameters.Controls.Add(this.txtTK400NewSubnetMask_2);
        this.groupNewParameters.Controls.Add(this.txtTK400NewSubnetMask_MSB);
        this.groupNewParameters.Controls.Add(this.btnNewParameters);
        this.groupNewParameters.Controls.Add(this.label7);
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
        this.groupNewParameters.Name = "groupNewParameters";
        this.groupNewParameters.TabStop = false;
        // 
        // label8
        // 
        resources.ApplyResources(this.label8, "label8");
        this.label8.ImageKey = PRIDALIN.GEN.Library.Properties.Resources.Heading2;
        this.label8.Name = "label8";
        // 
        // txtTK400NewSubnetMask_LSB
        // 
        resources.ApplyResources(this.txtTK400NewSubnetMask_LSB, "txtTK400NewSubnetMask_LSB");
        this.txtTK400NewSubnetMask_LSB.Name = "txtTK400NewSubnetMask_LSB";
        this.txtTK400NewSubnetMask_LSB.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
        this.txtTK400NewSubnetMask_LSB.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
        // 
        // txtTK400NewSubnetMask_3
        // 
        resources.ApplyResources(this.txtTK400NewSubnetMask_3, "txtTK400NewSubnetMask_3");
        this.txtTK400NewSubnetMask_3.Name = "txtTK400NewSubnetMask_3";
        this.txtTK400NewSubnetMask_3.TextChanged += new System.EventHandler(this.txtTK400NewSubnetMask_3_TextChanged);
        this.txtTK400NewSubnetMask_3.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
        this.txtTK400NewSubnetMask_3.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
        // 
        // txtTK400NewSubnetMask_2
        // 
        resources.ApplyResources(this.txtTK400NewSubnetMask_2, "txtTK400NewSubnetMask_2");
        this.txtTK400NewSubnetMask_2.Name = "txtTK400NewSubnetMask_2";
        this.txtTK400NewSubnetMask_2.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
        this.txtTK400NewSubnetMask_2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
        // 
        // txtTK400NewSubnetMask_MSB
        // 
        resources.ApplyResources(this.txtTK400NewSubnetMask_MSB, "txtTK400NewSubnetMask_MSB");
        this.txtTK400NewSubnetMask_MSB.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystem;
        this.txtTK400NewSubnetMask_MSB.Name = "txtTK400NewSubnetMask_MSB";
        this.txtTK400NewSubnetMask_MSB.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
        this.txtTK400NewSubnetMask_MSB.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
        // 
        // btnNewParameters
        // 
        resources.ApplyResources(this.btnNewParameters, "btnNewParameters");
        this.btnNewParameters.ImageKey = PRIDALIN.GEN.Library.Properties.Resources.Heading2;
        this.btnNewParameters.Name = "btnNewParameters";
        this.btnNewParameters.UseVisualStyleBackColor = true;
        this.btnNewParameters.Click += new System.EventHandler(this.btnNewParameters_Click);
        // 
        // label7
        // 
        resources.ApplyResources(this.label7, "label7");
        this.label7.ImageKey = PRIDALIN.GEN.Library.Properties.Resources.Heading2;
        this.label7.Name = "label7";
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
        resources.ApplyResources(this.txtTK400NewDefaultGatewayIP_MSB, "txtTK400NewDefaultGatewayIP_MSB");
        this.txtTK400NewDefaultGatewayIP_MSB.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystem;
        this.txtTK400NewDefaultGatewayIP_MSB.Name = "txtTK400NewDefaultGatewayIP_MSB";
        this.txtTK400NewDefaultGatewayIP_MSB.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
        this.txtTK400NewDefaultGatewayIP_MSB.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
        this.txtTK400NewDefaultGatewayIP_MSB.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxByte_Validating);
        // 
        // label6
        // 
        resources.ApplyResources(this.label6, "label6");
        this.label6.ImageKey = PRIDALIN.GEN.Library.Properties.Resources.Heading2;
        this.label6.Name = "label6";
        // 
        // txtTK400NewPort
        // 
        resources.ApplyResources(this.txtTK400NewPort, "txtTK400NewPort");
        this.txtTK400NewPort.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystem;
        this.txtTK400NewPort.Name = "txtTK400NewPort";
        this.txtTK400NewPort.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
        this.txtTK400NewPort.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
        this.txtTK400NewPort.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxWord_Validating);
        // 
        // label5
        // 
        resources.ApplyResources(this.label5, "label5");
        this.label5.ImageKey = PRIDALIN.GEN.Library.Properties.Resources.Heading2;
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
        resources.ApplyResources(this.txtTK400NewIP_MSB, "txtTK400NewIP_MSB");
        this.txtTK400NewIP_MSB.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystem;
        this.txtTK400NewIP_MSB.Name = "txtTK400NewIP_MSB";
        this.txtTK400NewIP_MSB.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
        this.txtTK400NewIP_MSB.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
        this.txtTK400NewIP_MSB.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxByte_Validating);
        // 
        // statusStrip1
        // 
        resources.ApplyResources(this.statusStrip1, "statusStrip1");
        this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.StatusHeader,
            this.StatusLabel});
        this.statusStrip1.Name = "statusStrip1";
        this.statusStrip1.SizingGrip = false;
        // 
        // StatusHeader
        // 
        resources.ApplyResources(this.StatusHeader, "StatusHeader");
        this.StatusHeader.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
        this.StatusHeader.BorderStyle = System.Windows.Forms.Border3DStyle.Raised;
        this.StatusHeader.Name = "StatusHeader";
        // 
        // StatusLabel
        // 
        resources.ApplyResources(this.StatusLabel, "StatusLabel");
        this.StatusLabel.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
        this.StatusLabel.BorderStyle = System.Windows.Forms.Border3DStyle.Sunken;
        this.StatusLabel.Name = "StatusLabel";
        this.StatusLabel.Spring = true;
        // 
        // openFileDialog1
        // 
        this.openFileDialog1.FileName = "openFileDialog1";
        this.openFileDialog1.Title = PRIDALIN.GEN.Library.Properties.Resources.Heading2;
        // 
        // timer1
        // 
        this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
        // 
        // GEN_EthernetLoader
        // 
        resources.ApplyResources(this, "$this");
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.Controls.Add(this.statusStrip1);
        this.Controls.Add(this.groupNewParameters);
        this.Controls.Add(this.btnClose);
        this.Controls.Add(this.groupFile);
        this.Controls.Add(this.groupIPParameters);
        this.Controls.Add(this.groupConnections);
        this.Name = "GEN_EthernetLoader";
        this.Load += new System.EventHandler(this.GEN_EthernetLoader_Load);
        this.groupConnections.ResumeLayout(false);
        this.groupConnections.PerformLayout();
        this.groupIPParameters.ResumeLayout(false);
        this.groupIPParameters.PerformLayout();
        this.groupFile.ResumeLayout(false);
        this.groupFile.PerformLayout();
        this.groupNewParameters.ResumeLayout(false);
        this.groupNewParameters.PerformLayout();
        this.statusStrip1.ResumeLayout(false);
        this.statusStrip1.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }
      #endregion

    private System.Windows.Forms.GroupBox groupConnections;
    private System.Windows.Forms.TextBox txtIP;
    private System.Windows.Forms.Label label4;
    private System.Windows.Forms.TextBox txtStatus;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.TextBox txtDescription;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.ComboBox cboNetCon;
    private System.Windows.Forms.GroupBox groupIPParameters;
    private System.Windows.Forms.Label lblRA1;
    private System.Windows.Forms.TextBox txtTK400IP_LSB;
    private System.Windows.Forms.TextBox txtTK400IP_3;
    private System.Windows.Forms.TextBox txtTK400IP_2;
    private System.Windows.Forms.TextBox txtTK400IP_MSB;
    private System.Windows.Forms.Label lblPort;
    private System.Windows.Forms.TextBox txtTK400Port;
    private System.Windows.Forms.CheckBox checkAdvancedOptions;
    private System.Windows.Forms.GroupBox groupFile;
    private System.Windows.Forms.Button btnSelectFile;
    private System.Windows.Forms.TextBox txtSelectedFile;
    private System.Windows.Forms.Button btnTransferFile;
    private System.Windows.Forms.Button btnClose;
    private System.Windows.Forms.GroupBox groupNewParameters;
    private System.Windows.Forms.Label label7;
    private System.Windows.Forms.TextBox txtTK400NewDefaultGatewayIP_LSB;
    private System.Windows.Forms.TextBox txtTK400NewDefaultGatewayIP_3;
    private System.Windows.Forms.TextBox txtTK400NewDefaultGatewayIP_2;
    private System.Windows.Forms.TextBox txtTK400NewDefaultGatewayIP_MSB;
    private System.Windows.Forms.Label label6;
    private System.Windows.Forms.TextBox txtTK400NewPort;
    private System.Windows.Forms.Label label5;
    private System.Windows.Forms.TextBox txtTK400NewIP_LSB;
    private System.Windows.Forms.TextBox txtTK400NewIP_3;
    private System.Windows.Forms.TextBox txtTK400NewIP_2;
    private System.Windows.Forms.TextBox txtTK400NewIP_MSB;
    private System.Windows.Forms.Button btnNewParameters;
    private System.Windows.Forms.StatusStrip statusStrip1;
    private System.Windows.Forms.ToolStripStatusLabel StatusHeader;
    private System.Windows.Forms.ToolStripStatusLabel StatusLabel;
    private System.Windows.Forms.OpenFileDialog openFileDialog1;
    private System.Windows.Forms.TextBox txtTK400NewSubnetMask_LSB;
    private System.Windows.Forms.TextBox txtTK400NewSubnetMask_3;
    private System.Windows.Forms.TextBox txtTK400NewSubnetMask_2;
    private System.Windows.Forms.TextBox txtTK400NewSubnetMask_MSB;
    private System.Windows.Forms.Label label8;
    /// <summary>
    /// Drives the waits in DownloadFile through timer1_Tick.
    /// </summary>
    private System.Windows.Forms.Timer timer1;
}
}
