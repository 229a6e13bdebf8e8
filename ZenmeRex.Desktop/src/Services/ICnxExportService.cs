/*
 * Contract for an exporter that turns selected items into export models and writes an export of a
 * given type to a file path. It can append or not, and the header data is supplied lazily.
 */
using ZenmeRex.ModelEntities.Export;
using System;
using System.Collections.Generic;

namespace ZenmeRex.Desktop.Services
{
    public interface ICnxExportService : IDisposable
    {
        IEnumerable<CnxExportModel> RunExportAction(IEnumerable<string> selctedItems);
        string Export(string filePath,
                      Func<IDictionary<string, object>> headerdata,
                      bool shouldAppend,
                      CnxExportTypes exportType);
    }
}
