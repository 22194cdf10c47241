/*
 * Wraps one reporting value with its item type and style name; the string-only constructor builds
 * a text item with an empty style.
 */
namespace PRIDALIN.App
{
    public class ReportingDataItem
    {
        e_reporting_item_types type;
        string style;
        object value;

        public ReportingDataItem(e_reporting_item_types type, string reporting_style_name, object value)
        {
            this.type = type;
            this.style = reporting_style_name;
            this.value = value;
        }

        public ReportingDataItem(string value)
        {
            this.type = e_reporting_item_types.text;
            this.style = "";
            this.value = value;
        }

        /// <summary>
        /// Read-only; hands back the stored object as given, so callers must cast it to its real
        /// type.
        /// </summary>
        public object Value
        {
            get
            {
                return value;
            }
        }
    }
}
