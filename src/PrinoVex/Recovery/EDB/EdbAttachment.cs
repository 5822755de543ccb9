namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// An attachment of a recovered message: a file with its data, or an embedded message.
    /// </summary>
    public class EdbAttachment
    {
        public string m_strAttachmentFileName;
        public byte[] m_btAttachmentData;
        public bool IsEmbedded;
        public EdbMessage Message;
    }
}
