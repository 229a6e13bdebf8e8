/*
 * Exports data as a string, with or without a header line, or writes or appends it to a file.
 */
namespace ZenmeRex.Services.Export
{
    public interface IExporter
    {
        string Export();
        string Export(bool includeHeaderLine);
        void ExportToFile(string path, bool isAppend, bool includeHeader);
    }
}
