/*
 * Exercises the static FileUtils helpers and the FileUtilInstance singleton with like-named
 * methods. They cover duplicate-name handling, copying, folder creation and deletion, line
 * removal, import hashes, zipping, the data-folder layout beside the database, and size text. Each
 * test works in its own temporary folder, because xUnit builds a new class instance for each test.
 * One test sets static database settings that stay in place after it.
 */
using System;
using System.IO;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;
using ZenmeRex.Utils;

namespace ZenmeRex.Utils.Tests
{
    public class FileUtilsTests
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "zu-" + Guid.NewGuid().ToString("N"));

        public FileUtilsTests()
        {
            Directory.CreateDirectory(_dir);
        }

        /// <summary>
        /// Writes a file under the test folder, creating its parent folders first, and returns the
        /// full path.
        /// </summary>
        private string Touch(string name, string text = "x")
        {
            var path = Path.Combine(_dir, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void Unique_names_skip_taken_ones()
        {
            Touch("a.jpg");
            Touch("a(2).jpg");
            // a.jpg and a(2).jpg are taken, so the first free name is a(3).jpg, given without its
            // folder.
            Assert.Equal("a(3).jpg", FileUtils.GetUniqueFileName(_dir, @"a.jpg"));

            Touch("data.csv");
            Touch("data (2).csv");
            // The instance method puts a space before the bracket and returns the full path, so
            // the two name styles differ.
            Assert.Equal(Path.Combine(_dir, "data (3).csv"), FileUtilInstance.Instance.ChangeNameForDuplicateFile(_dir, "data.csv"));
        }

        [Fact]
        public void Copy_reports_whether_the_file_was_copied()
        {
            var src = Touch("src.txt", "hello");
            var dest = Path.Combine(_dir, "dest.txt");

            Assert.True(FileUtils.Copy(src, dest));
            Assert.Equal("hello", File.ReadAllText(dest));
            // The destination is never overwritten, and a missing source fails too.
            Assert.False(FileUtils.Copy(src, dest));
            Assert.False(FileUtils.Copy(Path.Combine(_dir, "missing.txt"), Path.Combine(_dir, "other.txt")));
            // The instance copy refuses the existing destination as well.
            Assert.False(FileUtilInstance.Instance.Copy(src, dest));
        }

        [Fact]
        public void Folders_are_created_only_for_rooted_paths_and_deleted_with_content()
        {
            var sub = Path.Combine(_dir, "sub");
            Assert.True(FileUtils.CreateDirectory(sub));
            // Returns false when the folder already exists and for a relative path, so true means
            // the folder was just created.
            Assert.False(FileUtils.CreateDirectory(sub));
            Assert.False(FileUtils.CreateDirectory("relative-" + Guid.NewGuid()));
            Touch(Path.Combine("sub", "deep", "f.txt"));

            // Clears files and subfolders but keeps the folder itself; DeleteFolder then removes
            // it and reports false once it is gone.
            Assert.True(FileUtilInstance.Instance.DeleteFilesInDirectory(sub));
            Assert.True(Directory.Exists(sub));
            Assert.Empty(Directory.GetFileSystemEntries(sub));
            Assert.True(FileUtils.DeleteFolder(sub));
            Assert.False(Directory.Exists(sub));
            Assert.False(FileUtils.DeleteFolder(sub));
        }

        [Fact]
        public void Deletes_the_given_line_numbers()
        {
            var path = Touch("lines.txt", "one\ntwo\nthree\nfour\n");
            // Line numbers count from 1, so 1 and 3 remove "one" and "three".
            FileUtils.DeleteLineFromFile(path, 1, 3);
            Assert.Equal(new[] { "two", "four" }, File.ReadAllLines(path));
        }

        [Fact]
        public void Import_fingerprint_covers_the_file_head_only()
        {
            // 102400 identical leading characters, one byte each in the default UTF-8 writing,
            // followed by different tails.
            var head = new string('a', 102400);
            var a = Touch("a.bin", head + "tail one");
            var b = Touch("b.bin", head + "other tail");
            var c = Touch("c.bin", "short");

            // The hashes of a and b match, so only the first 102400 bytes count, for both the
            // plain and the import hash; the result is 32 hex characters, the 16-byte MD5 digest.
            Assert.Equal(FileUtils.ComputeMD5Hash(a), FileUtilInstance.Instance.ComputeMD5HashForImport(b));
            Assert.NotEqual(FileUtils.ComputeMD5Hash(a), FileUtils.ComputeMD5Hash(c));
            Assert.Equal(32, FileUtils.ComputeMD5Hash(c).Length);
        }

        [Fact]
        public void Zips_a_folder_with_its_subfolders()
        {
            Touch(Path.Combine("logs", "app.log"));
            Touch(Path.Combine("logs", "old", "app.1.log"));
            var zip = Path.Combine(_dir, "report.zip");

            // With the recursive flag, entries are named relative to the zipped folder with "/"
            // between levels; a missing source folder gives false.
            Assert.True(FileUtilInstance.Instance.CreateZipFile(zip, Path.Combine(_dir, "logs"), true));

            using (var zipFile = new ZipFile(zip))
            {
                var names = zipFile.Cast<ZipEntry>().Select(e => e.Name).ToList();
                Assert.Contains("app.log", names);
                Assert.Contains("old/app.1.log", names);
            }
            Assert.False(FileUtilInstance.Instance.CreateZipFile(zip, Path.Combine(_dir, "none"), true));
        }

        [Fact]
        public void Data_folders_sit_beside_the_configured_database()
        {
            FileUtils.IsService = true;
            // With IsService set, the data folders come from the configured database path: its
            // folder, then Assets or REPORTS, then the user name below it; the reports folder is
            // created on request.
            FileUtils.DataBasePath = Path.Combine(_dir, FileUtils.ZENMEREX_DB_NAME);

            Assert.Equal(_dir, FileUtils.GetDBLocation());
            Assert.Equal(Path.Combine(_dir, "Assets", "me@x.test"), FileUtils.GetAssetLocation("me@x.test"));
            Assert.Equal(Path.Combine(_dir, "REPORTS", "me@x.test"), FileUtils.GetReportsSavePath("me@x.test"));
            Assert.True(Directory.Exists(Path.Combine(_dir, "REPORTS", "me@x.test")));
        }

        [Fact]
        public void Sync_names_and_sizes_are_turned_into_local_paths_and_text()
        {
            // Sync names use "/" and are joined onto the local root with the platform separator;
            // an empty name gives null.
            Assert.Equal(Path.Combine(_dir, "a", "b.jpg"), FileUtils.GetLocalFilePath(_dir, "a/b.jpg"));
            Assert.Null(FileUtils.GetLocalFilePath(_dir, ""));
            // 1536 bytes is 1.5 KB; 5 TiB shows as 5120 GB rather than a larger unit; 2097152
            // bytes is 2 MB.
            Assert.Equal(string.Format("{0:0.##} KB", 1.5), FileUtils.ConvertBytesToString(1536));
            Assert.Equal("5120 GB", FileUtils.ConvertBytesToString(5.0 * 1024 * 1024 * 1024 * 1024));
            Assert.Equal(2.0, FileUtilInstance.Instance.ConvertByteToMegaByte(2097152));
        }
    }
}
