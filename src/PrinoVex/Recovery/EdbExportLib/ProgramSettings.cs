using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Itenso.Rtf.Converter.Html;

namespace EDBToEMLExporter
{
    /// <summary>
    /// Settings of the RTF to HTML conversion in EDBEMLMapper. The values are fixed: the whole
    /// document is converted with the converter's defaults, and no log or image file is written.
    /// </summary>
    class ProgramSettings
    {
        public bool LogParser { get { return false; } }
        public string LogDirectory { get { return ""; } }
        public bool SaveImage { get { return false; } }
        public string DestinationDirectory { get { return ""; } }
        public string ImagesPath { get { return ""; } }
        public string ImageFileNamePattern { get { return "{0}{1}{2}"; } }
        public ImageFormat ImageFormat { get { return ImageFormat.Jpeg; } }
        public Color? ImageBackgroundColor { get { return null; } }
        public bool ExtendedImageScale { get { return false; } }
        public string CharacterSet { get { return null; } }
        public bool ShowHiddenText { get { return false; } }
        public bool UseNonBreakingSpaces { get { return false; } }
        public RtfHtmlConvertScope ConvertScope { get { return 0; } }
        public string StyleSheets { get { return ""; } }
        public bool ConvertVisualHyperlinks { get { return false; } }
        public string VisualHyperlinkPattern { get { return ""; } }
        public RtfHtmlSpecialCharCollection SpecialCharsRepresentation { get { return new RtfHtmlSpecialCharCollection(); } }

        /// <summary>
        /// The RTF source is always the mapper's Temp.rtf; its name is the HTML document's title.
        /// </summary>
        public string SourceFileNameWithoutExtension { get { return "Temp"; } }

        /// <summary>
        /// The path of a file named after the source, with the given extension, in the directory.
        /// </summary>
        public string BuildDestinationFileName(string p_strDirectory, string p_strExtension)
        {
            return Path.Combine(p_strDirectory, this.SourceFileNameWithoutExtension + p_strExtension);
        }
    }
}
