/*
 * Builds one App, routes its Info and Error log entries to a text box, then opens a dialog chosen
 * by the first command-line argument: the serial loader, the ethernet loader filled from config
 * values, or the connect dialog whose result is printed, while "sql" only prints AutoConnection.
 * Any other argument prints the usage line. The same App goes to whichever dialog runs and is
 * disposed once that modal dialog has closed; GEN_Utility is built every time but only the
 * ethernet loader takes it.
 */
using System;
using System.Windows.Forms;
using PRIDALIN.App;
using PRIDALIN.GEN.Library;
using PRIDALIN.GEN_Library;

namespace GenDialogs
{
    /// <summary>
    /// Priklad knihovny GEN a PRIDALIN.App: otevre dialog podle prikazove radky
    /// (serial | ethernet | connect | sql)
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();

            App app = new App();
            app.NameApp = "GEN dialogs";
            app.Version = "1.0";
            app.log.SetDestination(Log.eCategory.Info, Log.eDestination.Textbox);
            app.log.SetDestination(Log.eCategory.Error, Log.eDestination.Textbox);
            GEN_Utility Utility = new GEN_Utility(app);

            // With no arguments the switch gets "" and falls to the usage line.
            switch (args.Length > 0 ? args[0] : "")
            {
                case "serial":
                    new GEN_SerialLoader(app).ShowDialog();
                    break;
                case "ethernet":
                    GEN_EthernetLoader loader = new GEN_EthernetLoader(app, Utility);
                    loader.ConverterIP_PROPERTY = app.config.GetValue("converter.ip");
                    loader.SubnetMask_PROPERTY = app.config.GetValue("converter.mask");
                    loader.ConverterDefaultGatewayIP_PROPERTY = app.config.GetValue("converter.gateway");
                    // Convert.ToInt32 gives 0 for a null config value and throws FormatException
                    // for text that is not a number.
                    loader.ConverterPort_PROPERTY = Convert.ToInt32(app.config.GetValue("converter.port"));
                    loader.IP_CHANGE_ENABLED_PROPERTY = true;
                    loader.ShowDialog();
                    break;
                case "connect":
                    Connect connect = new Connect(app);
                    connect.ShowDialog();
                    // ShowDialog blocks until the form closes, so these fields hold what the user
                    // left in it.
                    Console.WriteLine("connect=" + connect.connect + " user=" + connect.user);
                    break;
                case "sql":
                    Console.WriteLine("AutoConnection=" + new PRIDALIN_Form(app).AutoConnection());
                    break;
                default:
                    Console.WriteLine("usage: GenDialogs.exe serial|ethernet|connect|sql");
                    break;
            }
            app.Dispose();
        }
    }
}
