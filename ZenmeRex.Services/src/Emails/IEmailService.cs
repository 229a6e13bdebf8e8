/*
 * Sends measurement headers and details by email, with flags for IS2 and temperature-scale
 * content, a list of compressed image strings, and a copy to self that defaults to true.
 */
using System.Collections.Generic;
using ZenmeRex.ModelEntities.Measurements;

namespace ZenmeRex.Services.Emails
{
    public interface IEmailService
    {
        void SendEmail(IEnumerable<IMeasurementHeader> measurementHeaders,
                       IEnumerable<IMeasurementDetail> measurementDetails,
                       bool includeIs2,
                       bool includeTemperatureScale,
                       List<string> compressedImages,
                       bool copyToSelf = true);
    }
}
