/*
 * Loads report styles from the ReportingGetStyles procedure into a dictionary keyed by style name.
 * Each result row carries a style name, a type byte and a value. Rows are grouped so that every
 * ReportingStyle collects its items in a dictionary keyed by type, and a later row with the same
 * style and type replaces the earlier value. ReportingStyleItem trims its value on construction,
 * and ToString of both classes joins type=value pairs for display.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text;

namespace PRIDALIN.App
{
    public class ReportingStyleItem
    {
        e_reporting_style_types type;
        string value;

        public ReportingStyleItem(e_reporting_style_types type, string value)
        {
            this.type = type;
            // Trimming needs a non-null value; the Value setter below stores text untrimmed.
            this.value = value.Trim();
        }

        public e_reporting_style_types Key
        {
            get
            {
                return type;
            }
        }

        public e_reporting_style_types Type
        {
            get
            {
                return type;
            }
        }
 
        public string Value
        { 
            set
            {
                this.value = value;
            }
            get
            {
                return this.value;
            }
        }

        public override string ToString()
        {
            return type.ToString() + "=" + value;
        }
    }

    public class ReportingStyleItems : Dictionary<e_reporting_style_types, ReportingStyleItem> { }

    public class ReportingStyle
    {
        string name;
        ReportingStyleItems items;

        public ReportingStyle(string name)
        {
            this.name = name.Trim();
            this.items = new ReportingStyleItems();
        }

        public void SetItem(ReportingStyleItem item)
        {
            // On a duplicate type the existing item object stays and only its value is copied, so
            // anything holding that item sees the latest value.
            if (items.ContainsKey(item.Key))
            {
                items[item.Key].Value = item.Value;
            }
            else
            {
                items.Add(item.Key, item);
            }
        }

        public string Key
        {
            get
            {
                return name;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
        }

        public override string ToString()
        {
            // Example: a style named S with two items yields "S, items_count=2, 1=a, 2=b"; the
            // enum has no named members, so types print as numbers.
            string _result = name + ", items_count=" + items.Count.ToString();

            foreach (KeyValuePair<e_reporting_style_types, ReportingStyleItem> item in items)
            {
                _result += ", " + item.Value.Key + "=" + item.Value.Value;
            }

            return _result;
        }
    }

    public class ReportingStyles : Dictionary<string, ReportingStyle>
    {
        Base.Base app = null;

        public ReportingStyles(Base.Base app)
        {
            SqlDataReader data = null;
            this.app = app;

            // загрузка всех стилей
            data = app.sql.GetData("execute ReportingGetStyles");
            // With no reader or no rows the dictionary stays empty; when a reader exists it is
            // closed either way.
            if (data != null && data.HasRows)
            {
                int i_style_name = data.GetOrdinal("style_name");
                int i_item_type = data.GetOrdinal("item_type");
                int i_item_value = data.GetOrdinal("item_value");                
                while (data.Read())
                {
                    string _style_name =  data.GetString(i_style_name);
                    // The first row for a name creates its style; rows for one style need not be
                    // adjacent.
                    if (!this.ContainsKey(_style_name)) this.Add(_style_name, new ReportingStyle(_style_name));
                    this[_style_name].SetItem(new ReportingStyleItem((e_reporting_style_types)data.GetByte(i_item_type), data.GetString(i_item_value)));
                }
            }
            if (data != null) data.Close();
        }
    }
}
