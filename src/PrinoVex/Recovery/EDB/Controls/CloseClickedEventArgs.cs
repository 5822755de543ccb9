using System;

namespace PrinoVex.Recovery.EDB.Controls
{
    /// <summary>
    /// Arguments of ExportView.ShowAlertEventHandler.
    /// </summary>
    public class CloseClickedEventArgs : EventArgs
    {
    }
}
