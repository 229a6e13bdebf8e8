/*
 * View model for one entry in a report template picker, filled from an ITemplate when constructed.
 * Built-in DevExpress default templates get a localized display title, found by comparing the
 * template's title with the names held in DevExpressSystemDefaultTemplates; all other titles are
 * shown as given. TemplateTitle and IsEnabled notify bindings when set, while the other properties
 * are plain values.
 */
using ZenmeRex.Base.Default;
using ZenmeRex.DevExpressTemplates.Data;
using ZenmeRex.Language;
using ZenmeRex.ModelEntities.ReportGeneration;
using GalaSoft.MvvmLight;
using System;
using System.Linq;


namespace ZenmeRex.Desktop.ViewModels.Report_Generation
{
    public class ThermalReportSelectionIndividualTemplateViewModel: ZenmeRexViewModelBase
    {
        private string _templateTitle;
        private bool _isSystemDefault;
        DevExpressSystemDefaultTemplates _devExpressSystemDefaultTemplates;
        /// <summary>
        /// Example: a default template whose title equals the name stored for
        /// DevExpress_BASIC_THERMAL returns the BASIC_THERMAL_IMAGING string; a default title found
        /// among the names but matching none of the six checks yields BASIC_INSULATION_REPORT; a
        /// non-default or unlisted title is returned unchanged.
        /// </summary>
        private string GetFormattedTitle(string title, bool isSystemDefault)
        {
            // The membership test comes first, so the per-type lookups below run only for titles
            // known to be default template names.
            if (isSystemDefault && _devExpressSystemDefaultTemplates.DevExpressTemplateNames.Values.ToList().Exists(x=>x == title))
            {
                if (title == _devExpressSystemDefaultTemplates.DevExpressTemplateNames[ReportType.DevExpress_BASIC_THERMAL])
                {
                    return LanguageLookup.GetString("BASIC_THERMAL_IMAGING");
                }
                if (title == _devExpressSystemDefaultTemplates.DevExpressTemplateNames[ReportType.DevExpress_BASIC_NON_THERMAL])
                {
                    return LanguageLookup.GetString("BASIC_NON_THERMAL");
                }
                if (title == _devExpressSystemDefaultTemplates.DevExpressTemplateNames[ReportType.DevExpress_BASIC_ELECTROMECHANICAL])
                {
                    return LanguageLookup.GetString("BASIC_ELECTROMECHANICAL");
                }
                else if (title == _devExpressSystemDefaultTemplates.DevExpressTemplateNames[ReportType.DevExpress_BASIC_BUILDING_DIAGNOSTIC])
                {
                    return LanguageLookup.GetString("BASIC_BUILDING_DIAGNOSTIC");
                }
                else if (title == _devExpressSystemDefaultTemplates.DevExpressTemplateNames[ReportType.DevExpress_BASIC_ACOUSTIC])
                {
                    return LanguageLookup.GetString("BASIC_ACOUSTIC");
                }
                else if (title == _devExpressSystemDefaultTemplates.DevExpressTemplateNames[ReportType.DevExpress_COMPARISON_REPORT])
                {
                    return LanguageLookup.GetString("COMPARISON_REPORT");
                }
                return LanguageLookup.GetString("BASIC_INSULATION_REPORT");
            }
            return title;
        }
        /// <summary>
        /// New entries start enabled until a caller sets IsEnabled to false.
        /// </summary>
        private bool _isEnabled = true;

        public ThermalReportSelectionIndividualTemplateViewModel(ITemplate template)
        {
            // Must be created before GetFormattedTitle is called just below, because that method
            // reads it; otherwise a default template would hit a null reference.
            _devExpressSystemDefaultTemplates = new DevExpressSystemDefaultTemplates();
            Type = template.Type;
            TemplateTitle = GetFormattedTitle(template.Title, template.IsDefaultTemplate);
            SelectedTemplateId=template.Id;
            IsSystemDefault = template.IsDefaultTemplate;
            IsDevExpressTemplate = template.IsDevExpressTemplate;
        }



        public TemplateType Type { get; set; }

        public bool IsDevExpressTemplate { get; set; }

        public string SelectedTemplateId { get; set; }

        public string TemplateTitle
        {
            get { return _templateTitle; }
            set
            {
                _templateTitle = value;
                this.RaisePropertyChanged("TemplateTitle");
            }
        }

        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                _isEnabled = value;
                this.RaisePropertyChanged("IsEnabled");
            }
        }
       
        /// <summary>
        /// Unlike TemplateTitle and IsEnabled, setting this raises no property-change event.
        /// </summary>
        public bool IsSystemDefault
        { get
            { return _isSystemDefault; }
            set
            { _isSystemDefault = value; }
        }

        
    }
}
