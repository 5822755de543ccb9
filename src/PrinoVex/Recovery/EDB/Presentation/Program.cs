/*
 * Launches the desktop application: it applies visual settings, runs the protection initialization
 * and startup check, blocks a second running copy, then shows the main form until it closes.
 * Exceptions from any step are logged as fatal, message first and then stack trace.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

using PrinoVex.Gadgets;
namespace PrinoVex.Recovery.EDB.Presentation
{
    /// <summary>
    /// class program 
    /// </summary>
	static class Program
	{
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[STAThread]
		private static void Main()
		{
			try
			{
				Application.EnableVisualStyles();
				// This must run before any window is created, so it stays ahead of the alert and
				// the main form.
				Application.SetCompatibleTextRenderingDefault(false);
                Protection.ModuleInitializer.Initialize();
                Protection.StartupCheck.Run();

                if (CheckIfAppRunning())
                {
                    Util.ShowAlert(Message.PRODUCT_NAME, Message.ANOTHER_APP_RUNNING);
                    return;
                }
				
					
				Application.Run(new Frmain());
				return;
			}
			catch(Exception ex)
			{
                EdbExportLib.EdbEngineExporter.m_objLogFile.Fatal(ex.Message);
                EdbExportLib.EdbEngineExporter.m_objLogFile.Fatal(ex.StackTrace);
			}
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static bool CheckIfAppRunning()
        {
            try
            {
                string strProcName = Process.GetCurrentProcess().ProcessName;
                Process[] arrProcess = System.Diagnostics.Process.GetProcessesByName(strProcName);
                // The current process is included in the result, so two matches means another copy
                // is running and the method returns true.
                if (arrProcess.Length > 1)
                {
                    return true;
                }
                return false;
            }
            catch
            {
                // If the process list cannot be read, startup is allowed rather than blocked.
                return false;
            }
           
        }

	}
}
