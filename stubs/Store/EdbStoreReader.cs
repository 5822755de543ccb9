// Stand-in for the reader of Exchange's database (.edb, an ESE file), which would outgrow this
// whole program and which no served package offers. It reads a store written as XML in the
// .edb's place; the README says how one looks.
using PrinoVex.Recovery.EDB.Controls;
using System;
using System.Collections;
using System.Globalization;
using System.Xml;

namespace PrinoVex.Recovery.Edb
{
    internal static class EdbStoreReader
    {
        /// <summary>
        /// Reads the store at p_objThreadData.EdbPath into EdbMailbox.hshMailbox, replacing the
        /// mailboxes of the store read before, and tells whether it is a public store. A file that
        /// can't be read throws, and the mailboxes stay as they were.
        /// </summary>
        internal static bool Scan(ThreadData p_objThreadData)
        {
            XmlDocument objDocument = new XmlDocument();
            objDocument.Load(p_objThreadData.EdbPath);
            XmlElement objStore = objDocument.DocumentElement;
            if (objStore.Name != "store")
            {
                throw new FormatException("Not an Exchange store: " + p_objThreadData.EdbPath);
            }
            Hashtable hshMailbox = new Hashtable();
            foreach (XmlElement objElement in objStore.SelectNodes("mailbox"))
            {
                EdbMailbox objMailbox = new EdbMailbox();
                objMailbox.strMailBoxId = objElement.GetAttribute("id");
                objMailbox.strMailBoxName = objElement.GetAttribute("name");
                ReadFolders(objElement, objMailbox.arlFolders);
                hshMailbox[objMailbox.strMailBoxId] = objMailbox;
            }
            EdbMailbox.hshMailbox = hshMailbox;
            return objStore.GetAttribute("public") == "true";
        }

        private static void ReadFolders(XmlElement p_objParent, ArrayList p_arlFolders)
        {
            foreach (XmlElement objElement in p_objParent.SelectNodes("folder"))
            {
                EdbFolder objFolder = new EdbFolder();
                objFolder.strFolderID = objElement.GetAttribute("id");
                objFolder.strFolderName = objElement.GetAttribute("name");
                foreach (XmlElement objMessage in objElement.SelectNodes("message"))
                {
                    objFolder.arlMessages.Add(ReadMessage(objMessage));
                }
                ReadFolders(objElement, objFolder.arlSubFolders);
                p_arlFolders.Add(objFolder);
            }
        }

        private static EdbMessage ReadMessage(XmlElement p_objElement)
        {
            EdbMessage objMessage = new EdbMessage();
            objMessage.strSubject = p_objElement.GetAttribute("subject");
            if (p_objElement.HasAttribute("sent"))
            {
                objMessage.SentOn = DateTime.Parse(p_objElement.GetAttribute("sent"), CultureInfo.InvariantCulture);
            }
            if (p_objElement.HasAttribute("codepage"))
            {
                objMessage.InternetCodePageID = int.Parse(p_objElement.GetAttribute("codepage"));
            }
            EdbRecipient[] arrFrom = ReadRecipients(p_objElement, "from");
            objMessage.From = arrFrom.Length > 0 ? arrFrom[0] : null;
            objMessage.To = ReadRecipients(p_objElement, "to");
            objMessage.CC = ReadRecipients(p_objElement, "cc");
            objMessage.BCC = ReadRecipients(p_objElement, "bcc");
            foreach (XmlElement objBody in p_objElement.SelectNodes("html|body|rtf"))
            {
                if (objBody.Name == "html")
                {
                    objMessage.bytArrMessageBody = Convert.FromBase64String(objBody.InnerText);
                }
                else if (objBody.Name == "body")
                {
                    objMessage.MessageBody = objBody.InnerText;
                }
                else
                {
                    objMessage.RTFBody = objBody.InnerText;
                }
            }
            XmlNodeList objAttachments = p_objElement.SelectNodes("attachment");
            objMessage.Attachments = new EdbAttachment[objAttachments.Count];
            for (int intIndex = 0; intIndex < objAttachments.Count; intIndex++)
            {
                XmlElement objElement = (XmlElement)objAttachments[intIndex];
                EdbAttachment objAttachment = new EdbAttachment();
                objAttachment.m_strAttachmentFileName = objElement.GetAttribute("name");
                objAttachment.IsEmbedded = objElement.GetAttribute("embedded") == "true";
                if (objAttachment.IsEmbedded)
                {
                    objAttachment.Message = ReadMessage((XmlElement)objElement.SelectSingleNode("message"));
                }
                else
                {
                    objAttachment.m_btAttachmentData = Convert.FromBase64String(objElement.InnerText);
                }
                objMessage.Attachments[intIndex] = objAttachment;
            }
            return objMessage;
        }

        private static EdbRecipient[] ReadRecipients(XmlElement p_objMessage, string p_strName)
        {
            XmlNodeList objElements = p_objMessage.SelectNodes(p_strName);
            EdbRecipient[] arrRecipients = new EdbRecipient[objElements.Count];
            for (int intIndex = 0; intIndex < objElements.Count; intIndex++)
            {
                arrRecipients[intIndex] = new EdbRecipient();
                arrRecipients[intIndex].strName = ((XmlElement)objElements[intIndex]).GetAttribute("name");
                arrRecipients[intIndex].strEmail = ((XmlElement)objElements[intIndex]).GetAttribute("email");
            }
            return arrRecipients;
        }
    }
}
