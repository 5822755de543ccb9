// A small stand-in for part of the Itenso RTF converter library, written for this program.
namespace Itenso.Rtf
{

    #region Using Directives

    using System.Collections.Generic;
    using System.Drawing;

    #endregion

    // ------------------------------------------------------------------------
    public interface IRtfGroup
    {
        // elements are RtfTag, string (text) or IRtfGroup
        IList<object> Contents { get; }
    } // IRtfGroup

    // ------------------------------------------------------------------------
    public interface IRtfDocument
    {
        // elements are IRtfVisualText, RtfVisualBreak or RtfVisualSpecialChar
        IList<object> VisualContent { get; }
    } // IRtfDocument

    // ------------------------------------------------------------------------
    public interface IRtfParserListener
    {
        void ParseBegin();

        void ParseEnd();

        void GroupBegin();

        void GroupEnd();

        void TagFound(RtfTag tag);

        void TextFound(string text);
    } // IRtfParserListener

    // ------------------------------------------------------------------------
    public interface IRtfInterpreterListener
    {
    } // IRtfInterpreterListener

    // ------------------------------------------------------------------------
    public interface IRtfVisualText
    {
        string Text { get; }

        IRtfTextFormat Format { get; }
    } // IRtfVisualText

    // ------------------------------------------------------------------------
    public interface IRtfTextFormat
    {
        RtfFont Font { get; }

        int FontSize { get; } // half-points, 0 when unset

        RtfColor ForegroundColor { get; }

        RtfColor BackgroundColor { get; }

        bool IsBold { get; }

        bool IsItalic { get; }

        bool IsUnderline { get; }

        bool IsHidden { get; }
    } // IRtfTextFormat

    // ------------------------------------------------------------------------
    public enum RtfVisualSpecialCharKind
    {
        Tabulator,
        EmDash,
        EnDash,
        EmSpace,
        EnSpace,
        QmSpace,
        Bullet,
        LeftSingleQuote,
        RightSingleQuote,
        LeftDoubleQuote,
        RightDoubleQuote,
        NonBreakingSpace,
        NonBreakingHyphen,
        OptionalHyphen
    } // RtfVisualSpecialCharKind

    // ------------------------------------------------------------------------
    // a control word or symbol; \'hh is the tag "'" with the byte as value
    public class RtfTag
    {

        // ----------------------------------------------------------------------
        public RtfTag(string name, int? value)
        {
            Name = name;
            Value = value;
        } // RtfTag

        // ----------------------------------------------------------------------
        public string Name { get; }

        // ----------------------------------------------------------------------
        public int? Value { get; }

    } // RtfTag

    // ------------------------------------------------------------------------
    public class RtfGroup : IRtfGroup
    {

        // ----------------------------------------------------------------------
        public IList<object> Contents { get; } = new List<object>();

    } // RtfGroup

    // ------------------------------------------------------------------------
    public class RtfDocument : IRtfDocument
    {

        // ----------------------------------------------------------------------
        public RtfDocument(IList<object> visualContent)
        {
            VisualContent = visualContent;
        } // RtfDocument

        // ----------------------------------------------------------------------
        public IList<object> VisualContent { get; }

    } // RtfDocument

    // ------------------------------------------------------------------------
    public class RtfColor
    {

        // ----------------------------------------------------------------------
        public RtfColor(int red, int green, int blue)
        {
            AsDrawingColor = Color.FromArgb(red, green, blue);
        } // RtfColor

        // ----------------------------------------------------------------------
        public Color AsDrawingColor { get; }

    } // RtfColor

    // ------------------------------------------------------------------------
    public class RtfFont
    {

        // ----------------------------------------------------------------------
        public RtfFont(string name)
        {
            Name = name;
        } // RtfFont

        // ----------------------------------------------------------------------
        public string Name { get; }

    } // RtfFont

    // ------------------------------------------------------------------------
    public class RtfTextFormat : IRtfTextFormat
    {

        // ----------------------------------------------------------------------
        public RtfFont Font { get; set; } = new RtfFont(string.Empty);

        // ----------------------------------------------------------------------
        public int FontSize { get; set; }

        // ----------------------------------------------------------------------
        public RtfColor ForegroundColor { get; set; } = new RtfColor(0, 0, 0);

        // ----------------------------------------------------------------------
        public RtfColor BackgroundColor { get; set; } = new RtfColor(0, 0, 0);

        // ----------------------------------------------------------------------
        public bool IsBold { get; set; }

        // ----------------------------------------------------------------------
        public bool IsItalic { get; set; }

        // ----------------------------------------------------------------------
        public bool IsUnderline { get; set; }

        // ----------------------------------------------------------------------
        public bool IsHidden { get; set; }

        // ----------------------------------------------------------------------
        public RtfTextFormat Clone()
        {
            return (RtfTextFormat)MemberwiseClone();
        } // Clone

        // ----------------------------------------------------------------------
        public bool SameAs(RtfTextFormat other)
        {
            return Font.Name == other.Font.Name && FontSize == other.FontSize &&
                ForegroundColor.AsDrawingColor == other.ForegroundColor.AsDrawingColor &&
                BackgroundColor.AsDrawingColor == other.BackgroundColor.AsDrawingColor &&
                IsBold == other.IsBold && IsItalic == other.IsItalic &&
                IsUnderline == other.IsUnderline && IsHidden == other.IsHidden;
        } // SameAs

    } // RtfTextFormat

    // ------------------------------------------------------------------------
    public class RtfVisualText : IRtfVisualText
    {

        // ----------------------------------------------------------------------
        public RtfVisualText(string text, IRtfTextFormat format)
        {
            Text = text;
            Format = format;
        } // RtfVisualText

        // ----------------------------------------------------------------------
        public string Text { get; }

        // ----------------------------------------------------------------------
        public IRtfTextFormat Format { get; }

    } // RtfVisualText

    // ------------------------------------------------------------------------
    public class RtfVisualBreak
    {

        // ----------------------------------------------------------------------
        public RtfVisualBreak(bool isParagraph)
        {
            IsParagraph = isParagraph;
        } // RtfVisualBreak

        // ----------------------------------------------------------------------
        public bool IsParagraph { get; } // else a line break

    } // RtfVisualBreak

    // ------------------------------------------------------------------------
    public class RtfVisualSpecialChar
    {

        // ----------------------------------------------------------------------
        public RtfVisualSpecialChar(RtfVisualSpecialCharKind kind)
        {
            Kind = kind;
        } // RtfVisualSpecialChar

        // ----------------------------------------------------------------------
        public RtfVisualSpecialCharKind Kind { get; }

    } // RtfVisualSpecialChar

} // namespace Itenso.Rtf
