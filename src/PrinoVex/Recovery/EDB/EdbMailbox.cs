using System.Collections;

namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// A mailbox of the recovered store with its top-level folders (EdbFolder).
    /// </summary>
    public class EdbMailbox
    {
        /// <summary>
        /// The mailboxes of the store opened last, keyed by their hex id.
        /// </summary>
        public static Hashtable hshMailbox = new Hashtable();

        public string strMailBoxName;
        public string strMailBoxId;
        public ArrayList arlFolders = new ArrayList();
    }
}
