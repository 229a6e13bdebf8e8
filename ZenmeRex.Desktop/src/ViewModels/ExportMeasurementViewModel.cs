namespace ZenmeRex.Desktop.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Windows.Input;

    using Catel.MVVM;
    using Catel.Services;

    using Selmetra.Thermography.IRAccess;
    using Selmetra.Thermography.SmartView.Components;

    using ZenmeRex.Language;
    using ZenmeRex.ModelEntities.Measurements;
    using ZenmeRex.Services.ExportMeasurement;
    using ZenmeRex.Utils;
    using ZenmeRex.Logger;

    using ImageType = ZenmeRex.ModelEntities.ImageType;

    /// <summary>
    /// This class contains properties, commands and logic for the Esport Measurement view model.
    /// </summary>
    public class ExportMeasurementViewModel : ExportMeasurementViewModelBase
    {
        /// <summary>
        /// The export image initial
        /// </summary>
        protected const int EXPORTIMAGE_INITIAL = 0;

        /// <summary>
        /// The export image aborted
        /// </summary>
        protected const int EXPORTIMAGE_ABORTED = -2;

        /// <summary>
        /// The export image success
        /// </summary>
        private const int EXPORTIMAGE_SUCCESS = 1;

        /// <summary>
        /// The export image failure
        /// </summary>
        private const int EXPORTIMAGE_FAILURE = -1;

        /// <summary>
        /// The format image width
        /// </summary>
        private const int IMAGE_WIDTH = 640;

        /// <summary>
        /// The format image height
        /// </summary>
        private const int IMAGE_HEIGHT = 480;

        /// <summary>
        /// The jpg_ format
        /// </summary>
        private const string JPG_Format = "*.jpg";

        /// <summary>
        /// The image prefix
        /// </summary>
        private const string IMAGE_PREFIX = "Image";

        /// <summary>
        /// The data prefix
        /// </summary>
        private const string DATA_PREFIX = "Data";

        /// <summary>
        /// The space
        /// </summary>
        private const string SPACE = " ";

        /// <summary>
        /// The vendor name
        /// </summary>
        private const string SELMETRA = "ZENTRIX";

        /// <summary>
        ///  image format selected item
        /// </summary>
        private string _imageFormatSelectedItem;

        /// <summary>
        /// image type selected item
        /// </summary>
        private ZenmeRex.ModelEntities.ImageType _imageTypeSelectedItem;

        /// <summary>
        ///  export measurement title
        /// </summary>
        private string _exportMeasurementTitle;

        /// <summary>
        /// The data hint
        /// </summary>
        private string _dataHint;

        /// <summary>
        /// The image format item source
        /// </summary>
        private readonly List<string> _imageFormatItemSource = new List<string>
        {
            "Bitmap (*.bmp, *.dib)",
            "GIF (*.gif)",
            "JPEG ( *.jpg)",
            "PNG (*.png)",
            "TIFF (*.tif, *.tiff)"
        };

        /// <summary>
        /// ImageTypeItemSource field
        /// </summary>
        private readonly List<ZenmeRex.ModelEntities.ImageType> _imageTypeItemSource = new List<ModelEntities.ImageType>
        {
            ModelEntities.ImageType.ViewSettings,
            ModelEntities.ImageType.InfraredOnly,
            ModelEntities.ImageType.VisibleLightOnly
        };

        /// <summary>
        /// The format dictionary
        /// </summary>
        private readonly IDictionary<string, ImageFormat> _formatDictionary = new Dictionary<string, ImageFormat>
        {
            { "*.bmp", ImageFormat.Bmp },
            { "*.gif", ImageFormat.Gif },
            { "*.jpg", ImageFormat.Jpeg },
            { "*.png", ImageFormat.Png },
            { "*.tif", ImageFormat.Tiff }
        };

        /// <summary>
        /// The standard image format
        /// </summary>
        protected ImageFormat _standardImageFormat = ImageFormat.Jpeg;

        /// <summary>
        /// The image format
        /// </summary>
        protected string _imageFormat = JPG_Format;

        /// <summary>
        /// The result
        /// </summary>
        private MessageResult result = MessageResult.No;

        /// <summary>
        /// The measurement data prefix
        /// </summary>
        private string _measurementDataPrefix = DATA_PREFIX;

        /// <summary>
        /// The is include time stamp
        /// </summary>
        private bool _isIncludeTimeStamp;

        /// <summary>
        /// The is include scale
        /// </summary>
        private bool _isIncludeScale;

        /// <summary>
        /// The ISI image list
        /// </summary>
        private List<IsiImage> isiImageList;

        /// <summary>
        /// The temperature format item source
        /// </summary>
        protected IDictionary<string, string> _temperatureFormatItemSource = new Dictionary<string, string>
        {
            { "Comma separated (*.csv)", ".csv" },
            { "Excel (*.xls)", ".xls" }
        };

        /// <summary>
        /// The measurement detail collection
        /// </summary>
        private readonly IEnumerable<IMeasurementDetail> _measurementDetailCollection;

        /// <summary>
        /// The export measurement
        /// </summary>
        private readonly IExportMeasurement _exportMeasurement;

        /// <summary>
        /// The image selected
        /// </summary>
        private bool _imageSelected = true;

        /// <summary>
        /// The is inlude marker
        /// </summary>
        private bool _isInludeMarker = false;

        /// <summary>
        /// The is markers only
        /// </summary>
        private bool _isMarkersOnly = false;

        /// <summary>
        /// The  is thermal image
        /// </summary>
        private bool _isThermalImage;

        /// <summary>
        /// Override of the GetExportOptions.
        /// </summary>
        /// <returns>Dicionary representing all the available data export options.</returns>
        protected override ICollection<string> GetExportOptions()
        {
            // The keys are the captions shown to the user; RunExportAction looks the chosen
            // caption up in the same dictionary to get the file extension, so a caption changed
            // here must stay a key there.
            return this._temperatureFormatItemSource.Keys;
        }

        /// <summary>
        /// Override for th OkCommand.
        /// </summary>
        protected async override void OkCommandExecute()
        {
            // A fresh list on every run, so images loaded by an earlier export are not exported or
            // unloaded twice.
            this.isiImageList = new List<IsiImage>();
            // The window stays disabled while the export runs on a background thread, so settings
            // cannot change halfway through the export.
            this.WindowEnabled = false;
            this._messageService.SetCursor(Cursors.Wait);

            // Calling export action from backend thread
            string resultString;
            try
            {
                resultString = await AsyncUtils.ExecuteAsync(() => { return this.RunExportAction(); });
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException(e.Message, e);
                this._messageService.SetCursor(null);
                this.WindowEnabled = true;
                return;
            }

            // Cursor and window are restored before the result message is shown, so the user can
            // read and dismiss it.
            this._messageService.SetCursor(null);
            this.WindowEnabled = true;
            this.ShowExportResult(resultString);

            // The dialog closes after every export that returns a result, whether it succeeded,
            // failed or was aborted.
            await this.CloseViewModel(true);
        }

        /// <summary>
        /// Runs the export action.
        /// </summary>
        /// <returns> Export operation result. </returns>
        private string RunExportAction()
        {
            string result;

            // A measurement whose file fails to load is skipped, so the list can hold fewer images
            // than the title count shows.
            foreach (var measurementDetail in this._measurementDetailCollection)
            {
                var newImage = ImageLoader.LoadImage(measurementDetail.MeasFilePath);
                if (newImage != null)
                {
                    this.isiImageList.Add(newImage);
                }
            }

            if (this._imageSelected)
            {
                // Normal is the fallback, so any ImageType besides ThermalImage and Visual exports
                // as a normal fusion image.
                var fusionImageType = FusionImageType.Composite;
                if (this.ImageTypeSelectedItem == ImageType.InfraredOnly)
                {
                    fusionImageType = FusionImageType.InfraRed;
                }
                else if (this.ImageTypeSelectedItem == ImageType.VisibleLightOnly)
                {
                    fusionImageType = FusionImageType.VisibleLight;
                }

                // Substring(1) drops the leading "*" of the pattern, so "*.jpg" is passed as
                // ".jpg".
                result = this._exportMeasurement.ExportAllMeasurements(
                    this.isiImageList,
                    this._measurementExportLocation,
                    this._imageFormat.Substring(1),
                    this._standardImageFormat,
                    fusionImageType,
                    this._isIncludeTimeStamp,
                    this._isIncludeScale,
                    this.ProcessOverWrite);
            }
            else
            {
                // The chosen caption is used as the key, for example "Excel (*.xls)" gives ".xls";
                // a caption not in the dictionary throws KeyNotFoundException.
                result = this._exportMeasurement.ExportTemperatureData(
                    this.isiImageList,
                    this._measurementExportLocation,
                    this._temperatureFormatItemSource[this._temperatureFormatSelectedItem],
                    ",",
                    this._isInludeMarker,this._isMarkersOnly,
                    this.ProcessOverWrite);
            }

            // unload IsiImages that just got opened
            foreach (var img in this.isiImageList)
            {
                // Each unload is tried on its own, so one failure does not keep the remaining
                // images loaded.
                try
                {
                    ImageLoader.UnloadImage(img);
                }
                catch
                {
                    ZenmeRexLogger.Logger.LogWarning("Unable to unload Isi Image");
                }
            }

            return result;
        }

        /// <summary>
        /// Processes the over write.
        /// </summary>
        /// <param name="outputFilename">The output filename.</param>
        /// <returns>int 0/-1/-2.</returns>
        protected int ProcessOverWrite(string outputFilename)
        {
            // Callback for each existing output file. It returns 0 when the old file was deleted
            // and the write may go on, -2 when the user declined, and -1 when the delete failed or
            // the dialog returned any other result.
            var returnCode = EXPORTIMAGE_INITIAL;
            var sb = new StringBuilder(LanguageLookup.GetString("FILES_OVERWRITE_CONFIRMATION"));

            // get message result
            this.result = this._messageService.ShowContinueOverWrite(SaveCancelMessageButton.OkCancel, string.Empty, sb.ToString());

            // yes would mean replace it.
            var shouldSave = false;
            if (this.result == MessageResult.Yes)
            {
                shouldSave = true;
            }

            if (shouldSave)
            {
                try
                {
                    // The existing file is deleted first, so the export writes to a path that is
                    // free.
                    File.Delete(outputFilename);
                }
                catch (Exception e)
                {
                    ZenmeRexLogger.Logger.LogException(e.Message, e);
                    // A failed delete is logged and reported as -1, and the exception does not
                    // reach the export service.
                    returnCode = EXPORTIMAGE_FAILURE;
                }
            }
            else if (this.result == MessageResult.No)
            {
                returnCode = EXPORTIMAGE_ABORTED;
            }
            else
            {
                returnCode = EXPORTIMAGE_FAILURE;
            }

            return returnCode;
        }

        /// <summary>
        /// Prepares the export measurement title.
        /// </summary>
        private void PrepareExprotMeasurementTitle()
        {
            // Example: "Export 3 Images", built from the localized words and the count of selected
            // measurements.
            var sb = new StringBuilder(LanguageLookup.GetString("EXPORT"));
            sb.Append(SPACE);
            // The collection is null when the parameterless constructor is used, so this method is
            // only called by the constructors that fill it.
            sb.Append(this._measurementDetailCollection.Count().ToString());
            sb.Append(SPACE);
            sb.Append(LanguageLookup.GetString("IMAGES"));
            this.ExportMeasurementTitle = sb.ToString();
        }

        /// <summary>
        /// Prepares the measurement data hint.
        /// </summary>
        /// <returns>String containing the image hint.</returns>
        private string PrepareMeasurementDataHint()
        {
            // The localized lead text is followed by the prefix, the number pattern and a closing
            // bracket, for example the lead text then "Data" plus the number pattern plus ")".
            var sb = new StringBuilder(LanguageLookup.GetString("DATA_WILL_BE_APPENDED_WITH_LEADING_NUMBERS"));
            sb.Append(this._measurementDataPrefix);
            sb.Append(IMAGE_PREFIX_NUMBER);
            sb.Append(")");
            return sb.ToString();
        }

        /// <summary>
        /// Initializes the common data.
        /// </summary>
        private void IntializeCommonData()
        {
            this._measurementImagePrefix = IMAGE_PREFIX;
            this._imageHint = this.PrepareMeasurementHint();
            this._dataHint = this.PrepareMeasurementDataHint();
            // Index 2 is the JPEG entry, which matches the defaults _imageFormat "*.jpg" and
            // _standardImageFormat Jpeg; reordering the list breaks that match.
            this._imageFormatSelectedItem = this._imageFormatItemSource[2];
            this._imageTypeSelectedItem = this._imageTypeItemSource[0];
            // FirstOrDefault takes the first key added, the CSV entry.
            this._temperatureFormatSelectedItem = this._temperatureFormatItemSource.Keys.FirstOrDefault();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExportMeasurementViewModel" /> class.
        /// </summary>
        /// <param name="selectedItems">The selected items.</param>
        /// <param name="exportMeasurement">The export measurement.</param>
        public ExportMeasurementViewModel(IList<string> selectedItems, IExportMeasurement exportMeasurement)
            : base(null)
        {
            // The base constructor runs first, so _measurementService must already be set by the
            // base class when this line runs.
            this._measurementDetailCollection =
                this._measurementService.RetrieveMeasurementDetailsByDetailIds(selectedItems);

            this._exportMeasurement = exportMeasurement;
            this.PrepareExprotMeasurementTitle();
            this.IntializeCommonData();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExportMeasurementViewModel" /> class.
        /// </summary>
        public ExportMeasurementViewModel()
            : base(null)
        {
            this.IntializeCommonData();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExportMeasurementViewModel"/> class.
        /// </summary>
        /// <param name="selectedItems">The selected items.</param>
        /// <param name="exportMeasurement">The export measurement.</param>
        /// <param name="isThermalImage">if set to <c>true</c> [is thermal image].</param>
        public ExportMeasurementViewModel(IList<string> selectedItems, IExportMeasurement exportMeasurement, bool isThermalImage)
            : base(null)
        {
            this._measurementDetailCollection =
                this._measurementService.RetrieveMeasurementDetailsByDetailIds(selectedItems);

            this._exportMeasurement = exportMeasurement;
            this.PrepareExprotMeasurementTitle();
            this.IntializeCommonData();
            // The flag is set after IntializeCommonData, so the type list is filtered only when
            // ImageTypeItemSource is read.
            this._isThermalImage = isThermalImage;
        }

        /// <summary>
        /// Gets or sets the measurement data prefix.
        /// </summary>
        /// <value>The measurement image prefix.</value>
        public string MeasurementDataPrefix
        {
            get
            {
                return this._measurementDataPrefix;
            }

            set
            {
                this._measurementDataPrefix = value;
                // Assigning through DataHint raises a change notification, so the hint text shown
                // stays in step with the prefix.
                this.DataHint = this.PrepareMeasurementDataHint();
            }
        }

        /// <summary>
        /// Gets or sets the image format selected item.
        /// </summary>
        /// <value>
        /// The image format selected item.
        /// </value>
        public string ImageFormatSelectedItem
        {
            get
            {
                return this._imageFormatSelectedItem;
            }

            set
            {
                this._imageFormatSelectedItem = value;
                // The first dictionary key found inside the caption wins, for example "TIFF
                // (*.tif, *.tiff)" contains "*.tif". A caption with no matching key leaves the
                // previous format unchanged.
                foreach (var key in this._formatDictionary.Keys)
                {
                    if (this._imageFormatSelectedItem.Contains(key))
                    {
                        this._imageFormat = key;
                        this._standardImageFormat = this._formatDictionary[key];
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the image type selected item.
        /// </summary>
        /// <value>
        /// The image type selected item.
        /// </value>
        public ImageType ImageTypeSelectedItem
        {
            get
            {
                return this._imageTypeSelectedItem;
            }

            set
            {
                this._imageTypeSelectedItem = value;
            }
        }

        /// <summary>
        /// Gets or sets the data hint.
        /// </summary>
        /// <value>
        /// The data hint.
        /// </value>
        public string DataHint
        {
            get
            {
                return this._dataHint;
            }

            set
            {
                this._dataHint = value;
                this.RaisePropertyChanged("DataHint");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is include time stamp.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is include time stamp; otherwise, <c>false</c>.
        /// </value>
        public bool IsIncludeTimeStamp
        {
            get
            {
                return this._isIncludeTimeStamp;
            }

            set
            {
                this._isIncludeTimeStamp = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is include scale.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is include scale; otherwise, <c>false</c>.
        /// </value>
        public bool IsIncludeScale
        {
            get
            {
                return this._isIncludeScale;
            }

            set
            {
                this._isIncludeScale = value;
            }
        }

        /// <summary>
        /// Gets the image format item source.
        /// </summary>
        /// <value>
        /// The image format item source.
        /// </value>
        public List<string> ImageFormatItemSource
        {
            get
            {
                return this._imageFormatItemSource;
            }
        }

        /// <summary>
        /// Gets the image type item source.
        /// </summary>
        /// <value>
        /// The image type item source.
        /// </value>
        public List<ImageType> ImageTypeItemSource
        {
            get
            {
                // The getter changes the shared list: it removes ThermalImage when the flag is
                // false and puts it back at the end when the flag is true, so the order after a
                // re-add differs from the order it was built in.
                if (!this._isThermalImage)
                {
                    this._imageTypeItemSource.Remove(ImageType.InfraredOnly);
                }
                else
                {
                    if (!this._imageTypeItemSource.Contains(ImageType.InfraredOnly))
                    {
                        this._imageTypeItemSource.Add(ImageType.InfraredOnly);
                    }
                }

                return this._imageTypeItemSource;
            }
        }

        /// <summary>
        /// Gets or sets the export measurement title.
        /// </summary>
        /// <value>
        /// The export measurement title.
        /// </value>
        public string ExportMeasurementTitle
        {
            get
            {
                return this._exportMeasurementTitle;
            }

            set
            {
                this._exportMeasurementTitle = value;
                this.RaisePropertyChanged("ExportMeasurementTitle");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [image selected].
        /// </summary>
        /// <value>
        /// <c>true</c> if [image selected]; otherwise, <c>false</c>.
        /// </value>
        public bool ImageSelected
        {
            get
            {
                return this._imageSelected;
            }

            set
            {
                this._imageSelected = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is inlude marker.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is inlude marker; otherwise, <c>false</c>.
        /// </value>
        public bool IsInludeMarker
        {
            get { return this._isInludeMarker; }
            set
            {
                this._isInludeMarker = value;
                if (!this._isInludeMarker)
                {
                    // Clearing Include Marker also clears Markers Only, so Markers Only can never
                    // be on by itself.
                    this.IsMarkersOnly = false;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is markers only.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is markers only; otherwise, <c>false</c>.
        /// </value>
        public bool IsMarkersOnly
        {
            get { return this._isMarkersOnly; }
            set
            {
                this._isMarkersOnly = value;
                this.RaisePropertyChanged("IsMarkersOnly");
            }
        }

        /// <summary>
        ///  gets or sets is thermal image.
        /// </summary>
        /// <value>
        /// The is thermal image.
        /// </value>
        public bool IsThermalImage
        {
            get
            {
                return this._isThermalImage;
            }

            set
            {
                this._isThermalImage = value;
                this.RaisePropertyChanged("IsThermalImage");
            }
        }

        /// <summary>
        /// Disposes this view model.
        /// </summary>
        public override void Dispose()
        {
        }
    }
}
