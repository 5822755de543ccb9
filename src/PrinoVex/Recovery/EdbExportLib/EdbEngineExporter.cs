using log4net;
using PrinoVex.Recovery.Edb;
using System.Collections;
using System.IO;

// The program's config file tells log4net where to write.
[assembly: log4net.Config.XmlConfigurator]

namespace PrinoVex.Recovery.EdbExportLib
{
    /// <summary>
    /// Exports the mailboxes and folders of the recovered store as .eml files, and holds the log
    /// that the export writes to.
    /// </summary>
    public class EdbEngineExporter
    {
        public static ILog m_objLogFile = LogManager.GetLogger(typeof(EdbEngineExporter));

        /// <summary>
        /// Called after each message is saved, with its file and its folder path below the
        /// exported entry; returning false ends the export.
        /// </summary>
        public delegate bool MessageExportedEventHandler(string p_strFileName, string p_strFolderPath);

        /// <summary>
        /// Exports the mailbox with the id p_strId (all its folders), or else the folder with that
        /// id (it and its subfolders), into p_strDirectory, a subdirectory per folder. Returns false
        /// when no mailbox or folder has that id.
        /// </summary>
        public static bool ExportEntry(string p_strId, string p_strDirectory, MessageExportedEventHandler p_delMessageExported)
        {
            EdbMailbox objMailbox = (EdbMailbox)EdbMailbox.hshMailbox[p_strId];
            if (objMailbox != null)
            {
                foreach (EdbFolder objFolder in objMailbox.arlFolders)
                {
                    string strName = EDBEMLMapper.RemoveInvalidFilePathChars(objFolder.strFolderName);
                    if (!ExportFolder(objFolder, Path.Combine(p_strDirectory, strName), strName, p_delMessageExported))
                    {
                        break;
                    }
                }
                return true;
            }
            foreach (EdbMailbox objEdbMailbox in EdbMailbox.hshMailbox.Values)
            {
                EdbFolder objFolder = FindFolder(objEdbMailbox.arlFolders, p_strId);
                if (objFolder != null)
                {
                    ExportFolder(objFolder, p_strDirectory, "", p_delMessageExported);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A file name for p_strName.eml in the directory that no file has yet: "Name.eml", then
        /// "Name (2).eml" and so on.
        /// </summary>
        public static string GetUniqueFileName(string p_strDirectory, string p_strName)
        {
            string strFileName = Path.Combine(p_strDirectory, p_strName + ".eml");
            for (int intCount = 2; File.Exists(strFileName); intCount++)
            {
                strFileName = Path.Combine(p_strDirectory, p_strName + " (" + intCount + ").eml");
            }
            return strFileName;
        }

        /// <summary>
        /// Saves the folder's messages, then its subfolders, into p_strDirectory. A message that
        /// cannot be saved is logged and skipped. Returns false when the export is to end.
        /// </summary>
        private static bool ExportFolder(EdbFolder p_objFolder, string p_strDirectory, string p_strFolderPath, MessageExportedEventHandler p_delMessageExported)
        {
            Directory.CreateDirectory(p_strDirectory);
            foreach (EdbMessage objMessage in p_objFolder.arlMessages)
            {
                EdbMessage objEdbMessage = objMessage;
                SysEML.Mail objMail = new SysEML.Mail();
                string strSubject = string.IsNullOrEmpty(objMessage.strSubject) ? "No Subject" : objMessage.strSubject;
                string strFileName = GetUniqueFileName(p_strDirectory, EDBEMLMapper.RemoveInvalidFilePathChars(strSubject));
                if (!EDBEMLMapper.EdbMailToEMLMail(ref objEdbMessage, ref objMail, strFileName))
                {
                    m_objLogFile.Fatal("Message not exported: " + strFileName);
                }
                else if (!p_delMessageExported(strFileName, p_strFolderPath))
                {
                    return false;
                }
            }
            foreach (EdbFolder objSubFolder in p_objFolder.arlSubFolders)
            {
                string strName = EDBEMLMapper.RemoveInvalidFilePathChars(objSubFolder.strFolderName);
                string strFolderPath = Path.Combine(p_strFolderPath, strName);
                if (!ExportFolder(objSubFolder, Path.Combine(p_strDirectory, strName), strFolderPath, p_delMessageExported))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The folder with the id among p_arlFolders and their subfolders, null when none has it.
        /// </summary>
        private static EdbFolder FindFolder(ArrayList p_arlFolders, string p_strId)
        {
            foreach (EdbFolder objFolder in p_arlFolders)
            {
                EdbFolder objFound = objFolder.strFolderID == p_strId ? objFolder : FindFolder(objFolder.arlSubFolders, p_strId);
                if (objFound != null)
                {
                    return objFound;
                }
            }
            return null;
        }
    }
}
