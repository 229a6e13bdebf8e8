/*
 * Holds one label/value row for report display. The untranslated label constant goes to ConstName,
 * and Name holds its translated text when the constant is one of the known labels. It can be built
 * from a raw constant and value or from a KeyValueModel; a null model gives a hidden row whose
 * text properties stay null. Visible is the only property that raises change notification.
 */
using System;
using System.Text;
using ZenmeRex.Base.Default;
using ZenmeRex.ModelEntities.ReportGeneration.Default;
using GalaSoft.MvvmLight;
using System.Windows;
using System.Windows.Controls;

namespace ZenmeRex.Desktop.ViewModels.Report_Generation.Default
{
    public class KeyValueViewModel : ZenmeRexViewModelBase
    {
        private bool _isFirstRecord;

        /// <summary>
        /// Matches exact, case-sensitive English label constants to language-lookup keys. Any other
        /// input is returned unchanged: "Humidity" stays "Humidity", and a null constant falls to
        /// the default and comes back as null.
        /// </summary>
        private string GetTranslatedString(string nameConstant)
        {
            switch (nameConstant)
            {
                case "Background Temperature":
                    return ZenmeRex.Language.LanguageLookup.GetString("BACKGROUND_TEMPERATURE");

                case "Emissivity":
                    return ZenmeRex.Language.LanguageLookup.GetString("EMISSIVITY");
 
                 case "Transmission":
                    return ZenmeRex.Language.LanguageLookup.GetString("TRANSMISSION");
 
                 case "Average Temperature":
                    return ZenmeRex.Language.LanguageLookup.GetString("AVERAGE_TEMPERATURE");
 
                 case "Calibration Range":
                    return ZenmeRex.Language.LanguageLookup.GetString("CALIBRATION_RANGE");
 
                 case "Image Range":
                    return ZenmeRex.Language.LanguageLookup.GetString("IMAGE_RANGE");
 
                 case "Camera Model":
                    return ZenmeRex.Language.LanguageLookup.GetString("CAMERA_MODEL");
 
                 case "IR Sensor Size":
                    return ZenmeRex.Language.LanguageLookup.GetString("IR_SENSOR_SIZE");
 
                 case "Camera Serial #":
                    return ZenmeRex.Language.LanguageLookup.GetString("CAMERA_SERIAL_NUMBER");
 
                 case "DSP Version":
                    return ZenmeRex.Language.LanguageLookup.GetString("DSP_VERSION");
 
                 case "OCA Version":
                    return ZenmeRex.Language.LanguageLookup.GetString("OCA_VERSION");
 
                 case "Camera Manufacturer":
                    return ZenmeRex.Language.LanguageLookup.GetString("CAMERA_MANUFACTURER");
 
                 case "Selmetra Corporation":
                    return ZenmeRex.Language.LanguageLookup.GetString("SELMETRA_CORPORATION");
 
                 case "Lens Description":
                    return ZenmeRex.Language.LanguageLookup.GetString("LENS_DESCRIPTION");
 
                 case "Lens Serial Number":
                    return ZenmeRex.Language.LanguageLookup.GetString("LENS_SERIAL_NUMBER");
 
                 case "Image Time":
                    return ZenmeRex.Language.LanguageLookup.GetString("IMAGE_TIME");
 
                 case "File Location":
                    return ZenmeRex.Language.LanguageLookup.GetString("FILE_LOCATION");
 
                 case "File Resolution":
                    return ZenmeRex.Language.LanguageLookup.GetString("FILE_RESOLUTION");
 
                 case "GPS Information":
                    return ZenmeRex.Language.LanguageLookup.GetString("GPS_INFORMATION");
 
                 case "Air Temperature Adjustment":
                    return ZenmeRex.Language.LanguageLookup.GetString("AIR_TEMPERATURE_ADJUSTMENT");
 
                 case "Humidity Adjustment":
                    return ZenmeRex.Language.LanguageLookup.GetString("HUMIDITY_ADJUSTMENT");
 
                 case "Compass Information":
                    return ZenmeRex.Language.LanguageLookup.GetString("COMPASS_INFORMATION");
 
                 case "Severity":
                    return ZenmeRex.Language.LanguageLookup.GetString("SEVERITY");

                 case "Equipment":
                    return ZenmeRex.Language.LanguageLookup.GetString("EQUIPMENT");

                default:
                    return nameConstant;
            }


        }

        public string Name { get; set; }

        /// <summary>
        /// Keeps the untranslated constant, so it stays the same whichever language Name was
        /// rendered in.
        /// </summary>
        public string ConstName { get; set; }
        /// <summary>
        /// Value is shown as given; it is not translated.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Rows start visible; only the null-model constructor, or a caller, hides them.
        /// </summary>
        private bool _visible = true;


        public KeyValueViewModel(string nameConstant, string value)
        {
            Value = value;
            ConstName = nameConstant;
            Name = GetTranslatedString(nameConstant);
        }

        /// <summary>
        /// With a null model, Name, ConstName and Value all remain null, and setting Visible false
        /// raises a change notification during construction.
        /// </summary>
        public KeyValueViewModel(KeyValueModel model)
        {
            if (model != null)
            {
                Value = model.Value;
                ConstName = model.Name;
                Name = GetTranslatedString(ConstName);
            }
            else
            {
                Visible = false;
            }
        }

        public bool Visible
        {
            get { return _visible; }


            // Notification is raised on every set, even when the value does not change.
            set
            {
                _visible = value;
                RaisePropertyChanged("Visible");
            }
        }
    }
}
