namespace Itenso.Rtf.Converter.Html
{

    #region Using Directives

    using System;
    using System.Drawing;

    #endregion

    // ------------------------------------------------------------------------
    public class RtfHtmlStyleConverter : IRtfHtmlStyleConverter
    {

        // ----------------------------------------------------------------------
        public virtual IRtfHtmlStyle TextToHtml(IRtfVisualText visualText)
        {
            if (visualText == null)
            {
                throw new System.ArgumentNullException("visualText");
            }

            // the stylehandler handles the formatting work
            RtfHtmlStyle convertStyle = new RtfHtmlStyle();
            IRtfTextFormat visualTextFormat = visualText.Format;

            // background color
            Color backgroundColor = visualTextFormat.BackgroundColor.AsDrawingColor;
            // Pure black counts as "no color" for both background and foreground, so a black
            // background is never written out. Alpha is not checked.
            if (backgroundColor.R != 0 || backgroundColor.G != 0 || backgroundColor.B != 0)
            {
                convertStyle.BackgroundColor = System.Drawing.ColorTranslator.ToHtml(backgroundColor);
            }

            // foreground color (black is default !)
            Color foregroundColor = visualTextFormat.ForegroundColor.AsDrawingColor;
            if (foregroundColor.R != 0 || foregroundColor.G != 0 || foregroundColor.B != 0)
            {
                convertStyle.ForegroundColor = System.Drawing.ColorTranslator.ToHtml(foregroundColor);
            }

            // font family
            convertStyle.FontFamily = visualTextFormat.Font.Name;

            // font size in points (half-points in RTF)
            if (visualTextFormat.FontSize > 0)
            {
                // RTF sizes are in half-points, so FontSize 24 becomes "12pt" and 21 "10.5pt". A
                // zero size leaves FontSize unset.
                convertStyle.FontSize = (visualTextFormat.FontSize / 2.0).ToString(System.Globalization.CultureInfo.InvariantCulture) + "pt";
            }

            return convertStyle;
        } // TextToHtml

    } // RtfHtmlStyleConverter
} // namespace Itenso.Rtf.Converter.Html
