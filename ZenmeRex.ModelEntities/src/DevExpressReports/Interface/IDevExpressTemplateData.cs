/*
 * A template record: the common report fields plus a version, template bytes and metadata.
 */
using System;

namespace ZenmeRex.ModelEntities.DevExpressReports.Interface
{
    public interface IDevExpressTemplateData : IDevExpressTemplateReportCommonData
    {
        Version Version { get; set; }

        byte[] TemplateContent { get; set; }

        string MetaData { get; set; }
    }
}
