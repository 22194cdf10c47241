/*
 * Holds the current UI language name and raises OnLocalizationEvent when it changes, so subscribed
 * forms can read Language and relabel themselves.
 */
using System.Globalization;

namespace PRIDALIN.App.Language
{
    /// <summary>
    /// Jazyk aplikace; zmena vyvola udalost, na kterou se formulare prelokalizuji
    /// </summary>
    public class Localization
    {
        public delegate void AkceLocalization();

        public event AkceLocalization OnLocalizationEvent;

        /// <summary>
        /// Nazev kultury (napr. "en", "de")
        /// </summary>
        public string Language = CultureInfo.CurrentUICulture.Name;

        public void Change()
        {
            if (OnLocalizationEvent != null) OnLocalizationEvent();
        }

        /// <summary>
        /// Stores the new name before raising the event, so handlers already see it; passing the
        /// same name raises the event again.
        /// </summary>
        public void Change(string language)
        {
            Language = language;
            Change();
        }
    }
}
