using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PRIDALIN.App;
using PRIDALIN.App.Base;
using Xunit;

namespace REGPLoader.Tests
{
    // SQL bez serveru (MS SQL Server zde nebezi), dialogy Connect a ConnectSQL
    [Collection("gui")]
    public class SqlTests
    {
        static void WithApp(Action<App> body)
        {
            string dir = Loader.NewDir();
            Gui.Run(() =>
            {
                Environment.CurrentDirectory = dir;
                App app = new App();
                app.log.SetDestination(Log.eCategory.Error, Log.eDestination.Textbox);
                body(app);
                app.Dispose();
            });
        }

        [Fact]
        public void SqlPathsWithoutServer()
        {
            WithApp(app =>
            {
                TextWriter stderr = Console.Error;
                StringWriter log = new StringWriter();
                Console.SetError(log);
                try
                {
                    SQL sql = new SQL(app.config, app.log); // bez serveru, databaze a uzivatele
                    Assert.False(sql.ConnectionTest(1));
                    Assert.NotNull(sql.LastException);
                    Assert.Null(sql.ExecuteScalar("select count(*) from users"));
                    Assert.Contains("select count(*) from users", log.ToString());
                    Assert.Null(sql.GetData("execute ReportingGetStyles"));
                    Assert.NotNull(sql.LastException);
                    Assert.Contains(sql.LastException.Message, log.ToString());
                    Assert.False(sql.Login());
                    Assert.False(sql.Login("admin", "secret"));
                    Assert.False(sql.UserValidLogin);

                    sql = new SQL(app.log, "127.0.0.1,1", "db", "sa", "pw"); // zavreny port na tomto stroji
                    Assert.False(sql.ConnectionTest(1));
                    Assert.IsType<System.Data.SqlClient.SqlException>(sql.LastException);
                }
                finally
                {
                    Console.SetError(stderr);
                }
            });
        }

        [Fact]
        public void ConnectReturnsUserPasswordAndHowItClosed()
        {
            WithApp(app =>
            {
                using (Dialogs d = new Dialogs())
                {
                    d.OnForm = f =>
                    {
                        Loader.SetText(f, "txtUser", "operator");
                        Loader.SetText(f, "txtPassword", " heslo ");
                        f.AcceptButton.PerformClick();
                    };
                    Connect c = new Connect(app);
                    c.ShowDialog();
                    Assert.True(c.connect);
                    Assert.Equal("operator", c.user);
                    Assert.Equal("heslo", c.password);
                    Assert.Equal("Login", c.Text);

                    d.OnForm = f => f.CancelButton.PerformClick();
                    c = new Connect(app);
                    c.ShowDialog();
                    Assert.False(c.connect);

                    // Enter a Escape v polich
                    foreach (char key in new[] { '\r', (char)27 })
                    {
                        d.OnForm = f => Gui.Call(f, "txtUser_KeyPress", null, new KeyPressEventArgs(key));
                        c = new Connect(app);
                        c.ShowDialog();
                        Assert.Equal(key == '\r', c.connect);
                    }
                    if (d.Error != null) throw d.Error;
                }
            });
        }

        [Fact]
        public void AutoConnectionOpensConnectSqlStoresSettingsAndTestsAgain()
        {
            WithApp(app =>
            {
                app.config.SQL_Server = "oldserver";
                using (Dialogs d = new Dialogs())
                {
                    string prefilled = null;
                    d.OnForm = f =>
                    {
                        prefilled = Loader.Text(f, "txtServer");
                        Loader.SetText(f, "txtServer", "np:nopipe"); // pojmenovana roura: Mono ji odmitne hned
                        Loader.SetText(f, "txtDatabase", "regp");
                        Loader.SetText(f, "txtUser", "sa");
                        Loader.SetText(f, "txtPassword", "pw");
                        f.AcceptButton.PerformClick(); // test selze: zprava, dialog zustane
                        Assert.True(f.Visible);
                        Assert.False(((ConnectSQL)f).connectOK);
                        f.CancelButton.PerformClick();
                    };
                    Assert.False(new PRIDALIN_Form(app).AutoConnection());
                    if (d.Error != null) throw d.Error;
                    Assert.Equal("oldserver", prefilled);
                    Assert.Single(d.Texts);
                    Assert.NotEqual("", d.Texts[0]);
                }
                Assert.Equal("np:nopipe", app.config.GetValue("global.sql_connection.server"));
                Assert.Equal("regp", app.config.GetValue("global.sql_connection.database"));
                Assert.Equal("pw", app.config.GetCryptValue("global.sql_connection.password"));
                Assert.NotEqual("pw", app.config.GetValue("global.sql_connection.password"));
                Assert.Equal("server=np:nopipe;database=regp;uid=sa;password=pw;", app.config.SQL_ConnectString);
            });
        }
    }
}
