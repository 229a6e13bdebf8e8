/*
 * Shows the desktop application's dialogs: styled modal message boxes, save and continue prompts
 * built on ShowSave, file and folder pickers, a busy indicator and a download progress dialog.
 * Every styled message box is built by MessageBoxCreation, which gives it the active window as
 * owner and the current close-button setting. A download runs ShowDownloadProgressViewModel, then
 * any number of update calls, then DownloadComplete, and all of these share
 * _downloadProgressViewModel and send their UI work through AsyncUtilsSingleton. If the user
 * closes the progress dialog first, the Closed handler unregisters the view and raises
 * DownloadCancelled instead.
 */
#region Using Directives

using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Threading;

using Catel;
using Catel.IoC;
using Catel.Services;

using ZenmeRex.Services.FeatureToggle;
using ZenmeRex.UserControls;
using WPFControls = System.Windows.Controls;


#endregion

namespace ZenmeRex.Desktop.Services.Default
{
	using Catel.MVVM;

	using Desktop.ViewModels.ProgressViewModels;
	using Desktop.Views.ProgressViews;

	#region namespace

	using ZenmeRex.UserControls.UserControls;
	using ZenmeRex.Utils;
    using ZenmeRex.Utils.Interface;
    using ZenmeRex.Services.Messages;
    using System.Windows.Input;

    using Application = System.Windows.Application;
    using MessageBox = ZenmeRex.UserControls.MessageBox;
    using PleaseWaitHelper = Catel.Windows.PleaseWaitHelper;

    #endregion namespace

    public class ApplicationMessageService : MessageService, IApplicationMessageService
	{
		private IUIVisualizerService _uiVisualizerService;
		private readonly IFeatureToggleService _featureToggleService;
		/// <summary>
		/// Set by ShowDownloadProgressViewModel and never cleared here, so after a completion or a
		/// close it still points at the last dialog's view model.
		/// </summary>
		private DownloadProgressViewModel _downloadProgressViewModel;
		private readonly IAsyncUtilsSingleton _asyncUtilsSingleton;
		/// <summary>
		/// Read each time a message box is built, so a change applies only to boxes created
		/// afterwards.
		/// </summary>
		private bool _isCloseButtonEnabled = true;

		public event EventHandler DownloadCancelled;

		public ApplicationMessageService(IDispatcherService dispatcherService)
			:
			base(dispatcherService)
		{
			// Both services are resolved from the Catel service locator while the object is being
			// built, so they must be registered before this service is created.
			this._uiVisualizerService = this.GetServiceLocator().ResolveType<IUIVisualizerService>();
			this._featureToggleService = this.GetServiceLocator().ResolveType<IFeatureToggleService>();
			this._asyncUtilsSingleton = AsyncUtilsSingleton.Instance;
		}

		private MessageBox MessageBoxCreation(string message, string caption, MessageButton messageButtons, MessageImage icon)
		{
			// GetParentWindow returns null when no window is active, and the box is then shown
			// without an owner.
			var res = this.GetParentWindow();
			var messageBox = new MessageBox
			{
				Title = !string.IsNullOrWhiteSpace(caption) ? caption : string.Empty,
				Message = !string.IsNullOrWhiteSpace(message) ? message : string.Empty,
				MessageButton = messageButtons,
				Owner = res,
				IsCloseButtonEnabled = this._isCloseButtonEnabled,
				ShowSystemMenuOnRightClick = false,
				MessageIcon = icon
			};

			return messageBox;
		}
		public void SetCursor(Cursor cursor)
		{
			Mouse.OverrideCursor = cursor;
		}
		public bool IsCloseButtonEnabled
		{
			get => this._isCloseButtonEnabled;
			set => this._isCloseButtonEnabled = value;
		}
		/// <summary>
		/// ShowDialog blocks until the box closes, so the returned task is already complete; a
		/// false or null dialog result maps to MessageResult.None.
		/// </summary>
		public override async Task<MessageResult> Show(string message, string caption = "", MessageButton messageButtons = MessageButton.OK, MessageImage icon = MessageImage.None)
		{
			MessageBox messageBox = this.MessageBoxCreation(message, caption, messageButtons, icon);

			if (messageBox.ShowDialog() == true)
			{
				return messageBox.MessageResult;
			}
			return MessageResult.None;
		}

		/// <summary>
		/// Unlike Show, this returns the box's MessageResult whatever ShowDialog reported, and it
		/// clears Owner after the box has closed.
		/// </summary>
		public async Task<MessageResult> ShowCloseDialog(string message, string caption, MessageButton messageButtons, MessageImage icon)
		{
			MessageBox messageBox = this.MessageBoxCreation(message, caption, messageButtons, icon);
			messageBox.ShowDialog();
			var messageResult = messageBox.MessageResult;
			messageBox.Owner = null;
			return messageResult;
		}

		/// <summary>
		/// Uses the WinForms dialog with multi-select on; a cancel gives an empty array rather than
		/// null.
		/// </summary>
		public string[] ShowFileDialog(string initialDirectory, string filter, string title)
		{
			OpenFileDialog openFileDialog = new OpenFileDialog();
			openFileDialog.InitialDirectory = initialDirectory;
			openFileDialog.Filter = filter;
			openFileDialog.Multiselect = true;
            openFileDialog.Title = title;
            return openFileDialog.ShowDialog() == DialogResult.OK ? openFileDialog.FileNames : new string[] { };
		}

		public MessageResult ShowContinueCancelMessage(SaveCancelMessageButton message, string folderPath = "")
		{
			ShowSave messageBox = null;
			// Only an empty string picks the message-only constructor; a null folderPath is not
			// equal to string.Empty, so it goes to the two-argument constructor.
			if (folderPath != string.Empty)
			{
				messageBox = new ShowSave(message, folderPath);
			}
			else
			{
				messageBox = new ShowSave(message);
			}

			if (messageBox.ShowDialog() == true)
			{
				return messageBox.MessageResult;
			}
			return MessageResult.None;
		}

		public MessageResult ShowContinueOpenFolderMessage(SaveCancelMessageButton message, string folderPath = "", string showMessage = null)
		{
			ShowSave messageBox = null;
			// Both branches use the three-argument constructor: an empty path passes string.Empty
			// and a null path passes null.
			if (folderPath != string.Empty)
			{
				messageBox = new ShowSave(message, folderPath, showMessage);
			}
			else
			{
				messageBox = new ShowSave(message, string.Empty, showMessage);
			}

			if (messageBox.ShowDialog() == true)
			{
				return messageBox.MessageResult;
			}
			return MessageResult.None;
		}

		public MessageResult ShowOpenFolderOrOpenReportMessage(SaveCancelMessageButton message, string folderPath = "", string showMessage = null)
		{
			ShowSave messageBox = new ShowSave(message, folderPath, showMessage);

			if (messageBox.ShowDialog() == true)
			{
				return messageBox.MessageResult;
			}
			return MessageResult.None;
		}

		public MessageResult ShowContinueOverWrite(SaveCancelMessageButton message, string folderPath = "", string showMessage = null)
		{
			ShowSave messageBox = null;

			messageBox = new ShowSave(message, folderPath, showMessage);

			if (messageBox.ShowDialog() == true)
			{
				return messageBox.MessageResult;
			}
			return MessageResult.None;
		}

		public void ShowPleaseWaitHelper(string message = "")
		{
			PleaseWaitHelper.Show(message);
		}

		public void HidePleaseWaitHelper()
		{
			PleaseWaitHelper.Hide();
		}

        /// <summary>
        /// The three typed helpers go through Show with an OK button and a fixed icon, so they get
        /// the same owner and close-button handling.
        /// </summary>
        public async override Task<MessageResult> ShowInformation(string message, string caption)
		{
			return await this.Show(message, caption, MessageButton.OK, MessageImage.Information);
		}

		public async override Task<MessageResult> ShowWarning(string message, string caption)
		{
			return await this.Show(message, caption, MessageButton.OK, MessageImage.Warning);
		}

		public async override Task<MessageResult> ShowError(string message, string caption)
		{
			return await this.Show(message, caption, MessageButton.OK, MessageImage.Error);
		}

        public override async Task<MessageResult> ShowError(Exception exception)
        {
            return await base.ShowError(exception);
        }

		private Window GetParentWindow()
		{
			Window res = null;
			try
			{
				// SingleOrDefault throws when more than one window reports IsActive, and the catch
				// then falls back to MainWindow.
				res = Application.Current.Windows.OfType<Window>().SingleOrDefault(x => x.IsActive);
			}
			catch
			{
				res = Application.Current.MainWindow;
			}

			return res;
		}

		public void RunWithRenderPriority(Action action)
		{
			if (action != null)
			{
				// Invoke is synchronous at ContextIdle priority, so the action waits until queued
				// higher-priority dispatcher work has been processed and the caller blocks until
				// it finishes; a null action does nothing.
				Application.Current.Dispatcher.Invoke(() =>
				{
					action();
				}, DispatcherPriority.ContextIdle);
			}
		}

		public string GetBrowseFilePath(string title, string filter)
		{
			// This WPF dialog returns a nullable bool, and a cancel gives null here, while the
			// WinForms helpers below return string.Empty.
			var dlg = new Microsoft.Win32.OpenFileDialog
			{
				Title = title,
				Filter = filter
            };

			// Display OpenFileDialog by calling ShowDialog method 
			var result = dlg.ShowDialog();

			// Get the selected file name 
			return result == true ? dlg.FileName : null;
        }

        public string OpenFolderBrowserDialog(String path)
        {
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            dialog.SelectedPath = path;
            return (dialog.ShowDialog() == DialogResult.OK) ? dialog.SelectedPath : String.Empty;
        }

        public string ShowSaveFileDialog(string exportPath, string extensionFilter, string fileName)
        {
            var dialog = new SaveFileDialog()
            {
                InitialDirectory = exportPath,
                Filter = extensionFilter,
				FileName = fileName
            };
            return (dialog.ShowDialog() == DialogResult.OK) ? dialog.FileName : string.Empty;
        }

        public string OpenFileDialog(string filter)
        {
            var dialog = new OpenFileDialog()
            {
                Filter = filter
            };
            return (dialog.ShowDialog() == DialogResult.OK) ? dialog.FileName : string.Empty;
        }

		/// <summary>
		/// ShowDialog blocks, so the task completes before it is returned; the file count and
		/// location are passed to ShowSave for display.
		/// </summary>
		public async Task<MessageResult> ShowDeleteConfirmationMessage(SaveCancelMessageButton message, int numberOfFilesToDelete, string location)
		{
			ShowSave messageBox = new ShowSave(message, numberOfFilesToDelete, location);
			if (messageBox.ShowDialog() == true)
			{
				return messageBox.MessageResult;
			}
			return MessageResult.None;
		}


		#region DownloadProgressViewModel
        public void ShowDownloadProgressViewModel()
		{
			// This mapping is removed again by DownloadComplete or by
			// DownloadProgressViewModelClosed.
			this._uiVisualizerService.Register(typeof(DownloadProgressViewModel), typeof(DownloadProgressView), true);
			this._downloadProgressViewModel = new DownloadProgressViewModel();
			// The handler is attached before the dialog is shown so that a close by the user is
			// caught.
			this._downloadProgressViewModel.Closed += this.DownloadProgressViewModelClosed;
			this._asyncUtilsSingleton.ExecuteAsyncOnUIThread(() =>
			{
				this._uiVisualizerService.ShowDialog(this._downloadProgressViewModel);
			});
		}

		public void UpdateDownloadInformation(string information)
		{			
			this._asyncUtilsSingleton.ExecuteAsyncOnUIThread(() =>
			{
				// The null check runs inside the queued callback, so updates sent before any
				// dialog exists are dropped.
				if (this._downloadProgressViewModel != null)
				{
					this._downloadProgressViewModel.Information = information;
				}
			});
		}

		public void UpdateDownloadProgress(int progress)
		{
			this._asyncUtilsSingleton.ExecuteAsyncOnUIThread(() =>
			{
				if (this._downloadProgressViewModel != null)
				{
					this._downloadProgressViewModel.CurrentValue = progress;
				}
			});
		}

		public void DownloadComplete()
		{
			this._asyncUtilsSingleton.ExecuteAsyncOnUIThread(() =>
			{
				if (this._downloadProgressViewModel != null)
				{
					// The handler is detached before CloseViewModel so that closing the dialog
					// from code does not go through DownloadProgressViewModelClosed and raise
					// DownloadCancelled.
					this._downloadProgressViewModel.Closed -= this.DownloadProgressViewModelClosed;
					if (this._downloadProgressViewModel.IsClosed == false)
					{
						this._downloadProgressViewModel.CloseViewModel(true);
					}
					this._uiVisualizerService.Unregister(typeof(DownloadProgressViewModel));
				}
			});
		}

		private void DownloadProgressViewModelClosed(object sender, ViewModelClosedEventArgs e)
		{
			this._asyncUtilsSingleton.ExecuteAsyncOnUIThread(() =>
			{
				if (this._downloadProgressViewModel != null)
				{
					this._downloadProgressViewModel.Closed -= this.DownloadProgressViewModelClosed;
					this._uiVisualizerService.Unregister(typeof(DownloadProgressViewModel));
				}
				// Raised with null event args, and raised even when no view model was ever
				// created.
				this.DownloadCancelled?.Invoke(this, null);
			});
		}
		#endregion
	}
}
