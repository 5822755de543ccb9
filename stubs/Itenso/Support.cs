// A small stand-in for part of the Itenso RTF converter library, written for this program.
namespace Itenso.Rtf.Support
{

    #region Using Directives

    using System.IO;
    using System.Text;
    using Itenso.Rtf.Interpreter;

    #endregion

    // ------------------------------------------------------------------------
    public class RtfSource
    {

        // ----------------------------------------------------------------------
        public RtfSource(Stream stream)
        {
            Reader = new StreamReader(stream, Encoding.UTF8);
        } // RtfSource

        // ----------------------------------------------------------------------
        public TextReader Reader { get; }

    } // RtfSource

    // ------------------------------------------------------------------------
    public static class RtfInterpreterTool
    {

        // ----------------------------------------------------------------------
        // the listeners get no events from this stand-in
        public static IRtfDocument BuildDoc(IRtfGroup rtfGroup, IRtfInterpreterListener[] listeners)
        {
            return new RtfInterpreter().Interpret(rtfGroup);
        } // BuildDoc

    } // RtfInterpreterTool

} // namespace Itenso.Rtf.Support
