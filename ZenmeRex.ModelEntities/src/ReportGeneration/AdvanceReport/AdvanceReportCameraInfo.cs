/*
 * Carries the text shown for one inspected image in an advanced report: inspection date, indoor
 * and outdoor conditions, camera and emissivity data, equipment load and ratings, and the problem
 * with its repair priority and recommended action. Every property is a string with no parsing, so
 * numbers and units arrive as already formatted text, and unset fields stay null.
 */
using System.Xml.Serialization;

namespace ZenmeRex.ModelEntities.ReportGeneration.AdvanceReport
{
    public class AdvanceReportCameraInfo
    {
        #region Properties
        /// <summary>
        /// The date is kept as text, so its format is whatever the caller wrote, and nothing here
        /// sorts or compares it.
        /// </summary>
        public string InspectionDate { get; set; }
        public string Location { get; set; }
        public string Description { get; set; }
        public string IndoorAirTemperature { get; set; }
        public string IndoorRelativeHumidity { get; set; }
        public string DewPointInside { get; set; }
        public string Problem { get; set; }
        public string Emissivity { get; set; }
        public string CameraManufacturer { get; set; }
        public string Area { get; set; }
        public string Compass { get; set; }
        public string WeatherConditions { get; set; }
        public string OutdoorAirTemperature { get; set; }
        public string OutdoorRelativeHumidity { get; set; }
        public string WindSpeed { get; set; }
        public string RepairPriority { get; set; }
        public string ReflectedTemperature { get; set; }
        public string Camera { get; set; }
        public string Equipment { get; set; }
        public string AmbientAirTemp { get; set; }
        public string Load { get; set; }
        public string ExceptionTemperature { get; set; }
        public string RecommendedAction { get; set; }
        public string EquipmentName { get; set; }
        public string MaxRatedLoad { get; set; }
        public string PotentialProblem { get; set; }
        #endregion Properties
    }
}
