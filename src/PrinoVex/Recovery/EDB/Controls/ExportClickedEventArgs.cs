using System;
using System.Collections;
using System.Windows.Forms;

namespace PrinoVex.Recovery.EDB.Controls
{
    /// <summary>
    /// What an export click hands on: the main window's tree, the chosen mailboxes or folders
    /// (name shown to id) and, for Exchange, the server of each in the table's key order.
    /// </summary>
    public class ExportClickedEventArgs : EventArgs
    {
        public TreeView m_objOutLookViewInstance;
        public Hashtable m_hshMailboxes;
        public ArrayList m_arlMailboxesServer;
    }
}
