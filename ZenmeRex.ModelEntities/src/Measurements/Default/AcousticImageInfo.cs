/*
 * Holds the settings and device details of one acoustic image capture as plain settable
 * properties, with no logic of its own, behind IAcousticImageInfo. Capture settings, instrument
 * identity, tag sub-objects and the asset path travel together as one record, and nothing here
 * checks or derives any value.
 */
using ZenmeRex.ModelEntities.AcousticMeasurements.Interface;
using ZenmeRex.ModelEntities.Assets;

namespace ZenmeRex.ModelEntities.Measurements.Default
{
    public class AcousticImageInfo : IAcousticImageInfo
    {
        public string CaptureMode { get; set; }
        public double MaxDB { get; set; }
        public double MinDB { get; set; }
        public bool AutoMaxDB { get; set; }
        public bool AutoMinDB { get; set; }
        public string SurveyName { get; set; }
        public string GasType { get; set; }
        public string LeakType { get; set; }

        public string Location { get; set; }
        public string ModelName { get; set; }

        public string SerialNumber { get; set; }

        public string FirmwareVersion { get; set; }


        public string SensorHeadVersion { get; set; }


        /// <summary>
        /// Stored as a double, unlike the string serial number, firmware and sensor head version
        /// fields above.
        /// </summary>
        public double SensorHeadSerialNumber { get; set; }


        public double InterposerVersion { get; set; }

        public IAcousticMeasurementPdQ AcousticMeasurementPdQ { get; set; }
        public IAcousticMeasurementElectricalTags AcousticMeasurementElectricalTags { get; set; }

        public IAcousticMeasurementGeneralTags AcousticMeasurementGeneralTags { get; set; }

        public IAcousticMeasurementLeaQ AcousticMeasurementLeaQ { get; set; }

        public IAssetPathContainer AssetPathContainer { get; set; }
    }
}
