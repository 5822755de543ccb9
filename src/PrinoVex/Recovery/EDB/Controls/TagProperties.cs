namespace PrinoVex.Recovery.EDB.Controls
{
    /// <summary>
    /// The id and shown name of a mailbox or folder row.
    /// </summary>
    public class TagProperties
    {
        public string folderID;
        public string MailboxName;
    }
}
