/*
 * Wraps a RomDevice. It lists, downloads and deletes SD card files, queries firmware and language
 * data, and turns a video buffer into a video or GUI bitmap.
 */
using Raylib.IO.USB.Romulus;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace ZenmeRex.OpenAccessWrapper.Romulus.Interface
{
    public interface IRomulusEngineWrapper : IDisposable
    {
        RomDevice Engine { get; }
        bool SDcardDownloadFile(string SDcardFileName, string HostFileName);
        void SDcardDeleteFile(string FileName);
        /// <summary>
        /// The argument array is passed by ref, so the callee can replace it; Args also exposes a
        /// uint array.
        /// </summary>
        bool SendRFGetFwcsVersion(ref uint[] Arguments);
        List<ISdCardEntryWrapper> SDcardGetDirEntries(string Path);
        /// <summary>
        /// langIds is passed by ref and is a non-generic ArrayList, so its elements are untyped.
        /// </summary>
        bool GetLanguageList(int langVersion, ref ArrayList langIds);
        Bitmap GetVideoBitmap(VideoBuffer videoBuffer);
        Bitmap GetGUIBitmap(VideoBuffer videoBuffer);
        /// <summary>
        /// Indicates whether the engine is abailble
        /// </summary>
        bool IsEngineAvailable { get; }
        string GetFirmwareVersioninfo();
        uint[] Args { get; }
    }
}
