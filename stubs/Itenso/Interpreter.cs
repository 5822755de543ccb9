// A small stand-in for part of the Itenso RTF converter library, written for this program.
namespace Itenso.Rtf.Interpreter
{

    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    #endregion

    // ------------------------------------------------------------------------
    public class RtfInterpreterListenerFileLogger : IRtfInterpreterListener
    {
    } // RtfInterpreterListenerFileLogger

    // ------------------------------------------------------------------------
    // turns the group tree into text runs, breaks and special characters
    internal class RtfInterpreter
    {

        // ----------------------------------------------------------------------
        public IRtfDocument Interpret(IRtfGroup rtfGroup)
        {
            InterpretGroup(rtfGroup);
            AddVisual(null);
            return new RtfDocument(visuals);
        } // Interpret

        // ----------------------------------------------------------------------
        private void InterpretGroup(IRtfGroup group)
        {
            string destination = Destination(group);
            // This stub drops every \* group and each listed destination whole. The library's
            // interpreter instead reads \info into the document's information and turns \pict
            // groups into image visuals.
            if (destination == "*" || skippedDestinations.Contains(destination))
            {
                return;
            }
            if (destination == "fonttbl" || destination == "colortbl")
            {
                ReadTable(group, destination == "fonttbl");
                return;
            }
            RtfTextFormat savedFormat = format.Clone();
            int savedUnicodeSkip = unicodeSkip;
            foreach (object element in group.Contents)
            {
                RtfTag tag = element as RtfTag;
                if (tag == null || tag.Name != "'")
                {
                    FlushBytes();
                }
                if (element is IRtfGroup child)
                {
                    InterpretGroup(child);
                }
                else if (tag != null)
                {
                    InterpretTag(tag);
                }
                else
                {
                    string text = (string)element;
                    int skip = Math.Min(charsToSkip, text.Length);
                    charsToSkip -= skip;
                    AddText(text.Substring(skip));
                }
            }
            FlushBytes();
            format = savedFormat;
            unicodeSkip = savedUnicodeSkip;
            charsToSkip = 0;
        } // InterpretGroup

        // ----------------------------------------------------------------------
        private void InterpretTag(RtfTag tag)
        {
            int value = tag.Value ?? 0;
            bool isOn = tag.Value != 0;
            switch (tag.Name)
            {
                case "'":
                    if (charsToSkip > 0)
                    {
                        charsToSkip--;
                    }
                    else
                    {
                        pendingBytes.Add((byte)value);
                    }
                    break;
                case "u":
                    AddText(((char)(value < 0 ? value + 65536 : value)).ToString());
                    charsToSkip = unicodeSkip;
                    break;
                case "cf": format.ForegroundColor = ColorAt(value); break;
                case "cb":
                case "highlight": format.BackgroundColor = ColorAt(value); break;
                case "uc": unicodeSkip = value; break;
                case "ansicpg": encoding = Encoding.GetEncoding(value); break;
                case "f": format.Font = fonts.TryGetValue(value, out RtfFont font) ? font : new RtfFont(string.Empty); break;
                case "fs": format.FontSize = value; break;
                case "b": format.IsBold = isOn; break;
                case "i": format.IsItalic = isOn; break;
                case "ul": format.IsUnderline = isOn; break;
                case "ulnone": format.IsUnderline = false; break;
                case "v": format.IsHidden = isOn; break;
                case "plain": format = new RtfTextFormat(); break;
                case "par": AddVisual(new RtfVisualBreak(true)); break;
                case "line": AddVisual(new RtfVisualBreak(false)); break;
                default:
                    int kind = Array.IndexOf(specialCharWords, tag.Name);
                    if (kind >= 0)
                    {
                        AddVisual(new RtfVisualSpecialChar((RtfVisualSpecialCharKind)kind));
                    }
                    break;
            }
        } // InterpretTag

        // ----------------------------------------------------------------------
        // font table entries are "\fN name;" (grouped or not), colour table entries
        // "\redR\greenG\blueB;"
        private void ReadTable(IRtfGroup group, bool isFontTable)
        {
            foreach (object element in group.Contents)
            {
                if (element is IRtfGroup child && Destination(child) != "*")
                {
                    ReadTable(child, isFontTable);
                }
                else if (element is RtfTag tag)
                {
                    tableValues[tag.Name] = tag.Value ?? 0;
                }
                else if (element is string text)
                {
                    foreach (char c in text)
                    {
                        if (c != ';')
                        {
                            tableText.Append(c);
                            continue;
                        }
                        if (isFontTable)
                        {
                            fonts[TableValue("f")] = new RtfFont(tableText.ToString().Trim());
                        }
                        else
                        {
                            colors.Add(new RtfColor(TableValue("red"), TableValue("green"), TableValue("blue")));
                        }
                        tableText.Clear();
                        tableValues.Clear();
                    }
                }
            }
        } // ReadTable

        // ----------------------------------------------------------------------
        private int TableValue(string name)
        {
            tableValues.TryGetValue(name, out int value);
            return value;
        } // TableValue

        // ----------------------------------------------------------------------
        private RtfColor ColorAt(int index)
        {
            return index < colors.Count ? colors[index] : new RtfColor(0, 0, 0);
        } // ColorAt

        // ----------------------------------------------------------------------
        private static string Destination(IRtfGroup group)
        {
            RtfTag first = group.Contents.FirstOrDefault() as RtfTag;
            return first != null ? first.Name : null;
        } // Destination

        // ----------------------------------------------------------------------
        // decodes the pending \'hh bytes with the document's code page
        private void FlushBytes()
        {
            AddText(encoding.GetString(pendingBytes.ToArray()));
            pendingBytes.Clear();
        } // FlushBytes

        // ----------------------------------------------------------------------
        // adjacent text with the same format joins into one run
        private void AddText(string text)
        {
            if (text.Length == 0)
            {
                return;
            }
            if (runFormat != null && !runFormat.SameAs(format))
            {
                AddVisual(null);
            }
            if (runFormat == null)
            {
                runFormat = format.Clone();
            }
            runText.Append(text);
        } // AddText

        // ----------------------------------------------------------------------
        // ends the pending text run, then adds the visual unless it is null
        private void AddVisual(object visual)
        {
            if (runFormat != null)
            {
                visuals.Add(new RtfVisualText(runText.ToString(), runFormat));
                runText.Clear();
                runFormat = null;
            }
            if (visual != null)
            {
                visuals.Add(visual);
            }
        } // AddVisual

        // ----------------------------------------------------------------------
        private static readonly string[] skippedDestinations = { "stylesheet", "info", "pict", "header",
            "headerl", "headerr", "headerf", "footer", "footerl", "footerr", "footerf", "listtable",
            "listoverridetable", "object" };
        // in the order of RtfVisualSpecialCharKind
        private static readonly string[] specialCharWords = { "tab", "emdash", "endash", "emspace",
            "enspace", "qmspace", "bullet", "lquote", "rquote", "ldblquote", "rdblquote", "~", "_", "-" };
        private readonly Dictionary<int, RtfFont> fonts = new Dictionary<int, RtfFont>();
        private readonly List<RtfColor> colors = new List<RtfColor>();
        private readonly Dictionary<string, int> tableValues = new Dictionary<string, int>();
        private readonly StringBuilder tableText = new StringBuilder();
        private readonly List<object> visuals = new List<object>();
        private readonly StringBuilder runText = new StringBuilder();
        private readonly List<byte> pendingBytes = new List<byte>();
        private RtfTextFormat format = new RtfTextFormat();
        private RtfTextFormat runFormat;
        private Encoding encoding = Encoding.GetEncoding(1252);
        private int unicodeSkip = 1; // \ucN: fallback characters to skip after \uN
        private int charsToSkip;

    } // RtfInterpreter

} // namespace Itenso.Rtf.Interpreter
