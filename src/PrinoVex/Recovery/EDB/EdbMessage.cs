using System;

namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// A recovered message. The body is held in one of three forms: raw HTML bytes, plain text or
    /// RTF text.
    /// </summary>
    public class EdbMessage
    {
        public byte[] bytArrMessageBody;
        /// <summary>
        /// The code page stored with the message, -1 when there is none.
        /// </summary>
        public int InternetCodePageID = -1;
        public string MessageBody;
        public string RTFBody;
        public string strSubject;
        public DateTime SentOn;
        public EdbRecipient From;
        public EdbRecipient[] To;
        public EdbRecipient[] CC;
        public EdbRecipient[] BCC;
        public EdbAttachment[] Attachments;
    }
}
