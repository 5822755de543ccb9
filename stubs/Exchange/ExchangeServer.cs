// Stand-in for the Exchange server that an export sends messages into, which can't be had here:
// each message is filed as its .eml under Exchange/<server>/<mailbox>/<folder path>/ beside the
// program.
using PrinoVex.Recovery.EdbExportLib;
using System;
using System.IO;

namespace PrinoVex.Recovery.EDB
{
    public static class ExchangeServer
    {
        /// <summary>
        /// Files the message (an .eml file, moved away) in the mailbox's folder on the server.
        /// </summary>
        public static void Deliver(string p_strServer, string p_strMailbox, string p_strFolderPath, string p_strFileName)
        {
            string strDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Exchange", p_strServer, p_strMailbox.Trim(), p_strFolderPath);
            Directory.CreateDirectory(strDirectory);
            File.Move(p_strFileName, EdbEngineExporter.GetUniqueFileName(strDirectory, Path.GetFileNameWithoutExtension(p_strFileName)));
        }
    }
}
