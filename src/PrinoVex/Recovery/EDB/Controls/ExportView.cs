/*
 * Runs the export window for recovered mailboxes or the public folder, swapping among three user
 * controls: an options page with the selection grid, an Exchange target page, and a progress page.
 * The main form's ExportClicked fills the options grid, either from EdbMailbox.hshMailbox or with
 * a single public-folder row. Events from the options and Exchange pages lead to ExportMailboxes,
 * which builds a fresh ExportProgress, fills its grid from the selected keys and starts the run.
 * When a destination path is passed in, Load starts the export on a thread that marshals back
 * through Invoke. IsExportToExchange chooses between the disk and Exchange branches, and closing
 * during a busy export asks for confirmation.
 */
using PrinoVex.Recovery.EDB.Presentation;
using PrinoVex.Recovery.Edb;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace PrinoVex.Recovery.EDB.Controls
{
    public class ExportView : Form
    {
        #region Private members

        /// <summary>
        /// Lets the parameterless ExportMailboxes pass itself to Invoke when it is called off the
        /// UI thread.
        /// </summary>
        private delegate void ExportMailboxesDel();

        private IContainer components;

        /// <summary>
        /// First page of the flow, holding dataGridViewBeforeSelect and the disk destination
        /// m_strDestination; ExportToExchangeOptions replaces it with a new instance on Back.
        /// </summary>
        private ExportOptions objExportOptions;

        /// <summary>
        /// Rebuilt for each export run and null until the first one, which FormClosing relies on to
        /// skip the confirmation.
        /// </summary>
        private ExportProgress objExportProgress;

        /// <summary>
        /// Exchange target page; the second constructor creates it only for an empty destination,
        /// and the parameterless constructor leaves it null.
        /// </summary>
        private ExportToExchange objExportToExchange;

        /// <summary>
        /// Keys become the first-column text of the progress grid rows, and the whole table is
        /// handed to StartExport.
        /// </summary>
        private Hashtable m_hshSelectedMailboxes;

        /// <summary>
        /// A single instance reused for every mailbox row, so it holds only the values of the last
        /// mailbox added.
        /// </summary>
        private TagProperties objTag;

        /// <summary>
        /// Kept so Dispose can detach the ExportClicked handler from the same form it was attached
        /// to.
        /// </summary>
        private Frmain m_objFrmMain;

        /// <summary>
        /// Set only by the second constructor; a non-empty value makes Load start the export
        /// without further input.
        /// </summary>
        private string m_strDestinationPath;

        /// <summary>
        /// Chooses between one "Public Folder" row and the mailbox list, and is passed on to every
        /// ExportProgress.
        /// </summary>
        public bool IsPublicStore;

        /// <summary>
        /// Read by both ExportMailboxes overloads: false writes to disk, true passes an empty path
        /// to ExportProgress.
        /// </summary>
        public bool IsExportToExchange;

        /// <summary>
        /// The designer container is disposed, and the main form's Export click let go, only on an
        /// explicit Dispose call, not during finalization.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            if (disposing && this.m_objFrmMain != null)
            {
                // Without this the main form's event would keep a delegate to this disposed view
                // and keep calling into it.
                this.m_objFrmMain.ExportClicked -= new Frmain.ExportClickedEventHandler(this.ExportClickedMethod);
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a fixed-size, non-resizable 861 x 430 window and wires the Load and FormClosing
        /// handlers that drive the automatic start and the close confirmation.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(ExportView));
            base.SuspendLayout();
            base.AutoScaleDimensions = new System.Drawing.SizeF(7f, 13f);
            base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            base.ClientSize = new System.Drawing.Size(861, 430);
            this.Font = new System.Drawing.Font("Verdana", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = (System.Drawing.Icon)componentResourceManager.GetObject("$this.Icon");
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "ExportView";
            base.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Export Exchange Mailboxes";
            base.Load += new System.EventHandler(this.ExportView_Load);
            base.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ExportView_FormClosing);
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="p_objFrmMain">Main Form</param>
        public ExportView(Frmain p_objFrmMain, bool p_blIsPublicStore)
        {
            this.objTag = new TagProperties();
            this.InitializeComponent();
            this.IsPublicStore = p_blIsPublicStore;
            // The view listens to the main form's Export click so it can fill the selection grid
            // whenever that event fires, until the view is disposed.
            this.m_objFrmMain = p_objFrmMain;
            p_objFrmMain.ExportClicked += new Frmain.ExportClickedEventHandler(this.ExportClickedMethod);
            // Both option events are wired before the control is shown, so a click on either page
            // button reaches this view.
            this.objExportOptions = new ExportOptions();
            this.objExportOptions.ExportMailboxesClicked += new ExportOptions.ExportMailboxesEventHandler(this.ExportMailboxes);
            this.objExportOptions.ExportMailboxesToExchangeClicked += new ExportOptions.ExportMailboxesToExchangeEventHandler(this.ExportMailboxesToExchange);
            // No handlers are attached to the Exchange page here; ExportMailboxesToExchange
            // attaches them when the user moves to that page.
            this.objExportToExchange = new ExportToExchange();
            // Clears the form and leaves the options page as its only child.
            this.AddExportOptionsUserControl();
        }

        
        /// <summary>
        ///  Constructor
        /// </summary>
        /// <param name="p_objFrmMain">Main Form</param>
        /// <param name="p_hshFolderList">List of selected mailboxes</param>
        public ExportView(Frmain p_objFrmMain, bool p_blIsPublicStore, Hashtable p_hshFolderList, string p_strDestination)
        {
            this.objTag = new TagProperties();
            this.InitializeComponent();
            this.IsPublicStore = p_blIsPublicStore;
            // The destination must not be null: Equals is called on it, and an empty string is
            // what selects the Exchange branch.
            this.m_strDestinationPath = p_strDestination;

            if (p_strDestination.Equals(""))
            {
                this.IsExportToExchange = true;
            }
            else
            {
                this.IsExportToExchange = false;
            }

            this.m_hshSelectedMailboxes = p_hshFolderList;
            this.m_objFrmMain = p_objFrmMain;
            p_objFrmMain.ExportClicked += new Frmain.ExportClickedEventHandler(this.ExportClickedMethod);
            this.objExportOptions = new ExportOptions();
            this.objExportOptions.ExportMailboxesClicked += new ExportOptions.ExportMailboxesEventHandler(this.ExportMailboxes);
            this.objExportOptions.ExportMailboxesToExchangeClicked += new ExportOptions.ExportMailboxesToExchangeEventHandler(this.ExportMailboxesToExchange);

            // Nothing earlier in this constructor sets objExportToExchange, so it is created
            // exactly when the destination is empty; with a disk path it stays null.
            if (this.IsExportToExchange && this.objExportToExchange == null)
            {
                this.objExportToExchange = new ExportToExchange(p_hshFolderList);
                this.objExportToExchange.ExportMailboxesClicked += new ExportToExchange.ExportMailboxesEventHandler(objExportToExchange_ExportMailboxesClicked);
            }

            // The Exchange case shows its page at once; the disk case adds no control here and
            // gets the progress page when Load starts the export.
            if (this.IsExportToExchange)
            {
                this.objExportToExchange.InitializeView();                
                this.AddExportExchangeUserControl();
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Constructor for ExportView.
        /// </summary>
        public ExportView()
        {
            // Unlike the other constructors, this one calls neither InitializeComponent nor
            // subscribes to a main form, and it leaves objExportToExchange and the destination
            // unset.
            this.objTag = new TagProperties();

            this.objExportOptions = new ExportOptions();
            this.objExportOptions.ExportMailboxesClicked += new ExportOptions.ExportMailboxesEventHandler(this.ExportMailboxes);
            this.objExportOptions.ExportMailboxesToExchangeClicked += new ExportOptions.ExportMailboxesToExchangeEventHandler(this.ExportMailboxesToExchange);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Method for adding export options user control
        /// </summary>
        private void AddExportOptionsUserControl()
        {
            // Clearing first removes any Exchange or progress page, which is why the Back path can
            // call this to show a fresh options page.
            this.Controls.Clear();
            this.Controls.Add(this.objExportOptions);
            this.objExportOptions.Dock = DockStyle.Fill;
        }

        /// <summary>
        /// Method for adding export progress user control
        /// </summary>
        private void AddExportProgressUserControl()
        {
            // Adds without clearing, so earlier pages stay children and must be hidden by the
            // caller.
            this.Controls.Add(this.objExportProgress);
            this.objExportProgress.Dock = DockStyle.Fill;
        }

        /// <summary>
        /// Method for adding export to exchange user control
        /// </summary>
        private void AddExportExchangeUserControl()
        {
            // Also adds without clearing; callers hide the options page through Visible.
            this.Controls.Add(this.objExportToExchange);
            this.objExportToExchange.Dock = DockStyle.Fill;
        }

        
        /// <summary>
        /// Method for data grid view click
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="ce">mailboxes</param>
        private void dataGridViewForSelecting_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {

        }

        /// <summary>
        ///  Method to remove invalid characters
        /// </summary>
        /// <param name="f_strName">folder name</param>
        /// <returns> corrected folder name </returns>
        private string RemoveInvalidCharacters(string f_strName)
        {
            string strName = f_strName;

            // Any NUL in the string drops only the final character, on the expectation that the
            // NUL is the terminator: "Sales\0" becomes "Sales".
            if (strName.Contains("\0"))
            {
                strName = strName.Remove(strName.Length - 1);
            }

            // The prefix is removed before hyphens are replaced, otherwise its hyphen would become
            // an underscore first and the prefix would no longer match; "Mailbox - A/B" gives "
            // A_B" with the leading space kept, since nothing trims.
            if (strName.Contains("Mailbox -"))
            {
                strName = strName.Replace("Mailbox -", "");
            }

            // Each following character is replaced with an underscore, so the result has the same
            // length as the input after the first two steps; the Contains checks only skip a
            // Replace that would change nothing.
            if (strName.Contains("/"))
            {
                strName = strName.Replace("/", "_");
            }

            if (strName.Contains("["))
            {
                strName = strName.Replace("[", "_");
            }

            if (strName.Contains("-"))
            {
                strName = strName.Replace("-", "_");
            }

            if (strName.Contains("]"))
            {
                strName = strName.Replace("]", "_");
            }

            if (strName.Contains(":"))
            {
                strName = strName.Replace(":", "_");
            }

            if (strName.Contains("|"))
            {
                strName = strName.Replace("|", "_");
            }

            if (strName.Contains("="))
            {
                strName = strName.Replace("=", "_");
            }

            if (strName.Contains("+"))
            {
                strName = strName.Replace("+", "_");
            }

            if (strName.Contains("*"))
            {
                strName = strName.Replace("*", "_");
            }

            if (strName.Contains("?"))
            {
                strName = strName.Replace("?", "_");
            }

            if (strName.Contains("<"))
            {
                strName = strName.Replace("<", "_");
            }

            if (strName.Contains(">"))
            {
                strName = strName.Replace(">", "_");
            }

            if (strName.Contains("@"))
            {
                strName = strName.Replace("@", "_");
            }

            return strName;
        }

        private void tableLayoutPanel1_Paint(object sender, PaintEventArgs e)
        {
        }

        /// <summary>
        /// Method for Export mailbox button click
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="ce">mailboxes</param>
        private void ExportMailboxes(object sender, ExportClickedEventArgs ce)
        {
            // The event's selection replaces any earlier one, and AddSelectedMailboxesToExportGrid
            // and StartExport both read it from this field.
            this.m_hshSelectedMailboxes = ce.m_hshMailboxes;
            this.objExportOptions.Visible = false;
            // Needs objExportToExchange to exist, which holds after the first constructor and
            // after the Exchange branch of the second.
            this.objExportToExchange.Visible = false;

            if(!IsExportToExchange)
            {
                DateTime dtime = DateTime.Now;
                // Builds a per-run folder name from the configured base and the current day,
                // month, year, hour, minute and second joined by underscores without zero padding,
                // so 9 stays "9". Two runs in the same second map to the same folder, and
                // CreateDirectory then succeeds without error.
                string exportDirectoryName = ConfigurationManager.ExportDirectoryName + "_" + dtime.Day.ToString() + "_" + dtime.Month.ToString() + "_" + dtime.Year + "_" + dtime.Hour + "_" + dtime.Minute + "_" + dtime.Second;
                Directory.CreateDirectory(objExportOptions.m_strDestination + "\\" + exportDirectoryName);
                this.objExportProgress = new ExportProgress(objExportOptions.m_strDestination + "\\" + exportDirectoryName, this.IsPublicStore);
            }
            else
            {
                // The Exchange branch passes an empty path to ExportProgress, as the parameterless
                // overload does.
                this.objExportProgress = new ExportProgress("", this.IsPublicStore);
            }
            this.objExportProgress.ExportCompleted += new ExportProgress.ExportCompletedEventHandler(this.ShowExportCompleteAlert);
            // The rows are filled before the control is shown and started, so the grid already
            // lists every selected key when the run begins.
            this.AddSelectedMailboxesToExportGrid();

            this.Controls.Add(this.objExportProgress);
            this.objExportProgress.Dock = DockStyle.Fill;
            // Unlike the parameterless overload, this one also passes the server list carried by
            // the event.
            this.objExportProgress.StartExport(m_hshSelectedMailboxes,ce.m_arlMailboxesServer);
        }

        /// <summary>
        /// Method for Export mailbox button click
        /// </summary>
        private void ExportMailboxes()
        {
                // Load runs this on a separate thread; Invoke re-runs it on the UI thread and
                // blocks that thread until it returns, and the return stops the body from running
                // a second time off the UI thread.
                if (this.InvokeRequired)
                {
                    Invoke(new ExportMailboxesDel(ExportMailboxes));
                    return;
                }
                this.objExportOptions.Visible = false;
                if (this.IsExportToExchange)
                {
                    this.objExportToExchange.Visible = false;
                }
                // This view's IsExportToExchange chooses between disk and Exchange. An empty path
                // is passed to ExportProgress for the Exchange case.
                if (!this.IsExportToExchange)
                {
                    // Writes straight into the destination given to the constructor, with no
                    // timestamped subfolder as in the event overload.
                    Directory.CreateDirectory(m_strDestinationPath);
                    this.objExportProgress = new ExportProgress(m_strDestinationPath, this.IsPublicStore);
                }
                else
                {
                    this.objExportProgress = new ExportProgress("", this.IsPublicStore);
                }
                this.objExportProgress.ExportCompleted += new ExportProgress.ExportCompletedEventHandler(this.ShowExportCompleteAlert);
                // Reads the mailbox table passed to the constructor; if that table is null, Count
                // throws in AddSelectedMailboxesToExportGrid.
                this.AddSelectedMailboxesToExportGrid();
                this.Controls.Add(this.objExportProgress);
                this.objExportProgress.Dock = DockStyle.Fill;
                this.objExportProgress.StartExport(m_hshSelectedMailboxes);
        }

        /// <summary>
        /// Method for export to exchange button click
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="ce">mailboxes</param>
        private void ExportMailboxesToExchange(object sender, ExportClickedEventArgs ce)
        {
            // The Exchange page gets the selection and builds its view before it is added, so it
            // is filled when it first appears. Each call attaches the confirm and Back handlers
            // again.
            this.objExportOptions.Visible = false;
            this.objExportToExchange.ExportMailboxesClicked += new ExportToExchange.ExportMailboxesEventHandler(objExportToExchange_ExportMailboxesClicked);
            this.objExportToExchange.ExportMailboxesToExchangeBack += new ExportToExchange.ExportMailboxesToExchangeBackEventHandler(objExportToExchange_ExportMailboxesClickedBack);
            this.objExportToExchange.m_hshMailboxes = ce.m_hshMailboxes;
            this.objExportToExchange.Dock = DockStyle.Fill;
            this.objExportToExchange.InitializeView();            
            this.Controls.Add(this.objExportToExchange);
        }

        /// <summary>
        /// A confirmed Exchange export goes through the same path as a disk export.
        /// IsExportToExchange decides which branch runs, so it is set here.
        /// </summary>
        private void objExportToExchange_ExportMailboxesClicked(object sender, ExportClickedEventArgs cee)
        {
            this.IsExportToExchange = true;
            this.ExportMailboxes(sender, cee);
        }
        
         /// <summary>
         /// Fresh instances drop the previous grid contents and Exchange page state; the new
         /// Exchange page has no handlers until ExportMailboxesToExchange runs again.
         /// </summary>
         private void ExportToExchangeOptions()
        {
            
            this.objExportOptions = new ExportOptions();
            this.objExportOptions.ExportMailboxesClicked += new ExportOptions.ExportMailboxesEventHandler(this.ExportMailboxes);
            this.objExportOptions.ExportMailboxesToExchangeClicked += new ExportOptions.ExportMailboxesToExchangeEventHandler(this.ExportMailboxesToExchange);
            this.objExportToExchange = new ExportToExchange();
            
        }

        /// <summary>
        ///  Method for export to exchange back button click
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="cee">mailboxes</param>
        private void objExportToExchange_ExportMailboxesClickedBack(object sender, ExportClickedEventArgs cee)
        {
            // The order matters: the controls are rebuilt first, then the new grid is refilled,
            // and only then is the form cleared to show the new options page.
            this.ExportToExchangeOptions();
            this.ExportToExchangeBackClickedMethod(sender, cee);
            this.AddExportOptionsUserControl();
        }

        /// <summary>
        /// Method for show export complete alert
        /// </summary>
        /// <param name="strMsg">Message</param>
        private void ShowExportCompleteAlert(string strMsg)
        {
            // The alert appears only when the completion event arrives off the UI thread; a call
            // made on the UI thread shows nothing.
            if (InvokeRequired)
            {                
                Gadgets.Util.ShowAlert(Message.PRODUCT_NAME, Message.EXPORT_MSG);
            }
        }

        private void AddSelectedMailboxesToExportGrid()
        {
            // The keys are copied to a list so row i can take key i; Hashtable enumeration order
            // is not defined, so the rows are not sorted. An empty selection gives an empty grid.
            int rows = m_hshSelectedMailboxes.Count;
            objExportProgress.dataGridViewExport.Rows.Clear();

            ArrayList arlKey = new ArrayList();

            foreach (string strKey in m_hshSelectedMailboxes.Keys)
            {
                arlKey.Add(strKey);
            }

            for (int i = 0; i < rows; i++)
            {
                int row = objExportProgress.dataGridViewExport.Rows.Add();

                DataGridViewRow dataGridViewRow = objExportProgress.dataGridViewExport.Rows[row];
                dataGridViewRow.Cells[0].Value = arlKey[i];

                // When the configured title contains "EML" or "MSG", only column 2 starts at "0";
                // otherwise the chained assignment sets columns 2 through 7 to the same "0".
                if (ConfigurationManager.Title.Contains("EML") || ConfigurationManager.Title.Contains("MSG"))
                {
                    dataGridViewRow.Cells[2].Value = "0";
                }
                else
                {
                    dataGridViewRow.Cells[7].Value =
                    dataGridViewRow.Cells[6].Value =
                    dataGridViewRow.Cells[5].Value =
                    dataGridViewRow.Cells[4].Value =
                    dataGridViewRow.Cells[3].Value =
                    dataGridViewRow.Cells[2].Value = "0";
                }
            }
        }

        /// <summary>
        /// Method for Export button click in object explorer side
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="ce">select mailboxes</param>
        private void ExportClickedMethod(object sender, ExportClickedEventArgs ce)
        {
            // The outer catch hides any failure, so a grid left partly filled raises no message.
            // Rows are appended and never cleared here, so a second Export click adds them again.
            try
            {
                if (IsPublicStore)
                {
                    try
                    {
                        // The public-store case sets the view on both pages, so
                        // objExportToExchange must not be null; if it is, the inner catch stops
                        // the rest of this branch.
                        objExportToExchange.m_objOutLookView = ce.m_objOutLookViewInstance;

                        this.objExportOptions.m_objOutLookView = ce.m_objOutLookViewInstance;

                        PrinoVex.Recovery.Edb.EdbFolder EdbFolderNode = new PrinoVex.Recovery.Edb.EdbFolder();
                        EdbFolderNode.strFolderName = "Public Folder";
                        EdbFolderNode.strFolderID = "0000000000000000";

                        int row = this.objExportOptions.dataGridViewBeforeSelect.Rows.Add(EdbFolderNode.strFolderName);

                        DataGridViewRow dataGridViewRow = this.objExportOptions.dataGridViewBeforeSelect.Rows[row];
                        // The chained assignment stores the same fixed folder ID in the row's Tag
                        // and again in EdbFolderNode.
                        dataGridViewRow.Tag = EdbFolderNode.strFolderID = "0000000000000000";

                        // Turning off user-added rows removes the blank new-row line, so only real
                        // entries can be selected.
                        this.objExportOptions.dataGridViewBeforeSelect.AllowUserToAddRows = false;
                        this.objExportOptions.dataGridViewBeforeSelect.AllowUserToAddRows = false;

                        this.objExportOptions.m_objOutLookView = ce.m_objOutLookViewInstance;
                        this.objExportOptions.dataGridViewBeforeSelect.Sort(this.objExportOptions.dataGridViewBeforeSelect.Columns["List Of All Folders"], ListSortDirection.Ascending);

                    }
                    catch (Exception)
                    {

                    }
                }
                else
                {
                    // Add mailboxes to the export grids
                    if (IsExportToExchange)
                    {
                        // In the mailbox case only the page that will run the export receives the
                        // view object.
                        objExportToExchange.m_objOutLookView = ce.m_objOutLookViewInstance;
                    }
                    else
                    {
                        this.objExportOptions.m_objOutLookView = ce.m_objOutLookViewInstance;
                    }

                    foreach (string strKey in EdbMailbox.hshMailbox.Keys)
                    {
                        EdbMailbox edbMailbox = (EdbMailbox)EdbMailbox.hshMailbox[strKey];

                        // The grid is set to one column named "List Of All Mailboxes" on each
                        // pass; the Sort after the loop looks this column up by name.
                        this.objExportOptions.dataGridViewBeforeSelect.ColumnCount = 1;
                        this.objExportOptions.dataGridViewBeforeSelect.Columns[0].Name = "List Of All Mailboxes";

                        string tempMailboxName = "";
                        // A name with a NUL loses its last character and is not trimmed; any other
                        // name is trimmed. "Mailbox - Sales\0" becomes "Mailbox - Sales" here and
                        // " Sales" after the next step, with the leading space kept.
                        if (edbMailbox.strMailBoxName.Contains("\0"))
                        {
                            tempMailboxName = edbMailbox.strMailBoxName.Remove(edbMailbox.strMailBoxName.Length - 1);
                        }
                        else
                        {
                            tempMailboxName = edbMailbox.strMailBoxName.Trim();
                        }

                        tempMailboxName = tempMailboxName.Replace("Mailbox -", "");

                        // Any name containing "/o" is left out of the grid, which also covers
                        // every name containing "/ou".
                        if (!tempMailboxName.Contains("/o") && !tempMailboxName.Contains("/ou"))
                        {
                            objTag.folderID = edbMailbox.strMailBoxId;
                            objTag.MailboxName = tempMailboxName;

                            int row = this.objExportOptions.dataGridViewBeforeSelect.Rows.Add(objTag.MailboxName);

                            DataGridViewRow dataGridViewRow = this.objExportOptions.dataGridViewBeforeSelect.Rows[row];
                            // The row keeps the mailbox ID in Tag, while the visible cell holds
                            // the cleaned name.
                            dataGridViewRow.Tag = edbMailbox.strMailBoxId;

                            this.objExportOptions.dataGridViewBeforeSelect.AllowUserToAddRows = false;

                            this.objExportOptions.dataGridViewBeforeSelect.AllowUserToAddRows = false;
                        }
                    }
                }
                this.objExportOptions.dataGridViewBeforeSelect.Sort(this.objExportOptions.dataGridViewBeforeSelect.Columns["List Of All Mailboxes"], ListSortDirection.Ascending);
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Method for export to exchange back click in object explorer side
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="ce">select mailboxes</param>
        private void ExportToExchangeBackClickedMethod(object sender, ExportClickedEventArgs ce)
        {
            // This is the refill used after Back; it runs on the controls just rebuilt by
            // ExportToExchangeOptions, so the grid starts empty.
            try
            {
                if (IsPublicStore)
                {
                    try
                    {
                        objExportToExchange.m_objOutLookView = ce.m_objOutLookViewInstance;

                        this.objExportOptions.m_objOutLookView = ce.m_objOutLookViewInstance;

                        PrinoVex.Recovery.Edb.EdbFolder EdbFolderNode = new PrinoVex.Recovery.Edb.EdbFolder();
                        EdbFolderNode.strFolderName = "Public Folder";
                        EdbFolderNode.strFolderID = "0000000000000000";

                        int row = this.objExportOptions.dataGridViewBeforeSelect.Rows.Add(EdbFolderNode.strFolderName);

                        DataGridViewRow dataGridViewRow = this.objExportOptions.dataGridViewBeforeSelect.Rows[row];
                        dataGridViewRow.Tag = EdbFolderNode.strFolderID = "0000000000000000";

                        this.objExportOptions.dataGridViewBeforeSelect.AllowUserToAddRows = false;
                        this.objExportOptions.dataGridViewBeforeSelect.AllowUserToAddRows = false;

                        this.objExportOptions.m_objOutLookView = ce.m_objOutLookViewInstance;
                        this.objExportOptions.dataGridViewBeforeSelect.Sort(this.objExportOptions.dataGridViewBeforeSelect.Columns["List Of All Folders"], ListSortDirection.Ascending);

                    }
                    catch (Exception)
                    {

                    }
                }
                else
                {
                    // Add mailboxes to the export grids
                    objExportToExchange.m_objOutLookView = ce.m_objOutLookViewInstance;
                    // Here both pages get the view object in the mailbox case, so either export
                    // route works after returning from the Exchange page.
                    this.objExportOptions.m_objOutLookView = ce.m_objOutLookViewInstance;

                    foreach (string strKey in EdbMailbox.hshMailbox.Keys)
                    {
                        EdbMailbox edbMailbox = (EdbMailbox)EdbMailbox.hshMailbox[strKey];

                        this.objExportOptions.dataGridViewBeforeSelect.ColumnCount = 1;
                        this.objExportOptions.dataGridViewBeforeSelect.Columns[0].Name = "List Of All Mailboxes";

                        string tempMailboxName = "";
                        if (edbMailbox.strMailBoxName.Contains("\0"))
                        {
                            tempMailboxName = edbMailbox.strMailBoxName.Remove(edbMailbox.strMailBoxName.Length - 1);
                        }
                        else
                        {
                            tempMailboxName = edbMailbox.strMailBoxName.Trim();
                        }

                        tempMailboxName = tempMailboxName.Replace("Mailbox -", "");

                        // Uses the same cleanup and "/o" filter as ExportClickedMethod, so the
                        // grid after Back lists the same mailboxes as the first fill.
                        if (!tempMailboxName.Contains("/o") && !tempMailboxName.Contains("/ou"))
                        {
                            objTag.folderID = edbMailbox.strMailBoxId;
                            objTag.MailboxName = tempMailboxName;

                            int row = this.objExportOptions.dataGridViewBeforeSelect.Rows.Add(objTag.MailboxName);

                            DataGridViewRow dataGridViewRow = this.objExportOptions.dataGridViewBeforeSelect.Rows[row];
                            dataGridViewRow.Tag = edbMailbox.strMailBoxId;

                            this.objExportOptions.dataGridViewBeforeSelect.AllowUserToAddRows = false;

                            this.objExportOptions.dataGridViewBeforeSelect.AllowUserToAddRows = false;
                        }
                    }
                }
                this.objExportOptions.dataGridViewBeforeSelect.Sort(this.objExportOptions.dataGridViewBeforeSelect.Columns["List Of All Mailboxes"], ListSortDirection.Ascending);
            }
            catch (Exception)
            {
            }
        }

        private void buttonExport_Click(object sender, EventArgs e)
        {

        }

        private void dataGridViewForSelected_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {

        }

        private void tableLayoutPanel2_Paint(object sender, PaintEventArgs e)
        {

        }

        private void panel2_Paint(object sender, PaintEventArgs e)
        {

        }

        private void panel1_Paint(object sender, PaintEventArgs e)
        {

        }

        private void panel3_Paint(object sender, PaintEventArgs e)
        {

        }

        private void panel5_Paint(object sender, PaintEventArgs e)
        {

        }

        private void labelMailbox_Click(object sender, EventArgs e)
        {

        }

        private void panel4_Paint(object sender, PaintEventArgs e)
        {

        }

        private void dataGridViewForSelecting_CellContentClick_1(object sender, DataGridViewCellEventArgs e)
        {

        }

        private void panel6_Paint(object sender, PaintEventArgs e)
        {

        }

        private void label1_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Method to exit from exporting
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void ExportView_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The prompt appears only while the background worker is busy; before any export
            // objExportProgress is null and the window closes without asking.
            if (this.objExportProgress != null && this.objExportProgress.backgroundWorkerForExport.IsBusy)
            {
                // Confirmation to close the exporting window
                if (Gadgets.Util.ShowAlert
                        (Message.PRODUCT_NAME,
                        Message.CLOSE_EXPORT_CONFIRMATION,
                        Gadgets.Choice.YESNO) == DialogResult.No)
                {
                    // Answering No cancels the close and the export continues.
                    e.Cancel = true;
                    return;
                }
                else
                {
                    // Answering Yes stops the export and lets the close go ahead.
                    this.objExportProgress.StopExport();
                }
            }
        }

        private void ExportView_Load(object sender, EventArgs e)
        {
            // Only the second constructor sets a non-empty path, so only the disk route starts by
            // itself; the Exchange route waits for the confirm click on its page.
            if (this.m_strDestinationPath != null && this.m_strDestinationPath != "")
            {
                // A new thread is a foreground thread by default; its only work is the Invoke back
                // to the UI thread, so the export setup runs after Load returns and the message
                // loop handles the call.
                Thread thdLoad = new Thread(new ThreadStart(ExportMailboxes));
                thdLoad.Start();
            }
        }

        #endregion

        public delegate void ShowAlertEventHandler(object sender, CloseClickedEventArgs ce);
    }
}
