using System.Collections;

namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// A folder of a recovered mailbox with its messages (EdbMessage) and subfolders (EdbFolder).
    /// </summary>
    public class EdbFolder
    {
        public string strFolderName;
        public string strFolderID;
        public ArrayList arlSubFolders = new ArrayList();
        public ArrayList arlMessages = new ArrayList();
    }
}
