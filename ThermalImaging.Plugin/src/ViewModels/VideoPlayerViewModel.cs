/*
 * Backs a video player view with a measurement's file URI and a rotation angle. The starting angle
 * is read from the measurement's metadata XML. The rotate commands move the angle in 90-degree
 * steps and keep it within 0 to 359. The save command asks for confirmation, writes the angle back
 * into that XML, and stores it through the measurement service. The message and measurement
 * services come from the service locator in the constructor, and Dispose clears the video source.
 */
using Catel.IoC;
using Catel.Services;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.Services.Measurements;
using ZenmeRex.Services.Messages;
using ZenmeRex.Utils;
using ZenmeRex.Utils.Interface;
using ZenmeRex.Logger;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Xml;
using ZenmeRex.Language;

namespace ThermalImaging.Plugin.ViewModels
{
    public class VideoPlayerViewModel : ThermalImagingPluginViewModelBase, IDisposable
    {
        private int _rotateAngle;
        private Uri _videoSource;
        private readonly IMeasurementDetail _measurementDetail;
        private readonly IApplicationMessageService _messageService;
        private readonly IMeasurementService _measurementService;
        private readonly IAsyncUtilsSingleton _asyncUtilsSingleton;
        private const int MAXANGLE = 360;
        private const int ROTATIONANGLE_CONST = 90;
        private const string ROTATIONANGLETEXT = "rotationangle";

        /// <summary>
        /// Uses the shared AsyncUtilsSingleton instance for UI-thread dispatch.
        /// </summary>
        public VideoPlayerViewModel(IMeasurementDetail measurementDetail) : this(measurementDetail, AsyncUtilsSingleton.Instance) { }

        public VideoPlayerViewModel(IMeasurementDetail measurementDetail, IAsyncUtilsSingleton asyncUtilsSingleton)
        {
            // Both the video source and the starting angle come from the detail, so a null one is
            // rejected before anything else.
            if (measurementDetail == null) throw new InvalidOperationException();
            _asyncUtilsSingleton = asyncUtilsSingleton;
            _measurementDetail = measurementDetail;

            _messageService = this.GetServiceLocator().ResolveType<IApplicationMessageService>();
            _measurementService = this.GetServiceLocator().ResolveType<IMeasurementService>();

            RotateRightCommand = new RelayCommand(param => ExecuteRotateRight());
            RotateLeftCommand = new RelayCommand(param => ExecuteRotateLeft());
            OnLoaded = new RelayCommand(param => OnLoadedExecute());
            SaveCommand = new AsyncRelayCommand(param => SaveCommandMethod());
            // The Uri constructor throws if MeasFilePath is null or not a valid absolute URI or
            // path.
            VideoSource = new Uri(_measurementDetail.MeasFilePath);
            // Missing or unreadable metadata gives 0, and the stored value is taken as is, without
            // being brought into the 0 to 359 range.
            RotationAngle = GetRotationAngleFromXml(_measurementDetail.MetaData);
        }

        public AsyncRelayCommand SaveCommand { get; set; }
        public ICommand RotateRightCommand { get; set; }
        public ICommand RotateLeftCommand { get; set; }
        public ICommand OnLoaded { get; set; }

        /// <summary>
        /// Rotation angle for image data object.
        /// </summary>
        public int RotationAngle
        {
            get { return _rotateAngle; }
            set
            {
                // Notifies on every assignment, even when the value is unchanged, so one rotation
                // raises the notification more than once.
                _rotateAngle = value;
                this.RaisePropertyChanged(nameof(RotationAngle));
            }
        }
        public Uri VideoSource
        {
            get { return _videoSource; }
            set
            {
                _videoSource = value;
                this.RaisePropertyChanged(nameof(VideoSource));
            }
        }

        private void ExecuteRotateLeft()
        {
            try
            {
                // Example: 0 - 90 = -90, which SetRotationAngle turns into 270.
                RotationAngle -= ROTATIONANGLE_CONST;
                SetRotationAngle();
            }
            catch (Exception ex)
            {
                // Errors here are logged and swallowed, while the right rotation logs and
                // rethrows.
                ZenmeRexLogger.Logger.LogException(nameof(ExecuteRotateLeft), ex);
            }
        }

        private void OnLoadedExecute()
        {
            // Clears any application-wide cursor override on the UI thread once the view has
            // loaded.
            _asyncUtilsSingleton.ExecuteOnUIThread(() => { Mouse.OverrideCursor = null; } );
        }

        private void ExecuteRotateRight()
        {
            try
            {
                // Example: 270 + 90 = 360, which SetRotationAngle turns into 0.
                RotationAngle += ROTATIONANGLE_CONST;
                SetRotationAngle();
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException(nameof(ExecuteRotateRight), ex);
                // The exception goes on to whoever invoked the command.
                throw;
            }
        }

        private void SetRotationAngle()
        {
            // C# % keeps the sign of the dividend, e.g. -450 % 360 = -90, so the check below adds
            // 360 to give 270.
            RotationAngle = RotationAngle % MAXANGLE;
            //In negative value of RotationAngle convert it to +ve.
            if (RotationAngle < 0)
                RotationAngle += MAXANGLE;
        }

        /// <summary>
        /// Uses the first rotationangle element found anywhere in the document. A missing element
        /// makes the indexer return null. That, non-numeric text or malformed XML each throw, and
        /// every such failure is logged and turns into 0.
        /// </summary>
        private int GetRotationAngleFromXml(string xmlData)
        {
            try
            {
                XmlDocument xmlDoc = SerializationUtils.LoadXml(xmlData);
                XmlNodeList xmlNodesList = xmlDoc.GetElementsByTagName(ROTATIONANGLETEXT);
                return Convert.ToInt32(xmlNodesList[0].InnerText);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException(nameof(GetRotationAngleFromXml), ex);
                return 0;
            }

        }

        /// <summary>
        /// Replaces the text of the first rotationangle element and returns the whole document
        /// serialized again. On any failure it returns the input unchanged, so a save then stores
        /// the old metadata.
        /// </summary>
        private string UpdateXmlWithNewAngle(string xmlData, int angle)
        {
            try
            {
                XmlDocument xmlDoc = SerializationUtils.LoadXml(xmlData);
                XmlNodeList xmlNodesList = xmlDoc.GetElementsByTagName(ROTATIONANGLETEXT);
                xmlNodesList[0].InnerText = angle.ToString();
                return xmlDoc.InnerXml;
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException(nameof(UpdateXmlWithNewAngle), ex);
                return xmlData;
            }

        }

        private async Task SaveCommandMethod()
        {
            try
            {
                // Nothing is written unless the user answers Yes.
                var confirmSave = await _messageService.Show(LanguageLookup.GetString("DO_YOU_WANT_TO_SAVE_CHANGES"), LanguageLookup.GetString("SAVE_CHANGES"), MessageButton.YesNo);
                if (confirmSave == MessageResult.Yes)
                {
                    // The in-memory detail is updated before the service call, so if the service
                    // call throws, the object already holds the new XML while storage does not.
                    _measurementDetail.MetaData = UpdateXmlWithNewAngle(_measurementDetail.MetaData, RotationAngle);
                    _measurementService.UpdateMeasurementDetailMetaDataById(_measurementDetail.MeasDetailId, _measurementDetail.MetaData);
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException(nameof(SaveCommandMethod), ex);
            }
        }
        public void Dispose()
        {
            // Setting null raises the VideoSource change notification, so bindings see the source
            // cleared.
            VideoSource = null;
        }
    }
}
