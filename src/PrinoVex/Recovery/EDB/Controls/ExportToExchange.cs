/*
 * Lists each chosen mailbox or folder with an editable server cell. InitializeView must run after
 * m_hshMailboxes is set, so that the grid holds one row per key. Export commits any open edit,
 * collects one trimmed server per row and raises ExportMailboxesClicked with the table, the server
 * list and the tree. Back raises ExportMailboxesToExchangeBack carrying only the tree. The server
 * list follows the table's key order, so entry i belongs to the i-th key for as long as the table
 * is unchanged.
 */
using PrinoVex.Gadgets;
using System;
using System.Collections;
using System.Windows.Forms;

namespace PrinoVex.Recovery.EDB.Controls
{
    /// <summary>
    /// The Exchange page of the export window: the Exchange server to send each chosen mailbox or
    /// folder to.
    /// </summary>
    public class ExportToExchange : UserControl
    {
        #region Private members

        public delegate void ExportMailboxesEventHandler(object sender, ExportClickedEventArgs ce);

        public delegate void ExportMailboxesToExchangeBackEventHandler(object sender, ExportClickedEventArgs ce);

        public event ExportMailboxesEventHandler ExportMailboxesClicked;

        public event ExportMailboxesToExchangeBackEventHandler ExportMailboxesToExchangeBack;

        internal DataGridView dataGridViewServers;

        internal Button buttonExport;

        internal Button buttonBack;

        /// <summary>
        /// The chosen mailboxes or folders: name shown to id.
        /// </summary>
        public Hashtable m_hshMailboxes;

        public TreeView m_objOutLookView;

        private void InitializeComponent()
        {
            this.dataGridViewServers = new System.Windows.Forms.DataGridView();
            this.buttonExport = new System.Windows.Forms.Button();
            this.buttonBack = new System.Windows.Forms.Button();
            System.Windows.Forms.Panel panelBottom = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            this.dataGridViewServers.AllowUserToAddRows = false;
            this.dataGridViewServers.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridViewServers.ColumnCount = 2;
            this.dataGridViewServers.Columns[0].HeaderText = "Mailbox";
            this.dataGridViewServers.Columns[0].ReadOnly = true;
            this.dataGridViewServers.Columns[1].HeaderText = "Exchange Server";
            this.dataGridViewServers.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridViewServers.Name = "dataGridViewServers";
            this.dataGridViewServers.RowHeadersVisible = false;
            this.buttonBack.Location = new System.Drawing.Point(8, 9);
            this.buttonBack.Name = "buttonBack";
            this.buttonBack.Size = new System.Drawing.Size(80, 25);
            this.buttonBack.Text = "Back";
            this.buttonBack.Click += new System.EventHandler(this.buttonBack_Click);
            this.buttonExport.Location = new System.Drawing.Point(768, 9);
            this.buttonExport.Name = "buttonExport";
            this.buttonExport.Size = new System.Drawing.Size(80, 25);
            this.buttonExport.Text = "Export";
            this.buttonExport.Click += new System.EventHandler(this.buttonExport_Click);
            panelBottom.Controls.Add(this.buttonBack);
            panelBottom.Controls.Add(this.buttonExport);
            panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            panelBottom.Height = 44;
            this.Controls.Add(this.dataGridViewServers);
            this.Controls.Add(panelBottom);
            this.Name = "ExportToExchange";
            this.Size = new System.Drawing.Size(861, 430);
            this.ResumeLayout(false);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Constructor
        /// </summary>
        public ExportToExchange()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="p_hshMailboxes">chosen mailboxes or folders</param>
        public ExportToExchange(Hashtable p_hshMailboxes) : this()
        {
            // The table is kept as given, and the grid stays empty until InitializeView is called.
            this.m_hshMailboxes = p_hshMailboxes;
        }

        /// <summary>
        /// Fills the grid with a row for each mailbox, in the table's key order, and an empty
        /// server to enter.
        /// </summary>
        public void InitializeView()
        {
            // Cleared first so that calling this again does not duplicate rows.
            this.dataGridViewServers.Rows.Clear();
            foreach (string strKey in this.m_hshMailboxes.Keys)
            {
                this.dataGridViewServers.Rows.Add(strKey, "");
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Raises ExportMailboxesClicked with the server of each row, in row order. A row with no
        /// server gives an alert instead.
        /// </summary>
        private void buttonExport_Click(object sender, EventArgs e)
        {
            // Commits the cell still being typed in; without this, the last server typed could be
            // missing from the cell's Value.
            this.dataGridViewServers.EndEdit();
            ArrayList arlServers = new ArrayList();
            foreach (DataGridViewRow dataGridViewRow in this.dataGridViewServers.Rows)
            {
                // Convert.ToString turns a cell that was never edited (null) into an empty string,
                // so Trim does not fail; a server of only spaces counts as missing.
                string strServer = Convert.ToString(dataGridViewRow.Cells[1].Value).Trim();
                if (strServer == "")
                {
                    Util.ShowAlert(Message.PRODUCT_NAME, Message.ENTER_SERVER);
                    // Stops at the first row with no server: the servers gathered so far are
                    // dropped and no event is raised.
                    return;
                }
                // Rows follow key order, so with keys A, B and servers s1, s2 the list is [s1,
                // s2], and a loop over the same Keys pairs A with index 0, which is s1.
                arlServers.Add(strServer);
            }
            if (this.ExportMailboxesClicked != null)
            {
                this.ExportMailboxesClicked(this, new ExportClickedEventArgs { m_hshMailboxes = this.m_hshMailboxes, m_arlMailboxesServer = arlServers, m_objOutLookViewInstance = this.m_objOutLookView });
            }
        }

        private void buttonBack_Click(object sender, EventArgs e)
        {
            if (this.ExportMailboxesToExchangeBack != null)
            {
                // These arguments carry only the tree; the mailbox table and the server list are
                // null.
                this.ExportMailboxesToExchangeBack(this, new ExportClickedEventArgs { m_objOutLookViewInstance = this.m_objOutLookView });
            }
        }

        #endregion
    }
}
