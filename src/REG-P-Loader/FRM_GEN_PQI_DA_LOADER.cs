/*
 * A Windows Forms loader window built on GEN_PQI_DA_LOADER. Its controls are declared in that base
 * and only styled and wired here. The constructor that takes an app fills the base's converter
 * properties with this form's default network values, identification strings and MAC, and
 * registers for the base's new-parameters event. The reset buttons write the same defaults back
 * and refresh the text boxes. On closing, the MAC currently held by the base is written to the app
 * configuration and saved, and the next start reads it back from there.
 */
using System;
using System.IO.Ports;
using System.Windows.Forms;
using System.ComponentModel;
using PRIDALIN.App;

namespace REGPLOADER
{
	public class FRM_GEN_PQI_DA_LOADER: PRIDALIN.GEN_Library.GEN_PQI_DA_LOADER
	{
        private System.ComponentModel.IContainer components = null;
        #region member vars

        /// <summary>
        /// These defaults are used twice: in the constructor and again by btnResetRegPLoader_Click.
        /// Changing one value changes both.
        /// </summary>
        private string sConverterIP = "192.168.1.216";
        private string sConverterDefaultGateway = "192.168.1.216";
        private string sSubnetMask = "255.255.255.0";
        private int iPort = 1023;
        private int iUDPPort = 12000;
        private string sCSOClientIP = "0.0.0.0";
        /// <summary>
        /// This MAC default applies only until a non-empty global.MAC value is found in the
        /// configuration.
        /// </summary>
        private string sMAC = "00-60-35-FF-FF-FF";
        #endregion

        #region Destructor

        /// <summary>
        /// Disposes the designer container if one was created, then always lets the base release
        /// its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {

                components.Dispose();
            }
            base.Dispose(disposing);    
        }

        #endregion

		/// <summary>
		/// Create an instance of FRM_GEN_PQI_DA_LOADER
		/// </summary>
		public FRM_GEN_PQI_DA_LOADER ()
		{
			// Required for Win Form Designer support
			InitializeComponent ();
		}

        #region Windows Form Designer generated code

        /// <summary>
        /// Applies localized resources from this type's resource file by control name, inside a
        /// suspended layout, so that everything is laid out in one pass at the end. It also
        /// attaches the button, Load and FormClosing handlers. btnNewParameters is wired to the
        /// empty btnNewParameters_Click_1.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(REGPLOADER.FRM_GEN_PQI_DA_LOADER));
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.groupConnections.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupNewParameters.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            resources.ApplyResources(this.tabControl1, "tabControl1");
            // 
            // tabPage1
            // 
            resources.ApplyResources(this.tabPage1, "tabPage1");
            // 
            // lblRA1
            // 
            resources.ApplyResources(this.lblRA1, "lblRA1");
            // 
            // groupConnections
            // 
            resources.ApplyResources(this.groupConnections, "groupConnections");
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            // 
            // btnNewParameters
            // 
            resources.ApplyResources(this.btnNewParameters, "btnNewParameters");
            this.btnNewParameters.Click += new System.EventHandler(this.btnNewParameters_Click_1);
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            // 
            // label15
            // 
            resources.ApplyResources(this.label15, "label15");
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            // 
            // lblBaudRateSerial2REG
            // 
            resources.ApplyResources(this.lblBaudRateSerial2REG, "lblBaudRateSerial2REG");
            // 
            // lblRegIntercharTimeout
            // 
            resources.ApplyResources(this.lblRegIntercharTimeout, "lblRegIntercharTimeout");
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            // 
            // groupNewParameters
            // 
            resources.ApplyResources(this.groupNewParameters, "groupNewParameters");
            // 
            // label16
            // 
            resources.ApplyResources(this.label16, "label16");
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            // 
            // lblNewDefaultGateway
            // 
            resources.ApplyResources(this.lblNewDefaultGateway, "lblNewDefaultGateway");
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            // 
            // lblOldUDPPort
            // 
            resources.ApplyResources(this.lblOldUDPPort, "lblOldUDPPort");
            // 
            // btnGetParameters
            // 
            resources.ApplyResources(this.btnGetParameters, "btnGetParameters");
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            // 
            // btnResetCSOToDefault
            // 
            resources.ApplyResources(this.btnResetCSOToDefault, "btnResetCSOToDefault");
            this.btnResetCSOToDefault.Click += new System.EventHandler(this.btnResetCSOToDefault_Click);
            // 
            // btnResetRegPLoader
            // 
            resources.ApplyResources(this.btnResetRegPLoader, "btnResetRegPLoader");
            this.btnResetRegPLoader.Click += new System.EventHandler(this.btnResetRegPLoader_Click);
            // 
            // btnEnable
            // 
            resources.ApplyResources(this.btnEnable, "btnEnable");
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Name = "FRM_GEN_PQI_DA_LOADER";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FRM_GEN_PQI_DA_LOADER_FormClosing);
            this.Load += new System.EventHandler(this.FRM_GEN_PQI_DA_LOADER_Load);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.groupConnections.ResumeLayout(false);
            this.groupConnections.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupNewParameters.ResumeLayout(false);
            this.groupNewParameters.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// The base constructor runs with the same app and Utility before this body. After it, the
        /// handler is registered and every property is filled in.
        /// </summary>
        public FRM_GEN_PQI_DA_LOADER(App app, PRIDALIN.GEN.Library.GEN_Utility Utility)
            : base(app, Utility)
        {
            this.app = app;                           // Save reference to USR_App
            this.Utility = Utility;

            this.OnNewIPParameters += new PRIDALIN.GEN_Library.GEN_PQI_DA_LOADER.AkceNewIPParameters(NewIPParameters);



            string tmp = app.config.GetValue("global.MAC");
            // An empty or missing config entry keeps the built-in default.
            if (!string.IsNullOrEmpty(tmp)) sMAC = tmp;
           
#pragma warning disable 168
            // Each property setter sits in its own try, so a failing setter only shows its message
            // and the remaining properties are still set.
            try
            {
                // Each of the six identifier strings is padded with trailing spaces to the same
                // 13-character length.
                IDENT_DOWNLOAD_PROPERTY = "TK400 dwnload";  // hodnota uvnitr programu
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
#pragma warning restore 168

#pragma warning disable 168
            try
            {
                IDENT_UPLOAD_PROPERTY = "TK400 upload ";    // hodnota uvnitr programu
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
#pragma warning restore 168

#pragma warning disable 168
            try
            {
                IDENT_READY_PROPERTY = "TK400 ready  ";     // hodnota uvnitr programu
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
#pragma warning restore 168

#pragma warning disable 168
            try
            {
                IDENT_TRANSM_COMPLETED_PROPERTY = "TK400 complet"; // hodnota uvnitr programu
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
#pragma warning restore 168

#pragma warning disable 168
            try
            {
                IDENT_SUCCESS_PROPERTY = "TK400 success";   // hodnota uvnitr programu
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
#pragma warning restore 168

#pragma warning disable 168
            try
            {
                IDENT_FAILURE_PROPERTY = "TK400 failure";   // hodnota uvnitr programu
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
#pragma warning restore 168

#pragma warning disable 168
            try
            {
                // This property is set to true here and is never reset by the reset buttons.
                IP_CHANGE_ENABLED_PROPERTY = true;  // hodnota uvnitr programu
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
#pragma warning restore 168

#pragma warning disable 168
            try
            {
                ConverterIP_PROPERTY = sConverterIP;    // hodnota uvnitr programu
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
#pragma warning restore 168

#pragma warning disable 168
            try
            {
                SubnetMask_PROPERTY = sSubnetMask;  // hodnota uvnitr programu
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
#pragma warning restore 168

#pragma warning disable 168
            try
            {
                ConverterDefaultGatewayIP_PROPERTY = sConverterDefaultGateway;  // hodnota uvnitr programu
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
#pragma warning restore 168

#pragma warning disable 168
            try
            {
                ConverterPort_PROPERTY = iPort; // hodnota uvnitr programu
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
#pragma warning restore 168


#pragma warning disable 168
            try
            {
                ConverterUDPPort_PROPERTY = iUDPPort;   // hodnota uvnitr programu
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
#pragma warning restore 168

#pragma warning disable 168
            try
            {
                CSOClientIP_PROPERTY = sCSOClientIP;    // hodnota uvnitr programu
            }
            catch (Exception e) 
            {
                MessageBox.Show(e.Message);
            }
#pragma warning restore 168
#pragma warning disable 168

            try
            {
                ConverterMAC_PROPERTY = sMAC;   // hodnota uvnitr programu
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
#pragma warning restore 168
            // The designer setup runs only after all properties are set. The parameterless
            // constructor runs it without setting any of them.
            InitializeComponent();

            System.Windows.Forms.Cursor.Current = Cursors.Default;  // electronic clepsydra off

        }

        /// <summary>
        /// Runs when the base raises OnNewIPParameters. The locals iPort and iUDPPort shadow the
        /// fields of the same name, so the stored defaults are not changed here.
        /// </summary>
        private void NewIPParameters()
        {
            string sIP = ConverterIP_PROPERTY;              // hodnota uvnitr programu
            string sSubnet = SubnetMask_PROPERTY; // hodnota uvnitr programu
            string sGate = ConverterDefaultGatewayIP_PROPERTY;         // hodnota uvnitr programu
            int iPort = ConverterPort_PROPERTY;         // hodnota uvnitr programu
            int iUDPPort = ConverterUDPPort_PROPERTY;   // hodnota uvnitr programu
        }


        #region Form event handlers

		private void FRM_GEN_PQI_DA_LOADER_Load (object sender, EventArgs e)
		{

			
		}
		
        /// <summary>
        /// If reading the MAC property throws, the previous sMAC is saved instead, so the saved
        /// value is either the edited MAC or the one loaded at start.
        /// </summary>
        private void FRM_GEN_PQI_DA_LOADER_FormClosing(object sender, FormClosingEventArgs e)
		{
            // Get actuall MAC from form (when changed) and save it to program config;

#pragma warning disable 168
            try
            {
                sMAC = ConverterMAC_PROPERTY;   // hodnota uvnitr programu
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
#pragma warning restore 168
		    // SetValue only changes the in-memory config, and SaveExt writes it out afterwards.
		    app.config.SetValue("global.MAC", sMAC);
		    app.config.SaveExt();
        }

        #endregion

        /// <summary>
        /// The defaults are written first, so the following call to btnNewParameters_Click works
        /// with them. That call goes to btnNewParameters_Click, not to the empty _Click_1 handler.
        /// Both calls pass null as the sender.
        /// </summary>
        private void btnResetCSOToDefault_Click(object sender, EventArgs e)
        {
            btnResetRegPLoader_Click(null, EventArgs.Empty);

            btnNewParameters_Click(null, EventArgs.Empty);
        }

        /// <summary>
        /// Restores the network defaults only. The MAC, the identifier strings and
        /// IP_CHANGE_ENABLED_PROPERTY keep their current values.
        /// </summary>
        private void btnResetRegPLoader_Click(object sender, EventArgs e)
        {
#pragma warning disable 168
            try
            {
                ConverterIP_PROPERTY = sConverterIP;                       // hodnota uvnitr programu
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
#pragma warning restore 168

#pragma warning disable 168
            try
            {
                SubnetMask_PROPERTY = sSubnetMask;              // hodnota uvnitr programu
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
#pragma warning restore 168

#pragma warning disable 168
            try
            {
                ConverterDefaultGatewayIP_PROPERTY = sConverterDefaultGateway;                 // hodnota uvnitr programu
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
#pragma warning restore 168

#pragma warning disable 168
            try
            {
                ConverterPort_PROPERTY = iPort;             // hodnota uvnitr programu
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
#pragma warning restore 168


#pragma warning disable 168
            try
            {
                ConverterUDPPort_PROPERTY = iUDPPort;           // hodnota uvnitr programu
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
#pragma warning restore 168

#pragma warning disable 168
            try
            {
                CSOClientIP_PROPERTY = sCSOClientIP;            // hodnota uvnitr programu

            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
#pragma warning restore 168
            // Called once, after all six setters have run, so the text boxes show the restored
            // values together.
            RewriteTextboxes();
        }

        private void btnNewParameters_Click_1(object sender, EventArgs e)
        {

        }
	}
}
