/*
 * Read-only view model for a basic building diagnostic report widget: each string property below
 * simply returns the matching field of the AdvanceReportCameraInfo object assigned to it, with no
 * formatting, caching or change notification of its own. The widget's base-class behaviour, such
 * as GetWidgetInfo, is inherited unchanged.
 */
using ZenmeRex.ModelEntities.ReportGeneration;
using ZenmeRex.ModelEntities.ReportGeneration.AdvanceReport;

namespace ZenmeRex.Desktop.ViewModels.Report_Generation
{
    public class ReportBasicBuildingDiagnosticViewModel:ReportTemplateUtilizationViewModelBase
    {

        /// <summary>
        /// Leaves AdvanceReportCameraInfo null, so it must be assigned before any of the
        /// pass-through getters is read, or they throw NullReferenceException.
        /// </summary>
        public ReportBasicBuildingDiagnosticViewModel()
        {
           
        }

        /// <summary>
        /// Plain auto-property: replacing the object raises no property-change event here, so the
        /// getters below are not announced as changed when it is set.
        /// </summary>
        public AdvanceReportCameraInfo AdvanceReportCameraInfo { get; set; }
        /// <summary>
        /// Each getter reads through AdvanceReportCameraInfo on every call, so the values reflect
        /// whichever object is assigned at that moment.
        /// </summary>
        public string InspectionDate
        {
            get { return AdvanceReportCameraInfo.InspectionDate; }
        }

        public string Location
        {
            get { return AdvanceReportCameraInfo.Location; }
        }

        public string Description
        {
            get { return AdvanceReportCameraInfo.Description; }
        }

        public string IndoorAirTemperature
        {
            get { return AdvanceReportCameraInfo.IndoorAirTemperature; }
        }

        public string IndoorRelativeHumidity
        {
            get { return AdvanceReportCameraInfo.IndoorRelativeHumidity; }
        }

       public string DewPointInside
        {
           get { return AdvanceReportCameraInfo.DewPointInside; }
        }

       public string Problem
        {
           get { return AdvanceReportCameraInfo.Problem; }
        }

       public string Emissivity
        {
           get { return AdvanceReportCameraInfo.Emissivity; }
        }

       public string CameraManufacturer
        {
           get { return AdvanceReportCameraInfo.CameraManufacturer; }
        }

       public string Area
        {
           get { return AdvanceReportCameraInfo.Area; }
        }

       public string Compass
        {
           get { return AdvanceReportCameraInfo.Compass; }
        }

       public string WeatherConditions
        {
           get { return AdvanceReportCameraInfo.WeatherConditions; }
        }

       public string OutdoorAirTemperature
        {
           get { return AdvanceReportCameraInfo.OutdoorAirTemperature; }
        }

       public string OutdoorRelativeHumidity
        {
           get { return AdvanceReportCameraInfo.OutdoorRelativeHumidity; }
        }
       /// <summary>
       /// Weather and wind values come back as the stored strings; no units or number parsing are
       /// applied.
       /// </summary>
       public string WindSpeed
       {
           get { return AdvanceReportCameraInfo.WindSpeed; }
       }

       public string RepairPriority
        {
           get { return AdvanceReportCameraInfo.RepairPriority; }
        }

       public string ReflectedTemperature
        {
           get { return AdvanceReportCameraInfo.ReflectedTemperature; }
        }

       public string Camera
        {
           get { return AdvanceReportCameraInfo.Camera; }
        }

       public string Equipment
        {
           get { return AdvanceReportCameraInfo.Equipment; }
        }

       public string AmbientAirTemp
        {
           get { return AdvanceReportCameraInfo.AmbientAirTemp; }
        }

       public string Load
        {
           get { return AdvanceReportCameraInfo.Load; }
        }

       /// <summary>
       /// The electrical-inspection fields from here on are read the same way and are inherited
       /// unchanged by the electromechanical view model.
       /// </summary>
       public string ExceptionTemperature
       {
           get { return AdvanceReportCameraInfo.ExceptionTemperature; }
       }

       public string RecommendedAction
       {
           get { return AdvanceReportCameraInfo.RecommendedAction; }
       }

       public string EquipmentName
       {
           get { return AdvanceReportCameraInfo.EquipmentName; }
       }

       public string MaxRatedLoad
       {
           get { return AdvanceReportCameraInfo.MaxRatedLoad; }
       }

       public string PotentialProblem
       {
           get { return AdvanceReportCameraInfo.PotentialProblem; }
       }
    }
}
