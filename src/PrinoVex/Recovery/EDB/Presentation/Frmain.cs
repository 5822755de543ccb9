using PrinoVex.Gadgets;
using PrinoVex.Recovery.EDB.Controls;
using PrinoVex.Recovery.Edb;
using PrinoVex.Recovery.EdbExportLib;
using System;
using System.Collections;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace PrinoVex.Recovery.EDB.Presentation
{
    /// <summary>
    /// The main window: opens a recovered store, shows its mailboxes and folders in a tree and
    /// starts the exports.
    /// </summary>
    public class Frmain : Form
    {
        #region Private members

        public delegate void ExportClickedEventHandler(object sender, ExportClickedEventArgs ce);

        /// <summary>
        /// Raised after the export window opens, so that it fills its list of mailboxes.
        /// </summary>
        public event ExportClickedEventHandler ExportClicked;

        /// <summary>
        /// The store's mailboxes with their folders; a node's Tag is its id. Checked nodes, or
        /// else the selected one, are what the tree's exports take.
        /// </summary>
        internal TreeView treeViewMailboxes;

        private ToolStripStatusLabel toolStripStatusLabel;

        private bool m_blIsStoreOpen;

        private bool m_blIsPublicStore;

        private void InitializeComponent()
        {
            this.treeViewMailboxes = new System.Windows.Forms.TreeView();
            this.toolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            System.Windows.Forms.ToolStrip toolStripMain = new System.Windows.Forms.ToolStrip();
            System.Windows.Forms.StatusStrip statusStripMain = new System.Windows.Forms.StatusStrip();
            this.SuspendLayout();
            toolStripMain.Items.Add("Open...", null, new System.EventHandler(this.toolStripButtonOpen_Click));
            toolStripMain.Items.Add("Export...", null, new System.EventHandler(this.toolStripButtonExport_Click));
            toolStripMain.Items.Add("Export Chosen to Folder...", null, new System.EventHandler(this.toolStripButtonExportChosen_Click));
            toolStripMain.Items.Add("Export Chosen to Exchange...", null, new System.EventHandler(this.toolStripButtonExportChosenToExchange_Click));
            this.treeViewMailboxes.CheckBoxes = true;
            this.treeViewMailboxes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeViewMailboxes.HideSelection = false;
            this.treeViewMailboxes.Name = "treeViewMailboxes";
            this.toolStripStatusLabel.Text = "Open an Exchange database to begin.";
            statusStripMain.Items.Add(this.toolStripStatusLabel);
            this.ClientSize = new System.Drawing.Size(700, 500);
            this.Controls.Add(this.treeViewMailboxes);
            this.Controls.Add(toolStripMain);
            this.Controls.Add(statusStripMain);
            this.Name = "Frmain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = ConfigurationManager.Title;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Constructor
        /// </summary>
        public Frmain()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Private Methods

        private void toolStripButtonOpen_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog objDialog = new OpenFileDialog())
            {
                objDialog.Filter = "Exchange databases (*.edb)|*.edb|All files (*.*)|*.*";
                if (objDialog.ShowDialog(this) == DialogResult.OK)
                {
                    ThreadData objThreadData = new ThreadData();
                    objThreadData.EdbPath = objDialog.FileName;
                    objThreadData.StmPath = Path.ChangeExtension(objDialog.FileName, ".stm");
                    objThreadData.ScanThreadCount = Environment.ProcessorCount;
                    this.toolStripStatusLabel.Text = "Scanning " + objDialog.FileName + "...";
                    Thread thdScan = new Thread(new ParameterizedThreadStart(this.ScanStore));
                    thdScan.IsBackground = true;
                    thdScan.Start(objThreadData);
                }
            }
        }

        /// <summary>
        /// Reads the store that the ThreadData names, then shows it in the tree; a store that can't
        /// be read gives an alert and leaves the window as it was.
        /// </summary>
        internal void ScanStore(object p_objThreadData)
        {
            try
            {
                bool blIsPublicStore = EdbStoreReader.Scan((ThreadData)p_objThreadData);
                this.Invoke(new MethodInvoker(delegate { this.ShowStore(blIsPublicStore); }));
            }
            catch (Exception ex)
            {
                EdbEngineExporter.m_objLogFile.Fatal(ex.Message);
                this.Invoke(new MethodInvoker(delegate
                {
                    this.toolStripStatusLabel.Text = this.m_blIsStoreOpen ? "Ready." : "Open an Exchange database to begin.";
                    Util.ShowAlert(Message.PRODUCT_NAME, Message.STORE_NOT_READ);
                }));
            }
        }

        /// <summary>
        /// Fills the tree with the mailboxes in the order of their hex ids, each with its folders.
        /// </summary>
        private void ShowStore(bool p_blIsPublicStore)
        {
            this.m_blIsPublicStore = p_blIsPublicStore;
            this.m_blIsStoreOpen = true;
            ArrayList arlIds = new ArrayList(EdbMailbox.hshMailbox.Keys);
            arlIds.Sort(new CustomComparer());
            this.treeViewMailboxes.BeginUpdate();
            this.treeViewMailboxes.Nodes.Clear();
            foreach (string strId in arlIds)
            {
                EdbMailbox objMailbox = (EdbMailbox)EdbMailbox.hshMailbox[strId];
                TreeNode objNode = this.treeViewMailboxes.Nodes.Add(objMailbox.strMailBoxName);
                objNode.Tag = strId;
                this.AddFolderNodes(objNode.Nodes, objMailbox.arlFolders);
            }
            this.treeViewMailboxes.EndUpdate();
            this.toolStripStatusLabel.Text = arlIds.Count + " mailboxes.";
        }

        private void AddFolderNodes(TreeNodeCollection p_objNodes, ArrayList p_arlFolders)
        {
            foreach (EdbFolder objFolder in p_arlFolders)
            {
                TreeNode objNode = p_objNodes.Add(objFolder.strFolderName);
                objNode.Tag = objFolder.strFolderID;
                this.AddFolderNodes(objNode.Nodes, objFolder.arlSubFolders);
            }
        }

        /// <summary>
        /// Opens the export window at its options, then fills its list of mailboxes.
        /// </summary>
        private void toolStripButtonExport_Click(object sender, EventArgs e)
        {
            if (!this.m_blIsStoreOpen)
            {
                Util.ShowAlert(Message.PRODUCT_NAME, Message.OPEN_STORE_FIRST);
                return;
            }
            new ExportView(this, this.m_blIsPublicStore).Show(this);
            if (this.ExportClicked != null)
            {
                this.ExportClicked(this, new ExportClickedEventArgs { m_objOutLookViewInstance = this.treeViewMailboxes });
            }
        }

        /// <summary>
        /// The checked mailboxes and folders, or else the selected one: the path shown in the tree
        /// to the id. Gives an alert and returns null when there is none, or no store is open.
        /// </summary>
        private Hashtable GetChosenItems()
        {
            Hashtable hshItems = new Hashtable();
            this.AddCheckedNodes(this.treeViewMailboxes.Nodes, hshItems);
            if (hshItems.Count == 0 && this.treeViewMailboxes.SelectedNode != null)
            {
                hshItems[this.treeViewMailboxes.SelectedNode.FullPath] = this.treeViewMailboxes.SelectedNode.Tag;
            }
            if (!this.m_blIsStoreOpen || hshItems.Count == 0)
            {
                Util.ShowAlert(Message.PRODUCT_NAME, this.m_blIsStoreOpen ? Message.CHOOSE_TREE_ITEM : Message.OPEN_STORE_FIRST);
                return null;
            }
            return hshItems;
        }

        private void AddCheckedNodes(TreeNodeCollection p_objNodes, Hashtable p_hshItems)
        {
            foreach (TreeNode objNode in p_objNodes)
            {
                if (objNode.Checked)
                {
                    p_hshItems[objNode.FullPath] = objNode.Tag;
                }
                this.AddCheckedNodes(objNode.Nodes, p_hshItems);
            }
        }

        /// <summary>
        /// Exports the chosen mailboxes or folders straight into a folder that the user picks.
        /// </summary>
        private void toolStripButtonExportChosen_Click(object sender, EventArgs e)
        {
            Hashtable hshItems = this.GetChosenItems();
            if (hshItems == null)
            {
                return;
            }
            using (FolderBrowserDialog objDialog = new FolderBrowserDialog())
            {
                if (objDialog.ShowDialog(this) == DialogResult.OK)
                {
                    this.ExportChosenItems(hshItems, objDialog.SelectedPath);
                }
            }
        }

        /// <summary>
        /// Opens the export window at the Exchange servers for the chosen mailboxes or folders.
        /// </summary>
        private void toolStripButtonExportChosenToExchange_Click(object sender, EventArgs e)
        {
            Hashtable hshItems = this.GetChosenItems();
            if (hshItems != null)
            {
                this.ExportChosenItems(hshItems, "");
            }
        }

        /// <summary>
        /// Opens the export window for the chosen mailboxes or folders: straight at the export
        /// into the folder, or at the Exchange servers when the folder is empty.
        /// </summary>
        internal void ExportChosenItems(Hashtable p_hshItems, string p_strDestination)
        {
            ExportView objView = new ExportView(this, this.m_blIsPublicStore, p_hshItems, p_strDestination);
            // Mono tells another thread that the window needs no Invoke until its handle is made,
            // so the handle is made before Load starts the export thread.
            IntPtr ptrHandle = objView.Handle;
            objView.Show(this);
        }

        #endregion
    }
}
