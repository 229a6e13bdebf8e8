/*
 * Turns a set of measurements into a pre-filled email draft in the user's desktop mail client
 * instead of sending it over the network. SendEmail builds a MailMessage addressed to the
 * signed-in user, picks a subject and reads the default mail client's name from the registry.
 * Thunderbird gets a command-line compose call, Windows Live Mail gets an .eml file path, and any
 * other client gets the .eml file opened directly. When either named-client route returns false,
 * the .eml route runs as a fallback. The .eml routes share AttachToMailMessageStandart and
 * PrepareMailAttachments, which attach each detail's image and, on request, the thermal
 * measurement file; image list entries are matched to details by position.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Text;
using Catel;
using ZenmeRex.Language;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.Services.ProcessExecutor.Interface;
using ZenmeRex.Services.Tools;
using ZenmeRex.Utils;
using Microsoft.Win32;

namespace ZenmeRex.Services.Emails.Default
{
    public class EmailService : IEmailService
    {
        #region Private Variables
        /// <summary>
        /// Supplies the current user whose address becomes the sender and the CC or To recipient.
        /// </summary>
        private readonly IApplicationAuthenticationProvider _authProvider;
        private readonly IToolManager _toolManager;
        #endregion

        #region Constructor
        public EmailService(IApplicationAuthenticationProvider authProvider, 
            IToolManager toolManager) 
        {
            // Catel's guard throws at construction on a null dependency, so later members can use
            // the fields without null checks.
            Argument.IsNotNull(() => authProvider);           
            Argument.IsNotNull(() => toolManager);
            _authProvider = authProvider;           
            this._toolManager = toolManager;
            
        }
        #endregion

        #region Public Method
        public void SendEmail(IEnumerable<IMeasurementHeader> measurementHeaders,
            IEnumerable<IMeasurementDetail> measurementDetails, bool includeIs2, bool includeTemperatureScale, List<string> compressedImages, bool copyToSelf = true)
        {
            // Requires a signed-in user; the same address is used as sender and as recipient.
            MailAddress userAddress = new MailAddress(_authProvider.CurrentUser.Email, _authProvider.CurrentUser.FullName);

            using (MailMessage mail = new MailMessage())
            {
                // All() is true for an empty header sequence, so no headers selects the
                // thermal-image subject wording.
                var isAllIR = measurementHeaders.All(x => x.MeasurementType.MeasurementCategory == MeasurementCategory.ThermalImage);
                // Marks the saved message as unsent so that a client honouring this header opens
                // it as an editable draft.
                mail.Headers.Add("X-Unsent", "1");
                mail.IsBodyHtml = true;
                mail.From = userAddress;
                // The user ends up in CC by default, or in To otherwise; Thunderbird reads only
                // CC, and both .eml routes edit the saved file when CC is empty.
                if (copyToSelf)
                {
                    mail.CC.Add(userAddress);
                }
                else
                {
                    mail.To.Add(userAddress);
                }

                // Two or more details pick the plural subject; zero or one picks the singular.
                // Example: three thermal details give the ZENMEREX_THERMAL_IMAGES text.
                if (measurementDetails.Count() > 1)
                {
                    if (isAllIR)
                        mail.Subject = LanguageLookup.GetString("ZENMEREX_THERMAL_IMAGES");
                    else
                        mail.Subject = LanguageLookup.GetString("ZENMEREX_MEASUREMENTS");
                }
                else
                {
                    if (isAllIR)
                        mail.Subject = LanguageLookup.GetString("ZENMEREX_THERMAL_IMAGE");
                    else
                        mail.Subject = LanguageLookup.GetString("ZENMEREX_MEASUREMENT");
                   
                }

                mail.Body = LanguageLookup.GetString("SENT_USING_ZENMEREX"); 

                // GetValue returns null when the key is missing and the supplied empty default
                // when the value is missing; the ?? turns both cases into an empty string, which
                // falls to the default branch.
                string defaultEmailClient = (string)Registry.GetValue(@"HKEY_CURRENT_USER\Software\Clients\Mail", "", string.Empty) ?? string.Empty;

                var result = true;
                // The client name is compared in lower case, so "Mozilla Thunderbird" in the
                // registry matches the first case.
                switch (defaultEmailClient.ToLower())
                {
                    
                    case "mozilla thunderbird":
                        result = SendEmailWithThunderbird(measurementHeaders, measurementDetails, includeIs2, includeTemperatureScale, mail, compressedImages);
                        break;

                    case "windows live mail":
                        result = SendEmailWithWindowsLiveMail(measurementHeaders, measurementDetails, includeIs2, includeTemperatureScale, mail, compressedImages);
                        break;

                    default:
                        SendEmailWithEmlPopup(measurementHeaders, measurementDetails, includeIs2, includeTemperatureScale, mail, compressedImages);
                        break;
                }

                // Only the two named-client routes can set result to false; the default branch
                // leaves it true, so the .eml popup never runs twice.
                if (!result)
                {
                    SendEmailWithEmlPopup(measurementHeaders, measurementDetails, includeIs2, includeTemperatureScale, mail, compressedImages);
                }
            }
        }
        #endregion

        #region Private Method

        private bool SendEmailWithThunderbird(IEnumerable<IMeasurementHeader> measurementHeaders, IEnumerable<IMeasurementDetail> measurementDetails,
            bool includeIs2, bool includeTemperatureScale, MailMessage mailMessage, List<string> pngImages)
        {
            List<Uri> attachments = new List<Uri>();
            try
            {
                // An empty or absent command string means Thunderbird is not registered, and
                // returning false sends control to the .eml fallback.
                string thunderBirdDefaultPath =
                    (string)Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Clients\Mail\Mozilla Thunderbird\shell\open\command", "", string.Empty);
                if (string.IsNullOrWhiteSpace(thunderBirdDefaultPath))
                {
                    return false;
                }

                // Here i advances only for details whose file exists, so the image list is indexed
                // by position among those details only.
                var i = 0;
                foreach (IMeasurementDetail detail in measurementDetails)
                {
                    if (!string.IsNullOrWhiteSpace(detail.MeasFilePath) && File.Exists(detail.MeasFilePath))
                    {
                        IMeasurementHeader measurementHeader =
                            measurementHeaders.Single(h => h.MeasHeaderId == detail.MeasHeaderId);
                        try
                        {                            
                            // A missing or invalid image path (index out of range, bad URI) is
                            // logged and skipped, leaving that measurement without an image.
                            attachments.Add(new Uri(pngImages[i]));
                           
                        }
                        catch (Exception ex)
                        {
                            ZenmeRexLogger.Logger.LogException("SendEmailWithThunderbird_1", ex);
                        }

                        if (includeIs2 && measurementHeader.MeasurementType.MeasurementCategory == MeasurementCategory.ThermalImage)
                        {
                            attachments.Add(new Uri(detail.MeasFilePath));
                        }
                        i++;
                    }
                }

                // Builds one quoted -compose argument; attachments are file URIs joined by commas.
                // Only the first CC address is passed, so when copyToSelf is false no recipient
                // reaches Thunderbird.
                string arg = string.Format(@"-osint -compose ""cc='{0}',subject='{1}',body='{2}',attachment='{3}'""",
                    ToComposeValue(mailMessage.CC.Count > 0 ? mailMessage.CC.First().Address : string.Empty),
                    ToComposeValue(mailMessage.Subject),
                    ToComposeValue(mailMessage.Body),
                    ToComposeValue(string.Join(",", attachments)));

                // Removes " -mail" from the registered command before the string is used as the
                // executable name.
                thunderBirdDefaultPath = thunderBirdDefaultPath.Replace(" -mail", "");

                ProcessStartInfo startinfo = new ProcessStartInfo();
                startinfo.Arguments = arg;
                startinfo.FileName = thunderBirdDefaultPath;

                IProcessExecutor processExecutor = new ProcessExecutor.Default.ProcessExecutor();
                processExecutor.StartProcess(startinfo);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("SendEmailWithThunderbird_2", ex);
                return false;
            }

            return true;
        }

        private static string ToComposeValue(string value)
        {
            // Strips double quotes so a value cannot end the quoted compose argument early; null
            // becomes an empty string.
            return value == null ? string.Empty : value.Replace("\"", string.Empty);
        }

        private bool SendEmailWithWindowsLiveMail(IEnumerable<IMeasurementHeader> measurementHeaders, IEnumerable<IMeasurementDetail> measurementDetails,
            bool includeIs2, bool includeTemperatureScale, MailMessage mailMessage, List<string> pngImages)
        {
            // A fresh, unique directory lets the pickup-directory send below leave exactly one
            // file there, which the later Single() relies on.
            string tempPath = FileUtils.GetUniqueTempPath();
            SmtpClient client = new SmtpClient();

            try
            {
                string windowsLiveMailPath =
                    (string)Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Clients\Mail\Windows Live Mail\shell\open\command", "", string.Empty);
                if (string.IsNullOrWhiteSpace(windowsLiveMailPath))
                {
                    return false;
                }

                var i = 0;
                foreach (IMeasurementDetail detail in measurementDetails)
                {
                    // Here i advances for every detail, including those skipped for lacking a
                    // file, so image list positions line up with all details.
                    AttachToMailMessageStandart(measurementHeaders, detail, includeIs2, includeTemperatureScale, mailMessage, pngImages[i]);
                    i++;
                }

                Directory.CreateDirectory(tempPath);
                // With a pickup directory, Send writes the message as an .eml file to disk instead
                // of contacting a mail server.
                client.DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory;
                client.PickupDirectoryLocation = tempPath;
                client.Send(mailMessage);

                string eml = Directory.GetFiles(tempPath).Single();
                // When CC is empty, FileUtils rewrites part of the saved file before it is handed
                // to the client.
                if (mailMessage.CC.Count == 0)
                {
                    FileUtils.DeleteLineFromFile(eml, 2, 6);
                }

                // The client receives the saved .eml path through its /eml: switch.
                string arg = "/eml:" + eml;

                ProcessStartInfo startinfo = new ProcessStartInfo();
                startinfo.Arguments = arg;
                startinfo.FileName = windowsLiveMailPath;

                IProcessExecutor processExecutor = new ProcessExecutor.Default.ProcessExecutor();
                processExecutor.StartProcess(startinfo);
            }
            catch (Exception ex)
            {
                // Any failure, including attachment or header lookup errors, is logged and returns
                // false so SendEmail falls back to the .eml popup.
                ZenmeRexLogger.Logger.LogException("SendEmailWithWindowsLiveMail", ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// The fallback route: it builds the same .eml file as the Windows Live Mail route but
        /// needs no registry lookup, and its result is not checked by SendEmail.
        /// </summary>
        private bool SendEmailWithEmlPopup(IEnumerable<IMeasurementHeader> measurementHeaders, IEnumerable<IMeasurementDetail> measurementDetails,
            bool includeIs2, bool includeTemperatureScale, MailMessage mailMessage, List<string> jpgImages)
        {
            string tempPath = FileUtils.GetUniqueTempPath();
            SmtpClient client = new SmtpClient();

            try
            {
                var i = 0;
                foreach (IMeasurementDetail detail in measurementDetails)
                {
                    AttachToMailMessageStandart(measurementHeaders, detail, includeIs2, includeTemperatureScale, mailMessage, jpgImages[i]);
                    i++;
                }

                Directory.CreateDirectory(tempPath);
                client.DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory;
                client.PickupDirectoryLocation = tempPath;
                client.Send(mailMessage);

                string eml = Directory.GetFiles(tempPath).Single();
                if (mailMessage.CC.Count == 0)
                {
                    FileUtils.DeleteLineFromFile(eml, 2, 6);
                }

                ProcessStartInfo startinfo = new ProcessStartInfo();
                // The .eml path itself is the file to start, with no program or arguments named.
                startinfo.FileName = eml;

                IProcessExecutor processExecutor = new ProcessExecutor.Default.ProcessExecutor();
                processExecutor.StartProcess(startinfo);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("SendEmailWithEmlPopup", ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Adds the attachments for one detail to the message; a detail without an existing
        /// measurement file adds nothing.
        /// </summary>
        private void AttachToMailMessageStandart(IEnumerable<IMeasurementHeader> measurementHeaders, IMeasurementDetail measurementDetail,
            bool includeIs2, bool includeTemperatureScale, MailMessage mailMessage, string pngImage)
        {
            if (string.IsNullOrWhiteSpace(measurementDetail.MeasFilePath) || !File.Exists(measurementDetail.MeasFilePath))
            {
                return;
            }

            IMeasurementHeader measurementHeader =
                measurementHeaders.Single(h => h.MeasHeaderId == measurementDetail.MeasHeaderId);
           
            try
            {               
                // A failing image attachment is logged and the method goes on to the measurement
                // file.
                PrepareMailAttachments(mailMessage, pngImage);              
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("AttachToMailMessageStandart", ex);
            }

            // The measurement file is attached only for thermal images when includeIs2 is set;
            // this call is outside the try, so its errors reach the caller's catch.
            if (includeIs2 && measurementHeader.MeasurementType.MeasurementCategory == MeasurementCategory.ThermalImage)
            {
                PrepareMailAttachments(mailMessage, measurementDetail.MeasFilePath);
            }
        }
        /// <summary>
        /// Attaches the file at the given path; null or empty paths are skipped, and a missing file
        /// makes the Attachment constructor throw.
        /// </summary>
        private void PrepareMailAttachments(MailMessage mailMessage,string thermalImage)
        {

            if (!string.IsNullOrEmpty(thermalImage))
            {
                mailMessage.Attachments.Add(new Attachment(thermalImage));
            }
        }
        #endregion

    }
}
