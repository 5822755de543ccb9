/*
 * Groups two paths, a thread count and a scan flag without validation.
 */
namespace PrinoVex.Recovery.EDB.Controls
{
    internal class ThreadData
    {
        internal string EdbPath;
        internal string StmPath;
        internal int ScanThreadCount;
        internal bool IsAdvanceScan;
    }
}
