/*
 * Declares two queries per report type: default checked parameters as a string-keyed map of string
 * arrays, and FieldListInfo entries built from a given parameter selection.
 */
using System.Collections.Generic;
using ZenmeRex.DevExpressTemplates.Data;
using ZenmeRex.ModelEntities.ReportGeneration;

namespace ZenmeRex.DevExpressTemplates.ParameterParser.Interface
{
    public interface ITemplateParametersParser
    {
        IDictionary<string, string[]> GetDefaultCheckedParameters(ReportType reportType);

        IList<FieldListInfo> GetFieldListInfos(ReportType reportType, IDictionary<string, string[]> selectedParams);
    }
}
