/*
 * Reads per-report-type XML parameter lists from text files in a DevExpressTemplateParams folder
 * beside the executing assembly, and turns them into default selections and FieldListInfo trees.
 * Each public call reloads the file and walks the Parameter elements under the root Parameters
 * element, keyed by their Name attribute, with their child elements as sub-fields.
 * GetDefaultCheckedParameters maps each Name to the children marked Checked="true".
 * GetFieldListInfos takes such a map and builds one FieldListInfo per listed parameter.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using ZenmeRex.DevExpressTemplates.Data;
using ZenmeRex.DevExpressTemplates.ParameterParser.Interface;
using ZenmeRex.Language;
using ZenmeRex.ModelEntities.ReportGeneration;
using ZenmeRex.Utils;

namespace ZenmeRex.DevExpressTemplates.ParameterParser
{
    public class TemplateParametersParser : ITemplateParametersParser
    {
        private const string TemplateParamsFolder = "DevExpressTemplateParams";

        /// <summary>
        /// Maps each supported report type to its parameter file; a type not listed here leaves the
        /// file name null in LoadTemplateParameters.
        /// </summary>
        private readonly IDictionary<ReportType, string> _reportParametersFiles =
            new Dictionary<ReportType, string>
            {
                { ReportType.DevExpress_BASIC_THERMAL, "BasicThermalImaging.txt" },
                { ReportType.DevExpress_BASIC_NON_THERMAL, "BasicNonThermalImaging.txt" },
                { ReportType.DevExpress_BASIC_ACOUSTIC, "BasicAcoustic.txt" },
                { ReportType.DevExpress_BASIC_INSULATION, "BasicInsulation.txt" },
                { ReportType.DevExpress_BASIC_BUILDING_DIAGNOSTIC, "BasicBuildingDiagnostic.txt" },
                { ReportType.DevExpress_BASIC_ELECTROMECHANICAL, "BasicElectromechanical.txt" },
                { ReportType.DevExpress_COMPARISON_REPORT, "ComparisonReport.txt" }
            };

        /// <summary>
        /// Joins the assembly directory, the folder and the file name, then parses the result as
        /// XML; nothing is cached, so the file is read again on every call.
        /// </summary>
        private XDocument LoadTemplateParameters(ReportType reportType)
        {
            string reportParamsFile;
            _reportParametersFiles.TryGetValue(reportType, out reportParamsFile);
            FileUtilInstance fileUtil = FileUtilInstance.Instance;
            // CodeBase is a URI, so its local path is taken before the folder is read from it.
            string thisAssemblyPath = fileUtil.GetDirectoryName(new System.Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
            return XDocument.Load(fileUtil.Combine(thisAssemblyPath, TemplateParamsFolder, reportParamsFile));
        }

        private IEnumerable<XElement> GetParameterElements(ReportType reportType)
        {
            XDocument configParamList = LoadTemplateParameters(reportType);
            if (configParamList == null)
            {
                return null;
            }
            XElement paramListElements = configParamList.Element("Parameters");
            return paramListElements.Elements("Parameter");
        }

        /// <summary>
        /// Returns the element names of the children whose Checked attribute parses as true; a
        /// missing, empty or unparseable value does not count.
        /// </summary>
        private string[] GetCheckedParamNames(XElement parameter)
        {
            return parameter.Elements()
                .Where(x =>IsAttributeChecked(x) == true)
                .Select(x => x.Name.ToString())
                .ToArray();
        }

        /// <summary>
        /// Three-state result: null when Checked is absent or empty, otherwise bool.TryParse's
        /// value, so "True" gives true but "yes" gives false, because a failed parse leaves false.
        /// </summary>
        private bool? IsAttributeChecked(XElement element)
        {
            string attributeValue = element.Attribute("Checked")?.Value;
            if (string.IsNullOrEmpty(attributeValue))
            {
                return null;
            }

            bool isEnabled;
            bool.TryParse(attributeValue, out isEnabled);
            
            return isEnabled;
        }

        /// <summary>
        /// Builds one leaf FieldListInfo per child element, using the element's own name as
        /// FieldName; IsChecked is null when selectedItems is null, otherwise whether the name is
        /// in it, compared case-sensitively.
        /// </summary>
        private List<FieldListInfo> ParseParamElements(IEnumerable<XElement> paramElements, string[] selectedItems, string parentLangId)
        {
            List<FieldListInfo> infoList = new List<FieldListInfo>();
            foreach (XElement element in paramElements)
            {
                FieldListInfo fieldInfo = new FieldListInfo();
                string name = element.Name.ToString();
                fieldInfo.FieldName = name;
                string virtualChilds = element.Attribute("VirtualChilds")?.Value;
                if (virtualChilds != null)
                {
                    // Splits on commas only, with no trimming: "a, b" gives "a" and " b".
                    fieldInfo.VirtualChilds = virtualChilds.Split(',');
                }
                // Generate AutomationId 
                string langId = element.Attribute("LanguageId").Value;
                // Child ids are prefixed with the parent's LanguageId, so parent "A" and child "B"
                // give "AB", and the same child id under two parents yields two ids.
                fieldInfo.AutomationId = parentLangId + langId;
                fieldInfo.FieldDescription = LanguageLookup.GetString(langId);
                fieldInfo.IsChecked = selectedItems?.Contains(name);
                infoList.Add(fieldInfo);
            }

            return infoList;
        }

        private FieldListInfo ParseParameter(XElement parameter, IDictionary<string, string[]> selectedParams)
        {
            FieldListInfo fieldInfo = new FieldListInfo();
            string name = parameter.Attribute("Name").Value;
            fieldInfo.FieldName = parameter.Attribute("Name").Value;
            string[] selectedItems;
            selectedParams.TryGetValue(name, out selectedItems);
            string langId = parameter.Attribute("LanguageId").Value;
            fieldInfo.AutomationId = langId;
            fieldInfo.FieldDescription = LanguageLookup.GetString(langId);
            // selectedItems stays null when the name is missing from selectedParams, which leaves
            // every child's IsChecked null.
            List<FieldListInfo> infoList = ParseParamElements(parameter.Elements(), selectedItems, langId);
            fieldInfo.SubFieldListInformation = infoList;
            // All true gives true and all false gives false, while a mix or any null leaves
            // IsChecked unset; with no children All is true, so an empty parameter counts as
            // checked.
            if (infoList.All(x => x.IsChecked == true))
            {
                fieldInfo.IsChecked = true;
            }
            else if (infoList.All(x => x.IsChecked == false))
            {
                fieldInfo.IsChecked = false;
            }

            return fieldInfo;
        }

        public IDictionary<string, string[]> GetDefaultCheckedParameters(ReportType reportType)
        {
            IDictionary<string, string[]> checkedParams = new Dictionary<string, string[]>();
            IEnumerable<XElement> parameters = this.GetParameterElements(reportType);
            if (parameters == null)
            {
                return checkedParams;
            }
            
            // Dictionary.Add throws on a repeated Name, and a Parameter without a Name attribute
            // throws on .Value.
            foreach (XElement parameter in parameters)
            {
                string paramName = parameter.Attribute("Name").Value;
                checkedParams.Add(paramName, this.GetCheckedParamNames(parameter));
            }

            return checkedParams;
        }

        public IList<FieldListInfo> GetFieldListInfos(ReportType reportType, IDictionary<string, string[]> selectedParams)
        {
            IList<FieldListInfo> infoList = new List<FieldListInfo>();
            IEnumerable<XElement> parameters = this.GetParameterElements(reportType);
            if (parameters == null)
            {
                return infoList;
            }
            
            // Keeps only parameters whose Name is a key of selectedParams, in the file's order
            // rather than the dictionary's; selectedParams must not be null.
            foreach (XElement parameter in parameters)
            {
                if (selectedParams.ContainsKey(parameter.Attribute("Name").Value))
                {
                    FieldListInfo info = this.ParseParameter(parameter, selectedParams);
                    infoList.Add(info);
                }
            }

            return infoList;
        }
    }
}
