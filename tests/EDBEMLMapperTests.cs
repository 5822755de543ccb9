/*
 * Exports a recovered-store message to an .eml file and reloads it with MimeKit to check how the
 * body's charset is chosen, how headers are written and how RTF is rendered as HTML. It also
 * checks which attachments are dropped and how embedded messages nest. It further covers a
 * comparer that orders hex ids and the parsing of special-character settings. The assembly
 * attribute turns off parallel runs for every test collection in this assembly, including the
 * window tests.
 */
using Itenso.Rtf;
using Itenso.Rtf.Converter.Html;
using MimeKit;
using PrinoVex.Recovery.Edb;
using PrinoVex.Recovery.EdbExportLib;
using System;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class EDBEMLMapperTests
    {
        /// <summary>
        /// The page names windows-1252, and the tests encode it with code page 1252, so the
        /// accented letter is one byte that only reads back correctly if that charset is honoured.
        /// </summary>
        private static readonly string HTML = "<html><head><meta content=\"text/html; charset=windows-1252\"></head><body>Caf\u00e9</body></html>";

        /// <summary>
        /// Saves the message as the export does and reads the .eml back.
        /// </summary>
        private static MimeMessage Export(EdbMessage p_objMessage)
        {
            // A fresh GUID name keeps each export's file separate from every other test's file.
            string strPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".eml");
            SysEML.Mail objMail = new SysEML.Mail();
            // The mapper must report success here; the failure path has its own test.
            Assert.True(EDBEMLMapper.EdbMailToEMLMail(ref p_objMessage, ref objMail, strPath));
            // Reloading parses what was actually written, not the in-memory mail object.
            return MimeMessage.Load(strPath);
        }

        [Fact]
        public void HtmlBodyIsDecodedWithTheCharsetItNames()
        {
            // As the meta tag's content, quoted, and ending at a line break before a later quote.
            foreach (string strHtml in new[] { HTML, "<meta charset=\"windows-1252\"><p>Caf\u00e9</p>", "charset=windows-1252\r\n<p class=\"x\">Caf\u00e9</p>" })
            {
                // The body is given as raw bytes, so the mapper must pick the encoding itself from
                // the charset text inside the HTML.
                MimeMessage objMail = Export(new EdbMessage { bytArrMessageBody = Encoding.GetEncoding(1252).GetBytes(strHtml) });
                Assert.Contains("Caf\u00e9", objMail.HtmlBody);
                // The Content-Type label written must be the charset the page names, not a
                // default.
                Assert.Equal("windows-1252", ((TextPart)objMail.Body).ContentType.Charset);
            }
        }

        [Fact]
        public void StoredCodePageWinsOverTheNamedCharset()
        {
            // The bytes are UTF-8 while the HTML still names windows-1252, and 65001 is the UTF-8
            // code page id, so the accented letter survives only if the stored code page is used.
            MimeMessage objMail = Export(new EdbMessage { bytArrMessageBody = Encoding.UTF8.GetBytes(HTML), InternetCodePageID = 65001 });
            Assert.Contains("Caf\u00e9", objMail.HtmlBody);
            Assert.Equal("utf-8", ((TextPart)objMail.Body).ContentType.Charset);
        }

        [Fact]
        public void PlainBodyAndHeadersAreCopied()
        {
            MimeMessage objMail = Export(new EdbMessage
            {
                MessageBody = "Hello",
                strSubject = "Greetings",
                SentOn = new DateTime(2026, 11, 20, 9, 15, 0),
                From = new EdbRecipient { strName = "Alice", strEmail = "alice@example.com" },
                To = new[] { new EdbRecipient { strEmail = "bob@example.com" }, new EdbRecipient { strName = "Carol" } },
                CC = new[] { new EdbRecipient { strName = "Dan", strEmail = "dan@example.com" } }
            });
            // TrimEnd allows for a line break that may follow the text once it is written to the
            // part.
            Assert.Equal("Hello", objMail.TextBody.TrimEnd());
            Assert.Equal("Greetings", objMail.Subject);
            // The sent time is compared after converting the parsed date to local time, so the
            // expected value is a local clock time.
            Assert.Equal(new DateTime(2026, 11, 20, 9, 15, 0), objMail.Date.LocalDateTime);
            // Headers are read as raw strings rather than parsed address lists, so the exact text
            // written for each recipient form is pinned down.
            Assert.Equal("Alice <>", objMail.Headers["From"]);
            Assert.Equal("bob@example.com, Carol <>", objMail.Headers["To"]);
            Assert.Equal("dan@example.com", objMail.Headers["Cc"]);
        }

        [Fact]
        public void RtfBodyBecomesStyledHtml()
        {
            MimeMessage objMail = Export(new EdbMessage { RTFBody = @"{\rtf1\ansi{\fonttbl{\f0 Arial;}}\f0\fs24 Project\emdash plan\par}" });
            // RTF \fs counts half-points, so \fs24 gives 24 / 2 = 12pt.
            Assert.Contains("font-size:12pt", objMail.HtmlBody);
            Assert.Contains("font-family:Arial", objMail.HtmlBody);
            // The \emdash control word must become the &mdash; entity between two styled spans.
            Assert.Contains("Project</span>&mdash;<span", objMail.HtmlBody);
        }

        [Fact]
        public void AttachmentsSkipSystemFilesByExtensionAndEmbedMessages()
        {
            byte[] bytData = Encoding.ASCII.GetBytes("data");
            MimeMessage objMail = Export(new EdbMessage
            {
                MessageBody = "See attached",
                Attachments = new[]
                {
                    new EdbAttachment { m_strAttachmentFileName = "driver.sys", m_btAttachmentData = bytData },
                    new EdbAttachment { m_strAttachmentFileName = "notes.library.txt", m_btAttachmentData = bytData },
                    new EdbAttachment { m_strAttachmentFileName = "inner.eml", IsEmbedded = true, Message = new EdbMessage { bytArrMessageBody = Encoding.GetEncoding(1252).GetBytes(HTML) } },
                    // Embedded messages with no file name, one inside the other.
                    new EdbAttachment { IsEmbedded = true, Message = new EdbMessage { strSubject = "Mid", MessageBody = "mid", Attachments = new[] { new EdbAttachment { IsEmbedded = true, Message = new EdbMessage { strSubject = "Deep", MessageBody = "deep" } } } } }
                }
            });
            // Only the .txt file is kept as a plain part: the .sys file is dropped, while a name
            // with an extra dotted part is still kept when its last extension is .txt.
            Assert.Equal(new[] { "notes.library.txt" }, objMail.Attachments.OfType<MimePart>().Select(p => p.FileName));
            // Both embedded messages, the named one and the unnamed one, become message parts and
            // not file parts.
            MessagePart[] arrMessages = objMail.Attachments.OfType<MessagePart>().ToArray();
            Assert.Equal(2, arrMessages.Length);
            MimeMessage objInner = arrMessages[0].Message;
            // The embedded message's HTML body goes through the same charset handling as a
            // top-level body.
            Assert.Contains("Caf\u00e9", objInner.HtmlBody);
            Assert.Equal("windows-1252", ((TextPart)objInner.Body).ContentType.Charset);
            // The unnamed message's own embedded message must still be present one level down, so
            // nesting is kept two levels deep.
            Assert.Equal("Deep", arrMessages[1].Message.Attachments.OfType<MessagePart>().Single().Message.Subject);
        }

        [Fact]
        public void UnknownCharsetFailsTheMessage()
        {
            EdbMessage objMessage = new EdbMessage { bytArrMessageBody = Encoding.ASCII.GetBytes("<meta content=\"text/html; charset=x-no-such-charset\">") };
            SysEML.Mail objMail = new SysEML.Mail();
            string strPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".eml");
            // An unknown charset name makes the mapper return false rather than throw.
            Assert.False(EDBEMLMapper.EdbMailToEMLMail(ref objMessage, ref objMail, strPath));
            // A failed message must leave no file behind at the target path.
            Assert.False(File.Exists(strPath));
        }

        [Fact]
        public void CustomComparerOrdersHexIdsByValue()
        {
            CustomComparer objComparer = new CustomComparer();
            // Compared as hex numbers, 0xFF = 255 and 0x1A0 = 416, so FF sorts first even though
            // it sorts after 1A0 as text.
            Assert.True(objComparer.Compare("FF", "1A0") < 0);
            // 0x1a = 26 is greater than 9, and lower-case digits are accepted.
            Assert.True(objComparer.Compare("1a", "9") > 0);
            // Leading zeros and letter case do not matter: both strings are 255.
            Assert.Equal(0, objComparer.Compare("00FF", "ff"));
            // A non-hex digit makes the comparison throw instead of falling back to text order.
            Assert.Throws<FormatException>(() => objComparer.Compare("1G", "9"));
        }

        [Fact]
        public void SpecialCharSettingsRoundTripAndRejectARepeatedKind()
        {
            // The settings string is a comma-separated list of Kind=text pairs.
            RtfHtmlSpecialCharCollection objChars = new RtfHtmlSpecialCharCollection("EmDash=--,Bullet=*");
            Assert.Equal("--", objChars[RtfVisualSpecialCharKind.EmDash]);
            // Writing the settings back out and parsing them again must give an equal collection.
            Assert.Equal(objChars, new RtfHtmlSpecialCharCollection(objChars.GetSettings()));
            // Naming the same kind twice is rejected when the collection is built.
            Assert.Throws<ArgumentException>(() => new RtfHtmlSpecialCharCollection("EmDash=--,EmDash=-"));
        }
    }
}
