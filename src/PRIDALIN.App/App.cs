using System.Drawing;
using PRIDALIN.App.Language;

namespace PRIDALIN.App
{
    /// <summary>
    /// Aplikace: udaje o programu, config, log, SQL, lokalizace a uvodni okno
    /// </summary>
    public class App : Base.Base
    {
        public string NameApp = "";
        public string Version = "";
        public string YearCopyright = "";
        public string Email = "";
        public string WWW = "";
        public string Copyright = "";
        public bool ViewTelNumber = false;
        public int WidthLeftPanel = 0;
        public string Firm = "";
        public string Description = "";
        public Image LogoImage = null;
        public Icon Icon = null;

        public Localization localization = new Localization();

        private Splash.Splash splash = null;

        /// <summary>
        /// TRUE - uvodni okno je zobrazene
        /// </summary>
        public bool IsShowIntro
        {
            // False before the first ShowIntro and after Dispose, because the splash field is null
            // then.
            get { return splash != null && splash.Visible; }
        }

        public void ShowIntro()
        {
            if (splash == null) splash = new Splash.Splash(this);
            splash.Show();
            // Refresh repaints the window at once, so it appears even while the caller keeps the
            // UI thread busy.
            splash.Refresh();
        }

        public void HideIntro()
        {
            if (splash != null) splash.Hide();
        }

        /// <summary>
        /// Uvodni okno pri ukonceni aplikace
        /// </summary>
        public void ShowUnload()
        {
            ShowIntro();
        }

        public void Dispose()
        {
            // Clearing the field makes a later ShowIntro build a new window instead of using the
            // disposed one.
            if (splash != null) splash.Dispose();
            splash = null;
            config.Dispose();
        }
    }
}
