/*
 * Starts the loader once per process name: it quits if another process with the same name is
 * running, fills one shared App object with identity text, logo and log routing, then shows the
 * loader form modally. App is passed to both the utility and the form and is disposed only after
 * the form closes.
 */
using System;
using System.Windows.Forms;
using REGPLOADER;
using PRIDALIN.App.Language;
using System.Drawing;
using PRIDALIN.App;
using PRIDALIN.App.Splash;
using PRIDALIN.GEN.Library;
using System.Resources;
using PRIDALIN.GEN_Library;





namespace REGPLOADER
{
    static class Program
    {
        /// <summary>
        /// Hlavni entry point aplikace.
        /// </summary>
        [STAThread]
        static void Main()
        {
            if (PrevInstance()) return;
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            
            // objects + config

            App app = new App();
            app.NameApp = "REG-P-LOADER";
            app.Version = "1.9";
            app.YearCopyright = "2008 - 2019";
            app.Email = "info@sample-vendor.example";
            app.WWW = "www.sample-vendor.example";
            app.Copyright = "Copyright © Sample Vendor Germany ";
            app.ViewTelNumber = false;

            app.WidthLeftPanel = 220;
            app.Firm = "Sample Vendor";
            // The relative path is resolved against the working directory, so a missing image
            // throws before any form appears.
            app.LogoImage = new Bitmap("TD_LOGO.tif"); // partner logo within about frame
            app.log.NameAplication = System.Windows.Forms.Application.ProductName;
            // All four log categories go to the textbox destination.
            app.log.SetDestination(Log.eCategory.Info, Log.eDestination.Textbox);
            app.log.SetDestination(Log.eCategory.Error, Log.eDestination.Textbox);
            app.log.SetDestination(Log.eCategory.Warning, Log.eDestination.Textbox);
            app.log.SetDestination(Log.eCategory.Variable, Log.eDestination.Textbox);
            

            PRIDALIN.GEN.Library.GEN_Utility Utility = new PRIDALIN.GEN.Library.GEN_Utility(app);

            FRM_GEN_PQI_DA_LOADER appForm = new FRM_GEN_PQI_DA_LOADER(app, Utility);
            app.Icon = appForm.Icon;
            // ShowDialog blocks until the form closes, so Dispose below runs only after that.
            appForm.ShowDialog(); // dialog Form
           
            app.Dispose();
            
        }
        static bool PrevInstance()
        {
            // The array includes the current process, so an upper bound above 0 means at least
            // two, e.g. two processes give bound 1. Any query failure returns false, letting
            // startup continue.
            try { return System.Diagnostics.Process.GetProcessesByName(System.Diagnostics.Process.GetCurrentProcess().ProcessName).GetUpperBound(0) > 0; }
            catch { return false; } // check preventive multi-application runs

        }
 
    }
}
