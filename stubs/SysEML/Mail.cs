// Stand-in for the SysEML mail library, which can't be had: the members that EDBEMLMapper calls,
// with the MIME writing handed to MimeKit.
using System;
using System.Collections;
using System.IO;
using System.Text;
using MimeKit;

namespace SysEML
{
    /// <summary>
    /// An e-mail message that is filled field by field and saved as an .eml file.
    /// </summary>
    public class Mail
    {
        private ArrayList m_arlAttachments = new ArrayList();

        public string Body;
        public string HTMLBody;
        /// <summary>
        /// The charset of the text parts; UTF-8 when empty.
        /// </summary>
        public string Charset;
        public string From;
        /// <summary>
        /// Comma lists of addresses or names.
        /// </summary>
        public string MultipleTo;
        public string MultipleCC;
        public string MultipleBcc;
        public string Subject;
        public DateTime LocalDate;

        /// <summary>
        /// Adds a file attachment with the given name and data.
        /// </summary>
        public void AddAttachmentFile(string p_strName, byte[] p_bytData)
        {
            MimePart objPart = new MimePart(MimeTypes.GetMimeType(p_strName));
            objPart.Content = new MimeContent(new MemoryStream(p_bytData));
            objPart.ContentDisposition = new ContentDisposition(ContentDisposition.Attachment);
            objPart.ContentTransferEncoding = ContentEncoding.Base64;
            objPart.FileName = p_strName;
            this.m_arlAttachments.Add(objPart);
        }

        /// <summary>
        /// Attaches a whole message, given as the bytes of an .eml file, as message/rfc822.
        /// </summary>
        public void AttachMessage(byte[] p_bytMessage)
        {
            MessagePart objPart = new MessagePart();
            objPart.Message = MimeMessage.Load(new MemoryStream(p_bytMessage));
            objPart.ContentDisposition = new ContentDisposition(ContentDisposition.Attachment);
            this.m_arlAttachments.Add(objPart);
        }

        /// <summary>
        /// Writes the message to the file. Returns false when it could not be written.
        /// </summary>
        public bool Save(string p_strPath)
        {
            try
            {
                MimeMessage objMessage = new MimeMessage();
                AddAddresses(objMessage.From, this.From);
                AddAddresses(objMessage.To, this.MultipleTo);
                AddAddresses(objMessage.Cc, this.MultipleCC);
                AddAddresses(objMessage.Bcc, this.MultipleBcc);
                objMessage.Subject = this.Subject ?? "";
                if (this.LocalDate != DateTime.MinValue)
                {
                    objMessage.Date = new DateTimeOffset(this.LocalDate);
                }

                // The mapper fills one body: the HTML one, else the plain one.
                TextPart objText = new TextPart(this.HTMLBody != null ? "html" : "plain");
                objText.SetText(string.IsNullOrEmpty(this.Charset) ? Encoding.UTF8 : Encoding.GetEncoding(this.Charset), this.HTMLBody ?? this.Body ?? "");
                objMessage.Body = objText;
                if (this.m_arlAttachments.Count > 0)
                {
                    Multipart objMixed = new Multipart("mixed");
                    objMixed.Add(objText);
                    foreach (MimeEntity objAttachment in this.m_arlAttachments)
                    {
                        objMixed.Add(objAttachment);
                    }
                    objMessage.Body = objMixed;
                }
                objMessage.WriteTo(p_strPath);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The bytes of a saved message file.
        /// </summary>
        public byte[] GetContent(string p_strPath)
        {
            return File.ReadAllBytes(p_strPath);
        }

        /// <summary>
        /// Adds each non-empty part of the comma list: an address when it has an @, else a name.
        /// </summary>
        private static void AddAddresses(InternetAddressList p_objList, string p_strList)
        {
            foreach (string strPart in (p_strList ?? "").Split(','))
            {
                MailboxAddress objAddress;
                if (strPart.Trim() == "")
                {
                    continue;
                }
                p_objList.Add(strPart.Contains("@") && MailboxAddress.TryParse(strPart, out objAddress) ? objAddress : new MailboxAddress(strPart.Trim(), ""));
            }
        }
    }
}
