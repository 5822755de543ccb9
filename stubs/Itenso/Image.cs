// A small stand-in for part of the Itenso RTF converter library, written for this program.
namespace Itenso.Rtf.Converter.Image
{

    #region Using Directives

    using System.Drawing;
    using System.Drawing.Imaging;

    #endregion

    // ------------------------------------------------------------------------
    public interface IRtfVisualImageAdapter
    {
    } // IRtfVisualImageAdapter

    // ------------------------------------------------------------------------
    public class RtfVisualImageAdapter : IRtfVisualImageAdapter
    {

        // ----------------------------------------------------------------------
        public RtfVisualImageAdapter(string imageFileNamePattern, ImageFormat targetFormat)
        {
            // This stub only keeps the pattern and the format, and its interface has no members;
            // the library's adapter also uses them to build the names and formats of the image
            // files it writes.
            ImageFileNamePattern = imageFileNamePattern;
            TargetFormat = targetFormat;
        } // RtfVisualImageAdapter

        // ----------------------------------------------------------------------
        public string ImageFileNamePattern { get; }

        // ----------------------------------------------------------------------
        public ImageFormat TargetFormat { get; }

    } // RtfVisualImageAdapter

    // ------------------------------------------------------------------------
    public class RtfImageConvertSettings
    {

        // ----------------------------------------------------------------------
        public RtfImageConvertSettings(IRtfVisualImageAdapter imageAdapter)
        {
            // the program never saves images, so the adapter is not needed
        } // RtfImageConvertSettings

        // ----------------------------------------------------------------------
        public string ImagesPath { get; set; }

        // ----------------------------------------------------------------------
        public Color? BackgroundColor { get; set; }

        // ----------------------------------------------------------------------
        public float ScaleExtension { get; set; }

    } // RtfImageConvertSettings

    // ------------------------------------------------------------------------
    public class RtfImageConverter : IRtfInterpreterListener
    {

        // ----------------------------------------------------------------------
        public RtfImageConverter(RtfImageConvertSettings settings)
        {
            // the program never saves images
        } // RtfImageConverter

    } // RtfImageConverter

} // namespace Itenso.Rtf.Converter.Image
