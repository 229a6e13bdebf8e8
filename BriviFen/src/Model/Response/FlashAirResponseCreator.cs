/*
 * Walks a card's file list over HTTP and collects recognized image files into a dictionary keyed
 * by full path. GetAllFileEntries starts the walk at the root. GetDirectoryContentsRecursive
 * fetches one folder through GetChildren and splits each line into comma-separated columns. Image
 * lines become CameraDirEntry objects through CreateToolFile, and the walk then descends into
 * folders, pausing before each folder request.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;

using BriviFen.Model.Files;
using BriviFen.Services;
using BriviFen.Utility;

namespace BriviFen.Model.Response
{
    class FlashAirResponseCreator : IFlashAirResponseCreator
    {
        /// <summary>
        /// Lines with fewer columns are dropped; columns 0, 1, 2, 4 and 5 are read as folder, name,
        /// size, date and time.
        /// </summary>
        private const int FILE_COLUMNS_COUNT = 6;
        private const int TIME_BETWEEN_CALLS_MS = 100;

        private string _url;
        private readonly INetworkManager _neworkMgr;

        private bool _hasFiles;
        private bool _checkHasFiles;
        /// <summary>
        /// An entry whose file name part equals this is left out of the result.
        /// </summary>
        private const string FILE_NAME_TO_SKIP = "FA000001.JPG";

        public FlashAirResponseCreator(string url, INetworkManager networkMgr)
        {
            if (string.IsNullOrEmpty(url))
                throw new InvalidOperationException();

            _url = url;
            _neworkMgr = networkMgr;
        }

        public IDictionary<string, object> GetAllFileEntries(string dirPath)
        {
            // The path is appended to the stored base URL and stays there, so a second call builds
            // on the already extended URL.
            _url += dirPath;

            var result = new Dictionary<string, object>();
            GetDirectoryContentsRecursive("/", result);
            return result;
        }

        private void GetDirectoryContentsRecursive(string directory, Dictionary<string, object> files)
        {
            if (string.IsNullOrEmpty(directory) || files == null)
                throw new InvalidOperationException();

            var childrenEntries = GetChildren(directory);
            if (childrenEntries.Length == 0)
                return;

            var allEntriesForSearch = new List<string[]>();
            foreach (var line in childrenEntries)
            {
                var columns = line.Split(',');

                if (columns.Count() >= FILE_COLUMNS_COUNT)
                    allEntriesForSearch.Add(columns);
            }

            // SearchForValidImageFile
            var foldersDirectory = new List<string>();
            foreach (var entry in allEntriesForSearch)
            {
                if (entry.Count() >= FILE_COLUMNS_COUNT)
                {
                    // A name that is not a recognized image and has no extension, such as "100",
                    // is queued as a folder; other unrecognized names are ignored.
                    var fileName = entry[1];

                    // Add any unrecognized file with no extension as a folder
                    if (!FileUtils.IsRecognizedImageFilename(fileName))
                    {
                        if (!Path.HasExtension(fileName))
                        {
                            foldersDirectory.Add(fileName);
                        }
                        continue;
                    }

                    var file = CreateToolFile(entry);

                    if (file != null && IsSDCardMemoryFile(file.Filename))
                    {
                        if (_checkHasFiles)
                        {
                            _hasFiles = true;
                            return;
                        }

                        // Keys are full paths; Dictionary.Add throws if the same path is added
                        // twice.
                        files.Add(file.Filename, file);
                    }
                }
            }

            // Folders are visited only after every file at this level has been handled.
            foreach (var folder in foldersDirectory)
            {
                Thread.Sleep(TIME_BETWEEN_CALLS_MS);
                GetDirectoryContentsRecursive(Combine(directory, folder), files);
            }
        }

        private bool IsSDCardMemoryFile(string fileNamePath)
        {
            return Path.GetFileName(fileNamePath) != FILE_NAME_TO_SKIP;
        }

        private CameraDirEntry CreateToolFile(string[] contentData) 
		{
			var file = new CameraDirEntry();
			var foldername = contentData[0];
			var filename = contentData[1];
			file.filename = Combine(foldername, filename);

			int encodedDate = 0;
			// A non-numeric date or time column makes the line return null, so it is skipped; a
			// bad size only leaves size at 0.
			if (!int.TryParse(contentData[4], out encodedDate))
				return null;

			int encodedTime = 0;
			if (!int.TryParse(contentData[5], out encodedTime))
				return null;

			DateTime dateTime = FlashAirUtils.DecodeDate(encodedDate);
			DateTime time = FlashAirUtils.DecodeTime(encodedTime);

			// Short date and long time in en-US format, the culture ModifiedTimestamp parses with,
			// so the values round-trip.
			file.moddate = dateTime.ToString("d", CultureInfo.GetCultureInfo("en-US"));
			file.modtime = time.ToString("T", CultureInfo.GetCultureInfo("en-US"));

			var fileSize = 0U;
			if (uint.TryParse(contentData[2], out fileSize))
			{
				file.size = fileSize;
			}
	     
			return file;
		}

        /// <summary>
        /// Trims slashes at the join so exactly one separates the parts: "/" and "DCIM" give
        /// "/DCIM".
        /// </summary>
        private string Combine(string path1, string path2) => path1.TrimEnd('/') + "/" + path2.TrimStart('/');

        private string[] GetChildren(string directoryName)
        {
            var result = _neworkMgr.Get(_url + directoryName);

            // An empty or null reply counts as an empty folder, which ends the recursion there.
            if (string.IsNullOrEmpty(result))
                return new string[0];

            // Splits on CRLF, drops blank lines and removes the "WLANSD_FILELIST" header line.
            return result.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries)
                         .Where(x => x != "WLANSD_FILELIST")
                         .ToArray();
        }
    }
}
