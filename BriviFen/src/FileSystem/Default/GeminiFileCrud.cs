/*
 * Talks to a networked camera through the shared network manager. It lists and downloads files,
 * switches between local and remote mode, streams frames with an optional overlay, sends GUI
 * events, reads and writes registers and settings, and reads version and device type. Write calls
 * use plain Put/Post when there is no token and the address is not https; otherwise they use the
 * ForGemini variants with a serialized JSON body plus protocol and token. Reads choose by token
 * alone, and GetDevType and GetVersion always use plain Get. State links the calls: SetMode caches
 * _mode and StartStreaming sets _isStreaming, and together they gate the GUI event methods.
 */
using BriviFen.CustomException;
using BriviFen.FileSystems;
using BriviFen.Locator;
using BriviFen.Model.Files;
using BriviFen.Models;
using BriviFen.Models.Default;
using BriviFen.Models.Response;
using BriviFen.Services;
using BriviFen.Utils;
using Newtonsoft.Json;
using JsonConverter = BriviFen.Utils.JsonConverter;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
namespace BriviFen.FileSystem.Default
{
    class GeminiFileCrud : FileCrudBase, IStreamableFileCrud
    {
        /// <summary>
        /// Resource path of the overlay image. Empty means frames pass through without blending.
        /// The streaming loop reads it on every frame, so a change made by SetOverLay applies to
        /// the next frame.
        /// </summary>
        private string _ovetLayPath = "";
        /// <summary>
        /// True from StartStreaming until its task ends. It blocks a second stream on this instance
        /// and enables the GUI event posts.
        /// </summary>
        private bool _isStreaming = false;
        private readonly IBitMapProvider _bitmapProvider;
        /// <summary>
        /// Last mode the device confirmed through SetMode. GetCameraMode does not refresh it.
        /// </summary>
        private DeviceMode _mode;
        public GeminiFileCrud(string address) : base(address, AppServiceLocator.ServiceLocator.Get<INetworkManager>())
        {
            _bitmapProvider = AppServiceLocator.ServiceLocator.Get<IBitMapProvider>();
        }
        /// <summary>
        /// Fetches one directory listing and maps each top-level JSON key to a CameraDirEntry built
        /// from its value. A null reply, or one containing the not-mounted message, yields an empty
        /// dictionary rather than an error.
        /// </summary>
        private Dictionary<string, CameraDirEntry> GetDirectoryContent(string dirpath, string protocol = null, string token = null)
        {
            var url = _address + dirpath;
            var response = _neworkMgr.GetForGemini(url, protocol, token);
            var dictionary = new Dictionary<string, CameraDirEntry>();
            Dictionary<string, object> root = null;
            if (response != null && !response.Contains("Specified Storage Media type is not mounted"))
            {
                root = JsonConverter.Convert<Dictionary<string, object>>(response);
            }
            if (root != null)
            {
                foreach (var key in root.Keys)
                {
                    // Each value must be a JSON object or array; a plain JSON value fails this
                    // cast.
                    var dirEntry = new CameraDirEntry((Newtonsoft.Json.Linq.JContainer)root[key]);
                    dictionary[key] = dirEntry;
                }
            }
            return dictionary;
        }
        public override bool Download(string dirPath, string hostFolder, string fileName, CameraDirEntry dirEntry, string protocol = null, string token = null)
        {
            return DownloadFileFromSDCard(dirPath, hostFolder, fileName, dirEntry, protocol, token);
        }
        /// <summary>
        /// Walks the tree depth first, keying files by their full path and merging subdirectory
        /// results into the same dictionary. The status is always 200. Example: dirpath "DCIM"
        /// holding file "A.JPG" and folder "100" gives key "DCIM/A.JPG" and recurses into
        /// "DCIM/100".
        /// </summary>
        public override Tuple<IDictionary<string, object>, int> GetDirectoryContents(string dirpath, string protocol = null, string token = null)
        {
            var dictionary = new Dictionary<string, object>();
            try
            {
                var root = GetDirectoryContent(dirpath, protocol, token);
                foreach (var key in root.Keys)
                {
                    var dirEntry = root[key];
                    if (dirEntry != null)
                    {
                        var entryPath = string.Empty;
                        entryPath = dirpath.ToString();
                        // Together, the two checks only ensure one trailing slash. "DCIM" becomes
                        // "DCIM/", "/DCIM" becomes "/DCIM/", and "DCIM/" is left as it is.
                        if (!dirpath.EndsWith("/") && !dirpath.StartsWith("/"))
                        {
                            entryPath = entryPath + "/";
                        }
                        if (!entryPath.EndsWith("/"))
                        {
                            entryPath = entryPath + "/";
                        }
                        entryPath = entryPath + dirEntry.Filename;
                        if (dirEntry.Type == DirectoryEntryType.FileEntry)
                        {
                            dictionary[entryPath] = dirEntry;
                        }
                        else if (dirEntry.Type == DirectoryEntryType.DirectoryEntry)
                        {
                            var path = dirpath;
                            if (!path.EndsWith("/"))
                            {
                                path += "/";
                            }
                            path += dirEntry.Filename;
                            // Recursion has no depth limit, and a later entry with the same path
                            // overwrites an earlier one.
                            var result = GetDirectoryContents(path, protocol, token);
                            foreach (var item in result.Item1.Keys)
                            {
                                dictionary[item] = result.Item1[item];
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw;
            }
            return new Tuple<IDictionary<string, object>, int>(dictionary, 200);
        }
        public void SetOverLay(string path)
        {
            _ovetLayPath = path;
        }
        /// <summary>
        /// Sends a request only when the requested mode differs from the cached one. It updates the
        /// cache only if the reply contains "Success" and returns the cached mode either way, so a
        /// failed switch returns the old mode.
        /// </summary>
        public DeviceMode SetMode(string resourcepath, DeviceMode value, string protocol = null, string token = null)
        {
            if (value != _mode)
            {
                var url = _address + resourcepath;
                // The lowercased enum name is the wire value; for example REMOTE is sent as
                // "remote".
                JsonCameraMode camera = new JsonCameraMode() { mode = value.ToString().ToLower() };
                var response = (string.IsNullOrEmpty(token) && !_address.StartsWith("https://", StringComparison.OrdinalIgnoreCase)) ? _neworkMgr.Put(url, camera) : _neworkMgr.PutForGemini(url, JsonConvert.SerializeObject(camera), protocol, token);
                if (response.Contains("Success"))
                {
                    _mode = value;
                }


            }
            return _mode;
        }
        /// <summary>
        /// Reads the device's mode without touching _mode. An empty reply, unparseable JSON, a
        /// missing or null "mode" key, or any value other than "remote" in any case all give LOCAL.
        /// </summary>
        public DeviceMode GetCameraMode(string resourcePath, string protocol = null, string token = null)
        {
            var url = _address + resourcePath;
            var response = string.IsNullOrEmpty(token) ? _neworkMgr.Get(url, null) : _neworkMgr.GetForGemini(url, protocol, token);
            if (string.IsNullOrEmpty(response))
            {
                return DeviceMode.LOCAL;
            }
            Dictionary<string, object> root = null;
            try
            {
                root = JsonConverter.Convert<Dictionary<string, object>>(response);
            }
            catch
            {
                return DeviceMode.LOCAL;
            }
            if (root != null && root.ContainsKey("mode") && root["mode"] != null && string.Equals(root["mode"].ToString(), "remote", StringComparison.OrdinalIgnoreCase))
            {
                return DeviceMode.REMOTE;
            }
            return DeviceMode.LOCAL;
        }
        public void EnableBootImmediate(string resourcePath, bool enable, string protocol = null, string token = null)
        {
            var url = _address + resourcePath;
            JsonBootImmediate json = new JsonBootImmediate() { boot_immediate = enable ? "SET" : "UNSET" };
            if (!string.IsNullOrEmpty(token) || _address.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                _neworkMgr.PutForGemini(url, JsonConvert.SerializeObject(json), protocol, token);
                return;
            }
            _neworkMgr.Put(url, json);
        }
        /// <summary>
        /// Starts a background loop that runs until the token is cancelled. Each pass polls a
        /// frame, decodes it, optionally blends the overlay, hands the bitmap to invokeAction and
        /// sleeps. Throws if invokeAction is null or this instance is already streaming.
        /// </summary>
        public Task StartStreaming(Action<Bitmap> invokeAction, string resourcepath, CancellationToken cancellationToken, CoreLibrary_DeviceType deviceType, CameraVersionInfo version)
        {
            if (invokeAction == null)
            {
                throw new InvalidOperationException();
            }

            if (_isStreaming)
            {
                throw new AlreadyRunningException("The task is already running");
            }
            _isStreaming = true;
            var bodyStarted = false;
            // bodyStarted records whether the delegate ever ran, so the continuation below knows
            // whether the finally block has already cleared the flag.
            var streamTask = Task.Factory.StartNew(() =>
            {
                bodyStarted = true;
                try
                {
                    while (!cancellationToken.IsCancellationRequested)
                    {
                        string url = _address + resourcepath;
                        var buffer = _neworkMgr.DownloadSmallFile(url, -1, -1);
                        Bitmap image = null;
                        var bitmap = _bitmapProvider.GetBitmap(buffer, deviceType, version);
                        buffer = null;
                        // Overlay frames are RLL-decoded through the bitmap provider and blended
                        // over the camera frame.
                        if (!string.IsNullOrEmpty(_ovetLayPath))
                        {

                            url = _address + _ovetLayPath;
                            var overBuffer = _neworkMgr.DownloadSmallFile(url, -1, -1);
                            var overBitmap = _bitmapProvider.DecodeRLLBitmap(overBuffer);
                            image = _bitmapProvider.BlendBitmaps(bitmap, overBitmap);
                            overBuffer = null;
                        }
                        else
                        {
                            image = bitmap;
                        }
                        // invokeAction runs on the task's thread, not the caller's. An exception
                        // from it or from a download leaves the loop, runs the finally block and
                        // faults the task.
                        invokeAction.Invoke(image);
                        // The 50 ms pause caps delivery at about 20 frames per second, and
                        // download and decode time lowers that further.
                        Thread.Sleep(50);
                    }
                }
                finally
                {
                    _isStreaming = false;
                }
                // The same token was given to StartNew, so this throw ends a cancelled loop as a
                // Canceled task instead of a completed one.
                cancellationToken.ThrowIfCancellationRequested();
            }, cancellationToken);
            // A task cancelled before its body ran never reaches the finally above.
            streamTask.ContinueWith(t => { if (!bodyStarted) _isStreaming = false; }, TaskContinuationOptions.ExecuteSynchronously);
            return streamTask;
        }
        /// <summary>
        /// GUI events are sent only while this instance is streaming and its cached mode is REMOTE.
        /// Otherwise the call silently does nothing.
        /// </summary>
        public void PostGUIEventKey(string resourcePath, GUIAction action, Qt_Keymapping key, string protocol = null, string token = null)
        {
            if (_isStreaming && _mode == DeviceMode.REMOTE)
            {
                var url = _address + resourcePath;
                string guiEventString = GeminiUtils.BuildRequestString(action, key);
                if (!string.IsNullOrEmpty(token) || _address.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                {
                    _neworkMgr.PostForGemini(url, guiEventString, null, protocol, token);
                    return;
                }
                _neworkMgr.Post(url, guiEventString);
            }
        }
        /// <summary>
        /// Same gating and transport as the key overload, but the event body is built from a screen
        /// point.
        /// </summary>
        public void PostGUIEventKey(string resourcePath, GUIAction action, PointF point, string protocol = null, string token = null)
        {
            if (_isStreaming && _mode == DeviceMode.REMOTE)
            {
                var url = _address + resourcePath;
                string guiEventString = GeminiUtils.BuildRequestString(action, point);
                if (!string.IsNullOrEmpty(token) || _address.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                {
                    _neworkMgr.PostForGemini(url, guiEventString, null, protocol, token);
                    return;
                }
                _neworkMgr.Post(url, guiEventString);
            }
        }
        public void PostGUIEvent_ResetGUI(string resourcePath, string protocol = null, string token = null)
        {
            if (_isStreaming && _mode == DeviceMode.REMOTE)
            {
                var url = _address + resourcePath;
                string guiEventString = "{\"event\":\"resetGUI\"}";
                if (!string.IsNullOrEmpty(token) || _address.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                {
                    _neworkMgr.PostForGemini(url, guiEventString, null, protocol, token);
                    return;
                }
                _neworkMgr.Post(url, guiEventString);
            }
        }
        /// <summary>
        /// Reset and Reboot send the same empty PUT and differ only in the resource path supplied.
        /// The plain transport sends an empty dictionary as the body.
        /// </summary>
        public void Reset(string resourcePath, string protocol = null, string token = null)
        {
            var url = _address + resourcePath;
            if (!string.IsNullOrEmpty(token) || _address.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                _neworkMgr.PutForGemini(url, string.Empty, protocol, token);
                return;
            }
            _neworkMgr.Put(url, new Dictionary<string, string>());
        }
        public void Reboot(string resourcePath, string protocol = null, string token = null)
        {
            var url = _address + resourcePath;
            if (!string.IsNullOrEmpty(token) || _address.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                _neworkMgr.PutForGemini(url, string.Empty, protocol, token);
                return;
            }
            _neworkMgr.Put(url, new Dictionary<string, string>());
        }
        public void EnableRadio(string resourcePath, CameraRadioType radio, bool enable, string protocol = null, string token = null)
        {
            var url = _address + resourcePath;
            // The radio's enum name is sent as text, with state "ON" or "OFF".
            JsonEnableRadio json = new JsonEnableRadio() { radio = radio.ToString(), state = enable ? "ON" : "OFF" };
     
            if (!string.IsNullOrEmpty(token) || _address.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                var jsonString = JsonConvert.SerializeObject(json);
                _neworkMgr.PutForGemini(url, jsonString, protocol, token);
                return;
            }
            _neworkMgr.Put(url, json);
        }
        /// <summary>
        /// Reads one register. The address goes into the query as lowercase hex without a prefix;
        /// for example 4096 becomes "?address=1000". The reply may be JSON with a "returnString"
        /// field or plain text. The value comes from the first "0x" followed by hex digits, or
        /// failing that from the text after the first '='.
        /// </summary>
        public uint PeekUInt32(string resourcePath, int address, string protocol = null, string token = null)
        {
            var url = _address + resourcePath + "?address=" + address.ToString("x");
            string resp = string.IsNullOrEmpty(token) ? _neworkMgr.Get(url, null) : _neworkMgr.GetForGemini(url, protocol, token);
            if (string.IsNullOrEmpty(resp))
            {
                throw new InvalidDataException("Empty response while reading engine register.");
            }
            string parse = resp;
            try
            {
                var root = JsonConverter.Convert<Dictionary<string, string>>(resp);
                if (root != null && root.ContainsKey("returnString") && !string.IsNullOrEmpty(root["returnString"]))
                {
                    parse = root["returnString"];
                }
            }
            catch { }
            int hexIndex = parse.IndexOf("0x", StringComparison.OrdinalIgnoreCase);
            if (hexIndex >= 0)
            {
                int start = hexIndex + 2;
                int len = 0;
                // Collects hex digits after "0x". For "value=0x1A2B" it reads "1A2B" and returns
                // 6699. More than eight digits overflow uint, and uint.Parse throws
                // OverflowException.
                while (start + len < parse.Length && Uri.IsHexDigit(parse[start + len]))
                {
                    len++;
                }
                if (len > 0)
                {
                    return uint.Parse(parse.Substring(start, len), System.Globalization.NumberStyles.HexNumber);
                }
            }
            // Fallback for decimal replies; for example "reg = 42" returns 42. Anything else ends
            // in FormatException.
            int eq = parse.IndexOf('=');
            if (eq >= 0 && uint.TryParse(parse.Substring(eq + 1).Trim(), out uint v))
            {
                return v;
            }
            throw new FormatException("Unexpected register read response: " + parse);
        }
        /// <summary>
        /// Writes one register and checks the reply with the same parsing as PeekUInt32, but
        /// discards the value. It succeeds only if the reply holds a number.
        /// </summary>
        public void Poke(string resourcePath, int address, uint value, string protocol = null, string token = null)
        {
            var url = _address + resourcePath;
            JsonWriteRequest json = new JsonWriteRequest();
            // A negative address wraps on this cast; for example -1 becomes 4294967295.
            json.address = (uint)address;
            json.value = value;
            string resp = (string.IsNullOrEmpty(token) && !_address.StartsWith("https://", StringComparison.OrdinalIgnoreCase)) ? _neworkMgr.Put(url, json) : _neworkMgr.PutForGemini(url, JsonConvert.SerializeObject(json), protocol, token);
            if (string.IsNullOrEmpty(resp))
            {
                throw new InvalidDataException("Empty response while writing engine register.");
            }
            string parse = resp;
            try
            {
                var root = JsonConverter.Convert<Dictionary<string, string>>(resp);
                if (root != null && root.ContainsKey("returnString") && !string.IsNullOrEmpty(root["returnString"]))
                {
                    parse = root["returnString"];
                }
            }
            catch { }
            int hexIndex = parse.IndexOf("0x", StringComparison.OrdinalIgnoreCase);
            if (hexIndex >= 0)
            {
                int start = hexIndex + 2;
                int len = 0;
                while (start + len < parse.Length && Uri.IsHexDigit(parse[start + len]))
                {
                    len++;
                }
                if (len > 0)
                {
                    _ = uint.Parse(parse.Substring(start, len), System.Globalization.NumberStyles.HexNumber);
                    return;
                }
            }
            int eq = parse.IndexOf('=');
            if (eq >= 0 && uint.TryParse(parse.Substring(eq + 1).Trim(), out _))
            {
                return;
            }
            throw new FormatException("Unexpected register write response: " + parse);
        }
        public string GetCameraSetting(string resourcePath, string settingName, string protocol = null, string token = null)
        {
            // The setting name is appended to the query as given, and the raw reply is returned.
            var url = _address + resourcePath + "?setting=" + settingName;
            return string.IsNullOrEmpty(token) ? _neworkMgr.Get(url, null) : _neworkMgr.GetForGemini(url, protocol, token);
        }
        public string SetCameraSetting(string resourcePath, string settingName, string value, string type, string protocol = null, string token = null)
        {
            var url = _address + resourcePath;
            JsonCameraSetting json = new JsonCameraSetting() { setting = settingName, value = value, type = type };
            if (!string.IsNullOrEmpty(token) || _address.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                var jsonString = JsonConvert.SerializeObject(json);
                return _neworkMgr.PutForGemini(url, jsonString, protocol, token);
            }
            return _neworkMgr.Put(url, json);
        }
        private static readonly string[] _guiOverlayStrings = { "GUI", "graphics", "all" };
        /// <summary>
        /// The overlay type's integer value indexes _guiOverlayStrings, so only values 0 to 2 work.
        /// Any other value throws IndexOutOfRangeException.
        /// </summary>
        public Byte[] GetGUIScreenshotBuffer(string resourcePath, GUIOverlayType overlayType, string protocol = null, string token = null)
        {
            string url = _address + resourcePath + "?type=" + _guiOverlayStrings[(int)overlayType];
            return _neworkMgr.DownloadSmallFile(url, -1, -1, protocol, token);
        }
        /// <summary>
        /// Uses plain Get with no token for both requests and leaves the decision to
        /// GeminiUtils.GetType.
        /// </summary>
        public CoreLibrary_DeviceType GetDevType(string resourcepath1, string resourcepath2)
        {
            var versionresponse = _neworkMgr.Get(_address + resourcepath1, null);
            var powerresponse = _neworkMgr.Get(_address + resourcepath2, null);
            return GeminiUtils.GetType(versionresponse, powerresponse);
        }
        /// <summary>
        /// Reads the version map and fills in SOC. "N/A" becomes "2.54.2", and a missing key
        /// becomes "1.0.16", because TryGetValue leaves soc null. A present but empty SOC is kept,
        /// and a null conversion result is treated as an empty map.
        /// </summary>
        public CameraVersionInfo GetVersion(string resourcepath)
        {
            var response = _neworkMgr.Get(_address + resourcepath, null);
            var json = JsonConverter.Convert<Dictionary<string, string>>(response);
            if (json == null)
            {
                json = new Dictionary<string, string>();
            }
            string soc = string.Empty;
            if (json.TryGetValue("SOC", out soc))
            {
                if (soc.CompareTo("N/A") == 0)
                {
                    json["SOC"] = "2.54.2";
                }
            }
            else if (string.IsNullOrEmpty(soc))
            {
                json["SOC"] = "1.0.16";
            }
            return CameraVersionInfo.New(json);
        }
    }
}
