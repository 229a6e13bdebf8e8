/*
 * Plug-in that finds thermal cameras through one shared static EngineManager and offers a toolbar
 * drop-down for choosing a camera and acting on it. Menu items are enabled from connection state,
 * camera model, the Windows region and several busy flags. A background thread checks a firmware
 * server whose base path comes from a local file, downloads a newer package and, for SOC major 7
 * or above, checks its PGP signature before raising FirmwareUpdateFound. Image download and delete
 * go through ProcessRecursiveAction, which counts files, asks the user, then starts SDCardWorker
 * to walk the merged USB, eMMC and SD listings, write an XML log and open an HTML report. The
 * menu-item fields are created by populateToolBarButtonContextMenu, so it must run before
 * EnableToolMenu, which uses them without null checks.
 */
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRAccess.Language;
using Selmetra.Thermography.IRAccess.Utilities;
using Selmetra.Thermography.SmartView.Components;
using Selmetra.Thermography.SmartView.GeminiPlugIn.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Xsl;
using PgpCore;
using BriviFen.Models.Default;

namespace Selmetra.Thermography.SmartView.GeminiPlugIn
{
    /// <summary>
    /// Plug-in that connects to cameras, transfers images and manages camera firmware.
    /// </summary>
    public partial class GeminiPlugIn : IImageLoaderPlugIn, ICameraConnection, IDisposable
    {
        /// <summary>
        /// Firmware package from the last server download. For SOC major 7 or above it is replaced
        /// by the verified content from Authenticate, or set to null when verification fails.
        /// ShowFirmwareUpdateDialog passes it to the update form as ZipFilestream.
        /// </summary>
        private MemoryStream m_zipFilestream = null;
        /// <summary>
        /// Becomes true only when a package has been downloaded and, where needed, verified. It is
        /// part of the condition for enabling the update-firmware menu item and for raising
        /// FirmwareUpdateFound.
        /// </summary>
        private bool m_firmwareUpdateFileReadyForInstallation = false;
        /// <summary>
        /// One folder picker shared by every download run, so it keeps the last chosen folder
        /// between runs (see CreateHostFolder).
        /// </summary>
        private readonly FolderBrowserDialog folderBrowser = new FolderBrowserDialog { Description = LanguageLookup.GetString("MESSAGE_SELECT_A_FOLDER_TO_DOWNLOAD_IMAGES_INTO") };
        /// <summary>
        /// One progress dialog reused for every storage job. ProcessRecursiveAction shows it, the
        /// traversal updates it from the worker thread, and the worker's finally block or
        /// CancelClicked hides it and resets its counter.
        /// </summary>
        private readonly ProgressDialog progressDialog = new ProgressDialog();
        /// <summary>
        /// 1200000 ms is 20 minutes. It is started after the storage worker thread starts, and the
        /// traversal stops and restarts it for each entry, so the 20 minutes count from the last
        /// entry processed rather than from the start of the job. When it elapses,
        /// SDBackgroundWorkerTimeOutTimerElapsed aborts the worker.
        /// </summary>
        private readonly System.Timers.Timer timeoutTimer = new System.Timers.Timer { Interval = 1200000, Enabled = false };
        private string spiFile = string.Empty;
        /// <summary>
        /// Loaded from an embedded resource in FirmwareUpdateConstructor. It stays null when the
        /// resource is not found or cannot be read, and ToolbarImage then returns null.
        /// </summary>
        private Icon cameraConnectedImage;
        /// <summary>
        /// Version read from the server catalog by CheckForFirmwareUpdates. GetVersionFromServer
        /// gives 0.0.0 when the read fails. UpdateAvailable compares it with the camera version,
        /// and Authenticate uses its major number to pick the signing key.
        /// </summary>
        private VersionInfo availableFirmwareVersion;
        /// <summary>
        /// Set from the connected camera's SOC major version: 7 or higher selects the "-EURED"
        /// catalog and package names and makes the downloaded package go through signature
        /// verification.
        /// </summary>
        private bool m_isREDFW;
        /// <summary>
        /// Static, so every instance of the plug-in and every static helper in this class
        /// (traversal, download, LockSDCard) works on the same manager, engine and connection.
        /// Stopping its threads in Unload or Dispose affects all of them.
        /// </summary>
        private static readonly EngineManager Manager = new EngineManager();
        /// <summary>
        /// Thread started by CheckForFirmwareUpdates. Dispose aborts it if it is still running.
        /// </summary>
        private Thread checkForUpdateThread;
        /// <summary>
        /// True while a firmware check thread is running. The check returns early when it finds
        /// this set, and the radio-enable dialog thread exits without opening its form while it is
        /// set.
        /// </summary>
        private bool checkingForFirmware = false;
        /// <summary>
        /// Drop-down attached to the toolbar button in SetToolBarButton. It is rebuilt on every
        /// popup and shown by ButtonClicked.
        /// </summary>
        private ContextMenu contextMenu = null;
        private bool disposed = false;
        /// <summary>
        /// Thread that runs the firmware update form modally. While it is alive,
        /// IsUpdateFirmwareFormOpen is true and the tool menu stays disabled.
        /// </summary>
        private Thread firmwareUpdateThread;
        /// <summary>
        /// Thread that runs the radio-enable form modally. While it is alive, IsEnableWFBTFormOpen
        /// reports the form as open.
        /// </summary>
        private Thread enableWFBTThread;
        /// <summary>
        /// Initial instance only. ShowFirmwareUpdateDialog replaces it with a new form built on the
        /// dialog thread, and Unload closes it, disposes it and sets it to null.
        /// </summary>
        private FirmwareUpdateForm updateForm = new FirmwareUpdateForm();
        /// <summary>
        /// Initial instance only. ShowEnableCnxDialog replaces it on its own thread with a form for
        /// the requested radio type.
        /// </summary>
        private EnableRadioForm enableWFBTForm = new EnableRadioForm(EnableRadioForm.EnableType.WiFi);
        /// <summary>
        /// Set by CnxUpdateInProgressEventHandler from the radio form's progress event. While true,
        /// EnableToolMenu keeps the update-firmware item disabled.
        /// </summary>
        private bool cnxUpdateInProgress = false;
        /// <summary>
        /// Set by FirmwareUpdateInProgressEventHandler. The Enable*Click handlers refuse to open a
        /// radio dialog while it is true.
        /// </summary>
        private bool firmwareUpdateInProgress = false;
        /// <summary>
        /// Worker thread for the current storage job. Once it has been created, the
        /// CameraCommunicationInProgress getter takes the busy state from the timeout timer instead
        /// of the stored flag.
        /// </summary>
        private Thread sdCardThread;
        /// <summary>
        /// Host-provided button given through SetToolBarButton. Until then it is null, and
        /// EnableToolMenu, ShowIcon and HideIcon skip the parts that need it.
        /// </summary>
        private ToolBarButton toolBarButton;
        /// <summary>
        /// Menu-item fields from here down are created anew on each rebuild of the drop-down in
        /// populateToolBarButtonContextMenu. EnableToolMenu then enables or hides them.
        /// </summary>
        private MenuItem updateFirmware;
        private MenuItem separatorRadios;
        private MenuItem radioEnableWifi_testing;
        private MenuItem radioEnableWifi;
        private MenuItem radioEnableBluetoothClassic;
        private MenuItem radioEnableBluetoothLowEnergy;
        private MenuItem radioEnableCNXWirelessSystem;
        private MenuItem remoteDisplay;
        private MenuItem downloadNew;
        private MenuItem downloadAll;
        private MenuItem downloadAllAndDelete;
        private MenuItem deleteAll;
        private MenuItem uploadLogoToCamera;
        private MenuItem downloadSourceCodeFromCamera;
        private MenuItem downloadCalCertFromCameraC;
        private MenuItem deleteSourceCodeFromCamera;
        private MenuItem uploadAnnotationFileToCamera;
        private MenuItem restoreFactorySettings;
        /// <summary>
        /// Folder name that a download does not reproduce on the host: entries inside a folder with
        /// this name (compared without regard to case) go straight into the current host folder.
        /// </summary>
        private const string DCIM = "DCIM";
        /// <summary>
        /// Log file written in the chosen download folder. An existing file is loaded and a new
        /// Download element is appended for each run, so it keeps a history across downloads.
        /// </summary>
        private const string SD_CARD_DOWNLOAD_LOG_XML_FILE = "SDCardDownloadLog.xml";
        /// <summary>
        /// HRESULT compared with caught exceptions in the log, XSLT and HTML writers. On a match, a
        /// numbered file name from GetUniqueFileName is used instead, or LoadXMLLogInfo starts a
        /// fresh in-memory log.
        /// </summary>
        private const int HRESULT_FILE_LOCKED = unchecked((int)0x80070020);
        /// <summary>
        /// Compared against the Message of an exception caught in SDCardWorker. On a match, the
        /// user gets the "unable to delete / media not writeable" text instead of the
        /// lost-communication text.
        /// </summary>
        private const string SD_CARD_FILE_DELETE_FAILED = "SD Card File Delete Failed";
        private Dictionary<string, string> _iso3166List;

        /// <summary>
        /// ASCII-armored PGP public key used by Authenticate to verify packages whose available
        /// version has major number 7. Any edit that changes its text will make verification of
        /// correctly signed packages fail.
        /// </summary>
        private readonly string publicKeyString_REDFW_7_x_x = @"-----BEGIN PGP PUBLIC KEY BLOCK-----

mQINBGh1XSwBEACzv7cR+JFADNA4WLYU7yxtWMzjBVDiBXHPPZp2DqgOPjwqK2Bo
9hjvUA9xqkTeOIO+X+QBf4SRa0duClW+gbkZ98xyjeEfN3sVFg2zKNvHhG1xVxjY
8p+S6CGI4IHWLZq8T0AEagYMMVdXEOSV71l77GLoj8hEYO3G/TOP+zoU9NtRuN2b
7TqeczUMolawBSg0tHkRP3MWaH88AbIBkaSTu5bp9T73cdS0pzNkwTh5U53z1PkR
4fXRA7GHUWIaUNbVbuJXRrNoxloMoCnwFUz3jRekBUzJ9eKBM25T2I+mSKfrVX/f
IPFR8fNAzSO4Qr7RSGNkbI4U1byprEFN7WaD7iJdBo4kVHvklmRnsNY6g0Pl6XG9
yQrVW3yAJioAvi1D0APXTD0Q/G7r9he9oY89qzKWw+0IEIo9wdVL42raDVPFN1nQ
NqxXHgJi0I8UqPupfdXQKKWjUC37raPcpp59x763PL/SJu6TFO39lhQ89IaDY+Lz
4yg0dlfLfvdVbP7pfrQn2mgxbxsIRCHsC7JGUra58xCOH0+4S/em5QzOLYeAoQsC
FQq59wrcrWsvE+Lu/nkURilPoF1ltHaPB0z6YdoIbYYk2w+Boab4rCGnhS49isdG
f61SzzVGweGW3rMnRqWAhawf+BPbqlf394TGeM9Z7eoSw25eU+RVIWy/dQARAQAB
tCNzd19zaWduaW5nX2tleSAoZ2VtaW5pIHNpZ25pbmcga2V5KYkCTgQTAQoAOBYh
BIaX1h3V7vL+k8te4NaTUktOvqHrBQJodV0sAhsDBQsJCAcCBhUKCQgLAgQWAgMB
Ah4BAheAAAoJENaTUktOvqHruVAP/jNV8HbCcG3dU38q6eDnQxhE8uo8ptwokAq9
x2hCJWMRYeOykyeOiCRsQfBv06pN1Ju/A5CP0R5n7F6tHI0TEQO08CvOi3Tm5jFc
LrXK2ZbZeijhzNnFxOMbKgamplViK5k393o290JktGPMffr1s3HsUPRVzGOZP7qa
k6mgSziD5ji4TuUNTL0hFHPLCHitPIVYuC0AqBCsW9MOnU175RBERdQLdw5gHOmX
sooLbg7DGL6uN6FFpDwNEnleP69b6kMaKNrBeNvzSDQ+Y5BqzkpPukdKVF7ezqTP
M9cWn632QotAFbzVILB60vTsLe3HhDbgU6/Wp/c3fX7Y9tfhZc/obofNsPQZniVu
siiatNfaPPQcYi0sIg4fWHl2oh9+xzYnuSCXMkPW44VIMNdccr6mBAnMjUrDxng3
yf3a9kxx3/WTYAmnbLinxrAKNy6/JaDBamz5QR05AdvJAWzUZXUcFZ9RRsMVPpw8
LD/jGJs5KJ3Ryl69nRKQQphwU5HlkStJkgOpD+W6pgQM0O6TlRhUT0i7IFGanitm
r9vERvyvhPpLoxSQhmlCE3RNizG7r7UtWztDNlZpJtY8q2DjPiK18cL5PSzzr9n4
gCzUDyPjG6ehKvuLxuFTi7YVk4cnyDnm/VA1l5dZ/nzou82a+2r1Cirr7ZrJ0+ek
sa85gEEy
=oN7U
-----END PGP PUBLIC KEY BLOCK-----";
        /// <summary>
        /// Returns a fresh stream positioned at 0 that holds the ASCII bytes of the key for the
        /// given major version. Only major 7 has a key; any other major gives an empty stream. The
        /// caller owns the stream and must dispose it, as Authenticate does with its using
        /// declaration.
        /// </summary>
        public MemoryStream GetNormalizedPublicKeyStream(VersionInfo fwVersion)
        {
            string publicKey = String.Empty;

            // Only the major number is compared, so 7.0.0 and 7.99.5 both select the same key.
            if(fwVersion.Major == 7)
            {
                publicKey = publicKeyString_REDFW_7_x_x;

            }
            else
            {
                publicKey = String.Empty;
            }

            // Normalize line endings (remove any carriage returns) to ensure consistent behavior
            string normalizedKey = NormalizeLineEndings(publicKey);

            // Create memory stream from normalized key
            return new MemoryStream(Encoding.ASCII.GetBytes(normalizedKey)) { Position = 0 };
        }
        /// <summary>
        /// Only CRLF pairs become LF; a lone CR is left unchanged. For example "A\r\nB\rC" becomes
        /// "A\nB\rC".
        /// </summary>
        private static string NormalizeLineEndings(string input)
        {
            // Normalize the line endings
            return input.Replace("\r\n", "\n");
        }
        /// <summary>
        /// Checks the PGP signature on the downloaded package and returns a new stream holding the
        /// signed content, or null when the signature does not verify. Any exception (bad key
        /// stream, malformed input) is written to the console and also gives null, so the caller
        /// only has to test for null.
        /// </summary>
        private MemoryStream Authenticate(VersionInfo fwVersion, Stream encryptedFile)
        {
            MemoryStream retval = null;

            try
            {
                // The key stream is disposed when the try block ends, after EncryptionKeys and the
                // PGP object have been built from it.
                using var publicKeyStream = GetNormalizedPublicKeyStream(fwVersion);

                EncryptionKeys signingKeys = new EncryptionKeys(publicKeyStream);
                var pgp = new PGP(signingKeys);
                MemoryStream decryptedStream = new MemoryStream();

                // Verify writes the signed payload into decryptedStream and reports whether the
                // signature matches the loaded public key. The stream is handed out only on
                // success.
                bool isValid = pgp.Verify(encryptedFile, decryptedStream, false);
                if (isValid)
                {
                    retval = decryptedStream;
                }
                else
                {
                    // On a failed check the stream that was filled is not returned and is left to
                    // the garbage collector.
                    retval = null;
                }
            }
            catch (Exception ex)
            {
                // 🛑 Catch exceptions and print more details
                Console.WriteLine("⚠️  An exception occurred:");
                Console.WriteLine(ex.ToString());
            }

            // Null here means either an invalid signature or an exception. CheckForFirmwareUpdates
            // treats both as "package not usable".
            return retval;
        }


        /// <summary>
        /// True only while the radio dialog thread is still running. EnableToolMenu uses it to keep
        /// the whole tool menu disabled while that dialog is up.
        /// </summary>
        private bool IsEnableWFBTFormOpen
        {
            get
            {
                return (enableWFBTThread is not null &&
                        enableWFBTThread.IsAlive &&
                        enableWFBTForm is not null);
            }
        }

        /// <summary>
        /// True only while the firmware dialog thread is still running. EnableToolMenu uses it to
        /// disable the tool menu, and the Enable*Click handlers use it to close the update form
        /// before opening a radio dialog.
        /// </summary>
        private bool IsUpdateFirmwareFormOpen
        {
            get
            {
                return (firmwareUpdateThread is not null &&
                        firmwareUpdateThread.IsAlive &&
                        updateForm is not null);
            }
        }

        /// <summary>
        /// Stores the firmware-update-in-progress state from the event, disables the four radio
        /// menu items while an update runs, and enables them again when it ends. It then recomputes
        /// the rest of the menu.
        /// </summary>
        private void FirmwareUpdateInProgressEventHandler(object sender, UpdateEventArgs e)
        {
            firmwareUpdateInProgress = e.updateInProgress;
            radioEnableWifi.Enabled = radioEnableBluetoothClassic.Enabled = radioEnableBluetoothLowEnergy.Enabled = radioEnableCNXWirelessSystem.Enabled = !e.updateInProgress;
            EnableToolMenu();
        }

        /// <summary>
        /// Subscribed to the radio form's UpdateInProgressEventHandler in ShowEnableCnxDialog.
        /// While that form reports an update, the update-firmware item is disabled here and kept
        /// disabled by EnableToolMenu.
        /// </summary>
        private void CnxUpdateInProgressEventHandler(object sender, UpdateEventArgs e)
        {
            cnxUpdateInProgress = e.updateInProgress;
            updateFirmware.Enabled = !e.updateInProgress;
            EnableToolMenu();
        }


        /// <summary>
        /// Country table as "name,code" pairs. The space after the comma is not consistent, so
        /// RadioEnablingAllowed_noregistrationrequired trims both halves after splitting. The code
        /// becomes the dictionary key, so a repeated entry such as the second United Kingdom line
        /// just overwrites the same key.
        /// </summary>
        private string[] _iso3166List_raw =
        {
            "Albania, ALB",
            "Armenia,ARM",
            "Argentina, ARG",
            "Austria,AUT",
            "Australia, AUS",
            "Azerbaijan,AZE",
            "Belgium, BEL",
            "Bulgaria,BGR",
            "Bahrain, BHR",
            "Brunei,BRN",
            "Bolivia, BOL",
            "Brazil,BRA",
            "Belarus, BLR",
            "Belize,BLZ",
            "Canada, CAN",
            "Caribbean,CAR",
            "Chile,CHL",
            "China, CHN",
            "Colombia,COL",
            "Costa Rica,CRI",
            "Czech Republic,CZE",
            "Germany, DEU",
            "Denmark,DNK",
            "Dominican Republic,DOM",
            "Algeria, DZA",
            "Ecuador,ECU",
            "Estonia, EST",
            "Egypt,EGY",
            "Spain, ESP",
            "Finland,FIN",
            "Faroe Islands,FRO",
            "France, FRA",
            "United Kingdom, GBR",
            "Georgia,GEO",
            "Greece, GRC",
            "Guatemala,GTM",
            "Hong Kong SAR, HKG",
            "Honduras,HND",
            "Croatia, HRV",
            "Hungary,HUN",
            "Indonesia, IDN",
            "Ireland,IRL",
            "Israel, ISR",
            "India,IND",
            "Iraq, IRQ",
            "Iran,IRN",
            "Iceland, ISL",
            "Italy,ITA",
            "Jamaica, JAM",
            "Jordan,JOR",
            "Japan, JPN",
            "Kenya,KEN",
            "Kyrgyzstan, KGZ",
            "Korea,KOR",
            "Kuwait, KWT",
            "Kazakhstan,KAZ",
            "Lebanon, LBN",
            "Liechtenstein,LIE",
            "Lithuania, LTU",
            "Luxembourg,LUX",
            "Latvia, LVA",
            "Libya,LBY",
            "Morocco, MAR",
            "Monaco,MCO",
            "FYROM, MKD",
            "Mongolia,MNG",
            "Macau SAR,MAC",
            "Maldives, MDV",
            "Mexico,MEX",
            "Malaysia, MYS",
            "Nicaragua,NIC",
            "The Netherlands,NLD",
            "Norway, NOR",
            "New Zealand, NZL",
            "Oman,OMN",
            "Panama, PAN",
            "Peru,PER",
            "Philippines, PHL",
            "Pakistan,PAK",
            "Poland, POL",
            "Puerto Rico, PRI",
            "Portugal,PRT",
            "Paraguay, PRY",
            "Qatar,QAT",
            "Romania, ROM",
            "Russia,RUS",
            "Saudi Arabia,SAU",
            "Sweden, SWE",
            "Singapore,SGP",
            "Slovenia, SVN",
            "Slovakia,SVK",
            "Serbia, SPB",
            "El Salvador, SLV",
            "South Africa,ZAF",
            "Switzerland, CHE",
            "Syria,SYR",
            "Thailand,THA",
            "Tunisia, TUN",
            "Turkey,TUR",
            "Trinidad and Tobago, TTO",
            "Taiwan,TWN",
            "Ukraine, UKR",
            "United Arab Emirates, ARE",
            "United Kingdom, GBR",
            "United States, USA",
            "Uruguay,URY",
            "Uzbekistan, UZB",
            "Venezuela,VEN",
            "Vietnam, VNM",
            "Yemen,YEM",
            "Zimbabwe, ZWE",
        };

        /// <summary>
        /// Country names, not codes. After a region code has been turned into its name through
        /// _iso3166List_raw, a name found here is replaced by "EU" so that it is looked up in the
        /// EU column of the certification table.
        /// </summary>
        private string[] _iso3166List_Europe_raw =
        {
            "Austria",
            "Belgium",
            "Bulgaria",
            "Croatia",
            "Cyprus",
            "Czech Republic",
            "Denmark",
            "Estonia",
            "Finland",
            "France",
            "Germany",
            "Greece",
            "Hungary",
            "Ireland",
            "Italy",
            "Latvia",
            "Lithuania",
            "Luxembourg",
            "Malta",
            "Netherlands",
            "Norway",
            "Poland",
            "Portugal",
            "Romania",
            "Slovakia",
            "Slovenia",
            "Spain",
            "Sweden",
            "Switzerland",
            "United Kingdom"
        };

       

        /// <summary>
        /// Certification table cached by GetRawRadioCerts on its first call.
        /// </summary>
        private string[] _radioCertsRawData;

        /// <summary>
        /// One expected combination of component firmware versions: for a given SOC release and
        /// device type, the NIOS and VLCM versions that should come with it.
        /// </summary>
        private struct _FWparts
        {
            public VersionInfo SOC;
            public GeminiCamera.CoreLibrary_DeviceType DeviceType;
            public VersionInfo NIOS;
            public VersionInfo VLCM;

            public _FWparts(VersionInfo soc, GeminiCamera.CoreLibrary_DeviceType deviceType, VersionInfo nios, VersionInfo vlcm)
            {
                SOC = soc;
                DeviceType = deviceType;
                NIOS = nios;
                VLCM = vlcm;
            }
        }

        /// <summary>
        /// Table read by IsFirmwareInconsistent. A row applies only when the SOC version matches
        /// exactly and the device type matches; its NIOS and VLCM values must then also match
        /// exactly. A SOC version not in the table is never reported as inconsistent.
        /// </summary>
        private _FWparts[] _knownFirmwareVersions =
        {
            new _FWparts( VersionInfo.New(3, 8, 12), GeminiCamera.CoreLibrary_DeviceType.GeminiCamera, VersionInfo.New(1, 2, 55), VersionInfo.New(2, 2, 0)),
            new _FWparts( VersionInfo.New(3, 8, 12), GeminiCamera.CoreLibrary_DeviceType.CinderCamera, VersionInfo.New(4, 4, 18), VersionInfo.New(2, 3, 0)),
            new _FWparts( VersionInfo.New(3, 10, 6), GeminiCamera.CoreLibrary_DeviceType.GeminiCamera, VersionInfo.New(1, 2, 55), VersionInfo.New(2, 2, 0)),
            new _FWparts( VersionInfo.New(3, 10, 6), GeminiCamera.CoreLibrary_DeviceType.CinderCamera, VersionInfo.New(4, 4, 20), VersionInfo.New(2, 3, 0))
        };

        /// <summary>
        /// Chooses which certification table GetRawRadioCerts caches. The two tables differ in the
        /// Brazil column: "C" for most models when true, "N" when false.
        /// </summary>
        private bool activateBrazil = false;

        /// <summary>
        /// Backing field for CameraCommunicationInProgress. SDCardWorker receives it by ref and
        /// clears it in its finally block when a storage job ends.
        /// </summary>
        private bool cameraCommunicationInProgress = false;

        /// <summary>
        /// File names looked for in the eMMC root by SourceCodeFileExistsInCamera and
        /// CalCertFileExistsInCamera, compared without regard to case.
        /// </summary>
        private const string _SOURCE_CODE_FILENAME = "SourceCode.zip";
        private const string _CAL_CERT_FILENAME = "CalibrationCertificate.pdf";
        /// <summary>
        /// Backing field for PreventFirmwareUpdates. When true, the update-firmware item stays
        /// disabled and the radio-enable items are hidden.
        /// </summary>
        private bool _preventFirmwareUpdates = false;

        /// <summary>
        /// Raised from the firmware check thread, with null event arguments, once a package is
        /// ready for installation.
        /// </summary>
        public event EventHandler FirmwareUpdateFound;
        /// <summary>
        /// Raised from ManagerConnectionChanged after a camera connection has been opened or
        /// confirmed and its info has been fetched.
        /// </summary>
        public event EventHandler CameraConnected;
        /// <summary>
        /// Raised when the current camera is no longer in the available list and when the firmware
        /// update form closes.
        /// </summary>
        public event EventHandler CameraDisconnected;
        /// <summary>
        /// Raised twice around a remote display session: at the start with an EventArgs instance
        /// and at the end with null, so handlers can tell the two apart by the argument.
        /// </summary>
        public event EventHandler CameraRemoteSessionEstablished;

        public GeminiPlugIn()
        {
            // Only loads the toolbar icon and wires the cancel button and the timeout timer.
            // Connection handling starts when StartFirmwareManager subscribes to the manager.
            FirmwareUpdateConstructor();
        }

        /// <summary>
        /// Is the camera currently connected?
        /// </summary>
        /// <returns></returns>
        public bool IsCameraConnected()
        {
            // Only a WinUSB connection counts as connected; every other engine state gives false.
            if (GeminiPlugIn.Manager.EngineState == EngineState.ENGINE_CONNECTED_WINUSB)
                return true;
            else
                return false;
        }

        /// <summary>
        /// camera firmware manager
        /// </summary>
        public void StartFirmwareManager()
        {
            // Handle connection and disconnection events
            GeminiPlugIn.Manager.ConnectionChanged += new System.EventHandler(ManagerConnectionChanged);
        }

        /// <summary>
        /// Unload the object
        /// </summary>
        /// <returns></returns>
        public bool Unload()
        {
            // All steps share one try block, so an exception in any step skips the steps after it
            // and the method returns false.
            try
            {
                // The timeout timer is switched off first so that its elapsed handler cannot abort
                // a worker or show a message while teardown runs.
                timeoutTimer.Enabled = false;
                if (GeminiPlugIn.Manager is not null)
                {
                    GeminiPlugIn.Manager.StopRefreshingAvailableCamerasList();
                    GeminiPlugIn.Manager.StopThreads();
                }

                // CameraScanningActive writes through to the shared manager.
                CameraScanningActive = false;

                if (firmwareUpdateThread is not null)
                {
                    // The update dialog thread is aborted whether it is alive or not; the form is
                    // then closed and disposed on this thread.
                    firmwareUpdateThread.Abort();
                }

                if (updateForm is not null)
                {
                    updateForm.Close();
                    updateForm.Dispose();
                    // Setting the field to null makes IsUpdateFirmwareFormOpen report false from
                    // now on.
                    updateForm = null;
                }
                return true;
            }
            catch
            {
            }
            return false;
        }


        /// <summary>
        /// Passes reads and writes through to the static manager, so setting it on any plug-in
        /// instance affects all of them.
        /// </summary>
        public bool CameraScanningActive
        {
            get
            {
                return Manager.CameraScanningActive;
            }

            set
            {
                Manager.CameraScanningActive = value;
            }
        }

        /// <summary>
        /// Brings an open update dialog to the front. Otherwise it stops camera scanning, timer
        /// events and list refresh so the device list stays fixed while the form is open, then runs
        /// the form modally on its own thread. FirmwareUpdateFormClosed turns these back on.
        /// </summary>
        public void ShowFirmwareUpdateDialog()
        {
            // Same test as IsUpdateFirmwareFormOpen.
            if (firmwareUpdateThread is not null && firmwareUpdateThread.IsAlive && updateForm is not null)
            {
                updateForm.BringToFrontThreadSafe();
            }
            else
            {
                CameraScanningActive = false;
                Manager.ProcessAvailableCameraTimerEvents = false;
                Manager.StopRefreshingAvailableCamerasList();

                // The form is created inside the new thread, so that thread owns it and runs its
                // message loop through ShowDialog. m_zipFilestream and availableFirmwareVersion
                // are read at the moment the thread runs.
                firmwareUpdateThread = new Thread(() =>
                {
                    // CameraFirmwareVersion is read from the current connected device, so this
                    // needs a connected device with version info. Otherwise the property chain
                    // throws on the dialog thread.
                    updateForm = new FirmwareUpdateForm
                    {
                        Engine = Manager.Engine,
                        Manager = Manager,
                        ZipFilestream = m_zipFilestream,
                        AvailableFirmwareVersion = availableFirmwareVersion,
                        CameraFirmwareVersion = Manager.GetCurrentConnectedDevice().CameraFirmwareVersion.SOCVersion
                    };

                    // The Closed handler runs on the dialog thread and restarts scanning and list
                    // refresh on the shared manager.
                    updateForm.Closed += new EventHandler(FirmwareUpdateFormClosed);
                    updateForm.ShowDialog();
                });
                // Copies the UI culture to the new thread so localized strings on the form match
                // the rest of the application.
                LanguageLookup.SetCultureForThread(LanguageLookup.CurrentUICulture, firmwareUpdateThread);
                firmwareUpdateThread.Start();
            }
        }

        /// <summary>
        /// Brings an open radio dialog to the front. Otherwise it opens a form for the requested
        /// radio type modally on a new thread. The thread ends without a form if a firmware check
        /// is running, so the next call starts a new thread.
        /// </summary>
        public void ShowEnableCnxDialog(EnableRadioForm.EnableType enableType)
        {
            if (enableWFBTThread is not null && enableWFBTThread.IsAlive && enableWFBTForm is not null)
            {
                enableWFBTForm.BringToFrontThreadSafe();
            }
            else
            {
                enableWFBTThread = new Thread(() =>
                {
                    // The check happens on the new thread, so a firmware check that starts after
                    // this point does not close a form that is already open.
                    if (checkingForFirmware == true) // don't show wifi form if a firmware update is in progress
                        return;
                    enableWFBTForm = new EnableRadioForm(enableType)
                    {
                        Engine = Manager.Engine,
                        AvailableFirmwareVersion = availableFirmwareVersion,
                        CameraFirmwareVersion = Manager.GetCurrentConnectedDevice().CameraFirmwareVersion.SOCVersion
                    };

                    enableWFBTForm.Closed += new EventHandler(EnableWFBTFormClosed);
                    // Lets the radio form report its own update progress, which disables the
                    // update-firmware item through CnxUpdateInProgressEventHandler.
                    enableWFBTForm.UpdateInProgressEventHandler += CnxUpdateInProgressEventHandler;
                    enableWFBTForm.ShowDialog();
                });
                LanguageLookup.SetCultureForThread(LanguageLookup.CurrentUICulture, enableWFBTThread);
                enableWFBTThread.Start();
            }
        }

        /// <summary>
        /// Non-empty only while the toolbar button exists and is enabled. SetToolBarButton reads it
        /// once when the button is assigned.
        /// </summary>
        public string ToolTip
        {
            get
            {
                if (toolBarButton is not null && toolBarButton.Enabled)
                    return LanguageLookup.GetString("CAMERA_CONNECTED");
                else
                    return "";
            }
        }

        /// <summary>
        /// Toolbar icon for this executable object
        /// </summary>
        public Icon ToolbarImage
        {
            get
            {
                // Null when the icon resource could not be loaded in FirmwareUpdateConstructor.
                return cameraConnectedImage;
            }
        }

        /// <summary>
        ///  ToolBarButton for the TOOL
        /// </summary>
        public ToolBarButton SetToolBarButton
        {
            set
            {
                // Setting the button configures it as a drop-down, builds the menu and computes
                // item states in one step. This is where all menu-item fields are first assigned.
                toolBarButton = value;

                toolBarButton.Style = ToolBarButtonStyle.DropDownButton;
                toolBarButton.Text = "";
                toolBarButton.ToolTipText = ToolTip;
                // Tag holds the click delegate from ExecuteTool.
                toolBarButton.Tag = ExecuteTool;

                // Starts hidden. ShowIcon makes it visible once ManagerConnectionChanged sees at
                // least one available camera.
                toolBarButton.Visible = false;

                contextMenu = new ContextMenu();
                toolBarButton.DropDownMenu = contextMenu;

                // Must come before EnableToolMenu: that method uses the menu-item fields created
                // here without null checks.
                populateToolBarButtonContextMenu(ref toolBarButton);
                // The menu is rebuilt every time it opens, so the camera list and the
                // file-existence items reflect the state at that moment.
                contextMenu.Popup += new EventHandler(contextMenu_Popup);

                EnableToolMenu();
            }
        }

        /// <summary>
        /// Clears the drop-down and rebuilds it: a header, one item per available camera (checked
        /// when its Location matches the current connection), then action groups separated by "-"
        /// items. Each action item is enabled only if the current camera is in the list. Nearly
        /// every action item is reassigned to its field on each rebuild.
        /// </summary>
        private void populateToolBarButtonContextMenu(ref ToolBarButton tbButton)
        {
            DateTime testStart = DateTime.Now;
            ContextMenu tbMenu = tbButton.DropDownMenu as ContextMenu;
            tbMenu.MenuItems.Clear();

            string buttonString = LanguageLookup.GetString("CAMERA");
            MenuItem showCamerasMenu = new MenuItem(buttonString);
            tbMenu.MenuItems.Add(showCamerasMenu);
            Collection<SsdpDevice> AvailableCameras = null;
            bool CameraFound = false;
            if (Manager is not null)
            {
                AvailableCameras = Manager.AvailableCameras;

                SsdpDevice currentConnectedDevice = Manager.GetCurrentConnectedDevice();
                foreach (SsdpDevice Camera in AvailableCameras)
                {
                    // When exactly one camera is available, opening the menu opens a connection to
                    // it. This happens on every rebuild, not only the first.
                    if (AvailableCameras.Count == 1)
                        Manager.OpenCameraConnection(Camera);

                    MenuItem newCameraMenu = new MenuItem(Camera.CameraSerial);

                    newCameraMenu.Click += new System.EventHandler(CameraClick);
                    // Cameras are matched by Location, not by serial. The header's Enabled state
                    // records whether the connected camera was found in the list.
                    if (currentConnectedDevice is not null && Camera.Location == currentConnectedDevice.Location)
                    {
                        newCameraMenu.Checked = true;
                        CameraFound = true;
                    }

                    tbMenu.MenuItems.Add(newCameraMenu);
                }
            }

            // The header item is enabled only when the connected camera appears in the available
            // list.
            showCamerasMenu.Enabled = CameraFound;

            MenuItem menuItem00 = new MenuItem("-");
            tbMenu.MenuItems.Add(menuItem00);

            buttonString = LanguageLookup.GetString("REMOTE_DISPLAY");
            remoteDisplay = new MenuItem(buttonString);
            // Remote display also depends on the model test in RemoteDisplayEnabled, which may
            // fetch and cache the camera info.
            remoteDisplay.Enabled = CameraFound && RemoteDisplayEnabled(Manager.GetCurrentConnectedDevice());
            remoteDisplay.Click += new System.EventHandler(RemoteDisplayClick);
            tbMenu.MenuItems.Add(remoteDisplay);

            MenuItem langSeparator = new MenuItem("-");
            tbMenu.MenuItems.Add(langSeparator);

            buttonString = LanguageLookup.GetString("DOWNLOAD_NEW");
            downloadNew = new MenuItem(buttonString);
            downloadNew.Enabled = CameraFound;
            downloadNew.Click += new System.EventHandler(DownloadNewClick);
            tbMenu.MenuItems.Add(downloadNew);

            buttonString = LanguageLookup.GetString("DOWNLOAD_ALL");
            downloadAll = new MenuItem(buttonString);
            downloadAll.Enabled = CameraFound;
            downloadAll.Click += new System.EventHandler(DownloadAllClick);
            tbMenu.MenuItems.Add(downloadAll);

            buttonString = LanguageLookup.GetString("DOWNLOAD_ALL_DELETE");
            downloadAllAndDelete = new MenuItem(buttonString);
            downloadAllAndDelete.Enabled = CameraFound;
            downloadAllAndDelete.Click += new System.EventHandler(DownloadAllAndDeleteClick);
            tbMenu.MenuItems.Add(downloadAllAndDelete);

            buttonString = LanguageLookup.GetString("DELETE_ALL");
            deleteAll = new MenuItem(buttonString);
            deleteAll.Enabled = CameraFound;
            deleteAll.Click += new System.EventHandler(DeleteAllClick);
            tbMenu.MenuItems.Add(deleteAll);

            MenuItem uploadToolsSeparator = new MenuItem("-");
            tbMenu.MenuItems.Add(uploadToolsSeparator);
            
            buttonString = LanguageLookup.GetString("UPLOAD_LOGO_TO_CAMERA");
            uploadLogoToCamera = new MenuItem(buttonString);
            uploadLogoToCamera.Enabled = CameraFound;
            uploadLogoToCamera.Click += new System.EventHandler(UploadLogoToCameraClick);
            tbMenu.MenuItems.Add(uploadLogoToCamera);

            buttonString = LanguageLookup.GetString("UPLOAD_ANNOTATION_FILE_TO_CAMERA");
            uploadAnnotationFileToCamera = new MenuItem(buttonString);
            // Annotation upload is offered only when IsOrionCamera matches the serial against the
            // engine's model prefix list.
            if (IsOrionCamera(Manager.GetCurrentConnectedDevice()))
            {
                uploadAnnotationFileToCamera.Enabled = CameraFound;
            }
            else
            {
                uploadAnnotationFileToCamera.Enabled = false;
            }

            uploadAnnotationFileToCamera.Click += new System.EventHandler(UploadAnnotationFileToCameraClick);
            tbMenu.MenuItems.Add(uploadAnnotationFileToCamera);

            // The source-code items are added only when the file exists on the camera, and the
            // result is cached on the device after the first directory listing. When they are not
            // added, their fields keep whatever value they had before.
            if (SourceCodeFileExistsInCamera())
            {
                string sourceCode = LanguageLookup.GetString("SOURCE_CODE");
                // "%1" in the localized template is replaced by the localized file-type name, so
                // one string serves both the source-code and the certificate items.
                buttonString = LanguageLookup.GetString("DOWNLOAD_FILE_FROM_CAMERA").Replace("%1", sourceCode);
                downloadSourceCodeFromCamera = new MenuItem(buttonString);
                downloadSourceCodeFromCamera.Enabled = true;
                downloadSourceCodeFromCamera.Click += new System.EventHandler(DownloadSourceCodeFromCameraClick);
                tbMenu.MenuItems.Add(downloadSourceCodeFromCamera);

                sourceCode = LanguageLookup.GetString("SOURCE_CODE");
                buttonString = LanguageLookup.GetString("DELETE_FILE_FROM_CAMERA").Replace("%1", sourceCode);
                deleteSourceCodeFromCamera = new MenuItem(buttonString);
                deleteSourceCodeFromCamera.Enabled = true;
                deleteSourceCodeFromCamera.Click += new System.EventHandler(DeleteSourceCodeFromCameraClick);
                tbMenu.MenuItems.Add(deleteSourceCodeFromCamera);
            }

            // The certificate item is added only when the file exists with a non-zero size. That
            // result is also cached per device.
            if (CalCertFileExistsInCamera())
            {
                string calCert = LanguageLookup.GetString("CALIBRATION_CERTIFICATE");
                buttonString = LanguageLookup.GetString("DOWNLOAD_FILE_FROM_CAMERA").Replace("%1", calCert);
                downloadCalCertFromCameraC = new MenuItem(buttonString);
                downloadCalCertFromCameraC.Enabled = true;
                downloadCalCertFromCameraC.Click += new System.EventHandler(DownloadCalCertFromCameraClick);
                tbMenu.MenuItems.Add(downloadCalCertFromCameraC);
            }

            buttonString = LanguageLookup.GetString("RESTORE_FACTORY_SETTINGS");
            restoreFactorySettings = new MenuItem(buttonString);
            restoreFactorySettings.Enabled = CameraFound;
            restoreFactorySettings.Click += new System.EventHandler(RestoreFactorySettingsClick);
            tbMenu.MenuItems.Add(restoreFactorySettings);

            separatorRadios = new MenuItem("-");
            tbMenu.MenuItems.Add(separatorRadios);

            // Three-letter ISO code of the Windows region settings on this PC, not of the camera.
            // For a German region the label ends in " DEU".
            string regionName = System.Globalization.RegionInfo.CurrentRegion.ThreeLetterISORegionName;

            buttonString = LanguageLookup.GetString("ENABLE_RADIO_WIFI");
            radioEnableWifi = new MenuItem(buttonString + " " + regionName);
            radioEnableWifi.Enabled = CameraFound;
            radioEnableWifi.Click += new System.EventHandler(EnableWifiClick);
            tbMenu.MenuItems.Add(radioEnableWifi);

            buttonString = LanguageLookup.GetString("UPDATE_FIRMWARE");
            updateFirmware = new MenuItem(buttonString) { Enabled = false };
            updateFirmware.Enabled = CameraFound;
            updateFirmware.Click += new System.EventHandler(UpdateFirmwareClick);
            tbMenu.MenuItems.Add(updateFirmware);
            SsdpDevice updateDevice = Manager.GetCurrentConnectedDevice();
            // The result is not used. The call can store UpdateAvailable/UpdateAvailableKnown on
            // the device, and later menu checks read that cache.
            UpdateAvailable(ref updateDevice);

            DateTime testEnd = DateTime.Now;
            TimeSpan duration = testEnd - testStart;
        }

        /// <summary>
        /// Delegate function to handle clicking on the toolbar button or menu item
        /// </summary>
        public EventHandler ExecuteTool
        {
            get
            {
                // A new delegate is returned on each read, but delegates for the same target and
                // method compare equal, so it can still be used to unsubscribe.
                return new EventHandler(ButtonClicked);
            }
        }


        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Aborts the firmware check and storage threads if they are alive, then stops the shared
        /// manager's threads. The disposed flag makes every later call do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (checkForUpdateThread is not null && checkForUpdateThread.IsAlive)
                {
                    checkForUpdateThread.Abort();
                }

                if (sdCardThread is not null && sdCardThread.IsAlive)
                {
                    sdCardThread.Abort();
                }

                if (Manager is not null)
                {
                    Manager.StopThreads();
                }
                // Dispose() does not suppress finalization, so the finalizer still runs later.
                // This flag turns that second call into a no-op.
                this.disposed = true;
            }
        }

        ~GeminiPlugIn()
        {
            // The finalizer runs the same teardown; the disposing argument is not used to tell the
            // two paths apart.
            Dispose(false);
        }

        // Returns camera information.
        public List<ConnectedDeviceInfo> GetConnectedDeviceInfo()
        {
            // Always returns a new empty list.
            return new List<ConnectedDeviceInfo>();
        }

        // Reads or switches the radios of the connected camera.
        public bool WiFiRadioIsActive
        {
            get
            {
                // True only when the engine reports a "wifi" entry whose value, in upper case,
                // contains "ON"; for example "on" gives true. With no engine, no dictionary or no
                // "wifi" key, the result is false.
                bool active = false;

                SsdpDevice device = Manager.GetCurrentConnectedDevice();

                GeminiCamera engine = GeminiPlugIn.Manager.Engine;
                if (engine is not null)
                {
                    Dictionary<string, string> enabledRadios = engine.GetRadioEnabled();
                    if (enabledRadios is not null)
                    {
                        string state = string.Empty;
                        if (enabledRadios.TryGetValue("wifi", out state))
                        {
                            if (state.ToUpperInvariant().Contains("ON"))
                                active = true;
                        }
                    }
                }
                return active;
            }
            // Setting switches Wi-Fi, Bluetooth and the "cnxbt" radio together to the same value.
            // Any exception from the engine is swallowed, so a failed write gives no error.
            set
            {
                try
                {
                    SsdpDevice device = GeminiPlugIn.Manager.GetCurrentConnectedDevice();
                    GeminiCamera engine = GeminiPlugIn.Manager.Engine;
                    if (engine is not null)
                    {
                        engine.EnableRadio(GeminiCamera.CameraRadioType.wifi, value);
                        engine.EnableRadio(GeminiCamera.CameraRadioType.bluetooth, value);
                        engine.EnableRadio(GeminiCamera.CameraRadioType.cnxbt, value);
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Returns the camera info cached on the device, fetching it first if it is missing and the
        /// manager is connected over WinUSB. A null device gives null, and so does a missing cache
        /// while not connected.
        /// </summary>
        private JsonCameraInfo_Rev3 GetCameraInfo(ref SsdpDevice device)
        {
            JsonCameraInfo_Rev3 camInfo = null;

            if (device is not null)
            {
                if (device.CamInfo == null)
                {
                    if (GeminiPlugIn.Manager is not null && GeminiPlugIn.Manager.EngineState == EngineState.ENGINE_CONNECTED_WINUSB)
                    {
                        // The fetched info is stored on the device object, so later calls for the
                        // same device skip the request.
                        device.CamInfo = Manager.Engine.GetCameraInfo_Rev3(Manager.Engine.IpAddress, null);
                    }
                }

                camInfo = device.CamInfo;
            }
            return camInfo;
        }

        private string[] GetRawRadioCerts()
        {
            // The table is built on the first call and cached, so activateBrazil is read only at
            // that moment. Changing it later has no effect.
            if (_radioCertsRawData is null)
            {
                if(activateBrazil)
                {
                    // Row 0 is the header: Model, Business Unit, Type, Project, then one column
                    // per country or "EU" from index 4. Each later row starts with a regular
                    // expression listing model prefixes separated by "|" ("+" is escaped),
                    // followed by "C" (allowed) or "N" for each country column.
                    _radioCertsRawData = new string[]
                    {
                        "Model,Business Unit,Type,Project,Argentina,Brazil,Canada,Chile,Ecuador,Mexico,Trinidad and Tobago,Peru,United States,EU,Israel,Kuwait,Qatar,Russia,South Africa,Turkey,United Arab Emirates,Australia,China,Hong Kong SAR,Indonesia,India,Japan,Korea,Malaysia,New Zealand,Philippines,Singapore,Taiwan,Thailand,Vietnam,Guatemala,Uruguay,Dominican Republic,Saudi Arabia,Bolivia,Kenya",
                        "T.200|T.300|T.400|T.300\\+,TI,WiFi_BT_BLE,Gemini,C,C,C,C,C,C,C,C,C,C,C,N,N,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C",
                        "T.450|T.450S|T.480|T.401\\+|T.401|T.401P,TI,WiFi_BT_BLE,Snow,C,C,C,C,C,C,C,C,C,C,C,N,N,C,C,C,C,C,C,C,N,C,C,C,C,C,N,C,C,C,C,C,C,C,C,C,C",
                        "T.X500|T.X580|T.X501,TI,WiFi_BT_BLE,Snow,C,C,C,C,C,C,C,C,C,C,N,C,N,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C",
                        "PT.120,TI,WiFi,Rex,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C",
                        "T.X520|T.X560,TI,WiFi_BT_BLE,Orion ,C,C,C,C,C,C,C,N,C,C,N,C,N,C,C,C,C,C,C,C,N,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C",
                        "T.S75\\+|T.S55\\+,TI,WiFi_BT_BLE,Daytona,C,C,C,N,C,C,C,C,C,C,N,C,C,C,C,C,N,C,C,C,N,C,C,C,C,C,N,C,C,C,C,C,C,C,C,C,C",
                        "T.S.0|T.S.5|T.S60\\+,TI,WiFi_BT_BLE,Aurora,C,C,C,C,C,C,C,C,C,C,C,C,N,C,C,C,C,C,C,C,N,C,C,C,C,C,N,C,C,C,C,C,C,C,C,C,C",
                        "T.S20\\+,TI,WiFi_BT_BLE,Raptor,C,C,C,C,C,C,C,C,C,C,C,C,N,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C",
                        "RSE300|RSE600,TI,WiFi,Providence_Creed,N,N,C,N,C,N,C,N,C,C,N,N,C,N,N,C,N,C,N,C,C,C,N,N,C,N,N,N,N,N,C,C,C,C,C,C,C",
                    };
     
                }
                else
                {
                    // Same layout as the other table. The only difference is that the Brazil
                    // column (index 5) is "N" for every model row.
                    _radioCertsRawData = new string[]
                    {
                        "Model,Business Unit,Type,Project,Argentina,Brazil,Canada,Chile,Ecuador,Mexico,Trinidad and Tobago,Peru,United States,EU,Israel,Kuwait,Qatar,Russia,South Africa,Turkey,United Arab Emirates,Australia,China,Hong Kong SAR,Indonesia,India,Japan,Korea,Malaysia,New Zealand,Philippines,Singapore,Taiwan,Thailand,Vietnam,Guatemala,Uruguay,Dominican Republic,Saudi Arabia,Bolivia,Kenya",
                        "T.200|T.300|T.400|T.300\\+,TI,WiFi_BT_BLE,Gemini,C,N,C,C,C,C,C,C,C,C,C,N,N,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C",
                        "T.450|T.450S|T.480|T.401\\+|T.401|T.401P,TI,WiFi_BT_BLE,Snow,C,N,C,C,C,C,C,C,C,C,C,N,N,C,C,C,C,C,C,C,N,C,C,C,C,C,N,C,C,C,C,C,C,C,C,C,C",
                        "T.X500|T.X580|T.X501,TI,WiFi_BT_BLE,Snow,C,N,C,C,C,C,C,C,C,C,N,C,N,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C",
                        "PT.120,TI,WiFi,Rex,C,N,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C",
                        "T.X520|T.X560,TI,WiFi_BT_BLE,Orion ,C,N,C,C,C,C,C,N,C,C,N,C,N,C,C,C,C,C,C,C,N,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C",
                        "T.S75\\+|T.S55\\+,TI,WiFi_BT_BLE,Daytona,C,N,C,N,C,C,C,C,C,C,N,C,C,C,C,C,N,C,C,C,N,C,C,C,C,C,N,C,C,C,C,C,C,C,C,C,C",
                        "T.S.0|T.S.5|T.S60\\+,TI,WiFi_BT_BLE,Aurora,C,N,C,C,C,C,C,C,C,C,C,C,N,C,C,C,C,C,C,C,N,C,C,C,C,C,N,C,C,C,C,C,C,C,C,C,C",
                        "T.S20\\+,TI,WiFi_BT_BLE,Raptor,C,N,C,C,C,C,C,C,C,C,C,C,N,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C,C",
                        "RSE300|RSE600,TI,WiFi,Providence_Creed,N,N,C,N,C,N,C,N,C,C,N,N,C,N,N,C,N,C,N,C,C,C,N,N,C,N,N,N,N,N,C,C,C,C,C,C,C",
                    };


                }
            }
            return _radioCertsRawData;
        }

        /// <summary>
        /// A null camera info gives false. Otherwise the decision depends only on the upper-cased
        /// camera serial.
        /// </summary>
        private bool RadioEnablingAllowed_noregistrationrequired(JsonCameraInfo_Rev3 camInfo)
        {
            if (camInfo == null)
                return false;

            string serialNumber = camInfo.camera_serial_number.ToUpperInvariant();

            return RadioEnablingAllowed_noregistrationrequired(serialNumber);
        }

        /// <summary>
        /// Decides from the serial's model prefix and the Windows region whether the certification
        /// table marks radios as allowed ("C"). Example with the default table: a serial starting
        /// "T.300-" gives model "T.300", which matches the first model row. For region BRA the code
        /// maps to "Brazil", and that row's Brazil column is "N", so the result is false. With the
        /// other table it is "C" and the result is true.
        /// </summary>
        private bool RadioEnablingAllowed_noregistrationrequired(string serialNumber)
        {
            bool allowed = false;
            // The model part is everything before the first "-"; a serial with no "-" is used
            // whole.
            string modelPart = serialNumber.ToUpperInvariant().Split('-')[0];

            // Should this be the camera location or the installed user profile location?
            string regionName = System.Globalization.RegionInfo.CurrentRegion.ThreeLetterISORegionName;

            foreach (string euCountry in _iso3166List_Europe_raw)
            {
                if (euCountry.CompareTo(regionName) == 0)
                {
                    regionName = "EU";
                    break;
                }
            }

            // GetRawRadioCerts is called several times here but builds the table only once, so
            // every call returns the same cached array.
            if (GetRawRadioCerts() is not null && GetRawRadioCerts().Length > 0)
            {
                string[] countryHeaders = GetRawRadioCerts()[0].Split(',');

                // Maps each trimmed code to its trimmed name, for example "Germany, DEU" becomes
                // "DEU" -> "Germany".
                Dictionary<string, string> regionNameToShort = new Dictionary<string, string>();
                foreach (string item in _iso3166List_raw)
                {
                    string[] nameAndShort = item.Split(',');
                    regionNameToShort[nameAndShort[1].Trim()] = nameAndShort[0].Trim();
                }

                string regionShort;
                // A region code not in _iso3166List_raw ends the check with false.
                if (!regionNameToShort.TryGetValue(regionName, out regionShort))
                    return allowed;

                // Names in the European list are turned into "EU", so "DEU" -> "Germany" -> "EU"
                // is looked up in the EU column.
                if (Array.IndexOf(_iso3166List_Europe_raw, regionShort) >= 0)
                    regionShort = "EU";

                for (int i = 1; i < GetRawRadioCerts().Length; i++)
                {
                    string[] aRow = GetRawRadioCerts()[i].Split(',');

                    // Match is not anchored and "." in the patterns matches any character, so a
                    // pattern can match anywhere inside the model part.
                    Regex aCameraModelRegEx = new Regex(aRow[0]);

                    if (aCameraModelRegEx.Match(modelPart).Success)
                    {
                        // Country columns start at index 4. A row only allows radios when the
                        // column whose header equals the region has "C".
                        for (int j = 4; j < aRow.Length; j++)
                        {
                            if (countryHeaders[j].CompareTo(regionShort) == 0 && aRow[j].CompareTo("C") == 0)
                            {
                                allowed = true;
                                break;
                            }
                        }
                    }
                    // A model row that matches but has "N" does not stop the search; later rows
                    // whose pattern also matches can still allow radios.
                    if (allowed)
                        break;
                }

            }

            return allowed;
        }


        /// <summary>
        /// Decides from the model patterns and the SOC version. The first group is allowed for any
        /// version. The X-series patterns need SOC 2.49 or later: 2.48.x gives false, 2.49.0 and
        /// 3.0.0 give true. The S-series patterns are allowed for any version. Everything else
        /// gives false.
        /// </summary>
        private bool RadioEnablingAllowed(JsonCameraInfo_Rev3 camInfo, CameraVersionInfo cameraVersion)
        {
            if (camInfo is null || cameraVersion is null)
                return false;

            string serialNumber = camInfo.camera_serial_number.ToUpperInvariant();
            CameraInformation.GetCameraFamily(serialNumber);

            if (StringUtilities.StringMatchesRegularExpression(serialNumber, new string[] { "T.200\\-.*", "T.200P\\-.*",
                                                                                                                        "T.300\\-.*", "T.300\\+\\-.*", "T.300P\\-.*",
                                                                                                                          "T.400\\-.*","T.400\\+\\-.*","T.400P\\-.*",
                                                                                                                          "T.401\\-.*","T.401P\\-.*",
                                                                                                                          "T.450\\-.*","T.450P\\-.*","T.450S\\-.*",
                                                                                                                          "T.480\\-.*","T.480P\\-.*",
                                                                                                                          "T.32\\+\\-.*"}) == true)
            {
                return true;
            }
            else
            {
                if (StringUtilities.StringMatchesRegularExpression(serialNumber, new string[] { "T.X500\\-.*", "T.X501\\-.*", "T.X520\\-.*", "T.X560\\-.*", "T.X580\\-.*" }) == true)
                {
                    if (cameraVersion.SOCVersion.Major > 2)
                        return true;
                    if (cameraVersion.SOCVersion.Major == 2 && cameraVersion.SOCVersion.Mid >= 49)
                        return true;
                }
                if (StringUtilities.StringMatchesRegularExpression(serialNumber, new string[] { "T.S10\\-.*", "T.S20\\-.*", "T.S40\\-.*", "T.S45\\-.*", "T.S50\\-.*", "T.S55\\-.*", "T.S60\\-.*", "T.S65\\-.*", "T.S75\\-.*" }) == true)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns whether the requested radio is reported as "ON" (exact match, not
        /// case-sensitive). Flags are read from the engine once and cached on the device, so later
        /// changes on the camera are not seen here while the cache is kept. The device must not be
        /// null when an engine exists.
        /// </summary>
        private bool IsRadioAvailable(SsdpDevice device, EnableRadioForm.EnableType radioType)
        {
            bool isRadioAvailable = false;
            if (GeminiPlugIn.Manager.Engine is not null)
            {
                // The lock on the engine object serialises this flag request with other code that
                // locks the same engine.
                lock (GeminiPlugIn.Manager.Engine)
                {
                    // Only the first call per device asks the engine. An exception or a null
                    // dictionary leaves the cache empty, so the next call tries again.
                    if (device.EnabledRadioFlags is null)
                    {
                        try
                        {
                            if (Manager is not null && Manager.Engine is not null)
                            {
                                Dictionary<string, string> flags = Manager.Engine.GetRadioEnabled();
                                if (flags is not null)
                                    device.EnabledRadioFlags = flags;
                            }
                        }
                        catch { }
                    }

                    if (device.EnabledRadioFlags is not null)
                    {
                        // Each radio type reads its own key: "wifi", "bluetooth", "cnxbt" or
                        // "cnx". A missing key counts as not available.
                        switch (radioType)
                        {
                            case EnableRadioForm.EnableType.WiFi:
                                {
                                    if (device.EnabledRadioFlags.ContainsKey("wifi"))
                                        isRadioAvailable = (device.EnabledRadioFlags["wifi"].ToUpper().CompareTo("ON") == 0);
                                }
                                break;

                            case EnableRadioForm.EnableType.BluetoothClassic:
                                {
                                    if (device.EnabledRadioFlags.ContainsKey("bluetooth"))
                                        isRadioAvailable = (device.EnabledRadioFlags["bluetooth"].ToUpper().CompareTo("ON") == 0);
                                }
                                break;

                            case EnableRadioForm.EnableType.BluetoothLowEnergy:
                                {
                                    if (device.EnabledRadioFlags.ContainsKey("cnxbt"))
                                        isRadioAvailable = (device.EnabledRadioFlags["cnxbt"].ToUpper().CompareTo("ON") == 0);
                                }
                                break;
                            case EnableRadioForm.EnableType.CNX:
                                {
                                    if (device.EnabledRadioFlags.ContainsKey("cnx"))
                                        isRadioAvailable = (device.EnabledRadioFlags["cnx"].ToUpper().CompareTo("ON") == 0);
                                }
                                break;
                        }
                    }
                }
            }
            return isRadioAvailable;
        }

        /// <summary>
        /// Remote display is allowed only when the serial has at least one "-" and the part before
        /// it matches one of the listed model patterns. For example a serial starting "T.S60-"
        /// gives "T.S60", which is in the second list, so the result is true. A null device or
        /// missing camera info gives false.
        /// </summary>
        private bool RemoteDisplayEnabled(SsdpDevice device)
        {
            bool remoteDisplayEnabled = false;

            if (device is null)
                return remoteDisplayEnabled;

            JsonCameraInfo_Rev3 camInfo = GetCameraInfo(ref device);

            if (camInfo is not null)
            {
                string[] parts = camInfo.camera_serial_number.ToUpperInvariant().Split('-');
                if (parts.Length > 1)
                {
                    string serialNumberFirstPart = parts[0];
                    if (StringUtilities.StringMatchesRegularExpression(serialNumberFirstPart, new string[] {
                                                                                                "T.200","T.200P",
                                                                                                  "T.300", "T.300\\+", "T.300P",
                                                                                                  "T.400","T.400\\+","T.400P",
                                                                                                  "T.401","T.401P",
                                                                                                  "T.450","T.450P","T.450S",
                                                                                                  "T.480","T.480P",
                                                                                                  "T.32\\+",
                                                                                                  "T.X500","T.X501","T.X520","T.X560","T.X580"
                                                                                                })
                       )
                    {
                        return true;
                    }
                    if (StringUtilities.StringMatchesRegularExpression(serialNumberFirstPart, new string[] { "T.S60", "T.S65", "T.S75" }) == true)
                    {
                        remoteDisplayEnabled = true;
                    }
                }
            }
            return remoteDisplayEnabled;
        }

        /// <summary>
        /// Once a storage job has created sdCardThread, each read overwrites the stored flag from
        /// the timeout timer: enabled means busy, disabled means not busy. Before that, the getter
        /// returns whatever was last set.
        /// </summary>
        public bool CameraCommunicationInProgress
        {
            get
            {
                // This means that after the first storage job, a value written through the setter
                // is replaced on the next read by the timer's state.
                if (sdCardThread is not null && timeoutTimer is not null && timeoutTimer.Enabled)
                    cameraCommunicationInProgress = true;
                else if (sdCardThread is not null && timeoutTimer is not null && !timeoutTimer.Enabled)
                    cameraCommunicationInProgress = false;
                return cameraCommunicationInProgress;
            }
            set
            {
                cameraCommunicationInProgress = value;
            }
        }

        public bool PreventFirmwareUpdates
        {
            get { return _preventFirmwareUpdates; }
            set { _preventFirmwareUpdates = value; }
        }

        /// <summary>
        /// Runs the whole check on a new background thread: choose catalog and package names, read
        /// the server version, and, if an update applies and the user agrees, download the package
        /// (and verify it for major 7 or above). It then raises FirmwareUpdateFound. Any exception
        /// ends the check quietly.
        /// </summary>
        public void CheckForFirmwareUpdates()
        {
            checkForUpdateThread = new Thread(() =>
            {
                // A check that is still running makes this thread exit at once.
                if (checkingForFirmware == true) return;

                try
                {
                    // Set inside the try so the finally block always clears it, whatever path ends
                    // the check.
                    checkingForFirmware = true;
                    if (GeminiPlugIn.Manager.Engine == null)
                        return;

                    string productFile = string.Empty;
                    string dataFile = string.Empty;
                    SsdpDevice device = Manager.GetCurrentConnectedDevice();
                    JsonCameraInfo_Rev3 camInfo = null;
                    if (device is not null)
                    {
                        camInfo = device.CamInfo;
                    }

                    // Without cached camera info, for example when nothing has fetched it yet, no
                    // check is made.
                    if (camInfo == null)
                        return;

                    var version = Manager.Engine.GetCameraVersion(device);
                    // For example SOC 7.0.3 selects the "-EURED" files and signature verification;
                    // 6.9.9 does not.
                    m_isREDFW = version.SOCVersion.Major >= 7;

                    string serialNumber = camInfo.engine_serial_number;

                    // The first letter of the engine serial, in upper case, chooses the file
                    // family: "O" gives TiX500, "A", "B", "F" or "T" give TiS10, and any other
                    // letter gives Ti200. An empty serial throws here and the catch ends the
                    // check.
                    char c = serialNumber.Substring(0, 1).ToUpper()[0];
                    switch (c)
                    {
                        case 'O':
                            {
                                if (m_isREDFW)
                                {
                                    productFile = "TiX500FW-EURED.xml";
                                    dataFile = "TiX500Firmware-EURED.zip.gpg";
                                }
                                else
                                {
                                    productFile = "TiX500FW.xml";
                                    dataFile = "TiX500Firmware.zip";
                                }
                            }
                            break;
                        case 'A': case 'B': case 'F': case 'T':
                            {
                                if (m_isREDFW)
                                {
                                    productFile = "TiS10FW-EURED.xml";
                                    dataFile = "TiS10Firmware-EURED.zip.gpg";
                                }
                                else
                                {
                                    productFile = "TiS10FW.xml";
                                    dataFile = "TiS10Firmware.zip";
                                }
                            }
                            break;
                        // These letters share the default branch, so listing them does not change
                        // which files are chosen.
                        case 'C': case 'D': case 'E': case 'G':
                        default:
                            {
                                if (m_isREDFW)
                                {
                                    productFile = "Ti200FW-EURED.xml";
                                    dataFile = "Ti200Firmware-EURED.zip.gpg";
                                }
                                else
                                {
                                    productFile = "Ti200FW.xml";
                                    dataFile = "Ti200Firmware.zip";
                                }
                            }
                            break;
                    }

                    //Opens net file with updated address
                    if (!File.Exists("Ti200FW.net"))
                        return;
                    // The base path is the first line of "Ti200FW.net" in the working directory,
                    // whatever camera family is connected. A missing file, no lines or an empty
                    // first line ends the check.
                    string[] add = File.ReadAllLines("Ti200FW.net");
                    if (add is null || add.Length == 0 || string.IsNullOrEmpty(add[0]))
                        return;
                    // Path.Combine adds a "\" between the two parts unless the base already ends
                    // with "/" or "\", so a base ending in "/" gives base + "Ti200FW.xml"
                    // unchanged.
                    string XMLaddress = Path.Combine(add[0], productFile);



                    // If the catalog cannot be read the version is 0.0.0, and the later comparison
                    // in UpdateAvailable uses that value.
                    availableFirmwareVersion = GetVersionFromServer(XMLaddress);

                    // Makes sure the camera info is cached on the device before the menu item and
                    // UpdateAvailable are evaluated.
                    GetCameraInfo(ref device);

                    UpdateMenuItemUpdateFirmware();

                    // Stops unless UpdateAvailable finds a newer server version or an inconsistent
                    // component set for this camera.
                    if (!UpdateAvailable(ref device))
                        return;

                    // After the handshaking has completed, we may have been disconnected...
                    if (GeminiPlugIn.Manager.EngineState != EngineState.ENGINE_CONNECTED_WINUSB) return;

                    string msg = LanguageLookup.GetString("CAMERA_FIRMWARE_UPDATE_AVAILABLE_PROMPT");
                    string caption = LanguageLookup.GetString("CAMERA_FIRMWARE_UPDATE_AVAILABLE_CAPTION");
                    MessageBoxButtons buttons = MessageBoxButtons.YesNo;
                    // Anything but Yes ends the check without downloading.
                    if (DialogResult.Yes != MessageBox.Show(msg, caption, buttons, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1)) return;

                    string dataFileAddress = Path.Combine(add[0], dataFile);
                    // The download runs in a modal progress form. Null comes back when the form
                    // did not end with OK.
                    m_zipFilestream = GetFirmwareFilesFromServer(dataFileAddress);

                    if (m_zipFilestream is not null)
                    {
                        // Packages for versions below major 7 are accepted as downloaded.
                        if (!m_isREDFW)
                        {
                            m_firmwareUpdateFileReadyForInstallation = true;
                        }
                        else
                        {
                            // The key is chosen from the server version's major number, not the
                            // camera's. Only major 7 has a key, so for any other major
                            // Authenticate has an empty key stream.
                            var decryptedStream = Authenticate(availableFirmwareVersion, m_zipFilestream);
                            if (decryptedStream != null)
                            {
                                // we need the decrypted (unencrypted zip stream) later
                                m_zipFilestream = decryptedStream;
                                m_firmwareUpdateFileReadyForInstallation = true;
                            }
                            else
                            {
                                // A package that fails verification is dropped, so the update item
                                // stays disabled and no event is raised.
                                m_zipFilestream = null;
                                m_firmwareUpdateFileReadyForInstallation = false;
                            }
                        }
                    }

                    // After the File-Transfer has completed, we may have been disconnected...
                    if (GeminiPlugIn.Manager.EngineState != EngineState.ENGINE_CONNECTED_WINUSB) return;

                    // Handlers are called on this background thread with null arguments.
                    if (m_firmwareUpdateFileReadyForInstallation && FirmwareUpdateFound is not null)
                        FirmwareUpdateFound(this, null);
                }
                catch
                {
                    return;
                }
                finally
                {
                    // Always runs, so an exception or early return never leaves later checks
                    // blocked.
                    checkingForFirmware = false;
                }

            });
            // Copies the UI culture so the message boxes and download form shown from this thread
            // use the user's language.
            LanguageLookup.SetCultureForThread(LanguageLookup.CurrentUICulture, checkForUpdateThread);
            // The name appears in debuggers and thread dumps.
            checkForUpdateThread.Name = "GeminiPlugIn.GeminiPlugin.checkForUpdateThread";
            checkForUpdateThread.Start();
        }

        /// <summary>
        /// Does nothing until the drop-down has been built. PreventFirmwareUpdates takes priority;
        /// otherwise the item needs both an applicable update and a package ready for installation.
        /// </summary>
        private void UpdateMenuItemUpdateFirmware()
        {
            if (updateFirmware is not null)
            {
                if (PreventFirmwareUpdates)
                {
                    updateFirmware.Enabled = false;
                    return;
                }

                SsdpDevice availableDevice = Manager.GetCurrentConnectedDevice();
                updateFirmware.Enabled = (UpdateAvailable(ref availableDevice) && FirmwareUpdateFileReadyForInstallation);
            }
        }

        /// <summary>
        /// Answers whether the connected camera should be offered an update: from the per-device
        /// cache if known, otherwise by checking that the SOC version is eligible, then comparing
        /// it with the server version and checking component consistency. Without a WinUSB
        /// connection, or on any exception, the answer is false.
        /// </summary>
        private bool UpdateAvailable(ref SsdpDevice device)
        {
            try
            {
                if (Manager is not null)
                {
                    // check if update available according to FW version on camera
                    // Cover the offline camera scenario --- if we're not connected
                    // via the USB WinUSB Driver, then we don't know if there is an
                    // available firmware update or not, so presume none.
                    if (Manager.EngineState == EngineState.ENGINE_CONNECTED_WINUSB &&
                        device is not null &&
                        device.CameraFirmwareVersion is not null &&
                        device.CameraFirmwareVersion.SOCVersion is not null)
                    {
                        // Only a true result is ever cached, so a "no update" answer is worked out
                        // again on every call.
                        if (device.UpdateAvailableKnown)
                            return device.UpdateAvailable;

                        VersionInfo socVersion = device.CameraFirmwareVersion.SOCVersion;

                        if (socVersion is not null)
                        {
                            bool isShadowedCameraWithFixedFirmwareVersionsAvailable = false;
                            // Eligible SOC versions are 1.0.8 and later in the 1.0 line, any 1.x
                            // with x > 0, and any major above 1. So 1.0.7 returns false without a
                            // server comparison, and 1.0.8 goes on to the comparison.
                            if (socVersion.Major == 1 && socVersion.Mid == 0 && socVersion.Minor >= 8)
                                isShadowedCameraWithFixedFirmwareVersionsAvailable = true;

                            // SOC-VERSION 1.1.17 can be updated
                            // SOC-VERSION 1.1.45 with other FPGA versions can be updated
                            if (socVersion.Major == 1 && socVersion.Mid > 0)
                                isShadowedCameraWithFixedFirmwareVersionsAvailable = true;

                            // SOC-VERSION  2.x.x
                            // SOC-VERSION  3.x.x
                            if (socVersion.Major > 1)
                                isShadowedCameraWithFixedFirmwareVersionsAvailable = true;

                            if (isShadowedCameraWithFixedFirmwareVersionsAvailable)
                            {
                                // check update server for updates
                                if (VersionInfo.Compare(socVersion, availableFirmwareVersion) > 0)
                                {
                                    device.UpdateAvailable = true;
                                    device.UpdateAvailableKnown = true;
                                }
                                // A mismatch against the known-version table offers an update even
                                // when the version comparison did not.
                                if (IsFirmwareInconsistent(device, socVersion))
                                {
                                    device.UpdateAvailable = true;
                                    device.UpdateAvailableKnown = true;
                                }
                                return device.UpdateAvailable;
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// True only when the camera's SOC version and device type match a row of
        /// _knownFirmwareVersions and the camera's NIOS or VLCM version is missing or differs from
        /// that row. For example, SOC 3.10.6 on CinderCamera with NIOS 4.4.18 gives true, because
        /// the row expects 4.4.20.
        /// </summary>
        private bool IsFirmwareInconsistent(SsdpDevice device, VersionInfo cameraOverallFirmwareVersion)
        {
            bool firmwareIsInconsistent = false;

            // 1. Compare the overall (SOC firmware) to each like set within the known-version list

            GeminiCamera.CoreLibrary_DeviceType cameraDeviceType = GeminiPlugIn.Manager.Engine.DeviceType;

            VersionInfo niosVersion = device.CameraFirmwareVersion.EngineNIOSVersion;

            VersionInfo vlcmVersion = device.CameraFirmwareVersion.VLCMVersion;
            foreach (var knownFW in _knownFirmwareVersions)
            {
                if (knownFW.SOC.Major == cameraOverallFirmwareVersion.Major &&
                    knownFW.SOC.Mid == cameraOverallFirmwareVersion.Mid &&
                    knownFW.SOC.Minor == cameraOverallFirmwareVersion.Minor &&
                    knownFW.DeviceType == cameraDeviceType)
                {
                    // A missing NIOS or VLCM version on a matching row counts as inconsistent.
                    if (niosVersion is null || vlcmVersion is null)
                    {
                        firmwareIsInconsistent = true;
                        break;
                    }

                    // All three parts are compared; a difference in any one of them is enough.
                    if (knownFW.NIOS.Major != niosVersion.Major ||
                        knownFW.NIOS.Mid != niosVersion.Mid ||
                        knownFW.NIOS.Minor != niosVersion.Minor)
                    {
                        firmwareIsInconsistent = true;
                        break;
                    }

                    if (knownFW.VLCM.Major != vlcmVersion.Major ||
                        knownFW.VLCM.Mid != vlcmVersion.Mid ||
                        knownFW.VLCM.Minor != vlcmVersion.Minor)
                    {
                        firmwareIsInconsistent = true;
                        break;
                    }
                }
            }

            return firmwareIsInconsistent;
        }

        private bool FirmwareUpdateFileReadyForInstallation
        {
            get
            {
                return m_firmwareUpdateFileReadyForInstallation;
            }
        }

        /// <summary>
        /// Reads the catalog at the given path or URL, which must have the exact element order
        /// Product &gt; Version &gt; major, middle, minor. Any deviation, parse error or read error
        /// gives 0.0.0.
        /// </summary>
        private static VersionInfo GetVersionFromServer(string address)
        {
            try
            {
                XmlTextReader xmlReader = new XmlTextReader(address);
                // DTD processing is prohibited, so a catalog that contains a DTD throws and falls
                // through to 0.0.0.
                xmlReader.DtdProcessing = DtdProcessing.Prohibit;
                xmlReader.WhitespaceHandling = WhitespaceHandling.Significant;
                xmlReader.MoveToContent();
                xmlReader.ReadStartElement("Product");
                xmlReader.ReadStartElement("Version");
                short major = short.Parse(xmlReader.ReadElementString("major"));
                short middle = short.Parse(xmlReader.ReadElementString("middle"));
                short minor = short.Parse(xmlReader.ReadElementString("minor"));
                // major and middle are cast to byte, and minor is passed as the parsed short.
                VersionInfo _availableFirmwareVersion = VersionInfo.New((byte)major, (byte)middle, minor);
                xmlReader.Close();
                xmlReader = null;
                return _availableFirmwareVersion;
            }
            catch (Exception)
            {
                return VersionInfo.New(0, 0, 0);
            }
        }


        /// <summary>
        /// Shows a modal download form for the address. The downloaded stream is returned only when
        /// the form ends with OK, otherwise null. The form is disposed and the caller owns the
        /// stream.
        /// </summary>
        private MemoryStream GetFirmwareFilesFromServer(string address)
        {
            MemoryStream memstream = null;

            FirmwareDownloadForm progress = new FirmwareDownloadForm(address);
            progress.ShowDialog();
            if (progress.DialogResult == DialogResult.OK)
            {
                memstream = progress.DownloadedFileStream;
            }
            progress.Dispose();
            return memstream;
        }


        /// <summary>
        /// Downloads the whole resource at the address into memory. Any failure, including a
        /// malformed address, gives null.
        /// </summary>
        private static byte[] GetDataFileFromServer(string address)
        {
            byte[] strench = null;

            WebClient wc = new WebClient();

            try
            {
                strench = wc.DownloadData(new Uri(address));
            }
            catch (Exception) { }

            return strench;
        }


        /// <summary>
        /// Loads the embedded toolbar icon, ignoring any failure, then wires the progress dialog's
        /// cancel button and the timeout timer. The event wiring is outside the try so it is done
        /// even if the icon fails.
        /// </summary>
        private void FirmwareUpdateConstructor()
        {
            try
            {
                // Pull in the toolbar icon
                using (Stream stream = this.GetType().Assembly.GetManifestResourceStream("Selmetra.Thermography.SmartView.GeminiPlugIn.CameraConnected.ico"))
                {
                    // GetManifestResourceStream returns null for an unknown resource name, which
                    // leaves cameraConnectedImage null.
                    if (stream is not null)
                    {
                        cameraConnectedImage = new Icon(stream);
                        stream.Dispose();
                    }
                }
            }
            catch
            {
            }
            // Cancel stops the timer and aborts the storage worker.
            progressDialog.CancelClicked += new EventHandler(CancelClicked);
            // A 20-minute stall of the worker calls SDBackgroundWorkerTimeOutTimerElapsed.
            timeoutTimer.Elapsed += new ElapsedEventHandler(SDBackgroundWorkerTimeOutTimerElapsed);
        }

        /// <summary>
        /// Runs on the update dialog thread when the form closes. It reports a disconnect, turns
        /// scanning, list refresh and timer events back on, refreshes the camera list, re-runs the
        /// connection logic and re-evaluates the update item.
        /// </summary>
        void FirmwareUpdateFormClosed(object sender, EventArgs e)
        {
            if (CameraDisconnected is not null)
                CameraDisconnected(this, null);
            CameraScanningActive = true;
            Manager.StartRefreshingAvailableCamerasList();
            Manager.ProcessAvailableCameraTimerEvents = true;
            Manager.RefreshAvailableCamerasCollection();
            // Called directly with null arguments so the camera list just refreshed is evaluated
            // at once.
            ManagerConnectionChanged(null, null);
            UpdateMenuItemUpdateFirmware();
        }

        void EnableWFBTFormClosed(object sender, EventArgs e)
        {
            EnableToolMenu();
        }

        /// <summary>
        /// Called on manager connection changes and after the update form closes. It shows or hides
        /// the toolbar icon based on whether any camera is available. If the current camera is
        /// still listed (matched by Location) it stops there. Otherwise it reports the disconnect,
        /// closes the update form and the connection, and opens a camera automatically only when
        /// exactly one is available. Then it fetches camera info and raises CameraConnected.
        /// </summary>
        void ManagerConnectionChanged(Object sender, EventArgs e)
        {
            if (Manager is not null)
            {
                Collection<SsdpDevice> cameras = Manager.AvailableCameras;
                if (cameras.Count > 0)
                {
                    ShowIcon();
                }
                else
                {
                    HideIcon();
                }

                SsdpDevice currentConnectedDevice = Manager.GetCurrentConnectedDevice();
                bool isCurrentDeviceConnected = false;
                if (currentConnectedDevice is not null)
                {
                    foreach (SsdpDevice device in cameras)
                    {
                        if (device.Location == currentConnectedDevice.Location)
                        {
                            isCurrentDeviceConnected = true;
                            break;
                        }
                    }
                }

                // When the current camera is still present, CameraConnected is not raised again.
                if (currentConnectedDevice is not null && isCurrentDeviceConnected)
                {
                    // still connected
                    return;
                }
                else
                {
                    if (!isCurrentDeviceConnected)
                    {
                        // CameraDisconnected is raised only when a connection existed, not on
                        // every change that leaves no camera connected.
                        if (currentConnectedDevice is not null && CameraDisconnected is not null)
                            CameraDisconnected(this, null);

                        if (updateForm is not null)
                            updateForm.Close();
                        Manager.CloseCameraConnection();
                    }

                    // With two or more cameras none is opened; the user picks one through
                    // CameraClick.
                    if (cameras.Count == 1)
                    {
                        Manager.OpenCameraConnection(cameras[0]);
                    }
                }

                currentConnectedDevice = Manager.GetCurrentConnectedDevice();

                if (currentConnectedDevice is not null)
                {
                    // Retrieve the CameraInfo and CameraVersions
                    try
                    {
                        // Up to three tries (i = 3, 2, 1) to fetch camera info. The first non-null
                        // result ends the loop, and an exception skips the remaining tries.
                        for (int i = 3; i > 0; i--)
                        {
                            JsonCameraInfo_Rev3 deviceInfo = GetCameraInfo(ref currentConnectedDevice);
                            if (deviceInfo is not null)
                                break;
                        }
                    }
                    catch { }

                    // Raised whenever a device is current after this logic, even if no camera info
                    // could be fetched.
                    if (CameraConnected is not null)
                        CameraConnected(this, null);
                }
            }
        }


        void contextMenu_Popup(object sender, EventArgs e)
        {
            // The rebuild comes first, because EnableToolMenu reads the freshly created item
            // fields.
            populateToolBarButtonContextMenu(ref toolBarButton);
            EnableToolMenu();
        }
        /// <summary>
        /// Extensions in upper case; IsRecognizedImageFilename compares them against the
        /// upper-cased file name.
        /// </summary>
        private static string[] _fileExtensions = new string[] { ".IS2", ".IS3", ".AVI", ".JPG", ".BMP" };
        void ButtonClicked(object sender, EventArgs e)
        {
            // Only a click coming from a Control, after the menu exists, opens the drop-down.
            if (sender is Control && contextMenu is not null)
            {
                EnableToolMenu();
                // The menu is placed at the button's left edge and at a height equal to the
                // button's height, relative to the toolbar.
                contextMenu.Show(toolBarButton.Parent, new Point(
                    toolBarButton.Rectangle.X,
                    toolBarButton.Rectangle.Height
                    ));
            }
        }

        /// <summary>
        /// Runs a modal live-view dialog for the current camera unless a camera operation is in
        /// progress. The X-series serial patterns get the Orion dialog, and every other model with
        /// camera info gets the Gemini dialog. Refresh and timer events are off for the whole
        /// session and come back on in the finally block.
        /// </summary>
        void RemoteDisplayClick(object sender, EventArgs e)
        {
            if (!CameraCommunicationInProgress)
            {
                if (Manager is not null && Manager.Engine is not null)
                {
                    Manager.ProcessAvailableCameraTimerEvents = false;
                    Manager.StopRefreshingAvailableCamerasList();

                    // The start of the session is signalled with a non-null EventArgs; the end, in
                    // the finally block, is signalled with null.
                    if (CameraRemoteSessionEstablished is not null)
                        CameraRemoteSessionEstablished(this, new EventArgs());

                    try
                    {
                        // The flag is set only inside the try so the finally block always clears
                        // it.
                        CameraCommunicationInProgress = true;

                        if (Manager.Engine is not null)
                        {
                            SsdpDevice device = Manager.GetCurrentConnectedDevice();
                            JsonCameraInfo_Rev3 camInfo = GetCameraInfo(ref device);

                            if (camInfo is not null)
                            {
                                if (StringUtilities.StringMatchesRegularExpression(camInfo.camera_serial_number.ToUpperInvariant(),
                                    new string[] { "T.X500\\-.*", "T.X501\\-.*", "T.X520\\-.*", "T.X560\\-.*", "T.X580\\-.*" }) == true)
                                {
                                    USBVideoDialog_Orion ovd = new USBVideoDialog_Orion(Manager.Engine);
                                    ovd.ShowDialog();
                                }
                                else
                                {
                                    USBVideoDialog_Gemini rvd = new USBVideoDialog_Gemini(Manager.Engine);
                                    rvd.ShowDialog();
                                }
                            }
                        }
                    }
                    catch (WebException exc)
                    {
                        // Only a WebException with this specific HRESULT shows a message; other
                        // WebExceptions are swallowed, and other exception types propagate after
                        // the finally block.
                        if (Marshal.GetHRForException(exc) == unchecked((int)0x80131509))
                        {
                            MessageBox.Show(LanguageLookup.GetString("CAMERA_CONNECTION_TYPE_CHANGED"));
                        }
                    }
                    finally
                    {
                        CameraCommunicationInProgress = false;
                        Manager.StartRefreshingAvailableCamerasList();
                        Manager.ProcessAvailableCameraTimerEvents = true;
                        if (CameraRemoteSessionEstablished is not null)
                            CameraRemoteSessionEstablished(this, null);
                    }
                }

            }
        }

        /// <summary>
        /// Connects to the camera whose serial equals the clicked item's text. All items in the
        /// menu, including the header and action items, are unchecked first; only the matching
        /// camera item is checked again after its connection is opened.
        /// </summary>
        void CameraClick(object sender, EventArgs e)
        {
            if (!CameraCommunicationInProgress)
            {
                if (Manager is not null)
                {
                    MenuItem senderMenu = sender as MenuItem;
                    // Walks every item in the parent menu, so action items are unchecked as well;
                    // they are not normally checked.
                    foreach (MenuItem camera in senderMenu.Parent.MenuItems)
                    {
                        camera.Checked = false;
                        if (camera.Text == senderMenu.Text)
                        {
                            foreach (SsdpDevice cameraObject in Manager.AvailableCameras)
                            {
                                if (cameraObject.CameraSerial == senderMenu.Text)
                                {
                                    Manager.OpenCameraConnection(cameraObject);
                                    camera.Checked = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Enables or disables each menu item from the busy flags, the open dialogs and whether the
        /// checked camera item is the current device. Model and region tests then decide remote
        /// display, annotation upload, factory reset, firmware update and the radio items.
        /// </summary>
        void EnableToolMenu()
        {
            DateTime testStart = DateTime.Now;

            bool cameraSelected = false;
            SsdpDevice device = null;

            bool bluetoothIsAvailable = false;
            bool cnxIsAvailable = false;

            if (Manager is not null && toolBarButton is not null && toolBarButton.DropDownMenu is not null)
            {
                device = Manager.GetCurrentConnectedDevice();
                // Fetches and caches camera info first so the model tests below do not have to
                // make their own request.
                GetCameraInfo(ref device);

                // cameraSelected becomes true only when a checked item's text equals the current
                // device's serial, which means device is not null whenever it is true.
                foreach (MenuItem camera in toolBarButton.DropDownMenu.MenuItems)
                {
                    if (camera.Checked)
                    {
                        if (device is not null && camera.Text == device.CameraSerial)
                        {
                            cameraSelected = true;
                            break;
                        }
                    }
                }
            }

            bool stateOfTheMenu;
            // Any busy flag, any open dialog or no selected camera disables every action.
            if (cameraCommunicationInProgress || IsEnableWFBTFormOpen || IsUpdateFirmwareFormOpen || !cameraSelected)
            {
                stateOfTheMenu = false;
            }
            else
            {
                stateOfTheMenu = true;
            }

            // The result is not used; the call may fill the device's radio-flag cache read again
            // below.
            IsRadioAvailable(device, EnableRadioForm.EnableType.WiFi);

            remoteDisplay.Enabled = stateOfTheMenu && RemoteDisplayEnabled(device);
            downloadNew.Enabled = stateOfTheMenu;
            downloadAll.Enabled = stateOfTheMenu;
            downloadAllAndDelete.Enabled = stateOfTheMenu;
            deleteAll.Enabled = stateOfTheMenu;

            uploadLogoToCamera.Enabled = stateOfTheMenu;

            if (stateOfTheMenu && IsOrionCamera(device))
            {
                uploadAnnotationFileToCamera.Enabled = stateOfTheMenu;
            }
            else
            {
                uploadAnnotationFileToCamera.Enabled = false;
            }

            // "&" is the non-short-circuit operator, so IsCameraIPAddressWiFi is always called.
            // Factory reset needs a non-Wi-Fi connection and an enabled menu.
            if (!Manager.IsCameraIPAddressWiFi() & stateOfTheMenu)
            {
                restoreFactorySettings.Enabled = stateOfTheMenu;
            }
            else
            {
                restoreFactorySettings.Enabled = false;
            }

            // Unlike stateOfTheMenu, this also checks the radio and firmware update flags but not
            // the open dialogs.
            if (cameraCommunicationInProgress || cnxUpdateInProgress || firmwareUpdateInProgress || !cameraSelected)
            {
                updateFirmware.Enabled = false;
                separatorRadios.Visible = false;
            }
            else
            {
                bool firmwareUpdateAvailable = (UpdateAvailable(ref device) && !PreventFirmwareUpdates && FirmwareUpdateFileReadyForInstallation);
                updateFirmware.Enabled = (firmwareUpdateAvailable && cameraSelected);

                // device cannot be null here because cameraSelected is true.
                var camInfo = device.CamInfo;
                var radioEnablingAllowed = RadioEnablingAllowed_noregistrationrequired(camInfo);

                // Radio enabling needs the certification table to allow the model in this region
                // and firmware updates not to be prevented.
                bool isRadioWifiEnalbleAllowed = (radioEnablingAllowed && !PreventFirmwareUpdates && cameraSelected);
                if (isRadioWifiEnalbleAllowed)
                {
                    bool wifiRadioState;
                    // If Wi-Fi is not yet ON the item stays clickable and the separator is shown.
                    // If it is ON, the item is relabelled with a fixed English text plus the
                    // region code and disabled.
                    if (!IsRadioAvailable(device, EnableRadioForm.EnableType.WiFi))
                    {
                        wifiRadioState = true;
                        separatorRadios.Visible = wifiRadioState;
                    }
                    else
                    {
                        string regionName = System.Globalization.RegionInfo.CurrentRegion.ThreeLetterISORegionName;
                        radioEnableWifi.Text = "WiFi activated, " + regionName;
                        wifiRadioState = false;
                        radioEnableWifi.Visible = true;
                    }
                    radioEnableWifi.Enabled = wifiRadioState;
                }
                else
                {
                    // When radio enabling is not allowed every radio item is disabled and hidden.
                    // The null checks cover items the menu builder never creates.
                    separatorRadios.Visible = false;
                    if (radioEnableWifi is not null)
                    {
                        radioEnableWifi.Enabled = false;
                        radioEnableWifi.Visible = false;
                    }
                    if (radioEnableBluetoothClassic is not null)
                    {
                        radioEnableBluetoothClassic.Enabled = false;
                        radioEnableBluetoothClassic.Visible = false;
                    }
                    if (radioEnableBluetoothLowEnergy is not null)
                    {
                        radioEnableBluetoothLowEnergy.Enabled = false;
                        radioEnableBluetoothLowEnergy.Visible = false;
                    }
                    if (radioEnableCNXWirelessSystem is not null)
                    {
                        radioEnableCNXWirelessSystem.Enabled = false;
                        radioEnableCNXWirelessSystem.Visible = false;
                    }
                }
            }

            DateTime testEnd = DateTime.Now;
            TimeSpan duration = testEnd - testStart;
        }
        /// <summary>
        /// Returns the folder the user picked with a trailing directory separator, so callers can
        /// add a file name directly; for example "C:\Images" becomes "C:\Images\". Returns an empty
        /// string when the dialog is cancelled.
        /// </summary>
        private string CreateHostFolder()
        {
            string hostFolder = string.Empty;
            if (DialogResult.OK != folderBrowser.ShowDialog())
                return hostFolder;

            string folder = folderBrowser.SelectedPath;
            char slash = Path.DirectorySeparatorChar;
            hostFolder = folder + slash;
            return hostFolder;
        }

        /// <summary>
        /// Case-insensitive check against _fileExtensions; for example "ir_0001.is2" gives true and
        /// "notes.txt" gives false.
        /// </summary>
        private static bool IsRecognizedImageFilename(string filename)
        {
            bool recognizedExtension = false;
            foreach (string extension in _fileExtensions)
            {
                if (filename.ToUpper().EndsWith(extension))
                {
                    recognizedExtension = true;
                    break;
                }
            }
            return recognizedExtension;
        }

        /// <summary>
        /// Walks the camera's storage from sdFolder down and applies the action to every image file
        /// inside a DCIM tree. Download copies to hostFolder and logs it, Delete removes it from
        /// the camera, DownloadThenDelete removes it only after a successful copy, and Enumerate
        /// only counts. actionCounter is shared across the recursion by ref. Each entry is wrapped
        /// in its own try, so one failure skips only that entry.
        /// </summary>
        private static void TraverseSDFoldersRecursively(RecursiveAction action, string sdFolder, string hostFolder,
            ref int actionCounter, bool inThread, ProgressDialog progressDialog, System.Timers.Timer timeOutTimer,
            XmlDocument xmlDoc, XmlElement filesNode)
        {
            Dictionary<string, object> usbEntries = null;
            Dictionary<string, object> emmcEntries = null;
            Dictionary<string, object> sdEntries = null;

            try
            {
                // The same path is listed on USB, eMMC and SD. A root that fails to list counts as
                // empty, so a missing card does not stop the walk.
                usbEntries = Manager.Engine.GetDirectoryContents(GeminiCamera.FilesystemRoot.USB, sdFolder, true, true);
            }
            catch
            {
                usbEntries = new Dictionary<string, object>();
            }

            try
            {
                emmcEntries = Manager.Engine.GetDirectoryContents(GeminiCamera.FilesystemRoot.eMMC, sdFolder, true, true);
            }
            catch
            {
                emmcEntries = new Dictionary<string, object>();
            }

            try
            {
                sdEntries = Manager.Engine.GetDirectoryContents(GeminiCamera.FilesystemRoot.SD, sdFolder, true, true);
            }
            catch
            {
                sdEntries = new Dictionary<string, object>();
            }
            // We must combine the entries for eMMC and SD in an
            // attempt to get a unified enumeration of the entries.
            // This appears necessary when dealing with FAT32
            // formatted cards but perhaps not as necessary on
            // EXFAT formatted cards.
            foreach (string eMMCentry in emmcEntries.Keys)
            {
                // Merged into the USB dictionary: for a key present in several roots, the eMMC
                // entry overwrites USB and then the SD entry overwrites both.
                usbEntries[eMMCentry] = emmcEntries[eMMCentry];
            }

            // Combine with the sdEntries
            foreach (string sdEntry in sdEntries.Keys)
            {
                usbEntries[sdEntry] = sdEntries[sdEntry];
            }

            foreach (string currentEntry in usbEntries.Keys)
            {
                object currentDirectoryEntry = usbEntries[currentEntry];

                try
                {
                    GeminiCamera.CameraDirEntry cde = currentDirectoryEntry as GeminiCamera.CameraDirEntry;

                    // "." and ".." are skipped so the recursion never revisits the same folder or
                    // its parent.
                    if (cde.Filename == "." || cde.Filename == "..")
                        continue;

                    // Files outside a DCIM folder of any root are skipped; directories are always
                    // entered, so DCIM folders deeper in the tree are still reached.
                    if (cde.Type == GeminiCamera.DirectoryEntryType.FileEntry &&
                        !currentEntry.StartsWith("eMMC/DCIM", StringComparison.InvariantCultureIgnoreCase) &&
                        !currentEntry.StartsWith("SD/DCIM", StringComparison.InvariantCultureIgnoreCase) &&
                        !currentEntry.StartsWith("USB/DCIM", StringComparison.InvariantCultureIgnoreCase)
                        )
                        continue;

                    if (cde.Type == GeminiCamera.DirectoryEntryType.FileEntry && !IsRecognizedImageFilename(cde.Filename))
                        continue;

                    string dirLabel = currentEntry;

                    // we're running in a thread so prevent a time-out of the
                    // the progress dialog timer in the thread (GeminiPlugIn.SDCardWorker)
                    // and force update of filename shown
                    if (inThread == true)
                    {
                        if (timeOutTimer is not null)
                            timeOutTimer.Stop();

                        if (progressDialog is not null)
                        {
                            progressDialog.Counter = actionCounter;
                            progressDialog.CurrentProgressText = dirLabel;
                        }

                        if (timeOutTimer is not null)
                            timeOutTimer.Start();
                    }

                    if (cde.Type == GeminiCamera.DirectoryEntryType.DirectoryEntry)
                    {
                        string newFolder = hostFolder;
                        if (action == RecursiveAction.Download || action == RecursiveAction.DownloadThenDelete)
                        {
                            // A DCIM folder gets no host subfolder, so its contents land directly
                            // in the current host folder. Every other folder is recreated under
                            // the host folder.
                            if (string.Compare(cde.Filename, DCIM, true) != 0)
                            {
                                if (!Directory.Exists(hostFolder + cde.Filename))
                                {
                                    Directory.CreateDirectory(hostFolder + cde.Filename);
                                }

                                newFolder = hostFolder + cde.Filename + Path.DirectorySeparatorChar;
                            }
                        }

                        // The merged key, plus "/", becomes the path to list at the next level.
                        TraverseSDFoldersRecursively(action, dirLabel + "/", newFolder, ref actionCounter, inThread, progressDialog,
                            timeOutTimer, xmlDoc, filesNode);

                        // wrap delete directory if empty in a try/catch
                        try
                        {
                            // Directory.Delete without recursion throws on a non-empty folder, and
                            // the catch absorbs that, so in effect only empty host folders are
                            // removed after the recursion.
                            if (Directory.Exists(hostFolder + cde.Filename))
                            {
                                var files = Directory.EnumerateFiles(hostFolder + cde.Filename);
                                var folders = Directory.EnumerateDirectories(hostFolder + cde.Filename);
                                int entryCount = 0;
                                foreach (var folder in files)
                                    ++entryCount;
                                foreach (var folder in folders)
                                    ++entryCount;

                                if (entryCount <= 2)
                                {
                                    Directory.Delete(newFolder);
                                }
                            }
                        }
                        catch { }
                    }
                    else if (cde.Type == GeminiCamera.DirectoryEntryType.FileEntry)
                    {
                        string uniqueFileName = string.Empty;
                        bool incrementActionCounter = false;
                        bool downloaded = false;
                        if (action == RecursiveAction.Download || action == RecursiveAction.DownloadThenDelete)
                        {
                            // Files with a space in their name are neither downloaded nor counted,
                            // and they are never deleted by DownloadThenDelete.
                            if (cde.Filename.Contains(" "))
                            {
                                // we will not download files that contain a space in the name
                            }
                            else
                            {
                                uniqueFileName = GetUniqueFileName(hostFolder, cde.Filename);
                                try
                                {
                                    if (!string.IsNullOrEmpty(uniqueFileName))
                                    {

                                        if (DownloadFileFromSDCard(dirLabel, hostFolder, uniqueFileName, cde))
                                        {
                                            downloaded = true;
                                            string status;
                                            // A changed name means the original name already
                                            // existed on the host. Identical bytes mark the new
                                            // copy as a duplicate and delete it; different bytes
                                            // keep both and log a conflict.
                                            if (String.Compare(cde.Filename, uniqueFileName, true) != 0)
                                            {
                                                if (CompareFilesByteForByte(hostFolder + cde.Filename, hostFolder + uniqueFileName))
                                                {
                                                    status = LanguageLookup.GetString("DOWNLOAD_STATUS_DUPLICATE");
                                                    File.Delete(hostFolder + uniqueFileName);
                                                }
                                                else
                                                    status = LanguageLookup.GetString("DOWNLOAD_STATUS_CONFLICT");
                                            }
                                            else
                                                status = LanguageLookup.GetString("DOWNLOAD_STATUS_SUCCESS");
                                            AppendFileInfoToLog(xmlDoc, filesNode, "TestGemini_SN",
                                                cde.ModDate.ToString(), dirLabel, hostFolder + uniqueFileName, cde.Size.ToString(), status);
                                        }
                                    }
                                }
                                catch (System.Exception)
                                {
                                    // The rethrow is caught by the per-entry catch below, so a
                                    // failed download skips this file and, for DownloadThenDelete,
                                    // leaves it on the camera.
                                    throw;
                                }
                                // Reached whenever no exception was thrown, even if
                                // DownloadFileFromSDCard returned false.
                                incrementActionCounter = true; // a file has been downloaded
                            }
                        }

                        if (action == RecursiveAction.Delete || (action == RecursiveAction.DownloadThenDelete && downloaded))
                        {
                            GeminiCamera.FilesystemRoot root = GeminiCamera.FilesystemRoot.eMMC;
                            string newDirLabel = string.Empty;
                            // The root prefix is removed from the merged key to give the path
                            // within that root; for example "SD/DCIM/IR_0001.IS2" becomes
                            // "DCIM/IR_0001.IS2" on the SD root. A key with none of the prefixes
                            // leaves the eMMC root with an empty path.
                            if (dirLabel.StartsWith("eMMC", StringComparison.InvariantCultureIgnoreCase))
                            {
                                root = GeminiCamera.FilesystemRoot.eMMC;
                                newDirLabel = dirLabel.Remove(0, 5); // remove eMMC/
                            }
                            else if (dirLabel.StartsWith("SD", StringComparison.InvariantCultureIgnoreCase))
                            {
                                root = GeminiCamera.FilesystemRoot.SD;
                                newDirLabel = dirLabel.Remove(0, 3); // remove SD/
                            }
                            else if (dirLabel.StartsWith("USB", StringComparison.InvariantCultureIgnoreCase))
                            {
                                root = GeminiCamera.FilesystemRoot.USB;
                                newDirLabel = dirLabel.Remove(0, 4); // remove USB/
                            }
                            Manager.Engine.DeleteFile(root, newDirLabel);
                            incrementActionCounter = true; // a file has been deleted
                        }

                        // In Enumerate mode every file that passes the filters is counted, and
                        // that count becomes the progress dialog total.
                        if (incrementActionCounter || action == RecursiveAction.Enumerate)
                        {
                            ++actionCounter;
                        }
                    }
                }
                catch
                {
                }
            }

            // A forced generation-0 collection after each folder, followed by
            // GetTotalMemory(true), which also waits for a full collection.
            GC.Collect(0, GCCollectionMode.Forced);
            GC.GetTotalMemory(true);
        }

        /// <summary>
        /// Returns fileName unchanged if hostFolder has no file of that name, otherwise the first
        /// free "base(n).ext" with n counting from 2. For example, with IR_0001.IS2 and
        /// IR_0001(2).IS2 present it returns IR_0001(3).IS2. The name must contain a "."; otherwise
        /// reading the suffix throws.
        /// </summary>
        private static string GetUniqueFileName(string hostFolder, string fileName)
        {
            StringBuilder localFileName = new StringBuilder(fileName);
            StringBuilder checkFilename = new StringBuilder(hostFolder + fileName);
            string[] baseAndExtension = fileName.Split('.');
            string baseFileName = baseAndExtension[0];
            string fileNameSuffix = baseAndExtension[1];
            UInt64 incrementSequenceNumber = 1;
            bool filenameMatch = File.Exists(checkFilename.ToString());
            while (filenameMatch)
            {
                // The guard stops n at UInt64.MaxValue instead of letting it overflow.
                if (incrementSequenceNumber < UInt64.MaxValue)
                    ++incrementSequenceNumber;
                localFileName.Length = 0;
                checkFilename.Length = 0;
                localFileName.AppendFormat("{0}({1}).{2}", baseFileName, incrementSequenceNumber, fileNameSuffix);
                checkFilename.AppendFormat("{0}{1}", hostFolder, localFileName);
                filenameMatch = File.Exists(checkFilename.ToString());
            }
            return localFileName.ToString();
        }

        /// <summary>
        /// Copies one camera file into hostFolder under uniqueFileName through a temp file, with
        /// the manager's timer events off for the duration. It returns true only when the saved
        /// file's length equals the size reported by the camera. On an exception it deletes the
        /// temp file and the target, then rethrows.
        /// </summary>
        private static bool DownloadFileFromSDCard(string currentEntry, string hostFolder, string uniqueFileName,
            GeminiCamera.CameraDirEntry dirEntry)
        {
            bool CertZipDownloadComplete = false;
            string tempFile = string.Empty;
            // The previous timer-event setting is saved so the finally block restores it exactly
            // instead of forcing it on.
            var timerEventStatus = Manager.ProcessAvailableCameraTimerEvents;

            try
            {
                Manager.ProcessAvailableCameraTimerEvents = false;
                tempFile = System.IO.Path.GetTempFileName();
                if (!string.IsNullOrEmpty(tempFile))
                {
                    bool downloadedToTempFile = false;
                    // Files below 10,000,000 bytes are fetched in one call into memory; for
                    // example 9,999,999 bytes uses this path and 10,000,000 uses the streamed one.
                    if (dirEntry.Size < (10 * 1000 * 1000))
                    {
                        byte[] contents = Manager.Engine.GetFileContents(currentEntry, -1, -1);
                        File.WriteAllBytes(tempFile, contents);
                        downloadedToTempFile = true;
                    }
                    else
                    {
                        Manager.Engine.FileTransferProgress += FileTransferProgressCatcher;
                        // Up to three streamed attempts; an attempt counts only when the temp
                        // file's length equals the reported size.
                        for (int retries = 3; !downloadedToTempFile && retries > 0; --retries)
                        {
                            downloadedToTempFile = Manager.Engine.GetFileContents_ToTempFile(currentEntry, -1, (int)dirEntry.Size, tempFile);
                            if (downloadedToTempFile)
                            {
                                var tempFileInfo = new FileInfo(tempFile);
                                if (tempFileInfo.Length == dirEntry.Size)
                                    break;
                                else
                                    downloadedToTempFile = false;
                            }
                        }
                        // The progress handler is detached after the loop so repeated downloads do
                        // not attach it again and again.
                        Manager.Engine.FileTransferProgress -= FileTransferProgressCatcher;
                    }

                    if (downloadedToTempFile)
                    {
                        if (!string.IsNullOrEmpty(uniqueFileName))
                        {
                            // File.Copy does not overwrite, which is why the caller first makes
                            // the name unique.
                            File.Copy(tempFile, Path.Combine(hostFolder, uniqueFileName));
                        }
                    }
                    try
                    {
                        File.Delete(tempFile);
                    }
                    catch { }
                }
            }
            catch (Exception)
            {
                try { File.Delete(tempFile); } catch { }
                try { File.Delete(Path.Combine(hostFolder, uniqueFileName)); } catch { }
                throw;
            }
            finally
            {
                Manager.ProcessAvailableCameraTimerEvents = timerEventStatus;
                GC.Collect(0, GCCollectionMode.Forced);
                GC.GetTotalMemory(true);
            }
            // The final check reads the target file's length; a target that was never written
            // makes this throw, and the caller's per-entry catch absorbs it.
            FileInfo fileInfo = new FileInfo(Path.Combine(hostFolder, uniqueFileName));
            if (fileInfo is not null && fileInfo.Length == dirEntry.Size)
                CertZipDownloadComplete = true;

            return CertZipDownloadComplete;
        }

        /// <summary>
        /// Attached to FileTransferProgress only during large transfers and detached afterwards; it
        /// does nothing with the progress.
        /// </summary>
        public static void FileTransferProgressCatcher(string filename, long fileSize, long transferredByteCount)
        {
        }

        /// <summary>
        /// True only when both files exist, have equal length and every byte matches. Two empty
        /// files give true, and a missing file gives false.
        /// </summary>
        private static bool CompareFilesByteForByte(string file1, string file2)
        {
            FileInfo fi1 = new FileInfo(file1);
            FileInfo fi2 = new FileInfo(file2);
            if (fi1.Exists && fi2.Exists)
            {
                if (fi1.Length != fi2.Length)
                    return false;
                else
                {
                    using (var fs1 = fi1.OpenRead())
                    {
                        using (var fs2 = fi2.OpenRead())
                        {
                            for (int i = 0; i < fi1.Length; ++i)
                            {
                                if (fs1.ReadByte() != fs2.ReadByte())
                                    return false;
                            }
                        }
                    }
                }
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Prepares a storage job on the UI thread: it takes the storage over, counts files,
        /// confirms or asks for a target folder and shows the progress dialog. Then it releases the
        /// storage and starts SDCardWorker on a new thread with the 20-minute timeout timer
        /// running. Each early exit clears the busy flag itself.
        /// </summary>
        private void ProcessRecursiveAction(RecursiveAction action)
        {
            SsdpDevice currentConnectedDevice;
            CameraCommunicationInProgress = true;
            string hostFolder = string.Empty;
            try
            {
                // take control of the camera storage, second attempt if the first one fails
                if (!LockSDCard(true) && !LockSDCard(true))
                {
                    string message = LanguageLookup.GetString("MESSAGE_THERE_IS_A_PROBLEM_COMMUNICATING_WITH_THE_CAMERA") + Environment.NewLine + LanguageLookup.GetString("MESSAGE_PLEASE_RESTART_CAMERA");
                    string caption = LanguageLookup.GetString("STR_ERROR");
                    MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    CameraCommunicationInProgress = false;
                    return;
                }

                int fileCount = 0;
                // The counting pass runs on this thread with inThread false, so it neither touches
                // the timer nor updates the dialog.
                TraverseSDFoldersRecursively(RecursiveAction.Enumerate, "/", string.Empty, ref fileCount, false, progressDialog, timeoutTimer, null, null);
                // With nothing to process, the message matches the requested action and no worker
                // is started.
                if (fileCount <= 0)
                {
                    string message = string.Empty;
                    string caption = LanguageLookup.GetString("STR_ERROR");
                    switch (action)
                    {
                        case RecursiveAction.Delete:
                            message = LanguageLookup.GetString("MESSAGE_THERE_ARE_NO_FILES_TO_DELETE_ON_THE_SD_CARD");
                            break;
                        case RecursiveAction.Download:
                            message = LanguageLookup.GetString("MESSAGE_THERE_ARE_NO_FILES_TO_DOWNLOAD_ON_THE_SD_CARD");
                            break;
                        case RecursiveAction.DownloadThenDelete:
                            message = LanguageLookup.GetString("MESSAGE_THERE_ARE_NO_FILES_TO_DOWNLOAD_AND_THEN_DELETE_ON_THE_SD_CARD");
                            break;
                    }
                    MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    CameraCommunicationInProgress = false;
                    return;
                }

                if (action == RecursiveAction.Delete)
                {
                    string question = LanguageLookup.GetString("MESSAGE_ARE_YOU_SURE_YOU_WANT_TO_DELETE_ALL_IMAGES_FROM_THE_CAMERA");
                    string caption = LanguageLookup.GetString("MESSAGE_DELETE_ALL");
                    // The default button is No, so pressing Enter cancels the deletion.
                    if (DialogResult.Yes != MessageBox.Show(question, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2))
                    {
                        CameraCommunicationInProgress = false;
                        return;
                    }
                }
                else
                {
                    hostFolder = CreateHostFolder();
                    if (string.IsNullOrEmpty(hostFolder))
                    {
                        CameraCommunicationInProgress = false;
                        return;
                    }
                }

                Cursor.Current = Cursors.WaitCursor;
                switch (action)
                {
                    case RecursiveAction.Delete:
                        progressDialog.DescriptionText = LanguageLookup.GetString("MESSAGE_DELETING_OF_FILES");
                        break;
                    case RecursiveAction.Download:
                        progressDialog.DescriptionText = LanguageLookup.GetString("MESSAGE_DOWNLOADING_OF_FILES");
                        break;
                    case RecursiveAction.DownloadThenDelete:
                        progressDialog.DescriptionText = LanguageLookup.GetString("MESSAGE_DOWNLOADING_AND_DELETING_OF_FILES");
                        break;
                }
                progressDialog.CurrentProgressText = "";
                progressDialog.Total = fileCount;
                progressDialog.Show();
            }
            finally
            {
                // Runs for both the early returns and the normal path; the worker locks the
                // storage again on its own thread.
                try
                {
                    LockSDCard(false);
                }
                catch { }
            }

            try
            {
                currentConnectedDevice = Manager.GetCurrentConnectedDevice();
                GetCameraInfo(ref currentConnectedDevice);
                // The lambda passes the cameraCommunicationInProgress field by ref, so the
                // worker's finally block clears this instance's flag directly.
                sdCardThread = new Thread(() =>
                {
                    SDCardWorker(action, hostFolder, progressDialog, timeoutTimer, ref cameraCommunicationInProgress, ref currentConnectedDevice);
                });
                LanguageLookup.SetCultureForThread(LanguageLookup.CurrentUICulture, sdCardThread);
                sdCardThread.Start();
            }
            catch (Exception)
            {
            }
            // The timer starts after the thread, so the worker's first entry restarts it and the
            // 20 minutes then count from each entry.
            timeoutTimer.Enabled = true;
            timeoutTimer.Start();
        }

        /// <summary>
        /// Cancelling stops the timer, aborts the worker if one exists and hides the dialog. The
        /// worker's own ThreadAbortException catch and finally block also return the camera to
        /// local mode and clear the busy flag.
        /// </summary>
        void CancelClicked(object sender, EventArgs e)
        {
            timeoutTimer.Stop();
            if (sdCardThread is not null)
            {
                try
                {
                    sdCardThread.Abort();
                }
                catch { }
            }
            progressDialog.HideThreadSafe();
            progressDialog.Counter = 0;
            string caption = LanguageLookup.GetString("STR_ERROR");
            MessageBox.Show(LanguageLookup.GetString("MESSAGE_PLEASE_RESTART_CAMERA"), caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// Runs on a thread-pool thread, because the timer has no SynchronizingObject. It aborts
        /// the stalled worker, disables the timer and tells the user to restart the camera.
        /// </summary>
        void SDBackgroundWorkerTimeOutTimerElapsed(object sender, ElapsedEventArgs e)
        {
            sdCardThread.Abort();
            timeoutTimer.Stop();
            timeoutTimer.Enabled = false;
            string caption = LanguageLookup.GetString("STR_ERROR");
            MessageBox.Show(LanguageLookup.GetString("MESSAGE_THERE_IS_A_PROBLEM_COMMUNICATING_WITH_THE_CAMERA") + Environment.NewLine + LanguageLookup.GetString("MESSAGE_PLEASE_RESTART_CAMERA"), caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// true asks the camera for remote mode, false for local mode. Success means the mode read
        /// back equals the requested one. No engine, or any exception, gives false.
        /// </summary>
        private static bool LockSDCard(bool lockCard)
        {
            bool locked = false;
            try
            {
                if (Manager is not null && Manager.Engine is not null)
                {
                    GeminiCamera.CameraCommunicationMode mode;
                    if (lockCard)
                        mode = GeminiCamera.CameraCommunicationMode.remote;
                    else
                        mode = GeminiCamera.CameraCommunicationMode.local;

                    Manager.Engine.CameraMode = mode;
                    locked = (Manager.Engine.CameraMode == mode);
                }
            }
            catch (Exception)
            {
            }
            return locked;
        }

        /// <summary>
        /// Body of the storage worker thread. It locks storage, prepares the XML log for download
        /// actions, walks the tree, then saves and opens the report. Whatever happens, the finally
        /// block unlocks storage, stops the timer, hides the dialog and clears the caller's busy
        /// flag through the ref parameter.
        /// </summary>
        private static void SDCardWorker(RecursiveAction action, string hostFolder, ProgressDialog progressDialog, System.Timers.Timer timeoutTimer,
            ref bool cameraCommunicationInProgressVariable, ref SsdpDevice currentConnectedDevice)
        {
            try
            {
                LockSDCard(true);
                XmlDocument xmlDoc = null;
                XmlElement filesNode = null;
                if (action == RecursiveAction.Download || action == RecursiveAction.DownloadThenDelete)
                {
                    // For downloads the device must have cached camera info; a null CamInfo throws
                    // and ends up in the generic error message.
                    JsonCameraInfo_Rev3 camInfo = currentConnectedDevice.CamInfo;
                    xmlDoc = LoadXMLLogInfo(hostFolder + SD_CARD_DOWNLOAD_LOG_XML_FILE);
                    // Each run adds one Download element holding the serial and the current local
                    // time; file entries go under its Files child.
                    filesNode = AppendDownloadInfoToLog(xmlDoc, camInfo.camera_serial_number, Convert.ToString(DateTime.Now));
                }

                int actionCounter = 0;
                TraverseSDFoldersRecursively(action, "/", hostFolder, ref actionCounter, true, progressDialog, timeoutTimer, xmlDoc, filesNode);

                if (action == RecursiveAction.Download || action == RecursiveAction.DownloadThenDelete)
                {
                    SaveAndDisplayDownloadLog(xmlDoc, hostFolder);
                }
            }
            catch (ThreadAbortException)
            {
                timeoutTimer.Stop();
                timeoutTimer.Enabled = false;
            }
            catch (Exception exc)
            {
                timeoutTimer.Stop();
                timeoutTimer.Enabled = false;
                string message = string.Empty;
                string caption = LanguageLookup.GetString("STR_ERROR");
                // An exception whose Message equals SD_CARD_FILE_DELETE_FAILED gets a
                // read-only-media message; any other exception gets an action-specific message
                // plus the lost-communication text.
                if (exc.Message == SD_CARD_FILE_DELETE_FAILED)
                {
                    message = LanguageLookup.GetString("MESSAGE_UNABLE_TO_DELETE_IMAGES_FROM_THE_CAMERA");
                    message = message + Environment.NewLine + Environment.NewLine + LanguageLookup.GetString("MESSAGE_MEDIA_NON_WRITEABLE");
                }
                else
                {
                    switch (action)
                    {
                        case RecursiveAction.Delete:
                            message = LanguageLookup.GetString("MESSAGE_UNABLE_TO_DELETE_IMAGES_FROM_THE_CAMERA");
                            break;
                        case RecursiveAction.Download:
                            message = LanguageLookup.GetString("MESSAGE_UNABLE_TO_DOWNLOAD_IMAGES_FROM_THE_CAMERA");
                            break;
                        case RecursiveAction.DownloadThenDelete:
                            message = LanguageLookup.GetString("MESSAGE_UNABLE_TO_DOWNLOAD_AND_THEN_DELETE_IMAGES_FROM_THE_CAMERA");
                            break;
                    }
                    message = message + Environment.NewLine + LanguageLookup.GetString("MESSAGE_LOST_USB_COMMUNICATION") + Environment.NewLine + LanguageLookup.GetString("MESSAGE_PLEASE_RESTART_CAMERA");
                }
                MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            finally
            {
                LockSDCard(false);
                timeoutTimer.Stop();
                timeoutTimer.Enabled = false;
                progressDialog.HideThreadSafe();
                progressDialog.Counter = 0;
                cameraCommunicationInProgressVariable = false;
            }
        }

        /// <summary>
        /// Loads the existing log, or creates an empty one with a Downloads root if none exists. A
        /// locked file also gives a fresh in-memory log. Any other failure, including malformed
        /// XML, returns null, and every later log step then does nothing.
        /// </summary>
        private static XmlDocument LoadXMLLogInfo(string filePath)
        {
            XmlDocument xmlDoc = new XmlDocument();
            try
            {
                if (File.Exists(filePath))
                {
                    try
                    {
                        xmlDoc.Load(filePath);
                    }
                    catch (IOException exc)
                    {
                        // Only an IOException with the HRESULT in HRESULT_FILE_LOCKED is handled
                        // here; other IO errors reach the outer catch and give null.
                        if (Marshal.GetHRForException(exc) == HRESULT_FILE_LOCKED)
                        {
                            // the existing log is locked, start a new one
                            XmlDeclaration declaration = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);
                            xmlDoc.AppendChild(declaration);
                            XmlElement downloads = xmlDoc.CreateElement("Downloads");
                            xmlDoc.AppendChild(downloads);
                        }
                        else
                        {
                            throw;
                        }
                    }
                }
                else
                {
                    XmlDeclaration declaration = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);
                    xmlDoc.AppendChild(declaration);
                    XmlElement downloads = xmlDoc.CreateElement("Downloads");
                    xmlDoc.AppendChild(downloads);
                }
            }
            catch
            {
                xmlDoc = null;
            }
            return xmlDoc;
        }

        /// <summary>
        /// Adds Download &gt; SerialNumber, DownloadDate, Files under the first Downloads element
        /// and returns the Files element. A null document or one without Downloads returns null,
        /// which turns AppendFileInfoToLog into a no-op.
        /// </summary>
        private static XmlElement AppendDownloadInfoToLog(XmlDocument xmlDoc, string serialNo, string downloadDate)
        {
            XmlElement filesNode = null;
            if (xmlDoc is not null)
            {
                XmlNodeList downloadsList = xmlDoc.GetElementsByTagName("Downloads");
                if (downloadsList.Count > 0)
                {
                    XmlElement downloads = (XmlElement)downloadsList[0];
                    XmlElement download = xmlDoc.CreateElement("Download");
                    downloads.AppendChild(download);

                    XmlElement serialNumber = xmlDoc.CreateElement("SerialNumber");
                    serialNumber.InnerText = serialNo;
                    download.AppendChild(serialNumber);

                    XmlElement date = xmlDoc.CreateElement("DownloadDate");
                    date.InnerText = downloadDate;
                    download.AppendChild(date);

                    filesNode = xmlDoc.CreateElement("Files");
                    download.AppendChild(filesNode);
                }
            }
            return filesNode;
        }

        /// <summary>
        /// Adds one File element with SerialNumber, FileDate, Source, Target, FileSize and Status
        /// children. It does nothing if either the document or the files node is null.
        /// </summary>
        private static void AppendFileInfoToLog(XmlDocument xmlDoc, XmlElement filesNode, string serialNo, string fileDate,
            string source, string target, string fileSize, string status)
        {
            if (xmlDoc is not null && filesNode is not null)
            {
                XmlElement file = xmlDoc.CreateElement("File");
                filesNode.AppendChild(file);

                XmlElement serialNumber = xmlDoc.CreateElement("SerialNumber");
                serialNumber.InnerText = serialNo;
                file.AppendChild(serialNumber);

                XmlElement date = xmlDoc.CreateElement("FileDate");
                date.InnerText = fileDate;
                file.AppendChild(date);

                XmlElement sourceNode = xmlDoc.CreateElement("Source");
                sourceNode.InnerText = source;
                file.AppendChild(sourceNode);

                XmlElement targetNode = xmlDoc.CreateElement("Target");
                targetNode.InnerText = target;
                file.AppendChild(targetNode);

                XmlElement size = xmlDoc.CreateElement("FileSize");
                size.InnerText = fileSize;
                file.AppendChild(size);

                XmlElement statusNode = xmlDoc.CreateElement("Status");
                statusNode.InnerText = status;
                file.AppendChild(statusNode);
            }
        }

        /// <summary>
        /// Runs the report pipeline: save the XML, write a localized XSLT, transform to HTML, then
        /// open the HTML with its default handler. An empty name from any stage stops the pipeline,
        /// and exceptions are swallowed so a report failure never affects the download result.
        /// </summary>
        private static void SaveAndDisplayDownloadLog(XmlDocument xmlDoc, string hostFolder)
        {
            if (xmlDoc is not null && !string.IsNullOrEmpty(hostFolder))
            {
                try
                {
                    string xmlFileName = SaveDownloadXMLLog(xmlDoc, hostFolder);
                    if (xmlFileName == string.Empty)
                        return;

                    string xsltFileName = TranslateDownloadXSLTFile(hostFolder);
                    if (xsltFileName == string.Empty)
                        return;

                    string htmlFileName = TranslateXSLTtoHTML(hostFolder, xmlFileName, xsltFileName);
                    if (htmlFileName == string.Empty)
                        return;

                    Process.Start(hostFolder + htmlFileName);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Saves to the standard log name; if that file is locked, saves to a numbered name such as
        /// "SDCardDownloadLog(2).xml" and returns it. Other save errors propagate.
        /// </summary>
        private static string SaveDownloadXMLLog(XmlDocument xmlDoc, string hostFolder)
        {
            if (xmlDoc is null || string.IsNullOrEmpty(hostFolder))
                return string.Empty;

            string fileName = SD_CARD_DOWNLOAD_LOG_XML_FILE;
            try
            {
                xmlDoc.Save(hostFolder + fileName);
            }
            catch (Exception exc)
            {
                if (Marshal.GetHRForException(exc) == HRESULT_FILE_LOCKED)
                {
                    fileName = GetUniqueFileName(hostFolder, fileName);
                    xmlDoc.Save(hostFolder + fileName);
                }
                else
                {
                    throw;
                }
            }
            return fileName;
        }

        /// <summary>
        /// Reads "SDDownloadLogTemplate.xslt" from the working directory, replaces each
        /// DOWNLOAD_LOG_* placeholder with its localized text, and writes the result to the host
        /// folder. A missing template returns an empty name, which stops the pipeline.
        /// </summary>
        private static string TranslateDownloadXSLTFile(string hostFolder)
        {
            if (string.IsNullOrEmpty(hostFolder))
                return string.Empty;

            string fileName = "SDDownloadLogTranslated.xslt";
            StringBuilder xslt;
            try
            {
                StreamReader reader = File.OpenText("SDDownloadLogTemplate.xslt");
                xslt = new StringBuilder(reader.ReadToEnd());
                reader.Close();
            }
            catch (FileNotFoundException)
            {
                return string.Empty;
            }

            string localizedText = string.Empty;
            localizedText = LanguageLookup.GetString("DOWNLOAD_LOG_TITLE");
            // StringBuilder.Replace changes every occurrence; none of these placeholders is a
            // prefix of another, so the order of replacements does not matter.
            xslt.Replace("DOWNLOAD_LOG_TITLE", localizedText);
            localizedText = LanguageLookup.GetString("DOWNLOAD_LOG_H1");
            xslt.Replace("DOWNLOAD_LOG_H1", localizedText);
            localizedText = LanguageLookup.GetString("DOWNLOAD_LOG_DOWNLOAD_DATE");
            xslt.Replace("DOWNLOAD_LOG_DOWNLOAD_DATE", localizedText);
            localizedText = LanguageLookup.GetString("DOWNLOAD_LOG_SERIAL_NUMBER");
            xslt.Replace("DOWNLOAD_LOG_SERIAL_NUMBER", localizedText);
            localizedText = LanguageLookup.GetString("DOWNLOAD_LOG_FILE_DATE");
            xslt.Replace("DOWNLOAD_LOG_FILE_DATE", localizedText);
            localizedText = LanguageLookup.GetString("DOWNLOAD_LOG_SOURCE_FILENAME");
            xslt.Replace("DOWNLOAD_LOG_SOURCE_FILENAME", localizedText);
            localizedText = LanguageLookup.GetString("DOWNLOAD_LOG_TARGET_FILENAME");
            xslt.Replace("DOWNLOAD_LOG_TARGET_FILENAME", localizedText);
            localizedText = LanguageLookup.GetString("DOWNLOAD_LOG_FILE_SIZE");
            xslt.Replace("DOWNLOAD_LOG_FILE_SIZE", localizedText);
            localizedText = LanguageLookup.GetString("DOWNLOAD_LOG_DOWNLOAD_STATUS");
            xslt.Replace("DOWNLOAD_LOG_DOWNLOAD_STATUS", localizedText);

            try
            {
                StreamWriter writer = File.CreateText(hostFolder + fileName);
                writer.Write(xslt.ToString());
                writer.Close();
            }
            catch (Exception exc)
            {
                // A locked output file leads to a numbered name; any other write error propagates
                // to SaveAndDisplayDownloadLog's catch.
                if (Marshal.GetHRForException(exc) == HRESULT_FILE_LOCKED)
                {
                    fileName = GetUniqueFileName(hostFolder, fileName);
                    StreamWriter writer = File.CreateText(hostFolder + fileName);
                    writer.Write(xslt.ToString());
                    writer.Close();
                }
                else
                {
                    throw;
                }
            }
            return fileName;
        }

        /// <summary>
        /// Transforms the saved XML with the translated XSLT into "SDDownloadLogReport.html", or a
        /// numbered name if that file is locked. The translated XSLT is then deleted so only the
        /// XML and HTML remain in the folder.
        /// </summary>
        private static string TranslateXSLTtoHTML(string hostFolder, string xmlFileName, string xsltTranslatedFile)
        {
            if (string.IsNullOrEmpty(hostFolder) || string.IsNullOrEmpty(xmlFileName) || string.IsNullOrEmpty(xsltTranslatedFile))
                return string.Empty;

            string htmlFileName = "SDDownloadLogReport.html";
            XslCompiledTransform transform = new XslCompiledTransform();
            // The XSLT is loaded before the try, so a bad stylesheet throws straight to the
            // caller.
            transform.Load(hostFolder + xsltTranslatedFile);
            try
            {
                transform.Transform(hostFolder + xmlFileName, hostFolder + htmlFileName);
            }
            catch (Exception exc)
            {
                if (Marshal.GetHRForException(exc) == HRESULT_FILE_LOCKED)
                {
                    htmlFileName = GetUniqueFileName(hostFolder, htmlFileName);
                    transform.Transform(hostFolder + xmlFileName, hostFolder + htmlFileName);
                }
                else
                {
                    throw;
                }
            }
            File.Delete(hostFolder + xsltTranslatedFile);
            return htmlFileName;
        }

        /// <summary>
        /// Starts a Download run unless a camera operation is in progress.
        /// </summary>
        void DownloadNewClick(object sender, EventArgs e)
        {
            if (!CameraCommunicationInProgress)
                ProcessRecursiveAction(RecursiveAction.Download);
        }

        /// <summary>
        /// Starts a Download run unless a camera operation is in progress.
        /// </summary>
        void DownloadAllClick(object sender, EventArgs e)
        {
            if (!CameraCommunicationInProgress)
                ProcessRecursiveAction(RecursiveAction.Download);
        }

        /// <summary>
        /// Starts a run that deletes each camera file only after it has been copied.
        /// </summary>
        void DownloadAllAndDeleteClick(object sender, EventArgs e)
        {
            if (!CameraCommunicationInProgress)
                ProcessRecursiveAction(RecursiveAction.DownloadThenDelete);
        }


        /// <summary>
        /// Starts a delete run; ProcessRecursiveAction asks for confirmation first.
        /// </summary>
        void DeleteAllClick(object sender, EventArgs e)
        {
            if (!CameraCommunicationInProgress)
                ProcessRecursiveAction(RecursiveAction.Delete);
        }

        /// <summary>
        /// True when the upper-cased camera serial matches the engine's Gemini model prefix list; a
        /// null device or missing camera info gives false.
        /// </summary>
        private bool IsGeminiCamera(SsdpDevice device)
        {
            bool isGeminiCamera = false;

            if (device == null) return isGeminiCamera;

            JsonCameraInfo_Rev3 camInfo = GetCameraInfo(ref device);
            if (camInfo != null)
            {
                if (StringUtilities.StringMatchesRegularExpression(camInfo.camera_serial_number.ToUpperInvariant(), GeminiCamera._geminiCameraModelPrefixList) == true)
                {
                    isGeminiCamera = true;
                }
            }
            return isGeminiCamera;
        }

        /// <summary>
        /// Detects whether the device is an Orion camera.
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        private bool IsOrionCamera(SsdpDevice device)
        {
            // True only when camera info is available and the upper-cased serial matches the
            // engine's Orion prefix list. Exceptions during the match give false.
            bool isOrionCamera = false;

            if (device == null) return isOrionCamera;

            JsonCameraInfo_Rev3 camInfo = GetCameraInfo(ref device);
            try
            {
                if (camInfo != null)
                {
                    if (StringUtilities.StringMatchesRegularExpression(camInfo.camera_serial_number.ToUpperInvariant(), GeminiCamera._orionCameraModelPrefixList) == true)
                    {
                        isOrionCamera = true;
                    }
                }
            }
            catch { }
            return isOrionCamera;
        }

        /// <summary>
        /// Saves the camera's calibration certificate from the eMMC root to a file the user picks.
        /// Refresh and timer events are off during the operation and turned back on even if the
        /// dialog is cancelled. The camera's previous mode is restored in the finally block.
        /// </summary>
        void DownloadCalCertFromCameraClick(object sender, EventArgs e)
        {
            Manager.StopRefreshingAvailableCamerasList();
            Manager.ProcessAvailableCameraTimerEvents = false;
            string localFilename = string.Empty;
            SaveFileDialog saveDlg = new SaveFileDialog();

            string strFileType = LanguageLookup.GetString("CALIBRATION_CERTIFICATE");
            string strDialogTitle = LanguageLookup.GetString("SELECT_FILENAME_TO_DOWNLOAD_FILE_TO").Replace("%1", strFileType);

            saveDlg.Title = strDialogTitle;
            saveDlg.InitialDirectory = @"c:\";
            saveDlg.Filter = LanguageLookup.GetString("FILTER_PDF_FILES_ZIP");
            saveDlg.FilterIndex = 1;
            saveDlg.RestoreDirectory = true;
            saveDlg.OverwritePrompt = true;
            if (DialogResult.OK == saveDlg.ShowDialog())
            {
                // Starts as local so that, if reading the current mode throws, the finally block
                // still sets a defined mode.
                GeminiCamera.CameraCommunicationMode cameraMode = GeminiCamera.CameraCommunicationMode.local;
                try
                {
                    localFilename = saveDlg.FileName;
                    if (!string.IsNullOrEmpty(localFilename))
                    {
                        // An existing file is deleted first because the engine writes to the
                        // chosen path itself; a failed delete is ignored.
                        if (File.Exists(localFilename))
                        {
                            try
                            {
                                // delete file if it already exists
                                File.Delete(localFilename);

                            }
                            catch { }
                        }

                        cameraMode = Manager.Engine.CameraMode;
                        Manager.Engine.CameraMode = GeminiCamera.CameraCommunicationMode.remote;
                        // The whole file is requested (-1, -1) and streamed straight to the chosen
                        // path.
                        Manager.Engine.GetFileContents_ToTempFile("/camera/filesystem/eMMC/CalibrationCertificate.pdf", -1, -1, localFilename);

                        strFileType = LanguageLookup.GetString("CALIBRATION_CERTIFICATE");
                        MessageBox.Show(LanguageLookup.GetString("DOWNLOAD_FILE_COMPLETE_SUCCESS").Replace("%1", strFileType));
                    }
                }
                catch (Exception)
                {
                    strFileType = LanguageLookup.GetString("CALIBRATION_CERTIFICATE");
                    MessageBox.Show(LanguageLookup.GetString("DOWNLOAD_FILE_COMPLETE_FAILED").Replace("%1", strFileType));
                }
                finally
                {
                    Manager.Engine.CameraMode = cameraMode;
                }
            }

            Manager.ProcessAvailableCameraTimerEvents = true;
            Manager.StartRefreshingAvailableCamerasList();
        }


        /// <summary>
        /// Same flow as the certificate download, for SourceCode.zip in the eMMC root.
        /// </summary>
        void DownloadSourceCodeFromCameraClick(object sender, EventArgs e)
        {
            Manager.StopRefreshingAvailableCamerasList();
            Manager.ProcessAvailableCameraTimerEvents = false;

            string localFilename = string.Empty;
            SaveFileDialog saveDlg = new SaveFileDialog();

            string strFileType = LanguageLookup.GetString("SOURCE_CODE");
            string strDialogTitle = LanguageLookup.GetString("SELECT_FILENAME_TO_DOWNLOAD_FILE_TO").Replace("%1", strFileType);

            saveDlg.Title = strDialogTitle;
            saveDlg.InitialDirectory = @"c:\";
            saveDlg.Filter = LanguageLookup.GetString("FILTER_SOURCE_CODE_FILES_ZIP");
            saveDlg.FilterIndex = 1;
            saveDlg.RestoreDirectory = true;
            saveDlg.OverwritePrompt = true;
            if (DialogResult.OK == saveDlg.ShowDialog())
            {
                GeminiCamera.CameraCommunicationMode cameraMode = GeminiCamera.CameraCommunicationMode.local;
                try
                {
                    localFilename = saveDlg.FileName;
                    if (!string.IsNullOrEmpty(localFilename))
                    {
                        if (File.Exists(localFilename))
                        {
                            try
                            {
                                // delete file if it already exists
                                File.Delete(localFilename);

                            }
                            catch { }
                        }

                        cameraMode = Manager.Engine.CameraMode;
                        Manager.Engine.CameraMode = GeminiCamera.CameraCommunicationMode.remote;
                        Manager.Engine.GetFileContents_ToTempFile("/camera/filesystem/eMMC/SourceCode.zip", -1, -1, localFilename);

                        strFileType = LanguageLookup.GetString("SOURCE_CODE");
                        MessageBox.Show(LanguageLookup.GetString("DOWNLOAD_FILE_COMPLETE_SUCCESS").Replace("%1", strFileType));
                    }
                }
                catch (Exception)
                {
                    strFileType = LanguageLookup.GetString("SOURCE_CODE");
                    MessageBox.Show(LanguageLookup.GetString("DOWNLOAD_FILE_COMPLETE_FAILED").Replace("%1", strFileType));
                }
                finally
                {
                    Manager.Engine.CameraMode = cameraMode;
                }
            }

            Manager.ProcessAvailableCameraTimerEvents = true;
            Manager.StartRefreshingAvailableCamerasList();
        }

        /// <summary>
        /// Deletes SourceCode.zip from the eMMC root in remote mode, shows success or failure, and
        /// restores the previous mode.
        /// </summary>
        void DeleteSourceCodeFromCameraClick(object sender, EventArgs e)
        {
            Manager.StopRefreshingAvailableCamerasList();
            Manager.ProcessAvailableCameraTimerEvents = false;

            GeminiCamera.CameraCommunicationMode cameraMode = GeminiCamera.CameraCommunicationMode.local;

            try
            {
                cameraMode = Manager.Engine.CameraMode;
                Manager.Engine.CameraMode = GeminiCamera.CameraCommunicationMode.remote;
                Manager.Engine.DeleteFile(GeminiCamera.FilesystemRoot.eMMC, "/SourceCode.zip");

                MessageBox.Show(LanguageLookup.GetString("DELETE_SOURCE_CODE_COMPLETE_SUCCESS"));
            }
            catch (Exception)
            {
                MessageBox.Show(LanguageLookup.GetString("DELETE_SOURCE_CODE_COMPLETE_FAILED"));
            }
            finally
            {
                Manager.Engine.CameraMode = cameraMode;
            }

            Manager.ProcessAvailableCameraTimerEvents = true;
            Manager.StartRefreshingAvailableCamerasList();
        }


        /// <summary>
        /// Lists the eMMC root once per device and caches whether SourceCode.zip is there (name
        /// compared without regard to case). Later calls for the same device return the cached
        /// answer without contacting the camera.
        /// </summary>
        private bool SourceCodeFileExistsInCamera()
        {
            bool sourceCodeFileExistsInCamera = false;

            SsdpDevice device = Manager.GetCurrentConnectedDevice();
            if (device is not null)
            {
                if (!device.SourceCodeFileExistenceIsKnown)
                {
                    device.SourceCodeFileExistsInCamera = false;

                    {
                        DateTime processStart = DateTime.Now;
                        var fileEntries = Manager.Engine.GetDirectoryContents(GeminiCamera.FilesystemRoot.eMMC, "/");
                        foreach (var fileEntry in fileEntries.Values)
                        {
                            GeminiCamera.CameraDirEntry camFileEntry = fileEntry;
                            if (camFileEntry.Filename.ToUpper().CompareTo(_SOURCE_CODE_FILENAME.ToUpper()) == 0)
                            {
                                device.SourceCodeFileExistsInCamera = true;
                                break;
                            }
                        }
                        device.SourceCodeFileExistenceIsKnown = true;
                        DateTime processEnd = DateTime.Now;
                        TimeSpan duration = processEnd - processStart;
                    }
                }
                sourceCodeFileExistsInCamera = device.SourceCodeFileExistsInCamera;
            }

            return sourceCodeFileExistsInCamera;
        }

        /// <summary>
        /// Like SourceCodeFileExistsInCamera, but a certificate of size 0 counts as absent. Finding
        /// the name still ends the search either way.
        /// </summary>
        private bool CalCertFileExistsInCamera()
        {
            bool calCertFileExistsInCamera = false;

            SsdpDevice device = Manager.GetCurrentConnectedDevice();
            if (device is not null)
            {
                if (!device.CalCertFileExistenceIsKnown)
                {
                    {
                        DateTime processStart = DateTime.Now;
                        var fileEntries = Manager.Engine.GetDirectoryContents(GeminiCamera.FilesystemRoot.eMMC, "/");
                        foreach (var fileEntry in fileEntries.Values)
                        {
                            GeminiCamera.CameraDirEntry camFileEntry = fileEntry;
                            if (camFileEntry.Filename.ToUpper().CompareTo(_CAL_CERT_FILENAME.ToUpper()) == 0)
                            {
                                if (camFileEntry.Size > 0)
                                    device.CalCertFileExistsInCamera = true;
                                break;
                            }
                        }
                        device.CalCertFileExistenceIsKnown = true;
                        DateTime processEnd = DateTime.Now;
                        TimeSpan duration = processEnd - processStart;
                    }
                }
                calCertFileExistsInCamera = device.CalCertFileExistsInCamera;
            }

            return calCertFileExistsInCamera;
        }

        /// <summary>
        /// Uploads an annotation XML to /settings/text_annotations.xml on eMMC, but only for models
        /// IsOrionCamera recognises. Files detected by AnnotationUtils as the old syntax are
        /// converted first; others are sent byte for byte. Errors are swallowed.
        /// </summary>
        void UploadAnnotationFileToCameraClick(object sender, EventArgs e)
        {
            Manager.StopRefreshingAvailableCamerasList();
            Manager.ProcessAvailableCameraTimerEvents = false;

            if (!IsOrionCamera(Manager.GetCurrentConnectedDevice()))
            {
                MessageBox.Show(LanguageLookup.GetString("ANNOTATION_UPLOAD_NOT_SUPPORTED"));
                return;
            }

            string localAnnotationFilename = string.Empty;
            OpenFileDialog dlgOpenAnnotationFile = new OpenFileDialog();

            dlgOpenAnnotationFile.Title = LanguageLookup.GetString("SELECT_ANNOTATION_FILE_TO_UPLOAD");
            dlgOpenAnnotationFile.InitialDirectory = @"c:\";
            dlgOpenAnnotationFile.Filter = LanguageLookup.GetString("ANNOTATION_FILES_XML");
            dlgOpenAnnotationFile.FilterIndex = 1;
            dlgOpenAnnotationFile.RestoreDirectory = true;
            if (DialogResult.OK == dlgOpenAnnotationFile.ShowDialog())
            {
                GeminiCamera.CameraCommunicationMode cameraMode = GeminiCamera.CameraCommunicationMode.local;
                try
                {
                    localAnnotationFilename = dlgOpenAnnotationFile.FileName;
                    if (!string.IsNullOrEmpty(localAnnotationFilename))
                    {

                        byte[] newAnnotationFile = null;
                        XmlDocument doc = new XmlDocument();
                        doc.Load(localAnnotationFilename);
                        // Old-syntax files are converted and sent as UTF-8; all others keep their
                        // exact bytes from disk.
                        if (AnnotationUtils.IsOldSchoolFlexCamType(doc))
                        {
                            string convertedDocString = AnnotationUtils.ConvertOldAnnotationSyntaxToNew(doc.OuterXml.ToString());
                            newAnnotationFile = Encoding.UTF8.GetBytes(convertedDocString);
                        }
                        else
                        {
                            newAnnotationFile = GetBytesFromFile(localAnnotationFilename);
                        }

                        cameraMode = Manager.Engine.CameraMode;
                        // The mode is switched to remote only for the send and restored straight
                        // after; the finally block restores it again if the send throws.
                        Manager.Engine.CameraMode = GeminiCamera.CameraCommunicationMode.remote;
                        Manager.Engine.SendFile(GeminiCamera.FilesystemRoot.eMMC, "/settings/text_annotations.xml", newAnnotationFile);
                        Manager.Engine.CameraMode = cameraMode;
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    Manager.Engine.CameraMode = cameraMode;
                }
            }

            Manager.ProcessAvailableCameraTimerEvents = true;
            Manager.StartRefreshingAvailableCamerasList();
        }

        private static byte[] GetBytesFromFile(string fullFilePath)
        {
            // this method is limited to 2^31 byte files (2 GB)

            FileStream fs = null;
            try
            {
                fs = File.OpenRead(fullFilePath);
                byte[] bytes = new byte[fs.Length];
                // A single Read call is used for the whole length.
                fs.Read(bytes, 0, Convert.ToInt32(fs.Length));
                return bytes;
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                    fs.Dispose();
                }
            }
        }

        /// <summary>
        /// Scales the chosen image to the logo size, uploads it as PNG to /settings/logo.png, sets
        /// the custom logo mode and reboots the camera. Errors are swallowed and no message is
        /// shown.
        /// </summary>
        void UploadLogoToCameraClick(object sender, EventArgs e)
        {
            Manager.StopRefreshingAvailableCamerasList();
            Manager.ProcessAvailableCameraTimerEvents = false;

            string localLogoFilename = string.Empty;
            OpenFileDialog dlgOpenLogoFile = new OpenFileDialog();

            dlgOpenLogoFile.Title = LanguageLookup.GetString("SELECT_LOGO_FILE_TO_UPLOAD");
            dlgOpenLogoFile.InitialDirectory = @"c:\";
            dlgOpenLogoFile.Filter = LanguageLookup.GetString("IMAGE_FILES_PNG_BMP_JPG_GIF");
            dlgOpenLogoFile.FilterIndex = 1;
            dlgOpenLogoFile.RestoreDirectory = true;
            if (DialogResult.OK == dlgOpenLogoFile.ShowDialog())
            {
                try
                {
                    localLogoFilename = dlgOpenLogoFile.FileName;
                    if (!string.IsNullOrEmpty(localLogoFilename))
                    {
                        Bitmap scaledLogo = ScaleLogoToCameraDimensions(localLogoFilename, Manager.Engine.DeviceType);

                        byte[] scaledLogoByteArray = null;
                        using (MemoryStream ms = new MemoryStream())
                        {
                            scaledLogo.Save(ms, ImageFormat.Png);
                            scaledLogoByteArray = ms.ToArray();
                        }

                        // The previous mode is kept so it can be restored after the upload.
                        GeminiCamera.CameraCommunicationMode cameraMode = Manager.Engine.CameraMode;
                        Manager.Engine.CameraMode = GeminiCamera.CameraCommunicationMode.remote;
                        Manager.Engine.SendFile(GeminiCamera.FilesystemRoot.eMMC, "/settings/logo.png", scaledLogoByteArray);

                        // restore camera connection modes
                        Manager.Engine.CameraMode = cameraMode;
                        Manager.Engine.SetLogoMode(GeminiCamera.CameraLogoMode.CUSTOM);

                        // press F2 follwed by F3
                        // this sequence allows the camera to update the logo on the main user interface
                        Manager.Engine.PressAndReleaseKey(GeminiCamera.Qt_Keymapping.Qt_Key_F2, 5);
                        Manager.Engine.PressAndReleaseKey(GeminiCamera.Qt_Keymapping.Qt_Key_F3, 5);

                        // The camera is rebooted immediately after the key presses.
                        Manager.Engine.Reboot();

                    }
                }
                catch (Exception)
                {
                }
            }

            Manager.ProcessAvailableCameraTimerEvents = true;
            Manager.StartRefreshingAvailableCamerasList();
        }


        /// <summary>
        /// The logo box is 118x39 pixels, or 59x20 for the two Aurora engine types. The image is
        /// fitted inside it with its aspect ratio kept, using bicubic resampling.
        /// </summary>
        private Bitmap ScaleLogoToCameraDimensions(string logoFileName, GeminiCamera.CoreLibrary_DeviceType deviceType)
        {
            Size cameraDisplaySize = new Size(118, 39);
            if(deviceType == GeminiCamera.CoreLibrary_DeviceType.AuroraEngine || deviceType == GeminiCamera.CoreLibrary_DeviceType.AuroraDebugEngine)
            {
                cameraDisplaySize.Width = 59;
                cameraDisplaySize.Height = 20;
            }

            Bitmap logoAsImageResource = new Bitmap(logoFileName);
            Size scaledDimensions = ScaleImageSizeToTargetSizeMaintainingAspectRatio(logoAsImageResource.Size, cameraDisplaySize);

            Bitmap cleverScaledImage = new Bitmap(scaledDimensions.Width, scaledDimensions.Height);
            Graphics gr = Graphics.FromImage(cleverScaledImage);
            gr.InterpolationMode = InterpolationMode.HighQualityBicubic;
            gr.DrawImage(logoAsImageResource, 0, 0, scaledDimensions.Width, scaledDimensions.Height);
            gr.Dispose();
            return cleverScaledImage;
        }

        /// <summary>
        /// Fits the image inside the target box keeping its aspect ratio. For 800x100 in 118x39,
        /// the image ratio is 8 and the box ratio is about 3.03, so the width is 118 and the height
        /// is (int)(118/8) = 14. For 600x200 the ratio is 3, so the height is 39 and the width is
        /// (int)(39*3) = 117.
        /// </summary>
        private Size ScaleImageSizeToTargetSizeMaintainingAspectRatio(Size originalImageSize, Size targetSpaceSize)
        {
            Size size = new Size();

            double imageAspectRatio = (double)originalImageSize.Width / originalImageSize.Height;
            double canvasAspectRatio = (double)targetSpaceSize.Width / targetSpaceSize.Height;

            if (imageAspectRatio > canvasAspectRatio)
            {
                size.Width = targetSpaceSize.Width;
                // Integer casts truncate, so the fitted side can be one pixel short of the exact
                // value.
                size.Height = (int)(targetSpaceSize.Width / imageAspectRatio);
            }
            else
            {
                size.Width = (int)(targetSpaceSize.Height * imageAspectRatio);
                size.Height = targetSpaceSize.Height;
            }

            return size;
        }


        /// <summary>
        /// Calls Reset on the engine, with list refresh and timer events off around the call.
        /// </summary>
        void RestoreFactorySettingsClick(object sender, EventArgs e)
        {
            Manager.StopRefreshingAvailableCamerasList();
            Manager.ProcessAvailableCameraTimerEvents = false;
            Manager.Engine.Reset();
            Manager.ProcessAvailableCameraTimerEvents = true;
            Manager.StartRefreshingAvailableCamerasList();
        }

        /// <summary>
        /// Reads the Wi-Fi state and writes its inverse; through the property setter this switches
        /// all three radios to that value.
        /// </summary>
        void RadioEnableWifi_testing_Click(object sender, EventArgs e)
        {

            WiFiRadioIsActive = !WiFiRadioIsActive;
        }

        /// <summary>
        /// Closes an open update form, then starts the radio dialog thread. The busy flag is
        /// cleared as soon as the thread starts; the open dialog is then tracked through
        /// IsEnableWFBTFormOpen instead.
        /// </summary>
        void EnableWifiClick(object sender, EventArgs e)
        {
            if (!CameraCommunicationInProgress && !firmwareUpdateInProgress)
            {
                CameraCommunicationInProgress = true;

                if (IsUpdateFirmwareFormOpen)
                {
                    updateForm.Close();
                }

                ShowEnableCnxDialog(EnableRadioForm.EnableType.WiFi);
                CameraCommunicationInProgress = false;
            }
        }

        /// <summary>
        /// Same flow as EnableWifiClick, for the Bluetooth Classic dialog.
        /// </summary>
        void EnableBluetoothClassicClick(object sender, EventArgs e)
        {
            if (!CameraCommunicationInProgress && !firmwareUpdateInProgress)
            {
                CameraCommunicationInProgress = true;

                if (IsUpdateFirmwareFormOpen)
                {
                    updateForm.Close();
                }

                ShowEnableCnxDialog(EnableRadioForm.EnableType.BluetoothClassic);
                CameraCommunicationInProgress = false;
            }
        }

        /// <summary>
        /// Same flow as EnableWifiClick, for the Bluetooth Low Energy dialog.
        /// </summary>
        void EnableBluetoothLowEnergyClick(object sender, EventArgs e)
        {
            if (!CameraCommunicationInProgress && !firmwareUpdateInProgress)
            {
                CameraCommunicationInProgress = true;

                if (IsUpdateFirmwareFormOpen)
                {
                    updateForm.Close();
                }

                ShowEnableCnxDialog(EnableRadioForm.EnableType.BluetoothLowEnergy);
                CameraCommunicationInProgress = false;
            }
        }

        /// <summary>
        /// Same flow as EnableWifiClick, for the CNX wireless dialog.
        /// </summary>
        void EnableCNXWirelessSystemClick(object sender, EventArgs e)
        {
            if (!CameraCommunicationInProgress && !firmwareUpdateInProgress)
            {
                CameraCommunicationInProgress = true;

                if (IsUpdateFirmwareFormOpen)
                {
                    updateForm.Close();
                }

                ShowEnableCnxDialog(EnableRadioForm.EnableType.CNX);
                CameraCommunicationInProgress = false;
            }
        }

        /// <summary>
        /// Sets the busy flag only while the update dialog thread is being started; the open dialog
        /// is then tracked through IsUpdateFirmwareFormOpen.
        /// </summary>
        void UpdateFirmwareClick(object sender, EventArgs e)
        {
            if (!CameraCommunicationInProgress)
            {
                CameraCommunicationInProgress = true;
                ShowFirmwareUpdateDialog();
                CameraCommunicationInProgress = false;
            }
        }


        /// <summary>
        /// Hides the toolbar button. Off the UI thread, only the visibility change is marshalled,
        /// and only if the button is visible. On the UI thread, remote display and update-firmware
        /// are also disabled.
        /// </summary>
        private void HideIcon()
        {
            if (toolBarButton is not null && toolBarButton.Parent is not null)
            {
                if (toolBarButton.Parent.InvokeRequired)
                {
                    if (toolBarButton.Visible)
                    {
                        toolBarButton.Parent.Invoke(new MethodInvoker(delegate { toolBarButton.Visible = false; }));
                    }
                }
                else
                {
                    remoteDisplay.Enabled = false;
                    updateFirmware.Enabled = false;
                    toolBarButton.Visible = false;
                }
            }
        }


        /// <summary>
        /// Shows the toolbar button and enables remote display only when a camera item is checked
        /// for the current device and its model allows it. Only the UI-thread path also refreshes
        /// the update-firmware item.
        /// </summary>
        private void ShowIcon()
        {
            if (toolBarButton is not null && toolBarButton.Parent is not null)
            {
                if (toolBarButton.Parent.InvokeRequired)
                {
                    // Invoke blocks the calling thread until the UI thread has run this delegate.
                    toolBarButton.Parent.Invoke(new MethodInvoker(delegate
                    {
                        toolBarButton.Visible = true;

                        bool cameraSelected = false;
                        if (Manager is not null && toolBarButton is not null && toolBarButton.DropDownMenu is not null)
                        {
                            SsdpDevice tmpDevice = Manager.GetCurrentConnectedDevice();
                            foreach (MenuItem camera in toolBarButton.DropDownMenu.MenuItems)
                            {
                                if (camera.Checked)
                                {
                                    if (tmpDevice is not null && camera.Text == tmpDevice.CameraSerial)
                                    {
                                        cameraSelected = true;
                                        break;
                                    }
                                }
                            }
                        }

                        if (RemoteDisplayEnabled(Manager.GetCurrentConnectedDevice()) && cameraSelected)
                            remoteDisplay.Enabled = true;
                        else
                            remoteDisplay.Enabled = false;
                    }));
                }
                else
                {
                    toolBarButton.Visible = true;
                    bool cameraSelected = false;
                    if (Manager is not null && toolBarButton is not null && toolBarButton.DropDownMenu is not null)
                    {
                        SsdpDevice currentConnectedDevice = Manager.GetCurrentConnectedDevice();
                        foreach (MenuItem camera in toolBarButton.DropDownMenu.MenuItems)
                        {
                            if (camera.Checked)
                            {
                                if (currentConnectedDevice is not null && camera.Text == currentConnectedDevice.CameraSerial)
                                {
                                    cameraSelected = true;
                                    break;
                                }
                            }
                        }
                    }

                    if (RemoteDisplayEnabled(Manager.GetCurrentConnectedDevice()) && cameraSelected != false)
                        remoteDisplay.Enabled = true;
                    else
                        remoteDisplay.Enabled = false;

                    UpdateMenuItemUpdateFirmware();
                }
            }
        }

        /// <summary>
        /// Deletes the file if it exists and ignores any failure.
        /// </summary>
        private static void DeleteFile(string fileName)
        {
            if (File.Exists(fileName))
            {
                try
                {
                    File.Delete(fileName);
                }
                catch { }
            }
        }

        /// <summary>
        /// Enumerate only counts files for the progress total and makes no changes on the camera or
        /// the host.
        /// </summary>
        private enum RecursiveAction
        {
            Download,
            Delete,
            DownloadThenDelete,
            Enumerate
        }

        /// <summary>
        /// The plug-in name comes from the localized string table.
        /// </summary>
        string IImageLoaderPlugIn.Name => LanguageLookup.GetString("PLUGINS_NAME_GEMINI");

        string IImageLoaderPlugIn.FileFilter => string.Empty;

        string IImageLoaderPlugIn.IRReferenceImageFileFilter => string.Empty;

        string IImageLoaderPlugIn.Description => LanguageLookup.GetString("PLUGINS_DESCRIPTION_ROMULUS");

        /// <summary>
        /// Reports the version of the executing assembly.
        /// </summary>
        Version IImageLoaderPlugIn.Version => System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;

        Selmetra.Thermography.IRAccess.ImageTypes IImageLoaderPlugIn.ImageType => Selmetra.Thermography.IRAccess.ImageTypes.SMARTVIEW_DEFAULT;

        ImageLoadingConfidence IImageLoaderPlugIn.GetConfidenceToLoadImage(object imageReference)
        {
            // NONE means the host never picks this plug-in to open an image file.
            return ImageLoadingConfidence.NONE;
        }

        IsiImage IImageLoaderPlugIn.LoadImage(object imageReference, IDebuggingLogger log, bool showProgressBar)
        {
            // Image loading is not supported; this always returns null.
            return null;
        }

        bool IImageLoaderPlugIn.ImportIRBFile(string sourceFileName, ref string destinationFileName, IDebuggingLogger log, bool showProgressBar)
        {
            // Always false; no IRB import happens here.
            return false;
        }

        void IImageLoaderPlugIn.SaveImage(IsiImage image, IDebuggingLogger log, bool showProgressBar)
        {}

        void IImageLoaderPlugIn.SaveImageAs(IsiImage image, object imageReference, IDebuggingLogger log, bool showProgressBar)
        {}

        public List<IPlugInTool> GetPlugInTools()
        {
            // Returns null, not an empty list, as do GetDownloadSources and
            // GetPlugInPreferencesControls.
            return null;
        }
        /// <summary>
        /// Always true, whatever the operating system.
        /// </summary>
        public bool PluginSupportedOnThisOS
        { get { return true; } }
        public List<IDownloadSource> GetDownloadSources() { return null; }

        public List<Control> GetPlugInPreferencesControls()
        {
            return null;
        }
    }
}
