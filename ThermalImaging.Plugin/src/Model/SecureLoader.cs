using Catel.MVVM;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRAccess.Language;
using System;
using System.Collections.Generic;
using System.IO;

namespace ThermalImaging.Plugin.Model
{
    /// <summary>
    /// This class wraps the ZipFileLoader in the IRAccess layer and restricts it to an allowed directory.
    /// </summary>
    public class SecureLoader
    {
            /// <summary>
            /// Stored as a full path, so the prefix test below compares absolute paths.
            /// </summary>
            private readonly string _allowedBaseDirectory;

            public SecureLoader(string allowedBaseDirectory)
            {
                if (string.IsNullOrWhiteSpace(allowedBaseDirectory))
                {
                    throw new ArgumentException("Base directory cannot be null or empty.", nameof(allowedBaseDirectory));
                }
                _allowedBaseDirectory = Path.GetFullPath(allowedBaseDirectory);
            }
            public Dictionary<string, Object> SecureDeserialize(string filePath, object parameter1, bool parameter2)
            {
                // Ensure the file path is within the allowed directory

                // Check if the file path starts with the allowed base directory

                string safeFilePath = Path.GetFullPath(filePath);
                // The requested path is made absolute first, so segments such as ".." are resolved
                // before the case-insensitive prefix test. A path outside the base throws before
                // any file is read.
                string baseWithSeparator = _allowedBaseDirectory.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal)
                    ? _allowedBaseDirectory
                    : _allowedBaseDirectory + Path.DirectorySeparatorChar;
                if (!safeFilePath.StartsWith(baseWithSeparator, StringComparison.OrdinalIgnoreCase))
                {
                    throw new UnauthorizedAccessException("Access to the file is denied due to invalid path.");
                }

                // Read the file's content
                var restrictedFileLoader = new ZipFileLoader(null);
                return restrictedFileLoader.Deserialize(safeFilePath, null, false);
            }
    }
}
