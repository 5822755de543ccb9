// A small stand-in for part of the Itenso RTF converter library, written for this program.
namespace Itenso.Rtf.Parser
{

    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text.RegularExpressions;
    using Itenso.Rtf.Support;

    #endregion

    // ------------------------------------------------------------------------
    public class RtfParser
    {

        // ----------------------------------------------------------------------
        public RtfParser(IRtfParserListener[] listeners)
        {
            this.listeners = new List<IRtfParserListener>(listeners);
        } // RtfParser

        // ----------------------------------------------------------------------
        public bool IgnoreContentAfterRootGroup { get; set; }

        // ----------------------------------------------------------------------
        public void AddParserListener(IRtfParserListener listener)
        {
            listeners.Add(listener);
        } // AddParserListener

        // ----------------------------------------------------------------------
        public void Parse(RtfSource rtfSource)
        {
            int depth = 0;
            Notify(listener => listener.ParseBegin());
            try
            {
                foreach (Match token in tokens.Matches(rtfSource.Reader.ReadToEnd()))
                {
                    if (token.Groups["word"].Success)
                    {
                        Group value = token.Groups["value"];
                        RtfTag tag = new RtfTag(token.Groups["word"].Value, value.Success ? int.Parse(value.Value) : (int?)null);
                        Notify(listener => listener.TagFound(tag));
                    }
                    else if (token.Groups["hex"].Success)
                    {
                        Notify(listener => listener.TagFound(new RtfTag("'", Convert.ToInt32(token.Groups["hex"].Value, 16))));
                    }
                    else if (token.Groups["symbol"].Success)
                    {
                        // a backslash before a line end is a paragraph
                        string symbol = token.Groups["symbol"].Value;
                        string name = symbol == "\r" || symbol == "\n" ? "par" : symbol;
                        Notify(listener => listener.TagFound(new RtfTag(name, null)));
                    }
                    else if (token.Groups["text"].Success)
                    {
                        Notify(listener => listener.TextFound(token.Groups["text"].Value));
                    }
                    else if (token.Value == "{")
                    {
                        depth++;
                        Notify(listener => listener.GroupBegin());
                    }
                    else
                    {
                        Notify(listener => listener.GroupEnd());
                        // An unmatched closing brace only pushes depth below zero here, and groups
                        // still open when the text runs out pass without notice; the Itenso parser
                        // throws RtfBraceNestingException in either case.
                        if (--depth == 0 && IgnoreContentAfterRootGroup)
                        {
                            break;
                        }
                    }
                }
            }
            finally
            {
                Notify(listener => listener.ParseEnd());
            }
        } // Parse

        // ----------------------------------------------------------------------
        private void Notify(Action<IRtfParserListener> action)
        {
            foreach (IRtfParserListener listener in listeners)
            {
                action(listener);
            }
        } // Notify

        // ----------------------------------------------------------------------
        // a control word with its parameter and the space ending it, \'hh, \\ \{ \} as text,
        // another control symbol, text, a brace; characters matching none (line ends) are skipped
        private static readonly Regex tokens = new Regex(@"\\(?<word>[a-zA-Z]+)(?<value>-?[0-9]+)? ?|" +
            @"\\'(?<hex>[0-9a-fA-F]{2})|\\(?<text>[\\{}])|\\(?<symbol>[^a-zA-Z'])|(?<text>[^\\{}\r\n]+)|[{}]");
        private readonly List<IRtfParserListener> listeners;

    } // RtfParser

    // ------------------------------------------------------------------------
    public class RtfParserListenerStructureBuilder : IRtfParserListener
    {

        // ----------------------------------------------------------------------
        public IRtfGroup StructureRoot { get; private set; }

        // ----------------------------------------------------------------------
        public void ParseBegin()
        {
        } // ParseBegin

        // ----------------------------------------------------------------------
        public void ParseEnd()
        {
        } // ParseEnd

        // ----------------------------------------------------------------------
        public void GroupBegin()
        {
            RtfGroup group = new RtfGroup();
            Add(group);
            if (StructureRoot == null)
            {
                StructureRoot = group;
            }
            openGroups.Push(group);
        } // GroupBegin

        // ----------------------------------------------------------------------
        public void GroupEnd()
        {
            openGroups.Pop();
        } // GroupEnd

        // ----------------------------------------------------------------------
        public void TagFound(RtfTag tag)
        {
            Add(tag);
        } // TagFound

        // ----------------------------------------------------------------------
        public void TextFound(string text)
        {
            Add(text);
        } // TextFound

        // ----------------------------------------------------------------------
        private void Add(object element)
        {
            if (openGroups.Count > 0)
            {
                openGroups.Peek().Contents.Add(element);
            }
        } // Add

        // ----------------------------------------------------------------------
        private readonly Stack<RtfGroup> openGroups = new Stack<RtfGroup>();

    } // RtfParserListenerStructureBuilder

    // ------------------------------------------------------------------------
    public class RtfParserListenerFileLogger : IRtfParserListener
    {

        // ----------------------------------------------------------------------
        public RtfParserListenerFileLogger(string fileName)
        {
            this.fileName = fileName;
        } // RtfParserListenerFileLogger

        // ----------------------------------------------------------------------
        public void ParseBegin()
        {
            writer = new StreamWriter(fileName);
            writer.WriteLine("parse begin");
        } // ParseBegin

        // ----------------------------------------------------------------------
        public void ParseEnd()
        {
            writer.WriteLine("parse end");
            writer.Close();
        } // ParseEnd

        // ----------------------------------------------------------------------
        public void GroupBegin()
        {
            writer.WriteLine("group begin");
        } // GroupBegin

        // ----------------------------------------------------------------------
        public void GroupEnd()
        {
            writer.WriteLine("group end");
        } // GroupEnd

        // ----------------------------------------------------------------------
        public void TagFound(RtfTag tag)
        {
            writer.WriteLine("tag: \\" + tag.Name + tag.Value);
        } // TagFound

        // ----------------------------------------------------------------------
        public void TextFound(string text)
        {
            writer.WriteLine("text: " + text);
        } // TextFound

        // ----------------------------------------------------------------------
        private readonly string fileName;
        private StreamWriter writer;

    } // RtfParserListenerFileLogger

} // namespace Itenso.Rtf.Parser
