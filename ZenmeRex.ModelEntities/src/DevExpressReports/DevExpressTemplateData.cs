/*
 * A template record made of the shared metadata plus a Version, the template bytes and a metadata
 * string.
 */
using System;
using ZenmeRex.ModelEntities.DevExpressReports.Interface;

namespace ZenmeRex.ModelEntities.DevExpressReports
{
    public class DevExpressTemplateData : DevExpressTemplateReportCommonData, IDevExpressTemplateData
    {
        public Version Version { get; set; }

        public byte[] TemplateContent { get; set; }

        public string MetaData { get; set; }

    }
}
