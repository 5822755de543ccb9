/*
 * Drives the program's main and export windows the way a user would, on a single STA thread,
 * against Sample.edb or an in-memory mailbox. Each test passes its body to OnUiThread, which
 * queues it to that thread, blocks until it ends, and rethrows any failure on the test thread.
 * Private click handlers are fired by reflection, and public grids, buttons and text boxes are
 * used directly. WaitForExport waits for the background export by finding its progress view,
 * closing the completion alert and pumping messages until every row reads Completed. The tests
 * then check the .eml files written to temporary folders or to the Exchange folder in the
 * application base directory.
 */
using PrinoVex.Recovery.EDB.Controls;
using PrinoVex.Recovery.EDB.Presentation;
using PrinoVex.Recovery.Edb;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using Message = PrinoVex.Recovery.EDB.Message;

namespace Tests
{
    /// <summary>
    /// The program's jobs, driven through its windows as a user would.
    /// </summary>
    public class ExportTests
    {
        /// <summary>
        /// The sample store is expected next to the test assembly.
        /// </summary>
        private static readonly string SAMPLE = Path.Combine(Path.GetDirectoryName(typeof(ExportTests).Assembly.Location), "Sample.edb");

        /// <summary>
        /// This queue is shared by every test, and each of its actions runs in turn on the one UI
        /// thread.
        /// </summary>
        private static readonly BlockingCollection<Action> s_objUiQueue = new BlockingCollection<Action>();

        /// <summary>
        /// One thread with a Windows Forms message loop context runs all the window tests: Mono
        /// hands every such context's work to the thread that made the first one.
        /// </summary>
        static ExportTests()
        {
            Thread thdUi = new Thread(() =>
            {
                // The context is set before any form is made, so forms created later on this
                // thread bind to it.
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                // This blocks waiting for the next queued body and never ends, because the queue
                // is never marked complete.
                foreach (Action delBody in s_objUiQueue.GetConsumingEnumerable())
                {
                    delBody();
                }
            });
            // A background thread does not keep the test process alive after the run.
            thdUi.IsBackground = true;
            // Windows Forms needs a single-threaded apartment, and it must be set before the
            // thread starts.
            thdUi.SetApartmentState(ApartmentState.STA);
            thdUi.Start();
        }

        private static void OnUiThread(Action p_delBody)
        {
            Exception objError = null;
            ManualResetEvent objDone = new ManualResetEvent(false);
            s_objUiQueue.Add(() =>
            {
                try
                {
                    p_delBody();
                }
                catch (Exception ex)
                {
                    // The error is captured rather than let out, so a failing test does not end
                    // the shared loop.
                    objError = ex;
                }
                // The signal is set after the catch, so the waiting test is released whether the
                // body passed or failed.
                objDone.Set();
            });
            objDone.WaitOne();
            if (objError != null)
            {
                // Rethrowing with ExceptionDispatchInfo keeps the original stack trace, so an
                // assertion inside the body fails the test as if it had been raised here.
                ExceptionDispatchInfo.Capture(objError).Throw();
            }
        }

        /// <summary>
        /// It must run on the UI thread: DoEvents lets posted events, such as background worker
        /// progress and completion, run while the test waits.
        /// </summary>
        private static void WaitFor(Func<bool> p_delDone)
        {
            Stopwatch objWatch = Stopwatch.StartNew();
            while (!p_delDone())
            {
                // After 60 seconds the wait fails the test instead of hanging.
                Assert.True(objWatch.Elapsed < TimeSpan.FromSeconds(60), "timed out");
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        private static Frmain OpenSample()
        {
            Frmain objMain = new Frmain();
            objMain.Show();
            // The tests read the tree as soon as this call returns, so they rely on the scan
            // having finished by then.
            objMain.ScanStore(new ThreadData { EdbPath = SAMPLE });
            return objMain;
        }

        private static void Click(object p_objTarget, string p_strHandler)
        {
            // The handler is invoked with a null sender and empty args, as a click would; a
            // misspelled name returns no method and the call then throws.
            p_objTarget.GetType().GetMethod(p_strHandler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(p_objTarget, new object[] { null, EventArgs.Empty });
        }

        private static T Shown<T>(Control p_objParent) where T : Control
        {
            // The last visible child of type T is taken; if no such child is visible, Last throws.
            return p_objParent.Controls.OfType<T>().Last(c => c.Visible);
        }

        private static string[] Column(DataGridView p_objGrid, int p_intColumn)
        {
            // Convert.ToString turns an empty cell into an empty string rather than null.
            return p_objGrid.Rows.Cast<DataGridViewRow>().Select(r => Convert.ToString(r.Cells[p_intColumn].Value)).ToArray();
        }

        private static string[] Files(string p_strDirectory)
        {
            // The paths are made relative by cutting the directory and one separator, and sorted
            // so results do not depend on file-system order.
            return Directory.GetFiles(p_strDirectory, "*.eml", SearchOption.AllDirectories).Select(f => f.Substring(p_strDirectory.Length + 1)).OrderBy(f => f).ToArray();
        }

        /// <summary>
        /// Opens the export window from the main window's Export and picks all rows.
        /// </summary>
        private static ExportOptions OpenOptions(Frmain p_objMain, out ExportView p_objView)
        {
            Click(p_objMain, "toolStripButtonExport_Click");
            // The newest owned export window is the one just opened.
            p_objView = p_objMain.OwnedForms.OfType<ExportView>().Last();
            ExportOptions objOptions = Shown<ExportOptions>(p_objView);
            // Every mailbox row is selected, so the export covers all of them.
            objOptions.dataGridViewBeforeSelect.SelectAll();
            return objOptions;
        }

        /// <summary>
        /// Waits until the export window's progress grid shows every row done, and returns it.
        /// The "finished" alert runs on the export's own thread: it is awaited without drawing here,
        /// since Mono crashes when two threads draw at once, and closed.
        /// </summary>
        private static DataGridView WaitForExport(ExportView p_objView)
        {
            // Messages are pumped until the progress view has been added to the export window.
            WaitFor(() => p_objView.Controls.OfType<ExportProgress>().Any());
            Stopwatch objWatch = Stopwatch.StartNew();
            Form objAlert;
            while ((objAlert = Alert()) == null)
            {
                Assert.True(objWatch.Elapsed < TimeSpan.FromSeconds(60), "no alert");
                Thread.Sleep(10);
            }
            // Close is posted to the alert's own thread instead of being called from this thread.
            objAlert.BeginInvoke(new MethodInvoker(objAlert.Close));
            // Waiting until the alert leaves OpenForms ensures it is gone before the grid is read.
            while (Alert() != null)
            {
                Thread.Sleep(10);
            }
            DataGridView objGrid = p_objView.Controls.OfType<ExportProgress>().Single().dataGridViewExport;
            // Column 1 holds each row's status; messages are pumped until all rows read Completed.
            WaitFor(() => Column(objGrid, 1).All(s => s == "Completed"));
            return objGrid;
        }

        /// <summary>
        /// The program's alert, once its window is made; null while there is none.
        /// </summary>
        private static Form Alert()
        {
            try
            {
                // Requiring a created handle ensures BeginInvoke can be used on the form that is
                // returned.
                return Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Text == Message.PRODUCT_NAME && f.IsHandleCreated);
            }
            catch (InvalidOperationException)
            {
                // OpenForms can change while the export thread opens or closes its alert, which
                // makes enumeration throw; that is treated as no alert yet.
                return null;
            }
        }

        private static string NewDirectory()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        }

        [Fact]
        public void ScanShowsTheMailboxesInHexIdOrderWithTheirFolders()
        {
            OnUiThread(() =>
            {
                TreeView objTree = OpenSample().treeViewMailboxes;
                // The ids are ordered by hex value, 9 < 0x1A (26) < 0xFF0 (4080), whereas plain
                // text order would put 1A first.
                Assert.Equal(new[] { "9", "1A", "FF0" }, objTree.Nodes.Cast<TreeNode>().Select(n => n.Tag));
                TreeNode objInbox = objTree.Nodes[1].Nodes[0];
                Assert.Equal("Inbox", objInbox.Text);
                Assert.Equal("1A02", objInbox.Nodes[0].Tag);
            });
        }

        [Fact]
        public void ExportFromTheOptionsWritesTheChosenMailboxesIntoADatedFolder()
        {
            OnUiThread(() =>
            {
                string strDestination = NewDirectory();
                ExportView objView;
                ExportOptions objOptions = OpenOptions(OpenSample(), out objView);
                // Mailbox names appear with a leading space, and the export folders below keep
                // that space.
                Assert.Equal(new[] { " Alice Smith", " Bob Jones" }, Column(objOptions.dataGridViewBeforeSelect, 0));
                objOptions.textBoxDestination.Text = strDestination;
                objOptions.buttonExport.PerformClick();
                DataGridView objGrid = WaitForExport(objView);
                string strDated = Directory.GetDirectories(strDestination).Single();
                Assert.StartsWith("EML_Export_", Path.GetFileName(strDated));
                // Column 2 holds message counts, sorted so the order of the rows does not matter.
                Assert.Equal(new[] { "4", "2" }, Column(objGrid, 2).OrderByDescending(s => s));
                Assert.Equal(4, Files(Path.Combine(strDated, " Alice Smith")).Length);
                // A repeated subject gets a " (2)" suffix, and the question mark is kept in the
                // file name.
                Assert.Equal(new[] { "Inbox/Lunch? (2).eml", "Inbox/Lunch?.eml" }, Files(Path.Combine(strDated, " Bob Jones")));
            });
        }

        [Fact]
        public void ExportOfAChosenFolderGoesStraightToTheGivenPath()
        {
            OnUiThread(() =>
            {
                string strDestination = NewDirectory();
                Frmain objMain = OpenSample();
                // The table maps a shown folder name to its id; with a given path, files go under
                // the folder name directly, with no dated or mailbox folder.
                objMain.ExportChosenItems(new Hashtable { { "Inbox", "1A01" } }, strDestination);
                ExportView objView = objMain.OwnedForms.OfType<ExportView>().Single();
                Assert.Equal(new[] { "3" }, Column(WaitForExport(objView), 2));
                // The Projects subfolder of the chosen folder is exported into a nested directory.
                Assert.Equal(new[] { "Inbox/Friday menu.eml", "Inbox/Projects/Project plan.eml", "Inbox/Quarterly figures.eml" }, Files(strDestination));
            });
        }

        [Fact]
        public void StopExportEndsARunningExportBeforeItsLastMessage()
        {
            OnUiThread(() =>
            {
                EdbFolder objFolder = new EdbFolder { strFolderName = "Inbox", strFolderID = "C01" };
                for (int intIndex = 0; intIndex < 100; intIndex++)
                {
                    objFolder.arlMessages.Add(new EdbMessage { strSubject = "Message " + intIndex, MessageBody = "Text" });
                }
                EdbMailbox objMailbox = new EdbMailbox { strMailBoxName = "Carol", strMailBoxId = "C" };
                objMailbox.arlFolders.Add(objFolder);
                // This replaces the static mailbox table with one mailbox of 100 messages, which
                // is shared state that depends on the tests not running in parallel.
                EdbMailbox.hshMailbox = new Hashtable { { "C", objMailbox } };
                string strDestination = NewDirectory();
                ExportProgress objProgress = new ExportProgress(strDestination, false);
                // There is no options window here, so the progress row is added by hand.
                objProgress.dataGridViewExport.Rows.Add("Carol");
                // Stopping on the first progress report gives the worker a chance to end before
                // the last message.
                objProgress.backgroundWorkerForExport.ProgressChanged += (s, e) => objProgress.StopExport();
                objProgress.StartExport(new Hashtable { { "Carol", "C" } });
                // WaitFor pumps messages so that the ProgressChanged handler actually runs on this
                // thread.
                WaitFor(() => !objProgress.backgroundWorkerForExport.IsBusy);
                Assert.Equal("Stopped", objProgress.dataGridViewExport.Rows[0].Cells[1].Value);
                // At most 99 of the 100 messages may have been written.
                Assert.InRange(Files(strDestination).Length, 0, 99);
            });
        }

        [Fact]
        public void ExportToExchangeFromTheOptionsFilesEachMailboxOnItsServerAndBackReturns()
        {
            OnUiThread(() =>
            {
                // A GUID server name keeps each run's output apart under the shared Exchange
                // folder.
                string strServer = Guid.NewGuid().ToString();
                ExportView objView;
                Frmain objMain = OpenSample();
                OpenOptions(objMain, out objView).buttonExportToExchange.PerformClick();
                // Going to the Exchange view and back must leave the options grid intact.
                Shown<ExportToExchange>(objView).buttonBack.PerformClick();
                ExportOptions objOptions = Shown<ExportOptions>(objView);
                Assert.Equal(new[] { " Alice Smith", " Bob Jones" }, Column(objOptions.dataGridViewBeforeSelect, 0));
                // All rows are selected again before going forward a second time.
                objOptions.dataGridViewBeforeSelect.SelectAll();
                objOptions.buttonExportToExchange.PerformClick();
                ExportToExchange objExchange = Shown<ExportToExchange>(objView);
                foreach (DataGridViewRow objRow in objExchange.dataGridViewServers.Rows)
                {
                    // Each mailbox gets its own server name built from the GUID and its trimmed
                    // name, which keeps their output folders apart.
                    objRow.Cells[1].Value = strServer + "-" + objRow.Cells[0].Value.ToString().Trim();
                }
                objExchange.buttonExport.PerformClick();
                WaitForExport(objView);
                // Exchange exports are written under an Exchange folder in the application base
                // directory, in a server folder and then a mailbox-name folder.
                string strExchange = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Exchange");
                Assert.Equal(4, Files(Path.Combine(strExchange, strServer + "-Alice Smith", "Alice Smith")).Length);
                Assert.Equal(2, Files(Path.Combine(strExchange, strServer + "-Bob Jones", "Bob Jones")).Length);
            });
        }

        [Fact]
        public void ExportOfAChosenFolderToExchangeFilesItUnderItsMailbox()
        {
            OnUiThread(() =>
            {
                string strServer = Guid.NewGuid().ToString();
                Frmain objMain = OpenSample();
                // The key's part before the backslash names the mailbox and the part after it the
                // folder; no path is given because the target is a server.
                objMain.ExportChosenItems(new Hashtable { { "Mailbox - Bob Jones\\Inbox", "901" } }, "");
                ExportView objView = objMain.OwnedForms.OfType<ExportView>().Single();
                ExportToExchange objExchange = Shown<ExportToExchange>(objView);
                objExchange.dataGridViewServers.Rows[0].Cells[1].Value = strServer;
                objExchange.buttonExport.PerformClick();
                Assert.Equal(new[] { "2" }, Column(WaitForExport(objView), 2));
                // The folder lands under the server folder, then the mailbox part of the key, then
                // the folder part.
                Assert.Equal(new[] { "Lunch? (2).eml", "Lunch?.eml" }, Files(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Exchange", strServer, "Mailbox - Bob Jones", "Inbox")));
            });
        }
    }
}
