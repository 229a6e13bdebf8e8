/*
 * File operations a device file-system handler offers: listing, downloads, deletes, raw responses,
 * updates and writes to the device. Several take an optional protocol and token for authenticated
 * transports.
 */
using BriviFen.Base;
using BriviFen.Model.Files;
using System;
using System.Collections.Generic;
namespace BriviFen.FileSystems
{
    interface IFileCrud : IBaseLocator
    {
        /// <summary>
        /// Item2 carries a status code, which the listing implementations in this code always set
        /// to 200.
        /// </summary>
        Tuple<IDictionary<string, object>, int> GetDirectoryContents(string dirpath, string protocol = null, string token = null);
        bool Download(string dirPath, string hostFolder, string fileName, CameraDirEntry dirEntry, string protocol = null, string token = null);
        string DownloadFile(string url, System.Threading.CancellationToken cancelToken, Action<long, long> downloadProgressDelegate, string fileName = "", string accept = "");
        string Delete(string urlPath, string protocol = null, string token = null);
        T GetResponse<T>(string urlPath);
        string GetResponse(string url);
        bool WriteToDevice(string prefixPath, string filePath);
        string Update(string prefixPath, string json);
        string Update(string prefixPath, string json, Dictionary<string, string> headers);
        bool WriteToLocaloDevice(string filePath, string destPath);
    }
}
