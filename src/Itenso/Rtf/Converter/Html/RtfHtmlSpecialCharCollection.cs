/*
 * Maps each visual special-character kind to the replacement text used in HTML output, and
 * converts that map to and from a settings string of comma-separated "Kind=text" pairs.
 * LoadSettings replaces the whole content from such a string, and GetSettings writes the current
 * entries back in dictionary enumeration order.
 */
namespace Itenso.Rtf.Converter.Html
{

    #region Using Directives

    using System.Collections.Generic;
    using System.Text;

    #endregion

    // ------------------------------------------------------------------------
    public class RtfHtmlSpecialCharCollection : Dictionary<RtfVisualSpecialCharKind, string>
    {

        #region Ctor
        // ----------------------------------------------------------------------
        public RtfHtmlSpecialCharCollection()
        {
        } // RtfHtmlSpecialCharCollection

        // ----------------------------------------------------------------------
        public RtfHtmlSpecialCharCollection(string settings)
        {
            LoadSettings(settings);
        } // RtfHtmlSpecialCharCollection
        #endregion

        // ----------------------------------------------------------------------
        public void LoadSettings(string settings)
        {
            // Clearing comes first, so a null or empty settings string leaves the collection empty
            // instead of keeping earlier entries.
            Clear();
            if (string.IsNullOrEmpty(settings))
            {
                return;
            }

            string[] parts = settings.Split(',');
            foreach (string part in parts)
            {
                string[] keyValuePair = part.Split('=');
                // A part without exactly one '=' is skipped: "Kind=a=b" splits into three pieces,
                // and an empty part from a trailing comma splits into one, so neither adds an
                // entry.
                if (keyValuePair.Length == 2)
                {
                    // Enum.Parse is case-sensitive here and throws for an unknown kind name. Add
                    // throws on a kind that is already present, so a repeated kind stops loading
                    // and leaves the entries added before it.
                    RtfVisualSpecialCharKind key = (RtfVisualSpecialCharKind)System.Enum.Parse(typeof(RtfVisualSpecialCharKind), keyValuePair[0]);
                    Add(key, keyValuePair[1]);
                }
            }
        } // LoadSettings

        // ----------------------------------------------------------------------
        public string GetSettings()
        {
            if (Count == 0)
            {
                return string.Empty;
            }

            StringBuilder buffer = new StringBuilder();
            // Values are written unescaped. A value containing ',' or '=' therefore does not load
            // back as the same entry.
            foreach (RtfVisualSpecialCharKind key in Keys)
            {
                if (buffer.Length > 0)
                {
                    buffer.Append(',');
                }
                buffer.Append(System.Enum.GetName(typeof(RtfVisualSpecialCharKind), key));
                buffer.Append('=');
                buffer.Append(this[key]);
            }
            return buffer.ToString();
        } // GetSettings
    } // RtfHtmlSpecialCharCollection
} // namespace Itenso.Rtf.Converter.Html
