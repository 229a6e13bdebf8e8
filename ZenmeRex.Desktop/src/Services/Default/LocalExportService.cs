/*
 * Renders a printable control such as a grid view into DOCX or PDF through a DevExpress
 * PrintableControlLink with a fixed custom page size and margins, or builds an email draft with
 * report files attached. The first constructor creates the link, and one export call uses it,
 * disposes it and nulls it, then hands the stream to a callback and returns the stored path. The
 * list constructor serves the instance ComposeEmail, and the static overload takes a single path.
 * Both email methods write the message into a pickup directory as a file marked unsent, then open
 * that file with the shell.
 */
#region Using Directives

using System.IO;
using System.Linq;

using DevExpress.Xpf.Printing;
using System.Drawing.Printing;
using ZenmeRex.Logger;
using System.Net.Mail;
using ZenmeRex.Utils;
using System.Collections.Generic;
using ZenmeRex.Language;
using ZenmeRex.ModelEntities.Membership;
using System;
using DevExpress.XtraPrinting;

#endregion Using Directives

namespace ZenmeRex.Desktop.Services.Default
{
    public class LocalExportService
    {
        /// <summary>
        /// Returned unchanged by both export methods; it stays null for an instance built from a
        /// file list.
        /// </summary>
        private readonly string _exportPath;
        private PrintableControlLink _printableControlLink;
        /// <summary>
        /// Stays null when the list passed in is empty.
        /// </summary>
        private readonly List<string> _listExportPath;

        /// <summary>
        /// Stops the page building once the document creation has finished
        /// </summary>
        /// <param name="sender">The object that has generated the event</param>
        /// <param name="e">The event arguements <see cref="EventArgs"/>/></param>
        private void _printableControlLink_CreateDocumentFinished(object sender, System.EventArgs e)
        {
            // Stops page building once the document is created and then detaches itself, so it
            // runs at most once per link.
            _printableControlLink?.StopPageBuilding();
           _printableControlLink.CreateDocumentFinished -= _printableControlLink_CreateDocumentFinished;
        }

        /// <summary>
        /// The local export service constructor
        /// </summary>
        /// <param name="printableControl">Printable control</param>
        /// <param name="path">Export path</param>
        public LocalExportService(IPrintableControl printableControl, string path)
        {
            _printableControlLink = new PrintableControlLink(printableControl) {PaperKind = PaperKind.Custom,  CustomPaperSize = new System.Drawing.Size(755,885), Margins = new System.Drawing.Printing.Margins(20,20,0,20)};
            // Margins takes left, right, top, bottom, so 20,20,0,20 with Right then set to 0 ends
            // as 20 left, 0 right, 0 top and 20 bottom.
            _printableControlLink.Margins.Right = 0;
            // Zero minimum margins keep those small margins from being raised to a larger minimum.
            _printableControlLink.MinMargins = new System.Drawing.Printing.Margins(0, 0,0,0);
            _printableControlLink.CreateDocumentFinished += _printableControlLink_CreateDocumentFinished;
            _exportPath = path;
        }
        public LocalExportService(List<string> listFilePath)
        {
            if(listFilePath.Count > 0)
            {
                _listExportPath = listFilePath;                
            }
        }

        /// <summary>
        /// Export to Docx
        /// </summary>
        /// <param name="action">The action to execute on completion</param>
        /// <returns></returns>
        public string ExportToDocx(Stream stream, Action<Stream> action)
        {
            Stream exportstream = stream;
            try
            {
                // Writes one DOCX file that keeps the page-by-page layout, uses table layout, lets
                // row heights vary and allows floating pictures.
                _printableControlLink?.ExportToDocx(exportstream, new DocxExportOptions() { ExportMode = DocxExportMode.SingleFilePageByPage, TableLayout = true, KeepRowHeight = false, AllowFloatingPictures = true });
            }
            catch (System.Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("ExportToDocx", ex);
                // The exception is logged and rethrown, so the callback never runs after a failed
                // export.
                throw;
            }
            finally
            {
                // Disposing the link in finally means each instance exports once; a later call
                // writes nothing to the stream but still runs the callback and returns the path.
                _printableControlLink?.Dispose();
                _printableControlLink = null;
            }

            // Callback to complete file operations
            action?.Invoke(exportstream);
            // The callback gets the same stream the caller passed in, after the link has already
            // been disposed.
            return _exportPath;
        }

        /// <summary>
        /// Export to Pdf
        /// </summary>
        /// <param name="action">The action to execute on completion</param>
        /// <returns></returns>
        public string ExportToPdfAsync(Stream stream, Action<Stream> action)
        {
            // Follows the same sequence as ExportToDocx, but with default PDF options, and it
            // finishes before returning.
            Stream exportstream = stream;
            try
            {
                _printableControlLink?.ExportToPdf(exportstream);
            }
            catch (System.Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("ExportToPdfAsync", ex);
                throw;
            }
            finally
            {
                _printableControlLink?.Dispose();
                _printableControlLink = null;
            }

            // Callback to complete file operations
            action?.Invoke(exportstream);
            return _exportPath;
        }
        public void ComposeEmail(IApplicationAuthenticationProvider authProvider)
        {
            var fromAddress = new MailAddress(authProvider.CurrentUser.Email, authProvider.CurrentUser.FullName);
            var message = new MailMessage();
            // The X-Unsent header marks the saved message as an unsent draft, so a mail client
            // that honors it opens it for editing.
            message.Headers.Add("X-Unsent", "1");
            message.IsBodyHtml = true;
            message.From = fromAddress;
            message.CC.Add(fromAddress);
            message.Subject = LanguageLookup.GetString("THERMAL_IMAGE_REPORT");
            message.Body = LanguageLookup.GetString("SENT_USING_ZENMEREX");
            var tempPath = FileUtils.GetUniqueTempPath();
            var smtpClient = new SmtpClient();
            foreach (string path in _listExportPath)
            {
                // One blank or missing path returns from the whole method before the directory is
                // created, so no draft is written even if other paths are valid.
                if (string.IsNullOrWhiteSpace(path) || !File.Exists(path))
                {
                    return;
                }
                message.Attachments.Add(new Attachment(path));
            }
            Directory.CreateDirectory(tempPath);
            // With a pickup directory, Send writes the message to a file in tempPath instead of
            // contacting a mail server.
            smtpClient.DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory;
            smtpClient.PickupDirectoryLocation = tempPath;
            smtpClient.Send(message);
            // Single expects exactly one file in tempPath, the message just written, and
            // Process.Start opens it with its associated application.
            System.Diagnostics.Process.Start(Directory.GetFiles(tempPath).Single());
        }

        public static void ComposeEmail(IApplicationAuthenticationProvider _authProvider,string path)
        {
            var fromAddress = new MailAddress(_authProvider.CurrentUser.Email, _authProvider.CurrentUser.FullName);
            var message = new MailMessage();
            message.Headers.Add("X-Unsent", "1");
            message.IsBodyHtml = true;
            message.From = fromAddress;
            message.CC.Add(fromAddress);
            message.Subject = LanguageLookup.GetString("THERMAL_IMAGE_REPORT");
            message.Body = LanguageLookup.GetString("SENT_USING_ZENMEREX");
            var tempPath = FileUtils.GetUniqueTempPath();
            var smtpClient = new SmtpClient();
            // The check comes after the message is set up but before anything is written, so a
            // blank or missing file produces no draft.
            if (string.IsNullOrWhiteSpace(path) || !File.Exists(path))
            {
                return;
            }
            message.Attachments.Add(new Attachment(path));
            Directory.CreateDirectory(tempPath);
            smtpClient.DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory;
            smtpClient.PickupDirectoryLocation = tempPath;
            smtpClient.Send(message);
            System.Diagnostics.Process.Start(Directory.GetFiles(tempPath).Single());
        }

    }
}
