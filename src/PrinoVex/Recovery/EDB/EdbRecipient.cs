namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// A sender or recipient of a recovered message: display name and address, either may be empty.
    /// </summary>
    public class EdbRecipient
    {
        public string strName;
        public string strEmail;
    }
}
