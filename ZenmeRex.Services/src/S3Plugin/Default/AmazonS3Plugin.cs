using System;
using System.Configuration;
using System.Net;
using System.Threading.Tasks;
using Amazon;
using Amazon.CognitoIdentity;
using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.Model;
using Catel;
using ZenmeRex.Logger;
using ZenmeRex.Services.Settings;
using ZenmeRex.Utils;
using System.IO;
using System.Windows.Media.Imaging;
using Catel.Services;

namespace ZenmeRex.Services.S3Plugin.Default
{
    /// <summary>
    /// Wraps S3 access for the app. Plain downloads and uploads use the bucket named by the
    /// AmazonS3ProfileName setting, and crash reports use the AmazonS3CrashReportProfileName
    /// bucket. Every failure is logged and turned into a false or null result, so no exception
    /// leaves the public methods.
    /// </summary>
    public class AmazonS3Plugin : IAmazonS3Plugin
    {
        private readonly ISettingsManager _settingsManager;
        /// <summary>
        /// the Amazon region endpoint to use 
        /// </summary>
        private static readonly RegionEndpoint Endpoint = RegionEndpoint.USEast1;

        /// <summary>
        /// The AWS account ID
        /// </summary>
        private const string AccountId = "YOUR_AWS_ACCOUNT_ID";

        /// <summary>
        /// The Cognito identity pool
        /// </summary>
        private const string IdentityPool = "YOUR_IDENTITY_POOL_ID";

        /// <summary>
        /// The IAM role name
        /// </summary>
        private const string UnauthRole = "YOUR_UNAUTH_ROLE_NAME";

        /// <summary>
        /// The IAM role ARN (Amazon resource name) format
        /// </summary>
        private const string UnauthRoleFormat = "arn:aws:iam::{0}:role/{1}";

        /// <summary>
        /// The bucket names to use
        /// </summary>
        private readonly string ProfileName = ConfigurationManager.AppSettings["AmazonS3ProfileName"];
        /// <summary>
        /// Both bucket names are read from app settings once for each instance. A missing key gives
        /// null, and that only shows up when a request is made.
        /// </summary>
        private readonly string CrashReportProfileName = ConfigurationManager.AppSettings["AmazonS3CrashReportProfileName"];
        private const string SYNC_TEMP_FILES = "SYNCTEMPFILES";
        /// <summary>
        /// This is relative to the common Documents folder, and GetSyncTempDirectoryPath joins the
        /// two. Every upload stages its file here under the file's bare name.
        /// </summary>
        public const string SYNC_TEMP_FILE_FOLDER = @"Contoso\Contoso Connect\" + SYNC_TEMP_FILES;       

        #region private members

        /// <summary>
        /// The S3 client
        /// </summary>
        private readonly IAmazonS3 _s3Client;


        /// <summary>
        /// Gets the sync temp file directory path.
        /// Directory will be created if not exists
        /// </summary>
        /// <returns></returns>
        private string GetSyncTempDirectoryPath()
        {
            string syncTempFileDirectoryPath =
                Path.Combine(
                    Environment.GetFolderPath(
                        Environment.SpecialFolder.CommonDocuments),
                    SYNC_TEMP_FILE_FOLDER);
            // The folder is created on first use, so callers never have to check that it exists.
            if (!Directory.Exists(syncTempFileDirectoryPath))
            {
                Directory.CreateDirectory(syncTempFileDirectoryPath);
            }
            return syncTempFileDirectoryPath;
        } 
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance 
        /// 
        /// AmazonS3Plugin(ISettingsManager settingsManager)
        /// </summary>
        public AmazonS3Plugin(ISettingsManager settingsManager)
        {
            Argument.IsNotNull(() => settingsManager);

            this._settingsManager = settingsManager;
            // This fills in the ARN format with the account and role names above, giving
            // arn:aws:iam::<account>:role/<role>.
            var unauthRole = string.Format(UnauthRoleFormat, AccountId, UnauthRole);

            // These credentials use the unauthenticated Cognito role only. The auth role is null,
            // so every request runs under the unauth role's permissions.
            var credentials = new CognitoAWSCredentials(
                accountId: AccountId,
                identityPoolId: IdentityPool,
                unAuthRoleArn: unauthRole,
                authRoleArn: null,
                region: Endpoint);
            // S3ServiceUrl, when set, sends the requests to that endpoint (path-style buckets).
            var serviceUrl = ConfigurationManager.AppSettings["S3ServiceUrl"];
            _s3Client = string.IsNullOrEmpty(serviceUrl) ? new AmazonS3Client(credentials, Endpoint)
                : new AmazonS3Client(credentials, new AmazonS3Config { ServiceURL = serviceUrl, ForcePathStyle = true });
        }
        /// <summary>
        /// Initializes a new instance 
        /// for testing purpose
        /// 
        /// AmazonS3Plugin(ISettingsManager settingsManager)
        /// </summary>
        public AmazonS3Plugin(ISettingsManager settingsManager, IAmazonS3 s3Client)
        {
            Argument.IsNotNull(() => settingsManager);
            this._settingsManager = settingsManager;
            // The injected client is taken as it is, and no credentials are built, so a test can
            // pass in a mock.
            this._s3Client = s3Client;
        }

        #endregion
        #region Download File

        /// <summary>
        /// Gets the file from S3 and saves it at the localPath
        /// </summary>
        /// <param name="S3Path"></param>
        /// <param name="localPath"></param>
        /// <returns></returns>
        public async Task<bool> DownloadFileAsync(string s3Path, string localPath)
        {
            try
            {
                var request = new GetObjectRequest()
                {
                    BucketName = ProfileName,
                    Key = s3Path
                };

                // The object is fetched before the old local file is deleted. If the get fails,
                // any existing file at localPath is left untouched.
                var response = await _s3Client.GetObjectAsync(request);
                FileUtils.DeleteFile(localPath);
                // The size logged here is the Content-Length reported by the response headers.
                ZenmeRexLogger.Logger.LogDebug($"Response Received from _s3Client Stream Size {response.ContentLength}");
                response.WriteResponseStreamToFile(localPath);
                ZenmeRexLogger.Logger.LogDebug("Completed WriteResponseStreamToFile");

                return true;
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Error in DownloadFileAsync", ex);
                //failure
                return false;
            }
            
        }
        /// <summary>
        /// Download occured or not
        /// second time try download with new file download (coy to local)
        /// </summary>
        /// <param name="s3Path"></param>
        /// <param name="localPath"></param>
        /// <returns></returns>        
        //Item1 indicate file deleted or not in the case of retry
        //Item2 actual download success or failure
        public Tuple<bool,bool>DownloadFile(string s3Path, string localPath)
        {
            // This is declared outside the try so the catch can still report whether the old file
            // was already deleted before the failure.
            bool deleted = false;
            try
            {
                var request = new GetObjectRequest()
                {
                    BucketName = ProfileName,
                    Key = s3Path
                };

                // This is the blocking form of DownloadFileAsync. It returns (deleted, success)
                // rather than only success.
                var response = this._s3Client.GetObject(request);
                deleted = FileUtils.DeleteFile(localPath);                
                response.WriteResponseStreamToFile(localPath);                
                return Tuple.Create(deleted,true); //success
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("AmazonS3PluginDownloadFile", ex);

                //failure
                return Tuple.Create(deleted, false);
            }
        }
        #endregion

        #region Upload File 

        /// <summary>
        /// Uploads the file to amazon s3 in the given path.
        /// Note: 
        /// 1. Create any dir with folder name before file name.
        /// 2. Filename is mandatory, you pass atleast /{filename}.png
        /// </summary>
        /// <param name="userId">User id</param>
        /// <param name="s3Path">amazon s3 path</param>
        /// <param name="localPath">local image path</param>
        /// <returns></returns>
        public bool UploadFile(string userId, string s3Path, string localPath)
        {
            string syncTempFilePath = string.Empty;
            try
            {
                // Only the file name is kept. Two uploads whose local files share a name map to
                // the same staging path.
                string fileName = Path.GetFileName(localPath);
                string syncTempFileDirectoryPath = GetSyncTempDirectoryPath();
                if (fileName != null)
                {
                    syncTempFilePath = Path.Combine(syncTempFileDirectoryPath, fileName);
                }

                // If a staging file with this name already exists, it is uploaded as it stands and
                // is not copied again from localPath.
                if (!File.Exists(syncTempFilePath))
                {
                    FileUtils.Copy(localPath, syncTempFilePath);
                }

                var request = new PutObjectRequest()
                {
                    BucketName = ProfileName,
                    Key = s3Path,
                    FilePath = syncTempFilePath
                    
                };              

                var response = this._s3Client.PutObject(request);
                // Only 200 OK counts as success. Any other status is logged and gives false.
                if (response.HttpStatusCode == HttpStatusCode.OK)
                {
                    ZenmeRexLogger.Logger.LogDebug("Upload Success for :" + fileName);
                    return true;
                }
                ZenmeRexLogger.Logger.LogDebug("Upload failed for :" + fileName);
                ZenmeRexLogger.Logger.LogWarning(response.HttpStatusCode.ToString());
                return false;
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("AmazonS3PluginUploadFile_2", ex);
                return false;
            }
            finally
            {
                // The staging copy is deleted on every path, including exceptions. When no file
                // name was found, the path here is still empty.
                FileUtils.DeleteFile(syncTempFilePath);
            }
        }

        /// <summary>
        /// Uploads the file to amazon s3 in the given path.
        /// Note: 
        /// 1. Create any dir with folder name before file name.
        /// 2. Filename is mandatory, you pass atleast /{filename}.png
        /// </summary>
        /// <param name="userId">User id</param>
        /// <param name="s3Path">amazon s3 path</param>
        /// <param name="localPath">local image path</param>
        /// <returns></returns>
        public bool UploadFile( string userId, string s3Path, byte[] previewBytes)
        {
            try
            {
                // The preview bytes are decoded and then encoded again as JPEG, whatever format
                // they arrived in.
                JpegBitmapEncoder encoder = new JpegBitmapEncoder();
                using (MemoryStream ms = new MemoryStream(previewBytes))
                {
                    BitmapImage bitmapImage = new BitmapImage();
                    bitmapImage.BeginInit();
                    bitmapImage.StreamSource = ms;
                    // OnLoad decodes the whole image during EndInit, so the bitmap does not depend
                    // on ms after its using block ends.
                    bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                    bitmapImage.EndInit();
                    encoder.Frames.Add(BitmapFrame.Create(bitmapImage));
                    using (var bitMapImageStream = new MemoryStream())
                    {
                        // The request below reads from bitMapImageStream, so the encoded JPEG has
                        // to be written into it first.
                        encoder.Save(bitMapImageStream);

                        var request = new PutObjectRequest()
                        {
                            BucketName = ProfileName,
                            Key = s3Path,
                            InputStream = bitMapImageStream

                        };

                        var response = this._s3Client.PutObject(request);
                        if (response.HttpStatusCode == HttpStatusCode.OK)
                        {
                            ZenmeRexLogger.Logger.LogDebug("Preview upload success for :" + s3Path);
                            return true;
                        }
                        ZenmeRexLogger.Logger.LogDebug("Preview upload failed for :" + s3Path);
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("AmazonS3PluginUploadFile", ex);
                return false;
            }
        }
        #endregion

        #region UploadFileWithURLReturn
        /// <summary>
        /// Uploads the file to amazon s3 in the given path.
        /// Note: 
        /// 1. Create any dir with folder name before file name.
        /// 2. Filename is mandatory, you pass atleast /{filename}.png
        /// 3. Return's the pre-signed URL
        /// </summary>
        /// <param name="userId">User id</param>
        /// <param name="s3Path">amazon s3 path</param>
        /// <param name="localPath">local image path</param>
        /// <returns></returns>
        public string[] UploadFileWithURLReturn(string userId, string s3Path, string localPath)
        {
            // This follows the same staging-copy flow as UploadFile, but it writes to the
            // crash-report bucket and returns a link.
            string syncTempFilePath = string.Empty;

            try
            {
                // User Path.GetFileName to get the filename
                string fileName = Path.GetFileName(localPath);
                string syncTempFileDirectoryPath = GetSyncTempDirectoryPath();
                if (fileName != null)
                {
                    syncTempFilePath = Path.Combine(syncTempFileDirectoryPath, fileName);
                }

                if (!File.Exists(syncTempFilePath))
                {
                    FileUtils.Copy(localPath, syncTempFilePath);
                }

                var request = new PutObjectRequest()
                {
                    BucketName = CrashReportProfileName,
                    Key = s3Path,
                    FilePath = syncTempFilePath

                };
                // The presigned URL request is built before the upload. It is only signed if the
                // put returns 200 OK.
                var pre_request = new GetPreSignedUrlRequest()
                {
                    BucketName = CrashReportProfileName,
                    Key = s3Path,
                    Expires = DateTime.UtcNow.AddDays(7)
                };

                var response = this._s3Client.PutObject(request);
                if (response.HttpStatusCode == HttpStatusCode.OK)
                {
                    ZenmeRexLogger.Logger.LogDebug("Upload Success for :" + fileName);
                    var url = _s3Client.GetPreSignedURL(pre_request);
                    // The result is a single-element array holding the URL. Null means the upload
                    // failed.
                    return new string[1] { url };
                }
                ZenmeRexLogger.Logger.LogDebug("Upload failed for :" + fileName);
                ZenmeRexLogger.Logger.LogWarning(response.HttpStatusCode.ToString());
                return null;
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("AmazonS3PluginUploadFile_2", ex);
                return null;
            }
            finally
            {
                FileUtils.DeleteFile(syncTempFilePath);
            }
        }
        #endregion
    }
}
