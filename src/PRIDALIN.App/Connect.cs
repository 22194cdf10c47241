/*
 * Shows a login dialog that collects a user name and password and records whether the user
 * accepted or cancelled. Clicking OK or pressing Enter in either text box sets bConnect to true
 * and closes the form, while Cancel or Escape sets it to false. After closing, callers read
 * connect, user and password. On load, app.localization.Change is called.
 */
using System;
using System.ComponentModel;
using System.Messaging;
using System.Windows.Forms;
namespace PRIDALIN.App
{
 public class Connect : PRIDALIN_Form
 {
  private System.ComponentModel.IContainer components = null;
  private GroupBox groupBox;
  private Button butOK;
  private Button butCancel;
  private Label lblUser;
  private Label lblPassword;
  private TextBox txtPassword;
  private TextBox txtUser;

  public Connect()
  {
   InitializeComponent();
   // Set only after InitializeComponent, because groupBox does not exist before it.
   groupBox.Tag="NotLocalization";
  }
  public Connect(App app)
  : base(app)
  {
    InitializeComponent();
    groupBox.Tag="NotLocalization";
  }

  protected override void Dispose(bool disposing)
  {
    if (disposing && components != null)
      components.Dispose();
    base.Dispose(disposing);
  }

  private void InitializeComponent()
  {
    ComponentResourceManager resources = new ComponentResourceManager(typeof(Connect));
    groupBox = new GroupBox();
    butOK = new Button();
    butCancel = new Button();
    lblUser = new Label();
    lblPassword = new Label();
    txtPassword = new TextBox();
    txtUser = new TextBox();
    groupBox.SuspendLayout();
    SuspendLayout();
    //
    // groupBox
    //
    groupBox.Controls.Add(butOK);
    groupBox.Controls.Add(butCancel);
    groupBox.Controls.Add(lblUser);
    groupBox.Controls.Add(lblPassword);
    groupBox.Controls.Add(txtPassword);
    groupBox.Controls.Add(txtUser);
    resources.ApplyResources(groupBox, "groupBox");
    groupBox.Name = "groupBox";
    groupBox.TabStop = false;
    //
    // butOK
    //
    butOK.DialogResult = DialogResult.OK;
    resources.ApplyResources(butOK, "butOK");
    butOK.Name = "butOK";
    butOK.UseVisualStyleBackColor = true;
    butOK.Click += new EventHandler(butOK_Click);
    //
    // butCancel
    //
    butCancel.DialogResult = DialogResult.Cancel;
    resources.ApplyResources(butCancel, "butCancel");
    butCancel.Name = "butCancel";
    butCancel.UseVisualStyleBackColor = true;
    butCancel.Click += new EventHandler(butCancel_Click);
    //
    // lblUser
    //
    resources.ApplyResources(lblUser, "lblUser");
    lblUser.Name = "lblUser";
    //
    // lblPassword
    //
    resources.ApplyResources(lblPassword, "lblPassword");
    lblPassword.Name = "lblPassword";
    //
    // txtPassword
    //
    resources.ApplyResources(txtPassword, "txtPassword");
    txtPassword.Name = "txtPassword";
    txtPassword.KeyPress += new KeyPressEventHandler(txtPassword_KeyPress);
    //
    // txtUser
    //
    resources.ApplyResources(txtUser, "txtUser");
    txtUser.Name = "txtUser";
    txtUser.KeyPress += new KeyPressEventHandler(txtUser_KeyPress);
    //
    // Connect
    //
    AcceptButton = butOK;
    resources.ApplyResources(this, "$this");
    AutoScaleMode = AutoScaleMode.Dpi;
    CancelButton = butCancel;
    ControlBox = false;
    Controls.Add(groupBox);
    Name = "Connect";
    Load += new EventHandler(Connect_Load);
    groupBox.ResumeLayout(false);
    groupBox.PerformLayout();
    ResumeLayout(false);
  }

  private void Connect_Load(object sender, EventArgs e)
  {
    app.localization.Change();
  }
  public bool PasswordVisible
  {
    set
    {
         // new char() is '\0', which makes the TextBox show the text unmasked.
         if (value == true)
             txtPassword.PasswordChar = new char();
         else
             txtPassword.PasswordChar = '*';
     }
  }
  /// <summary>
  /// Starts false, so closing the form any other way reports no connection.
  /// </summary>
  public bool bConnect = false;
  public bool connect
  {
     get
     {
         return bConnect;
     }
  }
  #region Объявление свойств
  public string user
  {
     get
     {
        // Trimmed, so input made only of spaces yields an empty string.
        return txtUser.Text.Trim();
     }
  }
  public string password
  {
   get
   {
    return  txtPassword.Text.Trim();
   }
  }
  public string ProgramName
  {
     set
     {
       groupBox.Text=value;
     }
  }
  #endregion
  #region Отработка событий
  private void butCancel_Click(object sender, EventArgs e)
  {
    bConnect = false;
    this.Close();
  }
  private void butOK_Click(object sender, EventArgs e)
  {
    bConnect = true;
    this.Close();
  }

  private void txtPassword_KeyPress(object sender, KeyPressEventArgs e)
  {
    // '\r' is Enter and accepts like OK. Character 27 is Escape and cancels.
    if(e.KeyChar=='\r')
    {
      bConnect = true;
      Close();
    }
    if(e.KeyChar==(char)27)
    {
      bConnect = false;
      Close();
    }
  }

  private void txtUser_KeyPress(object sender, KeyPressEventArgs e)
  {
    if(e.KeyChar=='\r')
    {
      bConnect = true;
      Close();
    }
    if(e.KeyChar==(char)27)
    {
      bConnect = false;
      Close();
    }
  }
  #endregion
 }
}
