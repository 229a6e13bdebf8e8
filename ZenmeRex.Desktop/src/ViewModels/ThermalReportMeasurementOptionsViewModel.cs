/*
 * Holds the on/off choices for what a thermal report shows: annotations, notes, images, a marker
 * statistics table and an image information table, each with its own fields. SetParams copies
 * every choice from an AdvanceReportMeasurementOptions object into the bool properties and keeps
 * that object for MeasurementOptions. Each report-content setter stores its value, raises
 * PropertyChanged under its own name, and then fires RaiseMeasurementOptionsChangedEvent with a
 * section key string as the sender. A listener can therefore re-render just the report section
 * named by the key. Loading options through SetParams fires that event once for each copied
 * property, in the order SetParams lists them.
 */
using System;
using ZenmeRex.Base.Default;
using ZenmeRex.ModelEntities.ReportGeneration.AdvanceReport;

namespace ZenmeRex.Desktop.ViewModels
{
    public class ThermalReportMeasurementOptionsViewModel : ZenmeRexViewModelBase
	{
        private bool _hasAnnotations;
        private bool _isEnabled;
        private bool _measurementTitles;
        private bool _notes;
        private bool _photoNotes;
        private bool _showPaletteAndTemperatureScale;
        private bool _showVisibleLightReferenceImages;
        private bool _showImageInfoTable;
        private bool _showMarkerInfoTable;
        private bool _maximum;
        private bool _minimum;
        private bool _average;
        private bool _emissivity;
        private bool _background;
        private bool _backgroungTemperature;
        private bool _standardDeviation;
        private bool _deltaT;
        private bool _imageInfoBackgroundTemperature;
        private bool _imageInfoEmissivity;
        private bool _imageInfoTransmission;
        private bool _imageInfoAverageTemperature;
        private bool _imageInfoCalibrationRange;
        private bool _imageInfoImageRange;
        private bool _imageInfoCameraModel;
        private bool _imageInfoIRSensorSize;
        private bool _imageInfoCameraSerialNumber;
        private bool _imageInfoDSPVersion;
        private bool _imageInfoOCAVersion;
        private bool _imageInfoCameraManufacturer;
        private bool _imageInfoLensdescriptionr;
        private bool _imageInfoLensserialnumber;
        private bool _imageInfoImageTime;
        private bool _imageInfoFileLocation;
        private bool _imageInfoFileResolution;
        private bool _imageInfoGPSInformation;
        private bool _imageInfoAirTemperatureAdjustment;
        private bool _imageInfoHumidityAdjustment;
        private bool _imageInfoCompassInfo;
        private bool _imageInfoSeverity;
        /// <summary>
        /// The object last given to SetParams, exposed through MeasurementOptions. The property
        /// setters below write only to this view model's own fields and never back into this
        /// object.
        /// </summary>
        private AdvanceReportMeasurementOptions _advanceReportMeasurementOptions;
        /// <summary>
        /// These two flags start true. SetParams never assigns them, so loading new options leaves
        /// whatever value they already hold.
        /// </summary>
        private bool _measurementOptionDisplay = true;
        private bool _isThermalReport = true;
        /// <summary>
        /// The sender argument is a section key string such as "MarkerInfo", "ImageInfo" or "IR
        /// Image", not this view model, and the event args are always null. Handlers must cast
        /// sender to string to learn which report section changed.
        /// </summary>
        public event EventHandler RaiseMeasurementOptionsChangedEvent;

		/// <summary>
		/// Every flag stays false except MeasurementOptionDisplay and IsThermalReport.
		/// MeasurementOptions stays null until SetParams is called.
		/// </summary>
		public ThermalReportMeasurementOptionsViewModel()
		{
        }
        /// <summary>
        /// No outside handler can be attached to RaiseMeasurementOptionsChangedEvent during
        /// construction, so this initial copy fires none of those events. A null argument makes
        /// SetParams throw a NullReferenceException.
        /// </summary>
        public ThermalReportMeasurementOptionsViewModel(AdvanceReportMeasurementOptions measurmentOptions)
        {
            SetParams(measurmentOptions);
        }

		/// <summary>
		/// Every report-content property below follows this pattern: store the value, notify
		/// bindings, then name the affected section. There is no equality check, so assigning the
		/// current value again still raises both notifications. For example, HasAnnotations = true
		/// raises PropertyChanged("HasAnnotations") and then calls each handler with sender
		/// "Annotations".
		/// </summary>
		public bool HasAnnotations
		{
			get { return _hasAnnotations; }
			set
			{
				_hasAnnotations = value;
				RaisePropertyChanged("HasAnnotations");
                // The event is raised only when at least one handler is attached. Invoking a null
                // delegate would throw.
                if (RaiseMeasurementOptionsChangedEvent != null)
                {
                    RaiseMeasurementOptionsChangedEvent("Annotations", null);
                }
            }
		}
		/// <summary>
		/// Backed by _measurementTitles. Its section key contains a space, so listeners must match
		/// the exact text "Measurement Titles".
		/// </summary>
		public bool HasMeasurementTiles
		{
			get { return _measurementTitles; }
			set
			{
				_measurementTitles = value;
				RaisePropertyChanged("HasMeasurementTiles");
                if (RaiseMeasurementOptionsChangedEvent != null)
                {
                    RaiseMeasurementOptionsChangedEvent("Measurement Titles", null);
                }
            }
		}
		public bool HasNotes
		{
			get { return _notes; }
			set
			{
				_notes = value;
				RaisePropertyChanged("HasNotes");
                if (RaiseMeasurementOptionsChangedEvent != null)
                {
                    RaiseMeasurementOptionsChangedEvent("Notes", null);
                }
            }
		}
		/// <summary>
		/// The key sent here is "Photo Notes Image", not the property name.
		/// </summary>
		public bool HasPhotoNotes
		{
			get { return _photoNotes; }
			set
			{
				_photoNotes = value;
				RaisePropertyChanged("HasPhotoNotes");
                if (RaiseMeasurementOptionsChangedEvent != null)
                {
                    RaiseMeasurementOptionsChangedEvent("Photo Notes Image", null);
                }
            }
		}
		/// <summary>
		/// This toggle maps to the "IR Image" section. ShowVisibleLightReferenceImages below maps
		/// to "Visible Light Image".
		/// </summary>
		public bool ShowPaletteAndTemperatureScale
		{
			get { return _showPaletteAndTemperatureScale; }
			set
			{
				_showPaletteAndTemperatureScale = value;
				RaisePropertyChanged("ShowPaletteAndTemperatureScale");
                if (RaiseMeasurementOptionsChangedEvent != null)
                {
                    RaiseMeasurementOptionsChangedEvent("IR Image", null);
                }
            }

        }
        public bool ShowVisibleLightReferenceImages
		{
            get { return _showVisibleLightReferenceImages; }
			set
			{
				_showVisibleLightReferenceImages = value;
				RaisePropertyChanged("ShowVisibleLightReferenceImages");
                if (RaiseMeasurementOptionsChangedEvent != null)
                {
                    RaiseMeasurementOptionsChangedEvent("Visible Light Image", null);
                }
            }
		}
		/// <summary>
		/// "MarkerInfo" is also sent by each marker statistic toggle from Maximum to DeltaT, so the
		/// sender alone does not tell a handler which flag changed.
		/// </summary>
		public bool ShowMarkerInfo
		{
			get { return _showMarkerInfoTable; }
			set
			{
				_showMarkerInfoTable = value;
				RaisePropertyChanged("ShowMarkerInfo");
                if (RaiseMeasurementOptionsChangedEvent != null)
                {
                    RaiseMeasurementOptionsChangedEvent("MarkerInfo", null);
                }
            }
		}
		/// <summary>
		/// "ImageInfo" is shared with every image information field toggle from Severity onward, so
		/// a handler re-renders the whole table for any of them.
		/// </summary>
		public bool ShowImageInfo
		{
			get { return _showImageInfoTable; }
			set
			{
				_showImageInfoTable = value;
				RaisePropertyChanged("ShowImageInfo");
                if (RaiseMeasurementOptionsChangedEvent != null)
                {
                    RaiseMeasurementOptionsChangedEvent("ImageInfo", null);
                }
            }
        }
		/// <summary>
		/// Maximum begins the marker statistics group, which ends at DeltaT. For example, Maximum =
		/// false clears _maximum, raises PropertyChanged("Maximum") and then sends "MarkerInfo" to
		/// the handlers.
		/// </summary>
		public bool Maximum
		{
			get
			{
				return _maximum;
			}
			set
			{
				_maximum = value; RaisePropertyChanged("Maximum");
				if (RaiseMeasurementOptionsChangedEvent != null)
				{
					RaiseMeasurementOptionsChangedEvent("MarkerInfo", null);
				}

			}
		}

		public bool Minimum
		{
			get { return _minimum; }
			set { _minimum = value; RaisePropertyChanged("Minimum");
				if (RaiseMeasurementOptionsChangedEvent != null)
				{
					RaiseMeasurementOptionsChangedEvent("MarkerInfo", null);
				}
			}
		}

		public bool Average
		{
			get { return _average; }
			set { _average = value; RaisePropertyChanged("Average");
				if (RaiseMeasurementOptionsChangedEvent != null)
				{
					RaiseMeasurementOptionsChangedEvent("MarkerInfo", null);
				}
			}
		}

		/// <summary>
		/// Emmisivity1 is backed by _emissivity and belongs to the marker group, sending
		/// "MarkerInfo". The separate Emissivity property further down is backed by
		/// _imageInfoEmissivity and sends "ImageInfo".
		/// </summary>
		public bool Emmisivity1
		{
			get { return _emissivity; }
			set { _emissivity = value; RaisePropertyChanged("Emmisivity1");
				if (RaiseMeasurementOptionsChangedEvent != null)
				{
					RaiseMeasurementOptionsChangedEvent("MarkerInfo", null);
				}
			}
		}

		public bool Background
		{
			get { return _background; }
			set { _background = value; RaisePropertyChanged("Background");
				if (RaiseMeasurementOptionsChangedEvent != null)
				{
					RaiseMeasurementOptionsChangedEvent("MarkerInfo", null);
				}
			}
		}

		public bool StadDeviation
		{
			get { return _standardDeviation; }
			set { _standardDeviation = value; RaisePropertyChanged("StadDeviation");
				if (RaiseMeasurementOptionsChangedEvent != null)
				{
					RaiseMeasurementOptionsChangedEvent("MarkerInfo", null);
				}
			}
		}

		public bool DeltaT
		{
			get { return _deltaT; }
			set { _deltaT = value; RaisePropertyChanged("DeltaT");
				if (RaiseMeasurementOptionsChangedEvent != null)
				{
					RaiseMeasurementOptionsChangedEvent("MarkerInfo", null);
				}
			}
		}

		/// <summary>
		/// Severity begins the image information group, which runs through
		/// ImageInfoBackgroundTemperature and BackgroundTemperature. Each property in the group
		/// stores its own field and sends "ImageInfo".
		/// </summary>
		public bool Severity
		{
			get { return _imageInfoSeverity; }
			set { _imageInfoSeverity = value; RaisePropertyChanged("Severity");
				if (RaiseMeasurementOptionsChangedEvent != null)
				{
					RaiseMeasurementOptionsChangedEvent("ImageInfo", null);
				}
			}
		}
		public bool CompassInformation
		{
			get { return _imageInfoCompassInfo; }
			set { _imageInfoCompassInfo = value; RaisePropertyChanged("CompassInformation");
				if (RaiseMeasurementOptionsChangedEvent != null)
				{
					RaiseMeasurementOptionsChangedEvent("ImageInfo", null);
				}
			}
		}
		public bool Humidityadjustment
		{
			get { return _imageInfoHumidityAdjustment; }
			set { _imageInfoHumidityAdjustment = value; RaisePropertyChanged("Humidityadjustment");
				if (RaiseMeasurementOptionsChangedEvent != null)
				{
					RaiseMeasurementOptionsChangedEvent("ImageInfo", null);
				}
			}
		}
		public bool AirTemperatureAdjustment
		{
			get { return _imageInfoAirTemperatureAdjustment; }
			set { _imageInfoAirTemperatureAdjustment = value; RaisePropertyChanged("AirTemperatureAdjustment");
				if (RaiseMeasurementOptionsChangedEvent != null)
				{
					RaiseMeasurementOptionsChangedEvent("ImageInfo", null);
				}
			}
		}
		public bool GPSInformation
		{
			get { return _imageInfoGPSInformation; }
			set { _imageInfoGPSInformation = value; RaisePropertyChanged("GPSInformation");
				if (RaiseMeasurementOptionsChangedEvent != null)
				{
					RaiseMeasurementOptionsChangedEvent("ImageInfo", null);
				}
			}
		}
		public bool FileResolution
		{
			get { return _imageInfoFileResolution; }
			set { _imageInfoFileResolution = value; RaisePropertyChanged("FileResolution");
				if (RaiseMeasurementOptionsChangedEvent != null)
				{
					RaiseMeasurementOptionsChangedEvent("ImageInfo", null);
				}
			}
		}
		public bool FileLocation
		{
			get { return _imageInfoFileLocation; }
			set { _imageInfoFileLocation = value; RaisePropertyChanged("FileLocation");
				if (RaiseMeasurementOptionsChangedEvent != null)
				{
					RaiseMeasurementOptionsChangedEvent("ImageInfo", null);
				}
			}
		}
		public bool ImageTime
		{
			get { return _imageInfoImageTime; }
			set { _imageInfoImageTime = value; RaisePropertyChanged("ImageTime");
				if (RaiseMeasurementOptionsChangedEvent != null)
				{
					RaiseMeasurementOptionsChangedEvent("ImageInfo", null);
				}
			}
		}
		public bool LensSerialnumber
		{
			get { return _imageInfoLensserialnumber; }
			set { _imageInfoLensserialnumber = value; RaisePropertyChanged("LensSerialnumber");
				if (RaiseMeasurementOptionsChangedEvent != null)
				{
					RaiseMeasurementOptionsChangedEvent("ImageInfo", null);
				}
			}
		}
		public bool LensDescription
		{
			get { return _imageInfoLensdescriptionr; }
			set { _imageInfoLensdescriptionr = value; RaisePropertyChanged("LensDescription");
				if (RaiseMeasurementOptionsChangedEvent != null)
				{
					RaiseMeasurementOptionsChangedEvent("ImageInfo", null);
				}
			}
		}
		public bool CameraManufacturer
		{
			get { return _imageInfoCameraManufacturer; }
			set { _imageInfoCameraManufacturer = value; RaisePropertyChanged("CameraManufacturer");
				if (RaiseMeasurementOptionsChangedEvent != null)
				{
					RaiseMeasurementOptionsChangedEvent("ImageInfo", null);
				}
			}
		}
		public bool OCAVersion
		{
			get { return _imageInfoOCAVersion; }
			set { _imageInfoOCAVersion = value; RaisePropertyChanged("OCAVersion");
				if (RaiseMeasurementOptionsChangedEvent != null)
				{
					RaiseMeasurementOptionsChangedEvent("ImageInfo", null);
				}
			}
		}
		public bool DSPVersion
		{
			get { return _imageInfoDSPVersion; }
			set { _imageInfoDSPVersion = value; RaisePropertyChanged("DSPVersion");
				if (RaiseMeasurementOptionsChangedEvent != null)
				{
					RaiseMeasurementOptionsChangedEvent("ImageInfo", null);
				}
			}
		}
		public bool CameraSerialNumber
		{
			get { return _imageInfoCameraSerialNumber; }
			set { _imageInfoCameraSerialNumber = value; RaisePropertyChanged("CameraSerialNumber");
				if (RaiseMeasurementOptionsChangedEvent != null)
				{
					RaiseMeasurementOptionsChangedEvent("ImageInfo", null);
				}
			}
		}
		public bool IRSensorSize
		{
			get { return _imageInfoIRSensorSize; }
			set { _imageInfoIRSensorSize = value; RaisePropertyChanged("IRSensorSize");
				if (RaiseMeasurementOptionsChangedEvent != null)
				{
					RaiseMeasurementOptionsChangedEvent("ImageInfo", null);
				}
			}
		}
		public bool CameraModel
		{
			get { return _imageInfoCameraModel; }
			set { _imageInfoCameraModel = value; RaisePropertyChanged("CameraModel");
				if (RaiseMeasurementOptionsChangedEvent != null)
				{
					RaiseMeasurementOptionsChangedEvent("ImageInfo", null);
				}
			}
		}
		public bool ImageRange
		{
			get { return _imageInfoImageRange; }
			set { _imageInfoImageRange = value; RaisePropertyChanged("ImageRange");
				if (RaiseMeasurementOptionsChangedEvent != null)
				{
					RaiseMeasurementOptionsChangedEvent("ImageInfo", null);
				}
			}
		}
		public bool CalibrationRange
		{
			get { return _imageInfoCalibrationRange; }
			set { _imageInfoCalibrationRange = value; RaisePropertyChanged("CalibrationRange");
				if (RaiseMeasurementOptionsChangedEvent != null)
				{
					RaiseMeasurementOptionsChangedEvent("ImageInfo", null);
				}
			}
		}
		public bool AverageTemperature
		{
			get { return _imageInfoAverageTemperature; }
			set { _imageInfoAverageTemperature = value; RaisePropertyChanged("AverageTemperature");
				if (RaiseMeasurementOptionsChangedEvent != null)
				{
					RaiseMeasurementOptionsChangedEvent("ImageInfo", null);
				}
			}
		}
		public bool Transmission
		{
			get { return _imageInfoTransmission; }
			set { _imageInfoTransmission = value; RaisePropertyChanged("Transmission");
				if (RaiseMeasurementOptionsChangedEvent != null)
				{
					RaiseMeasurementOptionsChangedEvent("ImageInfo", null);
				}
			}
		}
		public bool Emissivity
		{
			get { return _imageInfoEmissivity; }
			set { _imageInfoEmissivity = value; RaisePropertyChanged("Emissivity");
				if (RaiseMeasurementOptionsChangedEvent != null)
				{
					RaiseMeasurementOptionsChangedEvent("ImageInfo", null);
				}
			}
		}
		public bool ImageInfoBackgroundTemperature
		{
			get { return _imageInfoBackgroundTemperature; }
			set { _imageInfoBackgroundTemperature = value; RaisePropertyChanged("ImageInfoBackgroundTemperature");
				if (RaiseMeasurementOptionsChangedEvent != null)
				{
					RaiseMeasurementOptionsChangedEvent("ImageInfo", null);
				}
			}
		}
		/// <summary>
		/// IsEnabled only stores its value. It raises neither PropertyChanged nor the section
		/// event, and SetParams does not assign it.
		/// </summary>
		public bool IsEnabled
		{
			get { return _isEnabled; }
			set { _isEnabled = value; }
		}
		/// <summary>
		/// Backed by _backgroungTemperature, which is a field separate from
		/// _imageInfoBackgroundTemperature. Both properties send "ImageInfo".
		/// </summary>
		public bool BackgroundTemperature
		{
			get { return _backgroungTemperature; }
			set { _backgroungTemperature = value; RaisePropertyChanged("BackgroundTemperature");
				if (RaiseMeasurementOptionsChangedEvent != null)
				{
					RaiseMeasurementOptionsChangedEvent("ImageInfo", null);
				}
			}
		}


		/// <summary>
		/// Notifies bindings only. Changing it never fires RaiseMeasurementOptionsChangedEvent.
		/// </summary>
		public bool MeasurementOptionDisplay
		{
			get { return _measurementOptionDisplay; }
			set { _measurementOptionDisplay = value; RaisePropertyChanged("MeasurementOptionDisplay"); }
		}

		/// <summary>
		/// Read-only, and null until SetParams has run. It returns the same instance the caller
		/// passed in, so changes the caller makes to that object show up here.
		/// </summary>
		public AdvanceReportMeasurementOptions MeasurementOptions
		{
			get { return _advanceReportMeasurementOptions; }
		}

        /// <summary>
        /// Loads a full set of choices by going through the public setters rather than the fields.
        /// As a result, bindings refresh, and any attached handler receives one call per copied
        /// property: a run of repeated "ImageInfo" and "MarkerInfo" keys, ending with
        /// "Annotations". IsEnabled, MeasurementOptionDisplay and IsThermalReport keep their
        /// current values.
        /// </summary>
        public void SetParams(AdvanceReportMeasurementOptions measurmentOptions)
        {
            // The object is stored before any property is copied, so handlers invoked during the
            // copy already see the new object through MeasurementOptions. With a null argument,
            // this line stores null and the next line throws.
            _advanceReportMeasurementOptions = measurmentOptions;
            Average = measurmentOptions.Average;
            Background = measurmentOptions.Background;
            Emissivity = measurmentOptions.Emissivity;
            AirTemperatureAdjustment = measurmentOptions.AirTemperatureAdjustment;
            AverageTemperature = measurmentOptions.AverageTemperature;
            ImageInfoBackgroundTemperature = measurmentOptions.ImageInfoBackgroundTemperature;
            BackgroundTemperature = measurmentOptions.ImageInfoBackgroundTemperature;
            CalibrationRange = measurmentOptions.CalibrationRange;
            CameraManufacturer = measurmentOptions.CameraManufacturer;
            CameraModel = measurmentOptions.CameraModel;
            CameraSerialNumber = measurmentOptions.CameraSerialNumber;
            CompassInformation = measurmentOptions.CompassInformation;
            DSPVersion = measurmentOptions.DSPVersion;
            Emmisivity1 = measurmentOptions.Emmisivity1;
            FileLocation = measurmentOptions.FileLocation;
            FileResolution = measurmentOptions.FileResolution;
            GPSInformation = measurmentOptions.GPSInformation;
            Humidityadjustment = measurmentOptions.Humidityadjustment;
            ImageRange = measurmentOptions.ImageRange;
            IRSensorSize = measurmentOptions.IRSensorSize;
            LensDescription = measurmentOptions.LensDescription;
            LensSerialnumber = measurmentOptions.LensSerialnumber;
            OCAVersion = measurmentOptions.OCAVersion;
            Severity = measurmentOptions.Severity;
            Transmission = measurmentOptions.Transmission;
            Maximum = measurmentOptions.Maximum;
            Minimum = measurmentOptions.Minimum;
            HasNotes = measurmentOptions.HasNotes;
            HasPhotoNotes = measurmentOptions.HasPhotoNotes;
            ShowMarkerInfo = measurmentOptions.ShowMarkerInfo;
            ShowImageInfo = measurmentOptions.ShowImageInfo;
            ShowPaletteAndTemperatureScale = measurmentOptions.ShowPaletteAndTemperatureScale;
            ShowVisibleLightReferenceImages = measurmentOptions.ShowVisibleLightReferenceImages;
            StadDeviation = measurmentOptions.StadDeviation;
            DeltaT = measurmentOptions.DeltaT;
            HasMeasurementTiles = measurmentOptions.HasMeasurementTiles;
            ImageTime = measurmentOptions.ImageTime;
            HasAnnotations = measurmentOptions.HasAnnotations;
        }

        /// <summary>
        /// Starts true and only notifies bindings. SetParams leaves it unchanged.
        /// </summary>
        public bool IsThermalReport
        {
            get
            {
                return _isThermalReport;
            }

            set
            {
                _isThermalReport = value;
                RaisePropertyChanged("IsThermalReport");
            }

        }
	}
}
