// A small stand-in for part of the Itenso RTF converter library, written for this program.
namespace Itenso.Rtf.Converter.Html
{

    #region Using Directives

    using System.Collections.Generic;
    using System.Text;
    using Itenso.Rtf.Converter.Image;

    #endregion

    // ------------------------------------------------------------------------
    public interface IRtfHtmlStyleConverter
    {
        IRtfHtmlStyle TextToHtml(IRtfVisualText visualText);
    } // IRtfHtmlStyleConverter

    // ------------------------------------------------------------------------
    public interface IRtfHtmlStyle
    {
        string BackgroundColor { get; }

        string ForegroundColor { get; }

        string FontFamily { get; }

        string FontSize { get; }
    } // IRtfHtmlStyle

    // ------------------------------------------------------------------------
    public class RtfHtmlStyle : IRtfHtmlStyle
    {

        // ----------------------------------------------------------------------
        public string BackgroundColor { get; set; }

        // ----------------------------------------------------------------------
        public string ForegroundColor { get; set; }

        // ----------------------------------------------------------------------
        public string FontFamily { get; set; }

        // ----------------------------------------------------------------------
        public string FontSize { get; set; }

    } // RtfHtmlStyle

    // ------------------------------------------------------------------------
    public enum RtfHtmlConvertScope
    {
        All, // a whole HTML page
        Content // the body content only
    } // RtfHtmlConvertScope

    // ------------------------------------------------------------------------
    public class RtfHtmlConvertSettings
    {

        // ----------------------------------------------------------------------
        public RtfHtmlConvertSettings(IRtfVisualImageAdapter imageAdapter)
        {
            ImageAdapter = imageAdapter;
        } // RtfHtmlConvertSettings

        // ----------------------------------------------------------------------
        public IRtfVisualImageAdapter ImageAdapter { get; } // stored only

        // ----------------------------------------------------------------------
        public string ImagesPath { get; set; } // stored only

        // ----------------------------------------------------------------------
        public IRtfHtmlStyleConverter StyleConverter { get; set; } = new RtfHtmlStyleConverter();

        // ----------------------------------------------------------------------
        public string CharacterSet { get; set; } = "UTF-8";

        // ----------------------------------------------------------------------
        public string Title { get; set; }

        // ----------------------------------------------------------------------
        public bool IsShowHiddenText { get; set; }

        // ----------------------------------------------------------------------
        public bool UseNonBreakingSpaces { get; set; }

        // ----------------------------------------------------------------------
        public RtfHtmlConvertScope ConvertScope { get; set; }

        // ----------------------------------------------------------------------
        public List<string> StyleSheetLinks { get; } = new List<string>();

        // ----------------------------------------------------------------------
        public bool ConvertVisualHyperlinks { get; set; } // stored only

        // ----------------------------------------------------------------------
        public string VisualHyperlinkPattern { get; set; } // stored only

        // ----------------------------------------------------------------------
        public RtfHtmlSpecialCharCollection SpecialCharsRepresentation { get; set; }

    } // RtfHtmlConvertSettings

    // ------------------------------------------------------------------------
    public class RtfHtmlConverter
    {

        // ----------------------------------------------------------------------
        public RtfHtmlConverter(IRtfDocument document, RtfHtmlConvertSettings settings)
        {
            this.document = document;
            this.settings = settings;
        } // RtfHtmlConverter

        // ----------------------------------------------------------------------
        public string Convert()
        {
            // This stub writes only paragraphs, line breaks, special characters and formatted text
            // runs; the library's converter also writes images and, when asked to, turns visual
            // hyperlinks into links.
            StringBuilder html = new StringBuilder();
            bool isPage = settings.ConvertScope == RtfHtmlConvertScope.All;
            if (isPage)
            {
                html.AppendLine("<html>").AppendLine("<head>");
                html.AppendLine("<meta http-equiv=\"Content-Type\" content=\"text/html; charset=" + Encode(settings.CharacterSet) + "\">");
                html.AppendLine("<title>" + Encode(settings.Title ?? string.Empty) + "</title>");
                foreach (string styleSheet in settings.StyleSheetLinks)
                {
                    html.AppendLine("<link rel=\"stylesheet\" type=\"text/css\" href=\"" + Encode(styleSheet) + "\">");
                }
                html.AppendLine("</head>").AppendLine("<body>");
            }
            StringBuilder paragraph = new StringBuilder();
            RtfHtmlSpecialCharCollection specialChars = settings.SpecialCharsRepresentation;
            foreach (object visual in document.VisualContent)
            {
                if (visual is IRtfVisualText text)
                {
                    paragraph.Append(TextToHtml(text));
                }
                else if (visual is RtfVisualSpecialChar specialChar)
                {
                    string representation = null;
                    bool isSet = specialChars != null && specialChars.TryGetValue(specialChar.Kind, out representation);
                    paragraph.Append(isSet ? representation : defaultSpecialChars[(int)specialChar.Kind]);
                }
                else if (!((RtfVisualBreak)visual).IsParagraph)
                {
                    paragraph.Append("<br>");
                }
                else
                {
                    // an empty paragraph keeps its blank line
                    html.Append("<p>").Append(paragraph.Length > 0 ? paragraph.ToString() : "&nbsp;").AppendLine("</p>");
                    paragraph.Clear();
                }
            }
            if (paragraph.Length > 0)
            {
                html.Append("<p>").Append(paragraph).AppendLine("</p>");
            }
            if (isPage)
            {
                html.AppendLine("</body>").AppendLine("</html>");
            }
            return html.ToString();
        } // Convert

        // ----------------------------------------------------------------------
        private string TextToHtml(IRtfVisualText text)
        {
            IRtfTextFormat format = text.Format;
            if (format.IsHidden && !settings.IsShowHiddenText)
            {
                return string.Empty;
            }
            IRtfHtmlStyle style = settings.StyleConverter.TextToHtml(text);
            string css = Css("font-family", style.FontFamily) + Css("font-size", style.FontSize) +
                Css("color", style.ForegroundColor) + Css("background-color", style.BackgroundColor);
            string html = Encode(text.Text, true);
            html = format.IsUnderline ? "<u>" + html + "</u>" : html;
            html = format.IsItalic ? "<i>" + html + "</i>" : html;
            html = format.IsBold ? "<b>" + html + "</b>" : html;
            return css.Length > 0 ? "<span style=\"" + Encode(css) + "\">" + html + "</span>" : html;
        } // TextToHtml

        // ----------------------------------------------------------------------
        // isContent: text of the body, where spaces may become non-breaking
        private string Encode(string text, bool isContent = false)
        {
            string html = text.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;");
            return isContent && settings.UseNonBreakingSpaces ? html.Replace(" ", "&nbsp;") : html;
        } // Encode

        // ----------------------------------------------------------------------
        private static string Css(string name, string value)
        {
            return string.IsNullOrEmpty(value) ? string.Empty : name + ":" + value + ";";
        } // Css

        // ----------------------------------------------------------------------
        // in the order of RtfVisualSpecialCharKind
        private static readonly string[] defaultSpecialChars = { "&nbsp;&nbsp;&nbsp;&nbsp;", "&mdash;",
            "&ndash;", "&emsp;", "&ensp;", "&thinsp;", "&bull;", "&lsquo;", "&rsquo;", "&ldquo;", "&rdquo;",
            "&nbsp;", "&#8209;", "&shy;" };
        private readonly IRtfDocument document;
        private readonly RtfHtmlConvertSettings settings;

    } // RtfHtmlConverter

} // namespace Itenso.Rtf.Converter.Html
