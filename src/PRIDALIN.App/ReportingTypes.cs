/*
 * Enumerations for report item kinds and for the style item type byte.
 */
namespace PRIDALIN.App
{
    // typ polozky reportu
    public enum e_reporting_item_types
    {
        text
    }

    // typ polozky stylu reportu (z ReportingGetStyles jako byte)
    public enum e_reporting_style_types : byte
    {
    }
}
