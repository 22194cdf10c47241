/*
 * Lets the user edit the SQL server, database, user and password stored in app.config, then
 * rebuilds app.sql from them and tests the connection. The constructor fills the boxes from the
 * config. OK writes the values back and closes with DialogResult.OK only when ConnectionTest
 * succeeds. The caller reads connectOK after the dialog returns.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
namespace PRIDALIN.App
{
 /// <summary>
 /// Nastaveni pripojeni k SQL serveru (otevira PRIDALIN_Form.AutoConnection)
 /// </summary>
 public class ConnectSQL : PRIDALIN_Form
 {
  private System.ComponentModel.IContainer components = null;
  private GroupBox groupBox;
  private Button butOK;
  private Button butCancel;
  private Label lblServer;
  private Label lblDatabase;
  private Label lblUser;
  private Label lblPassword;
  private TextBox txtServer;
  private TextBox txtDatabase;
  private TextBox txtUser;
  private TextBox txtPassword;

  /// <summary>
  /// Set to true only after a successful test on OK. It stays false when the user cancels.
  /// </summary>
  public bool connectOK = false;

  public ConnectSQL(App app)
  : base(app)
  {
    InitializeComponent();
    txtServer.Text = app.config.SQL_Server;
    txtDatabase.Text = app.config.SQL_Database;
    txtUser.Text = app.config.SQL_User;
    txtPassword.Text = app.config.SQL_Password;
  }

  protected override void Dispose(bool disposing)
  {
    if (disposing && components != null)
      components.Dispose();
    base.Dispose(disposing);
  }

  private void InitializeComponent()
  {
    ComponentResourceManager resources = new ComponentResourceManager(typeof(ConnectSQL));
    groupBox = new GroupBox();
    butOK = new Button();
    butCancel = new Button();
    lblServer = new Label();
    lblDatabase = new Label();
    lblUser = new Label();
    lblPassword = new Label();
    txtServer = new TextBox();
    txtDatabase = new TextBox();
    txtUser = new TextBox();
    txtPassword = new TextBox();
    groupBox.SuspendLayout();
    SuspendLayout();
    //
    // groupBox
    //
    groupBox.Controls.Add(lblServer);
    groupBox.Controls.Add(txtServer);
    groupBox.Controls.Add(lblDatabase);
    groupBox.Controls.Add(txtDatabase);
    groupBox.Controls.Add(lblUser);
    groupBox.Controls.Add(txtUser);
    groupBox.Controls.Add(lblPassword);
    groupBox.Controls.Add(txtPassword);
    groupBox.Controls.Add(butOK);
    groupBox.Controls.Add(butCancel);
    resources.ApplyResources(groupBox, "groupBox");
    groupBox.Name = "groupBox";
    groupBox.TabStop = false;
    //
    // butOK
    //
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
    // lblServer, lblDatabase, lblUser, lblPassword
    //
    resources.ApplyResources(lblServer, "lblServer");
    lblServer.Name = "lblServer";
    resources.ApplyResources(lblDatabase, "lblDatabase");
    lblDatabase.Name = "lblDatabase";
    resources.ApplyResources(lblUser, "lblUser");
    lblUser.Name = "lblUser";
    resources.ApplyResources(lblPassword, "lblPassword");
    lblPassword.Name = "lblPassword";
    //
    // txtServer, txtDatabase, txtUser, txtPassword
    //
    resources.ApplyResources(txtServer, "txtServer");
    txtServer.Name = "txtServer";
    resources.ApplyResources(txtDatabase, "txtDatabase");
    txtDatabase.Name = "txtDatabase";
    resources.ApplyResources(txtUser, "txtUser");
    txtUser.Name = "txtUser";
    resources.ApplyResources(txtPassword, "txtPassword");
    txtPassword.Name = "txtPassword";
    txtPassword.PasswordChar = '*';
    //
    // ConnectSQL
    //
    AcceptButton = butOK;
    resources.ApplyResources(this, "$this");
    AutoScaleMode = AutoScaleMode.Dpi;
    CancelButton = butCancel;
    ControlBox = false;
    Controls.Add(groupBox);
    Name = "ConnectSQL";
    groupBox.ResumeLayout(false);
    groupBox.PerformLayout();
    ResumeLayout(false);
  }

  #region Events
  private void butCancel_Click(object sender, EventArgs e)
  {
    connectOK = false;
    this.Close();
  }
  private void butOK_Click(object sender, EventArgs e)
  {
    // Server, database and user are trimmed, but the password is stored exactly as typed. The
    // config is updated before the test runs, so values that fail the test remain in app.config.
    app.config.SQL_Server = txtServer.Text.Trim();
    app.config.SQL_Database = txtDatabase.Text.Trim();
    app.config.SQL_User = txtUser.Text.Trim();
    app.config.SQL_Password = txtPassword.Text;
    // app.sql is replaced before the test, so a failed attempt still leaves the new object in
    // place.
    app.sql = new Base.SQL(app.config, app.log);
    connectOK = app.sql.ConnectionTest();
    if (!connectOK)
    {
      // On failure the dialog stays open. It shows the last exception's message, or empty text if
      // none was recorded, with the form caption as the title.
      MessageBox.Show(app.sql.LastException == null ? "" : app.sql.LastException.Message, Text);
      return;
    }
    DialogResult = DialogResult.OK;
    this.Close();
  }
  #endregion
 }
}
