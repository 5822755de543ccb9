using PrinoVex.Recovery.EdbExportLib;
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

namespace PrinoVex.Recovery.EDB.Controls
{
    /// <summary>
    /// The progress page of the export window: exports entry i of the chosen mailboxes or folders
    /// into row i of its grid, counting the messages, on a background worker.
    /// </summary>
    public class ExportProgress : UserControl
    {
        #region Private members

        public delegate void ExportCompletedEventHandler(string strMsg);

        /// <summary>
        /// Raised from the worker thread when the export ends.
        /// </summary>
        public event ExportCompletedEventHandler ExportCompleted;

        internal DataGridView dataGridViewExport;

        public BackgroundWorker backgroundWorkerForExport;

        /// <summary>
        /// The folder to export into; empty for an export to Exchange.
        /// </summary>
        private string m_strDestination;

        private Hashtable m_hshMailboxes;

        private ArrayList m_arlMailboxesServer;

        private void InitializeComponent(bool p_blIsPublicStore)
        {
            this.dataGridViewExport = new System.Windows.Forms.DataGridView();
            this.backgroundWorkerForExport = new System.ComponentModel.BackgroundWorker();
            this.SuspendLayout();
            this.dataGridViewExport.AllowUserToAddRows = false;
            this.dataGridViewExport.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridViewExport.ColumnCount = 3;
            this.dataGridViewExport.Columns[0].HeaderText = p_blIsPublicStore ? "Public Folder" : "Mailbox";
            this.dataGridViewExport.Columns[1].HeaderText = "Status";
            this.dataGridViewExport.Columns[2].HeaderText = "Exported Messages";
            this.dataGridViewExport.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridViewExport.Name = "dataGridViewExport";
            this.dataGridViewExport.ReadOnly = true;
            this.dataGridViewExport.RowHeadersVisible = false;
            this.backgroundWorkerForExport.WorkerReportsProgress = true;
            this.backgroundWorkerForExport.WorkerSupportsCancellation = true;
            this.backgroundWorkerForExport.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerForExport_DoWork);
            this.backgroundWorkerForExport.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorkerForExport_ProgressChanged);
            this.Controls.Add(this.dataGridViewExport);
            this.Name = "ExportProgress";
            this.Size = new System.Drawing.Size(861, 430);
            this.ResumeLayout(false);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="p_strDestination">folder to export into, empty for Exchange</param>
        public ExportProgress(string p_strDestination, bool p_blIsPublicStore)
        {
            this.m_strDestination = p_strDestination;
            this.InitializeComponent(p_blIsPublicStore);
        }

        /// <summary>
        /// Exports the mailboxes or folders (name to id) into the destination folder.
        /// </summary>
        public void StartExport(Hashtable p_hshMailboxes)
        {
            this.StartExport(p_hshMailboxes, null);
        }

        /// <summary>
        /// Exports the mailboxes or folders (name to id); with an empty destination entry i goes
        /// to the Exchange server p_arlMailboxesServer[i].
        /// </summary>
        public void StartExport(Hashtable p_hshMailboxes, ArrayList p_arlMailboxesServer)
        {
            this.m_hshMailboxes = p_hshMailboxes;
            this.m_arlMailboxesServer = p_arlMailboxesServer;
            this.backgroundWorkerForExport.RunWorkerAsync();
        }

        /// <summary>
        /// Ends the running export after the message that is being exported.
        /// </summary>
        public void StopExport()
        {
            this.backgroundWorkerForExport.CancelAsync();
        }

        #endregion

        #region Private Methods

        private void backgroundWorkerForExport_DoWork(object sender, DoWorkEventArgs e)
        {
            int intRow = 0;
            foreach (string strName in this.m_hshMailboxes.Keys)
            {
                int intCount = 0;
                int intIndex = intRow++;
                string strStatus = "Completed";
                bool blIsExchange = this.m_strDestination == "";
                string strDirectory = blIsExchange ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "temp", "Exchange") : Path.Combine(this.m_strDestination, EDBEMLMapper.RemoveInvalidFilePathChars(strName));
                this.backgroundWorkerForExport.ReportProgress(intIndex, new object[] { "Exporting", 0 });
                try
                {
                    if (!EdbEngineExporter.ExportEntry((string)this.m_hshMailboxes[strName], strDirectory, delegate (string p_strFileName, string p_strFolderPath)
                    {
                        if (blIsExchange)
                        {
                            ExchangeServer.Deliver((string)this.m_arlMailboxesServer[intIndex], strName, p_strFolderPath, p_strFileName);
                        }
                        this.backgroundWorkerForExport.ReportProgress(intIndex, new object[] { "Exporting", ++intCount });
                        return !this.backgroundWorkerForExport.CancellationPending;
                    }))
                    {
                        strStatus = "Not found";
                    }
                }
                catch (Exception ex)
                {
                    EdbEngineExporter.m_objLogFile.Fatal(ex.Message);
                    EdbEngineExporter.m_objLogFile.Fatal(ex.StackTrace);
                    strStatus = "Failed";
                }
                if (this.backgroundWorkerForExport.CancellationPending)
                {
                    strStatus = "Stopped";
                }
                this.backgroundWorkerForExport.ReportProgress(intIndex, new object[] { strStatus, intCount });
                if (this.backgroundWorkerForExport.CancellationPending)
                {
                    break;
                }
            }
            if (this.ExportCompleted != null)
            {
                this.ExportCompleted(Message.EXPORT_MSG);
            }
        }

        /// <summary>
        /// Shows the status and count of the row that the worker reports on.
        /// </summary>
        private void backgroundWorkerForExport_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            object[] arrState = (object[])e.UserState;
            this.dataGridViewExport.Rows[e.ProgressPercentage].Cells[1].Value = arrState[0];
            this.dataGridViewExport.Rows[e.ProgressPercentage].Cells[2].Value = arrState[1].ToString();
        }

        #endregion
    }
}
