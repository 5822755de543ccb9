/*
 * Shows a read-only, one-column grid with full-row multi-select, and a destination box that Browse
 * fills from a folder dialog. Export and Export to Exchange each turn the selected rows into a
 * table that maps the first cell's text to the row's Tag, and raise their own event with that
 * table and m_objOutLookView. Export also needs a non-blank destination, which it stores in
 * m_strDestination before raising its event. When either check fails, an alert is shown and no
 * event is raised.
 */
using PrinoVex.Gadgets;
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace PrinoVex.Recovery.EDB.Controls
{
    /// <summary>
    /// The first page of the export window: the mailboxes to export and the destination folder.
    /// </summary>
    public class ExportOptions : UserControl
    {
        #region Private members

        public delegate void ExportMailboxesEventHandler(object sender, ExportClickedEventArgs ce);

        public delegate void ExportMailboxesToExchangeEventHandler(object sender, ExportClickedEventArgs ce);

        public event ExportMailboxesEventHandler ExportMailboxesClicked;

        public event ExportMailboxesToExchangeEventHandler ExportMailboxesToExchangeClicked;

        internal DataGridView dataGridViewBeforeSelect;

        internal TextBox textBoxDestination;

        internal Button buttonBrowse;

        internal Button buttonExport;

        internal Button buttonExportToExchange;

        /// <summary>
        /// The destination folder, taken from the folder box when Export is pressed.
        /// </summary>
        public string m_strDestination;

        /// <summary>
        /// Passed unchanged into the arguments of both events; nothing in this class assigns it, so
        /// it stays null unless set from outside.
        /// </summary>
        public TreeView m_objOutLookView;

        private void InitializeComponent()
        {
            this.dataGridViewBeforeSelect = new System.Windows.Forms.DataGridView();
            this.textBoxDestination = new System.Windows.Forms.TextBox();
            this.buttonBrowse = new System.Windows.Forms.Button();
            this.buttonExport = new System.Windows.Forms.Button();
            this.buttonExportToExchange = new System.Windows.Forms.Button();
            System.Windows.Forms.Panel panelBottom = new System.Windows.Forms.Panel();
            System.Windows.Forms.Label labelDestination = new System.Windows.Forms.Label();
            this.SuspendLayout();
            this.dataGridViewBeforeSelect.AllowUserToAddRows = false;
            this.dataGridViewBeforeSelect.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridViewBeforeSelect.ColumnCount = 1;
            this.dataGridViewBeforeSelect.Columns[0].Name = "List Of All Folders";
            this.dataGridViewBeforeSelect.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridViewBeforeSelect.MultiSelect = true;
            this.dataGridViewBeforeSelect.Name = "dataGridViewBeforeSelect";
            this.dataGridViewBeforeSelect.ReadOnly = true;
            this.dataGridViewBeforeSelect.RowHeadersVisible = false;
            this.dataGridViewBeforeSelect.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            labelDestination.Location = new System.Drawing.Point(8, 14);
            labelDestination.Size = new System.Drawing.Size(90, 16);
            labelDestination.Text = "Destination:";
            this.textBoxDestination.Location = new System.Drawing.Point(100, 11);
            this.textBoxDestination.Name = "textBoxDestination";
            this.textBoxDestination.Size = new System.Drawing.Size(420, 21);
            this.buttonBrowse.Location = new System.Drawing.Point(526, 9);
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.Size = new System.Drawing.Size(80, 25);
            this.buttonBrowse.Text = "Browse...";
            this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
            this.buttonExport.Location = new System.Drawing.Point(612, 9);
            this.buttonExport.Name = "buttonExport";
            this.buttonExport.Size = new System.Drawing.Size(80, 25);
            this.buttonExport.Text = "Export";
            this.buttonExport.Click += new System.EventHandler(this.buttonExport_Click);
            this.buttonExportToExchange.Location = new System.Drawing.Point(698, 9);
            this.buttonExportToExchange.Name = "buttonExportToExchange";
            this.buttonExportToExchange.Size = new System.Drawing.Size(150, 25);
            this.buttonExportToExchange.Text = "Export to Exchange";
            this.buttonExportToExchange.Click += new System.EventHandler(this.buttonExportToExchange_Click);
            panelBottom.Controls.Add(labelDestination);
            panelBottom.Controls.Add(this.textBoxDestination);
            panelBottom.Controls.Add(this.buttonBrowse);
            panelBottom.Controls.Add(this.buttonExport);
            panelBottom.Controls.Add(this.buttonExportToExchange);
            panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            panelBottom.Height = 44;
            this.Controls.Add(this.dataGridViewBeforeSelect);
            this.Controls.Add(panelBottom);
            this.Name = "ExportOptions";
            this.Size = new System.Drawing.Size(861, 430);
            this.ResumeLayout(false);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Constructor
        /// </summary>
        public ExportOptions()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The selected rows: the name shown to the row's Tag. Gives an alert when none is
        /// selected and returns null.
        /// </summary>
        private Hashtable GetSelectedMailboxes()
        {
            Hashtable hshMailboxes = new Hashtable();
            foreach (DataGridViewRow dataGridViewRow in this.dataGridViewBeforeSelect.SelectedRows)
            {
                // Rows are keyed by their shown text, so two selected rows with the same text
                // become one entry, and the Tag of the one visited later wins.
                hshMailboxes[dataGridViewRow.Cells[0].Value.ToString()] = dataGridViewRow.Tag;
            }
            // The callers treat the null returned here as a signal to stop, since the user has
            // already been alerted.
            if (hshMailboxes.Count == 0)
            {
                Util.ShowAlert(Message.PRODUCT_NAME, Message.SELECT_MAILBOX);
                return null;
            }
            return hshMailboxes;
        }

        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog objDialog = new FolderBrowserDialog())
            {
                if (objDialog.ShowDialog(this) == DialogResult.OK)
                {
                    this.textBoxDestination.Text = objDialog.SelectedPath;
                }
            }
        }

        /// <summary>
        /// Raises ExportMailboxesClicked with the selected rows and the destination.
        /// </summary>
        private void buttonExport_Click(object sender, EventArgs e)
        {
            Hashtable hshMailboxes = this.GetSelectedMailboxes();
            if (hshMailboxes == null)
            {
                return;
            }
            // A destination made only of spaces counts as empty; for example, "  " gives the
            // alert, and " C:\out " is stored as "C:\out".
            if (this.textBoxDestination.Text.Trim() == "")
            {
                Util.ShowAlert(Message.PRODUCT_NAME, Message.SELECT_DESTINATION);
                return;
            }
            // Stored before the event is raised, so a handler can read the destination from the
            // sender.
            this.m_strDestination = this.textBoxDestination.Text.Trim();
            if (this.ExportMailboxesClicked != null)
            {
                this.ExportMailboxesClicked(this, new ExportClickedEventArgs { m_hshMailboxes = hshMailboxes, m_objOutLookViewInstance = this.m_objOutLookView });
            }
        }

        /// <summary>
        /// Raises ExportMailboxesToExchangeClicked with the selected rows.
        /// </summary>
        private void buttonExportToExchange_Click(object sender, EventArgs e)
        {
            Hashtable hshMailboxes = this.GetSelectedMailboxes();
            // The Exchange path needs no destination, and m_arlMailboxesServer stays null in these
            // arguments; servers are chosen on a later page.
            if (hshMailboxes != null && this.ExportMailboxesToExchangeClicked != null)
            {
                this.ExportMailboxesToExchangeClicked(this, new ExportClickedEventArgs { m_hshMailboxes = hshMailboxes, m_objOutLookViewInstance = this.m_objOutLookView });
            }
        }

        #endregion
    }
}
