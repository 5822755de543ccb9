/*
 * Builds an EML mail from a recovered EDB message and saves it to a destination path.
 * EdbMailToEMLMail takes the body from one source in order of preference: raw bytes decoded with a
 * chosen encoding, then plain text, then RTF converted to HTML through ParseRtf, InterpretRtf and
 * ConvertHtml. It then sets recipients, sender, subject, date and attachments, and saves the mail.
 * Embedded messages go to GetMail, which repeats the same mapping recursively without saving. Each
 * nested mail is saved as a temporary .eml file under a "temp" folder beside the entry assembly,
 * read back as bytes and attached. The static settings object supplies the RTF and HTML options,
 * and failures are logged through EdbEngineExporter's logger instead of being thrown.
 */
using log4net;
using SysEML;
using PrinoVex.Recovery.Edb;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Diagnostics;

namespace PrinoVex.Recovery.EdbExportLib
{
    class EDBEMLMapper
    {
        /// <summary>
        /// Shared by every call in the process. It is incremented before use, so the first embedded
        /// message without a subject is named "Recovered Mail : 1" and the next "Recovered Mail :
        /// 2". Only EdbMailToEMLMail uses it.
        /// </summary>
        private static int m_intCount = 0;
        /// <summary>
        /// Created once for the type and read by every RTF conversion: by the image adapter
        /// construction and by ParseRtf, InterpretRtf and ConvertHtml. Any change to it affects all
        /// later messages.
        /// </summary>
        static EDBToEMLExporter.ProgramSettings settings = new EDBToEMLExporter.ProgramSettings();

        /// <summary>
        /// Returns true only when the mapping reaches the final Save and Save reports success. Any
        /// exception outside the per-attachment handler is logged as fatal and gives false, with
        /// the mail left partly filled. p_strDestPath is both the save target and the argument
        /// passed on to GetMail for embedded messages.
        /// </summary>
        internal static bool EdbMailToEMLMail(ref PrinoVex.Recovery.Edb.EdbMessage p_objEdbMail, ref SysEML.Mail p_objEMLMail, string p_strDestPath)
        {
            bool blnRetVal = false;
            string strTo = null;
            string strCC = null;
            string strBCC = null;
            // A 1-based position within the recipient array being walked, compared with the array
            // length to decide whether a comma follows. For To = ["a@x", "b@x"], the first entry
            // is at 1, which is not 2, so it gets a comma; the second is at 2 and gets none,
            // giving "a@x,b@x". It is reset to 1 before the CC and To loops.
            int intLen = 1;

            try
            {
                // Raw body bytes take precedence over the text and RTF bodies. The else-if chain
                // means at most one body source is used.
                if (p_objEdbMail.bytArrMessageBody != null && p_objEdbMail.bytArrMessageBody.Length > 0)
                {
                    // This UTF-8 decoding only locates the ASCII text "charset=". The body itself
                    // is decoded again with enc further down.
                    string strMailBody_Temp = new UTF8Encoding().GetString(p_objEdbMail.bytArrMessageBody);
                    #region DESC
                    string strDecodedCharSet = "";
                    string strMatchCharset = "charset=";
                    // The ignore-case match also finds "Charset=" or "CHARSET=". Only the first
                    // occurrence in the body is examined.
                    int intIndex = strMailBody_Temp.IndexOf(strMatchCharset, StringComparison.OrdinalIgnoreCase);
                    int intTemp = -1;
                    int intAddToIndex = 0;
                    System.Text.Encoding enc = null;
                    if (intIndex != -1)
                    {
                        // intIndex now points at the first character of the value, past a quote
                        // that opens it. The value ends at the first quote, semicolon, space, '>'
                        // or line break; with none of these the charset stays empty. Example: in
                        // content="text/html; charset=windows-1252"> the value runs up to the
                        // closing quote, giving "windows-1252".
                        intIndex += strMatchCharset.Length;
                        if (intIndex < strMailBody_Temp.Length && (strMailBody_Temp[intIndex] == '"' || strMailBody_Temp[intIndex] == '\''))
                        {
                            intIndex++;
                        }

                        intTemp = strMailBody_Temp.IndexOfAny(new char[] { '"', '\'', ';', ' ', '>', '\r', '\n' }, intIndex + 1);
                        // The search starts at intIndex + 1, so any hit lies past intIndex, and
                        // intAddToIndex is at least 1 whenever a terminator is found.
                        if (intTemp != -1 && intTemp > intIndex)
                        {
                            intAddToIndex = intTemp - intIndex;
                        }

                        if (intAddToIndex > 0)
                        {
                            strDecodedCharSet = strMailBody_Temp.Substring(intIndex, intAddToIndex);
                        }
                    }


                    // A stored Internet code page, with -1 meaning none, overrides any charset
                    // declared in the body. GetEncoding throws for an unknown code page or charset
                    // name; the outer catch then logs it and the method returns false without
                    // saving.
                    if (p_objEdbMail.InternetCodePageID != -1)
                    {
                        enc = Encoding.GetEncoding(p_objEdbMail.InternetCodePageID);
                    }
                    else
                    {
                        // The "unicode" test is case-sensitive. A charset such as "windows-1252"
                        // selects that encoding and is also recorded as the mail's Charset. The
                        // code-page and UTF-8 branches leave Charset unset.
                        if (strDecodedCharSet.Contains("unicode") || strDecodedCharSet.Trim() == "")
                        {
                            enc = Encoding.GetEncoding("utf-8");
                        }
                        else
                        {
                            enc = System.Text.Encoding.GetEncoding(strDecodedCharSet);
                            p_objEMLMail.Charset = strDecodedCharSet;
                        }
                    }
                    // The whole byte array becomes HTMLBody, even when no HTML markup or charset
                    // declaration was found.
                    p_objEMLMail.HTMLBody = enc.GetString(p_objEdbMail.bytArrMessageBody);
                    #endregion

                }
                else if (!String.IsNullOrEmpty(p_objEdbMail.MessageBody))
                {

                    // Used only when there are no raw bytes. The text is assigned to Body, not
                    // HTMLBody.
                    p_objEMLMail.Body = p_objEdbMail.MessageBody;

                }

                else if (!String.IsNullOrEmpty(p_objEdbMail.RTFBody))
                {
                    #region DESC

                    // Removing the executable's file name from its full path leaves the directory
                    // with its trailing separator, and "temp" is appended. For example,
                    // C:\App\Tool.exe gives C:\App\temp.
                    string strApplicationPath = Assembly.GetEntryAssembly().Location;
                    FileInfo objFileInfo = new FileInfo(strApplicationPath);
                    strApplicationPath = strApplicationPath.Remove(strApplicationPath.IndexOf(objFileInfo.Name));
                    strApplicationPath += "temp";
                    if (!Directory.Exists(strApplicationPath))
                    {
                        Directory.CreateDirectory(strApplicationPath);
                    }
                    // The RTF text is written to the fixed name Temp.rtf and the writer is closed
                    // before ParseRtf opens the same file for reading.
                    System.IO.StreamWriter sw = new System.IO.StreamWriter(strApplicationPath + "\\Temp.rtf");
                    sw.Write(p_objEdbMail.RTFBody);
                    sw.Close();
                    // The same adapter instance goes to both interpretation and HTML conversion,
                    // so both use one image file-name pattern and format.
                    Itenso.Rtf.Converter.Image.RtfVisualImageAdapter vImageAdapter = new Itenso.Rtf.Converter.Image.RtfVisualImageAdapter(settings.ImageFileNamePattern, settings.ImageFormat);
                    Itenso.Rtf.IRtfGroup rtfStructure = ParseRtf(strApplicationPath + "\\Temp.rtf");
                    Itenso.Rtf.IRtfDocument rtfDocument = InterpretRtf(rtfStructure, vImageAdapter);
                    // ParseRtf, InterpretRtf and ConvertHtml each catch every exception and return
                    // null. A failed conversion therefore leaves a null HTML body instead of
                    // aborting the mail.
                    p_objEMLMail.HTMLBody = ConvertHtml(rtfDocument, vImageAdapter);
                    // Reached only if the calls above return without throwing.
                    if (File.Exists(strApplicationPath + "\\Temp.rtf"))
                    {
                        File.Delete(strApplicationPath + "\\Temp.rtf");
                    }
                    #endregion
                }

                // Each recipient array is flattened to a comma-separated string. For each entry
                // the address is preferred over the display name. BCC is handled first, using
                // intLen's initial value of 1.
                if (p_objEdbMail.BCC != null && p_objEdbMail.BCC.Length > 0)
                {
                    foreach (PrinoVex.Recovery.Edb.EdbRecipient BCC in p_objEdbMail.BCC)
                    {
                        if (!String.IsNullOrEmpty(BCC.strEmail))
                        {
                            strBCC += BCC.strEmail;
                            if (intLen != p_objEdbMail.BCC.Length)
                            {
                                strBCC += ",";
                            }
                        }
                        else if (!String.IsNullOrEmpty(BCC.strName))
                        {
                            strBCC += BCC.strName;
                            if (intLen != p_objEdbMail.BCC.Length)
                            {
                                strBCC += ",";
                            }
                        }
                        intLen++;
                    }
                    // If no entry had an address or a name, strBCC is still null and null is
                    // assigned.
                    p_objEMLMail.MultipleBcc = strBCC;
                }
                if (p_objEdbMail.CC != null && p_objEdbMail.CC.Length > 0)
                {
                    intLen = 1;
                    foreach (PrinoVex.Recovery.Edb.EdbRecipient CC in p_objEdbMail.CC)
                    {
                        if (!String.IsNullOrEmpty(CC.strEmail))
                        {
                            strCC += CC.strEmail;
                            if (intLen != p_objEdbMail.CC.Length)
                            {
                                strCC += ",";
                            }
                        }
                        else if (!String.IsNullOrEmpty(CC.strName))
                        {
                            strCC += CC.strName;
                            if (intLen != p_objEdbMail.CC.Length)
                            {
                                strCC += ",";
                            }
                        }
                        intLen++;
                    }
                    p_objEMLMail.MultipleCC = strCC;
                }
                if (p_objEdbMail.To != null && p_objEdbMail.To.Length > 0)
                {
                    intLen = 1;
                    foreach (PrinoVex.Recovery.Edb.EdbRecipient To in p_objEdbMail.To)
                    {
                        if (!String.IsNullOrEmpty(To.strEmail))
                        {
                            strTo += To.strEmail;
                            if (intLen != p_objEdbMail.To.Length)
                            {
                                strTo += ",";
                            }
                        }
                        else if (!String.IsNullOrEmpty(To.strName))
                        {
                            strTo += To.strName;
                            if (intLen != p_objEdbMail.To.Length)
                            {
                                strTo += ",";
                            }
                        }
                        intLen++;
                    }
                    p_objEMLMail.MultipleTo = strTo;
                }
                // The sender prefers the display name over the address, the reverse of the
                // recipient rule.
                if (p_objEdbMail.From != null)
                {
                    if (!String.IsNullOrEmpty(p_objEdbMail.From.strName))
                    {
                        p_objEMLMail.From = p_objEdbMail.From.strName;
                    }
                    else if (!String.IsNullOrEmpty(p_objEdbMail.From.strEmail))
                    {
                        p_objEMLMail.From = p_objEdbMail.From.strEmail;
                    }
                }
                // An empty subject leaves Subject unassigned.
                if (p_objEdbMail.strSubject != null && !String.IsNullOrEmpty(p_objEdbMail.strSubject))
                {
                    p_objEMLMail.Subject = p_objEdbMail.strSubject;
                }
                if (!String.IsNullOrEmpty(p_objEdbMail.SentOn.ToString()))
                {
                    p_objEMLMail.LocalDate = p_objEdbMail.SentOn;
                }
                // An attachment with no data is skipped unless it is embedded. Names ending in
                // ".vxd", ".sys" or ".lib" are skipped too; "notes.library.txt" is kept.
                if (p_objEdbMail.Attachments != null && p_objEdbMail.Attachments.Length > 0)
                {
                    foreach (EdbAttachment objEdbAttachment in p_objEdbMail.Attachments)
                    {
                        if (objEdbAttachment != null)
                        {
                            if (objEdbAttachment.m_btAttachmentData != null || objEdbAttachment.IsEmbedded)
                            {
                                // A null file name passes this filter. EndsWith(string) is
                                // case-sensitive, so "DRIVER.SYS" is kept.
                                if (objEdbAttachment.m_strAttachmentFileName == null || !(objEdbAttachment.m_strAttachmentFileName.EndsWith(".vxd") || objEdbAttachment.m_strAttachmentFileName.EndsWith(".sys") || objEdbAttachment.m_strAttachmentFileName.EndsWith(".lib")))
                                {
                                    // A failure on one attachment is logged at debug level and the
                                    // loop moves on. The mail is still saved, without that
                                    // attachment.
                                    try
                                    {
                                        if (objEdbAttachment.IsEmbedded)
                                        {
                                            SysEML.Mail m = new SysEML.Mail();
                                            // Fills the nested mail recursively, including any
                                            // messages embedded inside it, but does not save it.
                                            GetMail(ref m, ref objEdbAttachment.Message, p_strDestPath);
                                            #region DESC
                                            string strPath = Assembly.GetEntryAssembly().Location;
                                            FileInfo objFileInfo = new FileInfo(strPath);
                                            string strTempSubject = "";
                                            // Without a subject, the temporary file name gets its
                                            // number from the shared counter, so distinct
                                            // subject-less messages get distinct names.
                                            if(string.IsNullOrEmpty(objEdbAttachment.Message.strSubject))
                                                strTempSubject = "Recovered Mail : " + (m_intCount= m_intCount+1);
                                            else
                                                strTempSubject = objEdbAttachment.Message.strSubject;

                                            // The subject is used as a file name, so characters
                                            // that Path.GetInvalidFileNameChars reports are
                                            // replaced. On Windows, "Re: Q1/Q2" becomes "Re_
                                            // Q1_Q2".
                                            strTempSubject = EDBEMLMapper.RemoveInvalidFilePathChars(strTempSubject);
                                            strPath = strPath.Remove(strPath.IndexOf(objFileInfo.Name));
                                            strPath += "temp";
                                            if (!Directory.Exists(strPath))
                                            {
                                                Directory.CreateDirectory(strPath);
                                            }
                                            strPath = strPath + "\\" + strTempSubject + ".eml";
                                            // The nested mail is saved to disk, and the bytes read
                                            // back from that file are what AttachMessage receives.
                                            m.Save(strPath);
                                            byte[] byt = m.GetContent(strPath);
                                            p_objEMLMail.AttachMessage(byt);
                                           
                                            if (File.Exists(strPath))
                                            {
                                                // Runs only when the save, read and attach steps
                                                // above did not throw.
                                                File.Delete(strPath);
                                            }
                                            #endregion
                                        }
                                        else
                                        {
                                            // Regular attachments are added under their stored
                                            // name and data, and the name may be null.
                                            p_objEMLMail.AddAttachmentFile(objEdbAttachment.m_strAttachmentFileName, objEdbAttachment.m_btAttachmentData);
                                        }
                                    }
                                    catch (Exception exp)
                                    {
                                        EdbEngineExporter.m_objLogFile.Debug(exp.Message);
                                        EdbEngineExporter.m_objLogFile.Debug(exp.StackTrace);
                                    }
                                }
                            }
                        }
                    }
                }

                // The return value reflects only the result of this Save.
                if (p_objEMLMail.Save(p_strDestPath))
                {
                    blnRetVal = true;
                }
                else
                {
                    blnRetVal = false;
                }

            }
            catch (Exception ex)
            {
                // Catches failures from body decoding, the RTF temp file, recipients and saving.
                // In all of these cases the method returns false.
                EdbEngineExporter.m_objLogFile.Fatal(ex.Message);
                EdbEngineExporter.m_objLogFile.Fatal(ex.StackTrace);
            }
            return blnRetVal;
        }

        /// <summary>
        /// Replaces each character that Path.GetInvalidFileNameChars reports with '_', one
        /// character at a time, so the length is unchanged and an empty string stays empty. A null
        /// argument throws. The caller in GetMail passes "" for a null subject.
        /// </summary>
        internal static string RemoveInvalidFilePathChars(string f_strFileName)
        {
            char[] objInvChars = System.IO.Path.GetInvalidFileNameChars();

            for (int iCount = 0; iCount < objInvChars.Length; ++iCount)
            {
                f_strFileName = f_strFileName.Replace(objInvChars[iCount], '_');
            }

            return f_strFileName;
        }



        /// <summary>
        /// Performs the same body, recipient, sender, subject, date and attachment mapping as
        /// EdbMailToEMLMail, but neither saves the mail nor returns a status. Exceptions are logged
        /// as fatal and leave p_objEMLMail partly filled. p_strDestPath is only passed on to nested
        /// calls.
        /// </summary>
        private static void GetMail(ref SysEML.Mail p_objEMLMail, ref PrinoVex.Recovery.Edb.EdbMessage p_objEdbMessage, string p_strDestPath)
        {
            string strTo = null;
            string strCC = null;
            string strBCC = null;
            int intLen = 1;

            try
            {
                if (p_objEdbMessage.bytArrMessageBody != null && p_objEdbMessage.bytArrMessageBody.Length > 0)
                {
                    string strMailBody_Temp = new UTF8Encoding().GetString(p_objEdbMessage.bytArrMessageBody);
                    #region DESC
                    string strDecodedCharSet = "";
                    string strMatchCharset = "charset=";
                    int intIndex = strMailBody_Temp.IndexOf(strMatchCharset, StringComparison.OrdinalIgnoreCase);
                    int intTemp = -1;
                    int intAddToIndex = 0;

                    if (intIndex != -1)
                    {
                        intIndex += strMatchCharset.Length;
                        if (intIndex < strMailBody_Temp.Length && (strMailBody_Temp[intIndex] == '"' || strMailBody_Temp[intIndex] == '\''))
                        {
                            intIndex++;
                        }

                        intTemp = strMailBody_Temp.IndexOfAny(new char[] { '"', '\'', ';', ' ', '>', '\r', '\n' }, intIndex + 1);
                        if (intTemp != -1 && intTemp > intIndex)
                        {
                            intAddToIndex = intTemp - intIndex;
                        }

                        if (intAddToIndex > 0)
                        {
                            strDecodedCharSet = strMailBody_Temp.Substring(intIndex, intAddToIndex);
                        }
                    }


                    // As in the top-level mail: the stored code page, else the charset named in
                    // the body, else UTF-8; the decoded bytes are the HTML body.
                    System.Text.Encoding enc = null;
                    if (p_objEdbMessage.InternetCodePageID != -1)
                    {
                        enc = Encoding.GetEncoding(p_objEdbMessage.InternetCodePageID);
                    }
                    else if (strDecodedCharSet.Contains("unicode") || strDecodedCharSet.Trim() == "")
                    {
                        enc = Encoding.GetEncoding("utf-8");
                    }
                    else
                    {
                        enc = System.Text.Encoding.GetEncoding(strDecodedCharSet);
                        p_objEMLMail.Charset = strDecodedCharSet;
                    }
                    p_objEMLMail.HTMLBody = enc.GetString(p_objEdbMessage.bytArrMessageBody);
                    #endregion

                }
                else if (!String.IsNullOrEmpty(p_objEdbMessage.MessageBody))
                {

                    p_objEMLMail.Body = p_objEdbMessage.MessageBody;

                }

                else if (!String.IsNullOrEmpty(p_objEdbMessage.RTFBody))
                {
                    #region DESC

                    // Uses the same temp folder and the same Temp.rtf name as EdbMailToEMLMail.
                    string strApplicationPath = Assembly.GetEntryAssembly().Location;
                    FileInfo objFileInfo = new FileInfo(strApplicationPath);
                    strApplicationPath = strApplicationPath.Remove(strApplicationPath.IndexOf(objFileInfo.Name));
                    strApplicationPath += "temp";
                    if (!Directory.Exists(strApplicationPath))
                    {
                        Directory.CreateDirectory(strApplicationPath);
                    }
                    System.IO.StreamWriter sw = new System.IO.StreamWriter(strApplicationPath + "\\Temp.rtf");
                    sw.Write(p_objEdbMessage.RTFBody);
                    sw.Close();
                    Itenso.Rtf.Converter.Image.RtfVisualImageAdapter vImageAdapter = new Itenso.Rtf.Converter.Image.RtfVisualImageAdapter(settings.ImageFileNamePattern, settings.ImageFormat);
                    Itenso.Rtf.IRtfGroup rtfStructure = ParseRtf(strApplicationPath + "\\Temp.rtf");
                    Itenso.Rtf.IRtfDocument rtfDocument = InterpretRtf(rtfStructure, vImageAdapter);
                    p_objEMLMail.HTMLBody = ConvertHtml(rtfDocument, vImageAdapter);
                    if (File.Exists(strApplicationPath + "\\Temp.rtf"))
                    {
                        File.Delete(strApplicationPath + "\\Temp.rtf");
                    }
                    #endregion
                }

                // Same flattening as in EdbMailToEMLMail: address before name, a comma after every
                // entry but the last, and intLen starting at 1.
                if (p_objEdbMessage.BCC != null && p_objEdbMessage.BCC.Length > 0)
                {
                    foreach (PrinoVex.Recovery.Edb.EdbRecipient BCC in p_objEdbMessage.BCC)
                    {
                        if (!String.IsNullOrEmpty(BCC.strEmail))
                        {
                            strBCC += BCC.strEmail;
                            if (intLen != p_objEdbMessage.BCC.Length)
                            {
                                strBCC += ",";
                            }
                        }
                        else if (!String.IsNullOrEmpty(BCC.strName))
                        {
                            strBCC += BCC.strName;
                            if (intLen != p_objEdbMessage.BCC.Length)
                            {
                                strBCC += ",";
                            }
                        }
                        intLen++;
                    }
                    p_objEMLMail.MultipleBcc = strBCC;
                }
                if (p_objEdbMessage.CC != null && p_objEdbMessage.CC.Length > 0)
                {
                    intLen = 1;
                    foreach (PrinoVex.Recovery.Edb.EdbRecipient CC in p_objEdbMessage.CC)
                    {
                        if (!String.IsNullOrEmpty(CC.strEmail))
                        {
                            strCC += CC.strEmail;
                            if (intLen != p_objEdbMessage.CC.Length)
                            {
                                strCC += ",";
                            }
                        }
                        else if (!String.IsNullOrEmpty(CC.strName))
                        {
                            strCC += CC.strName;
                            if (intLen != p_objEdbMessage.CC.Length)
                            {
                                strCC += ",";
                            }
                        }
                        intLen++;
                    }
                    p_objEMLMail.MultipleCC = strCC;
                }
                if (p_objEdbMessage.To != null && p_objEdbMessage.To.Length > 0)
                {
                    intLen = 1;
                    foreach (PrinoVex.Recovery.Edb.EdbRecipient To in p_objEdbMessage.To)
                    {
                        if (!String.IsNullOrEmpty(To.strEmail))
                        {
                            strTo += To.strEmail;
                            if (intLen != p_objEdbMessage.To.Length)
                            {
                                strTo += ",";
                            }
                        }
                        else if (!String.IsNullOrEmpty(To.strName))
                        {
                            strTo += To.strName;
                            if (intLen != p_objEdbMessage.To.Length)
                            {
                                strTo += ",";
                            }
                        }
                        intLen++;
                    }
                    p_objEMLMail.MultipleTo = strTo;
                }
                // As at the top level, the display name is preferred over the address.
                if (p_objEdbMessage.From != null)
                {
                    if (!String.IsNullOrEmpty(p_objEdbMessage.From.strName))
                    {
                        p_objEMLMail.From = p_objEdbMessage.From.strName;
                    }
                    else if (!String.IsNullOrEmpty(p_objEdbMessage.From.strEmail))
                    {
                        p_objEMLMail.From = p_objEdbMessage.From.strEmail;
                    }
                }
                if (p_objEdbMessage.strSubject != null && !string.IsNullOrEmpty(p_objEdbMessage.strSubject))
                {
                    p_objEMLMail.Subject = p_objEdbMessage.strSubject;
                }
                if (!String.IsNullOrEmpty(p_objEdbMessage.SentOn.ToString()))
                {
                    p_objEMLMail.LocalDate = p_objEdbMessage.SentOn;
                }
                if (p_objEdbMessage.Attachments != null && p_objEdbMessage.Attachments.Length > 0)
                {
                    foreach (EdbAttachment objEdbAttachment in p_objEdbMessage.Attachments)
                    {
                        if (objEdbAttachment != null)
                        {
                            if (objEdbAttachment.m_btAttachmentData != null || objEdbAttachment.IsEmbedded)
                            {
                                if (objEdbAttachment.m_strAttachmentFileName == null || !(objEdbAttachment.m_strAttachmentFileName.EndsWith(".vxd") || objEdbAttachment.m_strAttachmentFileName.EndsWith(".sys") || objEdbAttachment.m_strAttachmentFileName.EndsWith(".lib")))
                                {
                                    try
                                    {
                                        if (objEdbAttachment.IsEmbedded)
                                        {

                                            // In this method the temp folder is created before the
                                            // nested message is mapped.
                                            string strPath = Assembly.GetEntryAssembly().Location;
                                            FileInfo objFileInfo = new FileInfo(strPath);
                                            strPath = strPath.Remove(strPath.IndexOf(objFileInfo.Name));
                                            strPath += "temp";
                                            if (!Directory.Exists(strPath))
                                            {
                                                Directory.CreateDirectory(strPath);
                                            }
                                            SysEML.Mail m = new SysEML.Mail();
                                            GetMail(ref m, ref objEdbAttachment.Message, p_strDestPath);
                                            // A null subject becomes "", and no counter is used
                                            // here. A nested message without a subject is
                                            // therefore saved as ".eml" in the temp folder.
                                            string strTempSubject = EDBEMLMapper.RemoveInvalidFilePathChars(objEdbAttachment.Message.strSubject ?? "");
                                            m.Save(strPath + "\\" + strTempSubject + ".eml");
                                            byte[] byt = m.GetContent(strPath + "\\" + strTempSubject + ".eml");
                                            p_objEMLMail.AttachMessage(byt);

                                            if (File.Exists(strPath + "\\" + strTempSubject + ".eml"))
                                            {
                                                File.Delete(strPath + "\\" + strTempSubject + ".eml");
                                            }
                                        }
                                        else
                                        {
                                            p_objEMLMail.AddAttachmentFile(objEdbAttachment.m_strAttachmentFileName, objEdbAttachment.m_btAttachmentData);
                                        }
                                    }
                                    catch (Exception exp)
                                    {
                                        EdbEngineExporter.m_objLogFile.Debug(exp.Message);
                                        EdbEngineExporter.m_objLogFile.Debug(exp.StackTrace);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                EdbEngineExporter.m_objLogFile.Fatal(ex.Message);
                EdbEngineExporter.m_objLogFile.Fatal(ex.StackTrace);
            }
        }

        /// <summary>
        /// Parses the RTF file into a group tree with a structure builder. When settings.LogParser
        /// is set, a file logger is added as a second listener, and its file name comes from
        /// settings. Any exception, including a missing file, returns null, which is then passed on
        /// to InterpretRtf.
        /// </summary>
        static Itenso.Rtf.IRtfGroup ParseRtf(string Path)
        {
            try
            {

                Itenso.Rtf.Parser.RtfParserListenerFileLogger parserListener = null;
                if (settings.LogParser)
                {
                    string strFileName = settings.BuildDestinationFileName(settings.LogDirectory, ".parser.log");
                    parserListener = new Itenso.Rtf.Parser.RtfParserListenerFileLogger(strFileName);
                }
                // Opened read-only with FileShare.ReadWrite. The using block closes the stream
                // before the method returns.
                using (System.IO.FileStream stream = System.IO.File.Open(Path, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite))
                {
                    // build rtf structure
                    Itenso.Rtf.Parser.RtfParserListenerStructureBuilder structureBuilder = new Itenso.Rtf.Parser.RtfParserListenerStructureBuilder();
                    Itenso.Rtf.Parser.RtfParser parser = new Itenso.Rtf.Parser.RtfParser(new Itenso.Rtf.IRtfParserListener[] { structureBuilder });

                    // Anything after the closing brace of the root group is ignored instead of
                    // being parsed.
                    parser.IgnoreContentAfterRootGroup = true;

                    // parser listener
                    if (parserListener != null)
                    {
                        parser.AddParserListener(parserListener);
                    }

                    parser.Parse(new Itenso.Rtf.Support.RtfSource(stream));
                    // Read after Parse has finished, so the root holds the complete tree.
                    return structureBuilder.StructureRoot;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Turns the group tree into an RTF document. An image converter is added as a listener
        /// only when settings.SaveImage is set, and it writes images to DestinationDirectory. Any
        /// exception returns null.
        /// </summary>
        static Itenso.Rtf.IRtfDocument InterpretRtf(Itenso.Rtf.IRtfGroup rtfStructure, Itenso.Rtf.Converter.Image.IRtfVisualImageAdapter imageAdapter)
        {
            Itenso.Rtf.IRtfDocument rtfDocument = null;
            try
            {
                // interpret listener
                Itenso.Rtf.Interpreter.RtfInterpreterListenerFileLogger interpreterListener = null;

                // image converter
                Itenso.Rtf.Converter.Image.RtfImageConverter imageConverter = null;
                if (settings.SaveImage)
                {
                    Itenso.Rtf.Converter.Image.RtfImageConvertSettings imageSettings = new Itenso.Rtf.Converter.Image.RtfImageConvertSettings(imageAdapter);
                    imageSettings.ImagesPath = settings.DestinationDirectory;
                    imageSettings.BackgroundColor = settings.ImageBackgroundColor;
                    if (settings.ExtendedImageScale)
                    {
                        // With ExtendedImageScale set, the fixed value 0.50 is applied as the
                        // scale extension.
                        imageSettings.ScaleExtension = 0.50F;
                    }
                    imageConverter = new Itenso.Rtf.Converter.Image.RtfImageConverter(imageSettings);
                }

                // perform interpretation
                rtfDocument = Itenso.Rtf.Support.RtfInterpreterTool.BuildDoc(rtfStructure, new Itenso.Rtf.IRtfInterpreterListener[] { interpreterListener, imageConverter });
            }
            catch (Exception)
            {
                // A null result here reaches ConvertHtml, whose own catch then returns null.
                return null;
            }
            return rtfDocument;
        }

        /// <summary>
        /// Copies options from settings into the HTML converter settings. CharacterSet,
        /// ConvertScope, style sheets and the hyperlink pattern are assigned only when set, so the
        /// converter's defaults apply otherwise. Any exception returns null.
        /// </summary>
        static string ConvertHtml(Itenso.Rtf.IRtfDocument rtfDocument, Itenso.Rtf.Converter.Image.IRtfVisualImageAdapter imageAdapter)
        {
            try
            {
                // settings
                Itenso.Rtf.Converter.Html.RtfHtmlConvertSettings convertSettings = new Itenso.Rtf.Converter.Html.RtfHtmlConvertSettings(imageAdapter);
                if (settings.CharacterSet != null)
                {
                    convertSettings.CharacterSet = settings.CharacterSet;
                }
                convertSettings.Title = settings.SourceFileNameWithoutExtension;
                convertSettings.ImagesPath = settings.ImagesPath;
                convertSettings.IsShowHiddenText = settings.ShowHiddenText;
                convertSettings.UseNonBreakingSpaces = settings.UseNonBreakingSpaces;
                // A ConvertScope of 0 leaves the converter's default scope in place.
                if (settings.ConvertScope != 0)
                {
                    convertSettings.ConvertScope = settings.ConvertScope;
                }
                if (!string.IsNullOrEmpty(settings.StyleSheets))
                {
                    // Entries are not trimmed: "a.css, b.css" adds "a.css" and " b.css" as two
                    // links.
                    string[] styleSheets = settings.StyleSheets.Split(',');
                    convertSettings.StyleSheetLinks.AddRange(styleSheets);
                }

                convertSettings.ConvertVisualHyperlinks = settings.ConvertVisualHyperlinks;
                if (!string.IsNullOrEmpty(settings.VisualHyperlinkPattern))
                {
                    convertSettings.VisualHyperlinkPattern = settings.VisualHyperlinkPattern;
                }

                // The special-character replacements are passed to the converter as settings holds
                // them.
                convertSettings.SpecialCharsRepresentation = settings.SpecialCharsRepresentation;

                // conversion
                Itenso.Rtf.Converter.Html.RtfHtmlConverter converter = new Itenso.Rtf.Converter.Html.RtfHtmlConverter(rtfDocument, convertSettings);
                return converter.Convert();
            }
            catch (Exception)
            {
                // Callers assign this null directly as the mail's HTML body.
                return null;
            }
        }
    }
}
