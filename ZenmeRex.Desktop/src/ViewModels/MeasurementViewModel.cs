/*
 * Backs the display of a single measurement: it loads a cached preview image and offers commands
 * to email, rename, edit, export and reveal the measurement file. The constructor reads the
 * measurement type once and fixes the edit, rename and export rights and the category from it.
 * Email rights are asked of the tool manager on every query. Each command first resolves the
 * measurement's file path and checks the file is on disk, raising the not-found event instead of
 * acting when it is missing. The preview is decoded lazily from the model's bytes into _preview.
 * Editing and UpdatePreview replace those bytes and call ReloadPreview, so the next read of
 * Preview decodes them again.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Catel.IoC;
using Catel.Services;
using ZenmeRex.Base.Interface;
using ZenmeRex.Desktop.Helpers;
using ZenmeRex.DevExpressTemplates;
using ZenmeRex.Language;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Interface;
using ZenmeRex.Services.ExportMeasurement;
using ZenmeRex.Services.ExportMeasurement.Default;
using ZenmeRex.Services.Messages;
using ZenmeRex.Services.ProcessExecutor.Default;
using ZenmeRex.Services.Tools;
using ZenmeRex.Utils;
using ZenmeRex.Utils.Interface;

namespace ZenmeRex.Desktop.ViewModels
{
    /// <summary>
    /// MeasurementViewModel class.
    /// </summary>
    public class MeasurementViewModel : BaseMeasurementViewModel
    {
        #region Fields
        private readonly IToolManager _toolManager;
        private readonly IUIVisualizerService _uiVisualizerService;
        private readonly IApplicationMessageService _messageService;
        private readonly bool _canEditMeasurement;
        private readonly bool _canRenameMeasurement;
        private readonly MeasurementCategory _measurementCategory;
        private readonly bool _canExportMeasurement;
        private readonly string _measurementGroupId;
        private readonly IApplicationAuthenticationProvider _authProvider;
        private readonly IMeasurementType _measurementType;
        private readonly IFileUtilInstance _fileUtilInstance;
        /// <summary>
        /// Not readonly because OnDispose drops this reference; after that the Preview getter finds
        /// no bytes and returns null.
        /// </summary>
        private IMeasurementRequiredOnly _measurementRequiredOnly;
        private readonly IAsyncUtilsSingleton _asyncUtilsSingleton;
        /// <summary>
        /// Cache for the Preview getter; null means the image has not been built yet, or there were
        /// no bytes to build it from.
        /// </summary>
        private BitmapSource _preview;
        #endregion

        #region Methods
        #region InternalCommands

        /// <summary>
        /// Releases the stream behind the cached image, clears the cache and raises
        /// PropertyChanged, so bound views read Preview again and it rebuilds from the current
        /// model bytes.
        /// </summary>
        private void ReloadPreview()
        {
            ((_preview as BitmapImage))?.StreamSource.Dispose();
            _preview = null;
            OnPropertyChanged(nameof(Preview));
        }
        #endregion

        #region PrivateMethods
        /// <summary>
        /// Called by Dispose() before base.Dispose() is called and only when disposing == true.
        /// </summary>
        /// <param name="disposing">If <c>true</c>, the object is currently being disposed.</param>
        /// <remarks>
        /// Implement this method from the IDisposable interface in Catel. By implementing this method
        /// the object will automatically support nested disposing. Of course, call 
        /// base.OnDispose when disposing is complete.
        /// </remarks>
        protected override void OnDispose(bool disposing)
        {

            ((_preview as BitmapImage))?.StreamSource.Dispose();
            // Clears the model's preview bytes as well as this view model's reference to the
            // model, so the image data is not held through either object after disposal.
            if (_measurementRequiredOnly != null)
            {
                _measurementRequiredOnly.Preview = null;
                _measurementRequiredOnly = null;
            }
            _preview = null;
            // The commands are nulled here, so nothing may execute them once the view model is
            // disposed.
            EmailMeasurement = null;
            EditMeasurement = null;
            MeasurementAssetName = null;
            MeasurementContainerPath = null;
            base.OnDispose(disposing);
        }
        #endregion
        #endregion
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="MeasurementViewModel" /> class.
        /// </summary>
        /// <param name="measurementRequiredOnly">The Measurement model.</param>
        public MeasurementViewModel(IMeasurementRequiredOnly measurementRequiredOnly) :
            this(measurementRequiredOnly, AsyncUtilsSingleton.Instance, FileUtilInstance.Instance)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MeasurementViewModel" /> class.
        /// </summary>
        /// <param name="measurementRequiredOnly">The Measurement model.</param>
        public MeasurementViewModel(IMeasurementRequiredOnly measurementRequiredOnly, IAsyncUtilsSingleton asyncUtilsSingleton,
            IFileUtilInstance fileUtilInstance) : base(measurementRequiredOnly)
        {
            // The single-argument constructor passes the shared AsyncUtilsSingleton and
            // FileUtilInstance instances here; this overload lets callers supply their own
            // file-existence and UI-thread helpers.
            _asyncUtilsSingleton = asyncUtilsSingleton;
            _fileUtilInstance = fileUtilInstance;

            _measurementRequiredOnly = measurementRequiredOnly;

            // Services are resolved once at construction time and kept for the view model's
            // lifetime.
            _toolManager = ServiceLocator.Default.ResolveType<IToolManager>();
            _authProvider = this.GetServiceLocator().ResolveType<IApplicationAuthenticationProvider>();
            _messageService = this.GetServiceLocator().ResolveType<IApplicationMessageService>();
            _uiVisualizerService = ServiceLocator.Default.ResolveType<IUIVisualizerService>();

            // Retrieve use/tool-level capabilties for measurements
            IMeasurementType measurementType =
                _measurementService.GetMeasurementTypeById(measurementRequiredOnly.MeasurementTypeId);
            // The type lookup must succeed, because its MeasurementCategory is read directly below
            // and a null type would make the constructor throw.
            _measurementType = measurementType;

            _canEditMeasurement = _toolManager.HasEditCapability(measurementType);
            _canRenameMeasurement = _toolManager.HasRenameCapability(measurementType);

            _measurementCategory = measurementType.MeasurementCategory;
            _canExportMeasurement = _toolManager.HasExportCapability(measurementType);

            // Copied once, so MeasurementGroupId keeps this value even if the model's group id
            // changes later.
            _measurementGroupId = measurementRequiredOnly.MeasurementGroupId;

            // Only this command is built with a can-execute predicate; the rename, edit, export
            // and open-path commands are built without one.
            EmailMeasurement = new RelayCommand(
            (param) =>
            {
                OnEmailMeasurementExecute();
            },
            (param) =>
            {
                return OnEmailMeasurementsCanExecute();
            });

            RenameMeasurement = new RelayCommand(
            (param) =>
            {
                OnRenameMeasurementExecute();
            });

            EditMeasurement = new RelayCommand(
            (param) =>
            {
                OnEditMeasurementExecute();
            });

            // The command parameter is forwarded unchanged and used as the measurement detail id
            // for the export dialog.
            ExportOneMeasurements = new RelayCommand(
            (param) =>
            {
                OnExportSingleMeasurementExecute(param);
            });

            // This check reads the MeasurementCategory property, which returns
            // _measurementCategory, so it must run after that field is set above. Example: a
            // DataRadioMeasurement flagged FcCloudMeasurement.Yes shows the asset; the same
            // category with any other flag, or any other category, hides it.
            if (MeasurementCategory == MeasurementCategory.DataRadioMeasurement &&
                _measurementRequiredOnly.FcCloudMeasurement == FcCloudMeasurement.Yes)
            {
                AssetVisibility = true;
            }
            else
            {
                AssetVisibility = false;
            }

            OpenFilePath = new RelayCommand(
                (param) =>
                {
                    OnOpenFilePathExecute();
                }
                );
        }
        /// <summary>
        /// Copied from the tool manager at the end of a successful edit, so it reflects only the
        /// most recent edit.
        /// </summary>
        public bool IsSaveRequested { get; set; }
        #endregion

        #region Properties

        /// <summary>
        /// Gets Measurement Group Id.
        /// </summary>
        public override string MeasurementGroupId
        {
            get { return _measurementGroupId; }
        }

        /// <summary>
        /// Gets Preview of measurement.
        /// </summary>
        public BitmapSource Preview
        {
            get
            {
                // The cached image is returned while it exists. If the bytes are null or empty,
                // nothing is cached and null is returned, so every later read tries again.
                if (_preview != null) return _preview;
                byte[] data = _measurementRequiredOnly?.Preview;

                try
                {
                    if (data != null && data.Length != 0)
                    {
                        MemoryStream memoryStream = new MemoryStream(data);
                        BitmapImage bitmap = new BitmapImage();
                        bitmap.BeginInit();
                        bitmap.StreamSource = memoryStream;
                        // OnLoad decodes the whole image during EndInit, and Freeze makes the
                        // bitmap immutable so it can be used from threads other than the one that
                        // built it.
                        bitmap.CacheOption = BitmapCacheOption.OnLoad;
                        bitmap.EndInit();
                        bitmap.Freeze();
                        _preview = bitmap;
                    }
                }
                catch (Exception)
                {
                    // Decoding failures fall back to the service's default preview. The using
                    // block may dispose the stream because OnLoad has already read all of it by
                    // the end of EndInit.
                    BitmapImage bitmap = new BitmapImage();
                    data = _measurementService.GenerateDefualtPreviewForAviMeasurement();
                    using (MemoryStream stream = new MemoryStream(data))
                    {
                        bitmap.BeginInit();
                        bitmap.StreamSource = stream;
                        bitmap.CacheOption = BitmapCacheOption.OnLoad;
                        bitmap.EndInit();
                    }
                    _preview = bitmap;
                }
                return _preview;
            }
        }

        /// <summary>
        /// Gets EmailMeasurements command.
        /// </summary>
        public ICommand EmailMeasurement { get; private set; }

        /// <summary>
        /// Gets OpenFilePath command.
        /// </summary>
        public ICommand OpenFilePath { get; set; }


        /// <summary>
        /// Gets EditMeasurement command.
        /// </summary>
        public RelayCommand EditMeasurement { get; private set; }
        
        /// <summary>
        /// Gets RenameMeasurement command.
        /// </summary>
        public ICommand RenameMeasurement { get; private set; }
        
        /// <summary>
        /// Gets ExportMeasurements command.
        /// </summary>
        public ICommand ExportOneMeasurements { get; private set; }

        /// <summary>
        /// Describes OnExport by SingleMeasurementExecute.
        /// </summary>
        public void OnExportSingleMeasurementExecute(object mesurementDetailId)
        {
            // Thermal images are ignored by this command, with no message shown.
            if (_measurementCategory != MeasurementCategory.ThermalImage)
            {
                if (!CheckIfMeasurementExists())
                {
                    RaiseMeasurementNotFoundEvent(this);
                    return;
                }

                ExportMeasurementViewModel exportVM;
                // Video measurements get the video export dialog with the id as a single string.
                // Every other category gets a one-element id list, with the last argument true
                // only for DataRadioMeasurement.
                if (MeasurementCategory.Equals(MeasurementCategory.Video))
                {
                    exportVM = new ExportVideoMeasurementViewModel(mesurementDetailId.ToString(),
                        new ExportVideoMeasurement(), false);
                }
                else
                {
                    exportVM = new ExportMeasurementViewModel(new List<string> { mesurementDetailId.ToString() },
                        new ExportMeasurement(), _measurementCategory == MeasurementCategory.DataRadioMeasurement);
                }
                // ShowDialog does not return until the dialog closes, so the export view model is
                // disposed only after the user is done with it.
                _uiVisualizerService.ShowDialog(exportVM);
                exportVM.Dispose();
            }
        }

        /// <summary>
        /// Stores the looked-up path in MeasFilePath as a side effect, then reports whether that
        /// file currently exists on disk.
        /// </summary>
        public override bool CheckIfMeasurementExists()
        {
            string measFilePath = string.Empty;
            measFilePath = _measurementService.RetriveMeasurementFilePathByMeasurementDetailId(_measurementDetailId);
            MeasFilePath = measFilePath;
            return _fileUtilInstance.FileExists(measFilePath);

        }
        /// <summary>
        /// Gets whether the measurement can be edited.
        /// </summary>
        public override bool CanEditMeasurement
        {
            get { return _canEditMeasurement; }
        }

        /// <summary>
        /// Gets whether the measurement can be emailed.
        /// </summary>
        public override bool CanEmailMeasurement
        {
            get
            {
                // A missing tool manager counts as no email capability; the email command's
                // can-execute check uses the same expression, so the two always agree.
                return _toolManager?.HasEmailCapability(_measurementType) ?? false;
            }
        }

        /// <summary>
        /// Gets whether the measurement can be renamed.
        /// </summary>
        public override bool CanRenameMeasurement
        {
            get { return _canRenameMeasurement; }
        }

        /// <summary>
        /// Gets whether the measurement can be exported.
        /// </summary>
        public override bool CanExportMeasurement
        {
            get { return _canExportMeasurement; }
        }

        public ICommand MeasurementClickCommand { get; set; }

        /// <summary>
        /// Gets the measurement Category.
        /// </summary>
        public override MeasurementCategory MeasurementCategory
        {
            get { return _measurementCategory; }
        }

        /// <summary>
        /// Describes Email Measurement Method.
        /// </summary>
        public async void OnEmailMeasurementExecute()
        {

            // As an async void method, it returns to the caller at the first await, while the
            // email dialog flow goes on.
            if (!CheckIfMeasurementExists())
            {
                RaiseMeasurementNotFoundEvent(this);
                return;
            }

            IMeasurementHeader measurementHeader = _measurementService.RetriveMeasurementHeaderByDetailId(_measurementDetailId);
            IMeasurementDetail measurementDetail = _measurementService.GetMeasurementDetailById(_measurementDetailId);
            // The header and detail are wrapped in one-element arrays so the email helper receives
            // a single measurement.
            EmailViewModelHelper emailHelper = new EmailViewModelHelper(new IMeasurementHeader[] { measurementHeader }, new IMeasurementDetail[] { measurementDetail });
            await emailHelper.InvokeEmailStatsDialogAsync();
        }

        /// <summary>
        /// Determines whether OnEmailMeasurements can execute.
        /// </summary>
        /// <returns>
        /// <c>true</c> if this instance can execute; otherwise, <c>false</c>.
        /// </returns>
        private bool OnEmailMeasurementsCanExecute()
        {
            return _toolManager?.HasEmailCapability(_measurementType) ?? false;
        }

        /// <summary>
        /// Describes Rename Measurement Method.
        /// </summary>
        public void OnRenameMeasurementExecute()
        {

            if (!CheckIfMeasurementExists())
            {
                RaiseMeasurementNotFoundEvent(this);
                return;
            }

            // The detail is fetched only after the existence check passes; its MeasFilePath is the
            // file the rename dialog works on.
            IMeasurementDetail measurementDetail = _measurementService.GetMeasurementDetailById(_measurementDetailId);

            var measurementRenameVM = new MeasurementRenameViewModel(measurementDetail.MeasFilePath,this,FileUtilInstance.Instance);
            ServiceLocator.Default.ResolveType<IUIVisualizerService>().ShowDialog(measurementRenameVM);
        }

        /// <summary>
        /// Describes Edit Measurement Method.
        /// </summary>
        public void OnEditMeasurementExecute(EditWindowTabSelection editWindowTabSelection = EditWindowTabSelection.None, IIsiImageWrapper thermalImageWrapper = null)
        {
            // The wait cursor is set on the UI thread. The finally block clears it on every exit
            // from the try, including the early return when the file is missing.
            _asyncUtilsSingleton.ExecuteOnUIThread(() => Mouse.OverrideCursor = Cursors.Wait);
            DateTime startTime = DateTime.Now;
            ZenmeRexLogger.Logger.LogWarning(
                "********************************* START *****************************************");
            ZenmeRexLogger.Logger.LogWarning($"Starting OnEditMeasurementExecute at Time {startTime.TimeOfDay}");
            try
            {
                #region Check if file physically available

                // The path is resolved from the model's MeasurementDetailId, whereas the other
                // commands use _measurementDetailId.
                string filePath =
                    _measurementService.RetriveMeasurementFilePathByMeasurementDetailId(_measurementRequiredOnly
                        .MeasurementDetailId);
                if (!_fileUtilInstance.FileExists(filePath))
                {
                    _asyncUtilsSingleton.ExecuteOnUIThread(() => Mouse.OverrideCursor = null);
                    RaiseMeasurementNotFoundEvent(this);
                    return;
                }

                #endregion Check if file physically available

                #region Open the file

                IMeasurementType measurementType =
                    _measurementService.GetMeasurementTypeById(_measurementRequiredOnly.MeasurementTypeId);
                // OnEmailMeasurementExecute is handed to the tool, so emailing from inside the
                // edit window uses this view model's existence check and email flow.
                _toolManager.EditMeasurement(measurementType, _measurementRequiredOnly, OnEmailMeasurementExecute,
                    editWindowTabSelection, thermalImageWrapper);

                #endregion Open the file

                #region Update Preview

                // After EditMeasurement returns, the asset name, container path and preview bytes
                // are read again from the service and model. ReloadPreview then drops the old
                // image so Preview decodes the new bytes.
                if (_measurementRequiredOnly != null)
                {
                    MeasurementAssetName = _measurementRequiredOnly.MeasurementAssetName;
                    MeasurementContainerPath = _measurementRequiredOnly.MeasurementContainerPath;
                    _measurementRequiredOnly.Preview =
                        _measurementService.GetMeasurementDetailPreviewById(_measurementDetailId);
                    ReloadPreview();
                }

                #endregion Update Preview

                // Set whether the measurement is saved or not after editing
                IsSaveRequested = _toolManager.IsSaveRequested;
            }
            catch (Exception ex)
            {
                // Any failure while opening or refreshing is logged and shown as a localized error
                // message rather than passed to the caller.
                ZenmeRexLogger.Logger.LogException("OnEditMeasurementExecute", ex);
                _messageService.Show(LanguageLookup.GetString("UNABLE_TO_PROCESS_FILE"),
                    LanguageLookup.GetString("STR_ERROR"), MessageButton.OKCancel, MessageImage.Error);
            }
            finally
            {
                _asyncUtilsSingleton.ExecuteOnUIThread(() => Mouse.OverrideCursor = null);
                // A full garbage collection is forced after every edit attempt, whether it
                // succeeded or failed.
                GC.Collect();
            }

            // This timing code is reached after a success or a handled exception. It is not
            // reached after the early return for a missing file, because that return leaves the
            // method once the finally block has run.
            var timeTaken = DateTime.Now - startTime;
            // Minutes and Seconds are components of the TimeSpan, not totals. For example, a
            // 75-second edit logs Minute 1 Seconds 15, and any whole hours are not shown.
            ZenmeRexLogger.Logger.LogWarning(
                $"Completed OnEditMeasurementExecute Minute : {timeTaken.Minutes} Seconds {timeTaken.Seconds}");
            ZenmeRexLogger.Logger.LogWarning(
                "********************************* END *****************************************");
        }
        /// <summary>
        /// This is the handler behind the OpenFilePath command; the file is selected in Explorer
        /// only when it exists, otherwise the not-found event is raised.
        /// </summary>
        public void OnOpenFilePathExecute()
        {
            string filePath =
                  _measurementService.RetriveMeasurementFilePathByMeasurementDetailId(_measurementDetailId);
            if (_fileUtilInstance.FileExists(filePath))
            {
                SelectFileInExplorer(filePath);
            }
            else
                RaiseMeasurementNotFoundEvent(this);
        }

        private void SelectFileInExplorer(string filePath)
        {
            ProcessExecutor processExecutor = new ProcessExecutor();
            // The path is wrapped in quotes so Explorer receives it as one argument even with
            // spaces. For example, C:\Data\my file.dat becomes /select, "C:\Data\my file.dat".
            ProcessStartInfo startInfo = new ProcessStartInfo("explorer.exe", "/select, \"" + filePath + "\"");
            processExecutor.StartProcess(startInfo);
        }
        /// <summary>
        /// Fetches preview bytes for the given id, which is not checked against this measurement's
        /// own id. It stores them on the model and drops the cached image, so the next Preview read
        /// shows them.
        /// </summary>
        public void UpdatePreview(string id)
        {
            _measurementRequiredOnly.Preview =
            _measurementService.GetMeasurementDetailPreviewById(id);
            ReloadPreview();
        }
        #endregion
    }
}
