/*
 * Backs the About dialog. It shows the product assembly name and the names of the supported tool
 * types, and it offers three commands: close, check for updates, and contact support. The
 * constructor gets the tool manager, update manager, dialog service and message service from the
 * service locator. The update command asks for both full and slim updates, then picks which
 * dialogs to show from the pair of results. The support command writes a blank mail draft into a
 * new temp folder using SmtpClient's pickup-directory mode, then opens the .eml file it produced.
 */
using Catel.IoC;
using Catel.MVVM;
using Catel.Services;
using ZenmeRex.Base.Default;
using ZenmeRex.Desktop.Services;
using ZenmeRex.Desktop.Services.Default;
using ZenmeRex.Language;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Services.Membership;
using ZenmeRex.Services.Messages;
using ZenmeRex.Services.ProcessExecutor.Default;
using ZenmeRex.Services.ProcessExecutor.Interface;
using ZenmeRex.Services.SoftwareUpdate;
using ZenmeRex.Services.Tools;
using ZenmeRex.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Text;
using System.Windows.Input;

namespace ZenmeRex.Desktop.ViewModels
{
    public class AboutViewModel : ZenmeRexCatelViewModelBase
    {
        #region Fields
        /// <summary>
        /// Built in the constructor rather than taken from the locator; only the Assembly property
        /// reads it.
        /// </summary>
        private readonly IProductInfo _productInfo;
        private readonly ISoftwareUpdateManager _softwareUpdateManager;
        private readonly IUIVisualizerService _uIVisualizerService;
        private readonly IApplicationMessageService _applicationMessageService;
        #endregion

        #region Properties

        #region Commands
        public ICommand CancelCommand { get; set; }
        public ICommand CheckForUpdateCommand { get; set; }
        public ICommand OpenSupportWebsiteCommand 
        {
            get
            {
                // Every read of this property builds a new RelayCommand, so each binding gets its
                // own instance; the command parameter is ignored.
                return new RelayCommand(param => OnOpenSupportWebsiteCommandExecute());
            }
        }
        #endregion

        #region View Bindings

        /// <summary>
        /// Returns the Product Type assembly name. Example: Tool.Automation
        /// </summary>
        public string Assembly
        {
            get
            {
                return _productInfo.Assembly;
            }
        }

        /// <summary> 
        /// Returns the support tools assembly names. Example: Tool.Automation
        /// </summary>
        /// <value>The supported tool types.</value>
        public IEnumerable<string> SupportedToolTypes { get; private set; }

        #endregion

        #endregion

        #region Constructors 

        /// <summary>
        ///  Initializes a new instance of the <see cref="AboutViewModel" /> class.
        /// </summary>
        public AboutViewModel()
            : base(null)
        {
            // This is a deferred LINQ query and is not materialized here. Each time the view
            // enumerates it, the tool manager's list is read again, projected to names, and null
            // names are dropped.
            SupportedToolTypes = ServiceLocator.ResolveType<IToolManager>().SupportedToolTypes.Select(x => x.Name).Where(x => x != null);
            _softwareUpdateManager = ServiceLocator.ResolveType<ISoftwareUpdateManager>();
            _uIVisualizerService = ServiceLocator.ResolveType<IUIVisualizerService>();
            _applicationMessageService = ServiceLocator.ResolveType<IApplicationMessageService>();

            CancelCommand = new Command(OnCloseViewExecute);
            CheckForUpdateCommand = new Command(OnCheckForUpdateCommandExecute);

            _productInfo = new ProductInfo();
        }

        #endregion

        #region Methods

        protected override void OnClosed(bool? result)
        {
            base.OnClosed(result);
        }

        private async void OnCloseViewExecute()
        {
            await CloseViewModel(true);
        }

        private async void OnCheckForUpdateCommandExecute()
        {
            // Both checks run before any dialog appears, so the slim result is already known when
            // deciding what follows the full-update dialog.
            var result = _softwareUpdateManager.CheckForNewUpdates();
            var slimResult = _softwareUpdateManager.CheckForSlimUpdates();
            if (result == UpdateType.UseMSI || result == UpdateType.UseWebOnly)
            {
                // A full update (UseMSI or UseWebOnly) comes first; a slim prompt can only follow
                // this dialog.
                var viewModel = new WebUpdateViewModel(new ProcessExecutor());

                bool? isWait = _uIVisualizerService.ShowDialog(viewModel);

                // If the dialog returns null, the flow ends here and no slim prompt is shown.
                if (isWait.HasValue)
                {
                    if (isWait.Value)
                    {
                        // A true result from the update dialog awaits App.ExitSingleInstance
                        // before the slim check below.
                        await App.ExitSingleInstance();
                    }
                    // Example: result UseMSI, slimResult SlimUpdate, and the user closes the web
                    // dialog without pressing download; the slim dialog is offered next. If
                    // download was pressed, it is not.
                    if (slimResult == UpdateType.SlimUpdate && !viewModel.IsDownloadPressed)
                    {
                        var slimViewModel = new SlimUpdateViewModel(new ProcessExecutor());

                        _uIVisualizerService.ShowDialog(slimViewModel);
                    }
                }
            }
            else if (slimResult == UpdateType.SlimUpdate)
            {
                // Reached when there is no full update but a slim one exists, so the slim dialog
                // opens directly.
                SlimUpdateViewModel viewModel = new(new ProcessExecutor());
                _uIVisualizerService.ShowDialog(viewModel);
            }
            else if (slimResult == UpdateType.None && result == UpdateType.None)
            {
                // Only when both checks return None does the user see the up-to-date message; any
                // other combination shows nothing.
                await _applicationMessageService.ShowInformation(LanguageLookup.GetString("UP_TO_DATE"), LanguageLookup.GetString("ZENMEREX_UPDATE"));
            }

        }

        private void OnOpenSupportWebsiteCommandExecute()
        {
            // The current user's email and full name become the sender of the draft.
            IApplicationAuthenticationProvider authenticationProvider =
                (IApplicationAuthenticationProvider)this.ServiceLocator.ResolveType(typeof(IApplicationAuthenticationProvider))!;
            // Create an email draft that can be viewed in the default email program. This allows the user to have full control of the email that they are sending to support.
            MailAddress from = new MailAddress(authenticationProvider.CurrentUser.Email, authenticationProvider.CurrentUser.FullName);
            // The constructor takes the sender as a string; From is then reassigned to the
            // MailAddress object itself.
            MailMessage message = new MailMessage(from.ToString(), "support@vendor.example");
            // The X-Unsent header marks the .eml as an unsent draft, so a mail program opens it
            // for editing.
            message.Headers.Add("X-Unsent", "1");
            message.IsBodyHtml = true;
            message.From = from;

            // Each call uses a fresh unique folder, created before Send, so the folder holds only
            // this message.
            var tempPath = FileUtils.GetUniqueTempPath();

            var client = new SmtpClient();
            Directory.CreateDirectory(tempPath);
            // SpecifiedPickupDirectory makes Send write the message as an .eml file into
            // PickupDirectoryLocation instead of contacting a server, so no host is set.
            client.DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory;
            client.PickupDirectoryLocation = tempPath;
            client.Send(message);

            // Single throws unless the folder contains exactly one file.
            var emlFile = Directory.GetFiles(tempPath).Single();

            // Only a path that passes validation with an .eml extension is launched; otherwise the
            // path is logged at debug level and nothing opens.
            if (SecurityValidationUtils.IsValidFilePath(emlFile, new[] { ".eml" }))
            {
                ProcessStartInfo processStartInfo = new ProcessStartInfo { FileName = emlFile };

                IProcessExecutor processExecutor = new ProcessExecutor();
                processExecutor.StartProcess(processStartInfo);
            }
            else
            {
                ZenmeRexLogger.Logger.LogDebug($"OnOpenSupportWebsiteCommandExecute - Invalid email file path: {emlFile}");
            }
        }
        #endregion
    }
}
