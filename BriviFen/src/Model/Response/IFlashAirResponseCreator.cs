/*
 * Declares a call that returns all file entries under a directory path, keyed by string.
 */
using System.Collections.Generic;

namespace BriviFen.Model.Response
{
    interface IFlashAirResponseCreator
    {
        IDictionary<string, object> GetAllFileEntries(string dirPath);
    }
}
