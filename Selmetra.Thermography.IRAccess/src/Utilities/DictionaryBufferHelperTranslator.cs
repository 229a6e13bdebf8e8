/*
 * Turns entries of a loaded image's string-to-object dictionary into forms other code consumes.
 * Calibration data becomes a CALIBRATION_DATA_VGPB: legacy Romulus or Nemesis byte blobs are
 * upgraded, and when nothing is found a default is built. Photo notes, thumbnails and the first
 * main bitmap are re-encoded as JPEG streams, IR pixels become raw bytes, and an embedded WAV is
 * wrapped in a stream. Every method reads the same sourceData dictionary. TranslateCalibrationData
 * also writes its default back into it, so a later call finds that object directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Selmetra.Thermography.IRAccess.LegacyIS2;
using Selmetra.Thermography.IRAccess.ProtocolBuffers;
using Selmetra.Thermography.IRAccess.Utilities;

namespace Selmetra.Thermography.IRAccess.Utilities
{
    public class DictionaryBufferHelperTranslator : Selmetra.Thermography.IRAccess.OAImageImplementation.DictionaryBufferHelpers
    {
        /// <summary>
        /// Runs each delegate in order and returns the result of the first one that does not throw.
        /// If every delegate throws, or none are given, defaultValue comes back. A delegate that
        /// returns null still counts as a success and stops the loop.
        /// </summary>
        public static T TryYourHeartOut<T>(T defaultValue, params Func<T>[] tryThese)
        {
            T outval = defaultValue;
            foreach (var tryThis in tryThese)
            {
                try
                {
                    outval = tryThis.Invoke();
                }
                catch (Exception ex) { continue; }
                break;
            }

            return outval;
        }
        /// <summary>
        /// Protocol buffer calibration type extended with the capture settings of one image, so
        /// that upgraded legacy data can carry them. Callers receive it typed as object.
        /// </summary>
        public class CALIBRATION_DATA_SUPER : CALIBRATION_DATA_VGPB
        {
            public Selmetra.Thermography.IRAccess.Utilities.DictionaryBufferHelperTranslator.ImageInfo imageInfo = new Selmetra.Thermography.IRAccess.Utilities.DictionaryBufferHelperTranslator.ImageInfo();
            public CALIBRATION_DATA_SUPER() : base() { }
        }
        /// <summary>
        /// A value type, so assigning it to cdata.imageInfo copies the fields.
        /// </summary>
        public struct ImageInfo
        {
            public float emissivity;
            public float transmissivity;
            public float airTransmissivity;
            public float backgroundTempC;
            public int scaleFactor;
        }
        /// <summary>
        /// Looks for a non-null value under the current CalibrationData key, then under the Romulus
        /// legacy key, then under the Nemesis legacy key. When none is found, a default is
        /// synthesized and stored back into sourceData.
        /// </summary>
        public static object TranslateCalibrationData(Dictionary<string, object> sourceData)
        {
            object retval = null;
            CALIBRATION_DATA_VGPB cd = null;
            object buffer;
            bool has_CalibrationData = sourceData.TryGetValue(ZipFileLoader.GetKeyFor("CalibrationData"), out buffer);
            //
            // Found the new data key with data.
            //
            if (has_CalibrationData && buffer != null)
            {
                // A value of another type under the current key gives null here; it does not fall
                // through to the legacy keys.
                return buffer as CALIBRATION_DATA_VGPB;
            }
            //
            // Didn't find the new data key.
            //
            if (!has_CalibrationData || buffer == null)
            {
                // We might have a legacy file...
                has_CalibrationData = sourceData.TryGetValue("CalibrationData.Romulus", out buffer);
                // Nemesis is tried only when the Romulus lookup gave null, either because the key
                // was absent or because it mapped to null.
                if (buffer == null)
                {
                    has_CalibrationData = sourceData.TryGetValue("CalibrationData.Nemesis", out buffer);
                }
            }
            //
            // Found a legacy data key that contains data.
            //
            if (has_CalibrationData && (buffer != null))
            {
                // Raw bytes are tried as V2, then V3, then Nemesis V1, and the first
                // deserialization that does not throw wins. If all three throw, buffer becomes
                // null, no branch below matches, and null is returned.
                if (buffer is byte[])
                {
                    //
                    // Try all known buffer versions...
                    //
                    buffer = TryYourHeartOut<object>(null,
                                     () => DataSegment.RawDeserialize((byte[])buffer, 0, typeof(ROMULUS_CALIBRATION_DATA_V2)),
                                     () => DataSegment.RawDeserialize((byte[])buffer, 0, typeof(ROMULUS_CALIBRATION_DATA_V3)),
                                     () => DataSegment.RawDeserialize((byte[])buffer, 0, typeof(NEMESIS_CALIBRATION_DATA_V1))
                                     );
                }
                // Builds one calibration range (index 0, max index 0) from the overall calibration
                // data. The calibration date comes from the camera info, and emissivity,
                // transmission, background temperature and scale factor come from frame 0's image
                // info. airTransmissivity is fixed at 1.
                if (buffer is ROMULUS_CALIBRATION_DATA_V3 v3)
                {
                    //
                    // Convert to latest structure
                    //
                    var cdata = new CALIBRATION_DATA_SUPER();
                    var cameraInfo = Selmetra.Thermography.IRAccess.OAImageImplementation.DictionaryBufferHelpers.GetCameraInfo(sourceData);
                    var calRange = new CALIBRATION_RANGE_INFO_VGPB();

                    cdata.cameraCalibrationMethod = (TI_CALIBRATION_METHOD)v3.overallCalData.cameraCalibrationMethod;
                    cdata.cameraCalibrationDate = cameraInfo.cameraCalibrationDate;

                    calRange.calRangeIndex = 0;
                    calRange.maxCalRangeIndex = 0;
                    calRange.calRangeMinTempC = v3.overallCalData.lowestCalTempC;
                    calRange.calRangeMaxTempC = v3.overallCalData.highestCalTempC;
                    calRange.minDisplayableTempC = v3.overallCalData.minDisplayableTempC;
                    calRange.maxDisplayableTempC = v3.overallCalData.maxDisplayableTempC;
                    calRange.minAutoPaletteSpanDegreesC = v3.overallCalData.minAutoPaletteSpanTempC;
                    calRange.minManualPaletteSpanDegreesC = v3.overallCalData.minManualPaletteSpanTempC;

                    cdata.calRangesInfo.Add(calRange);

                    //
                    // Copy emissivity and background temp into imageInfo
                    //
                    var imageInfo = new ImageInfo();
                    var imageInfoSource = Selmetra.Thermography.IRAccess.OAImageImplementation.DictionaryBufferHelpers.GetImageInfo(0, sourceData);

                    imageInfo.emissivity = imageInfoSource.capturedEmissivity;
                    imageInfo.transmissivity = imageInfoSource.capturedTransmissionFactor;
                    imageInfo.airTransmissivity = 1;
                    imageInfo.backgroundTempC = imageInfoSource.capturedBackgroundTempC;
                    imageInfo.scaleFactor = imageInfoSource.irScaleFactor;
                    cdata.imageInfo = imageInfo;

                    buffer = cdata;
                }
                // Same mapping as V3. Because a matched V3 buffer has already been replaced by
                // cdata, it cannot also enter this branch.
                if (buffer is ROMULUS_CALIBRATION_DATA_V2)
                {
                    //
                    // Convert to latest structure
                    //
                    var romulusData = (ROMULUS_CALIBRATION_DATA_V2)buffer;
                    var cdata = new CALIBRATION_DATA_SUPER();
                    var cameraInfo = Selmetra.Thermography.IRAccess.OAImageImplementation.DictionaryBufferHelpers.GetCameraInfo(sourceData);
                    var calRange = new CALIBRATION_RANGE_INFO_VGPB();

                    cdata.cameraCalibrationMethod = (TI_CALIBRATION_METHOD)romulusData.overallCalData.cameraCalibrationMethod;
                    cdata.cameraCalibrationDate = cameraInfo.cameraCalibrationDate;

                    calRange.calRangeIndex = 0;
                    calRange.maxCalRangeIndex = 0;
                    calRange.calRangeMinTempC = romulusData.overallCalData.lowestCalTempC;
                    calRange.calRangeMaxTempC = romulusData.overallCalData.highestCalTempC;
                    calRange.minDisplayableTempC = romulusData.overallCalData.minDisplayableTempC;
                    calRange.maxDisplayableTempC = romulusData.overallCalData.maxDisplayableTempC;
                    calRange.minAutoPaletteSpanDegreesC = romulusData.overallCalData.minAutoPaletteSpanTempC;
                    calRange.minManualPaletteSpanDegreesC = romulusData.overallCalData.minManualPaletteSpanTempC;

                    //
                    // Copy emissivity and background temp into imageInfo
                    //
                    var imageInfo = new ImageInfo();
                    var imageInfoSource = Selmetra.Thermography.IRAccess.OAImageImplementation.DictionaryBufferHelpers.GetImageInfo(0, sourceData);

                    imageInfo.emissivity = imageInfoSource.capturedEmissivity;
                    imageInfo.transmissivity = imageInfoSource.capturedTransmissionFactor;
                    imageInfo.airTransmissivity = 1;
                    imageInfo.backgroundTempC = imageInfoSource.capturedBackgroundTempC;
                    imageInfo.scaleFactor = imageInfoSource.irScaleFactor;
                    cdata.imageInfo = imageInfo;

                    cdata.calRangesInfo.Add(calRange);

                    buffer = cdata;
                }
                // NEMESIS_CALIBRATION_DATA_V1, or any other object already stored under a legacy
                // key, is returned without conversion.
                retval = buffer;
            }
            else
            //
            // Didn't have a buffer at all. Build default calibration data.
            //
            {
                // Reached only when no key has a non-null value. The calibration date is today's
                // local date, and the range is 0 to 350 °C unless the JSON image info of the
                // default frame supplies limits.
                DateTime dt = DateTime.Now;
                cd = new CALIBRATION_DATA_VGPB();
                cd.cameraCalibrationDate = new CALIBRATION_DATE()
                {
                    calibrationYear4Digits = dt.Year,
                    calibrationMonth = dt.Month,
                    calibrationDay = dt.Day,
                    calibrationRun = 0
                };
                cd.cameraCalibrationMethod = TI_CALIBRATION_METHOD.TI_CAL_METHOD_RC_THIEDE_20021114;
                var cri = new Selmetra.Thermography.IRAccess.ProtocolBuffers.CALIBRATION_RANGE_INFO_VGPB();
                cri.calRangeIndex = 0;
                cri.calRangeMinTempC = 0;
                cri.calRangeMaxTempC = 350;
                cri.minDisplayableTempC = 0;
                cri.maxDisplayableTempC = 350;
                var cameraInfo = Selmetra.Thermography.IRAccess.OAImageImplementation.DictionaryBufferHelpers.GetImageInfo_Json(Selmetra.Thermography.IRAccess.OAImageImplementation.DictionaryBufferHelpers.DEFAULT_SINGLE_FRAME_INDEX, sourceData);
                // Each field is parsed in its own try block. A key that is absent, or text that
                // fails to parse, makes float.Parse throw, and the empty catch keeps only that
                // field at its earlier value.
                if (cameraInfo != null)
                {
                    try
                    {
                        string mincaltemp = String.Empty;
                        has_CalibrationData = cameraInfo.TryGetValue("MinCalTempC", out mincaltemp);
                        float mincal = float.Parse(mincaltemp, System.Globalization.CultureInfo.InvariantCulture);
                        cri.calRangeMinTempC = mincal;
                    }
                    catch { }
                    try
                    {
                        string maxcaltemp = String.Empty;
                        has_CalibrationData = cameraInfo.TryGetValue("MaxCalTempC", out maxcaltemp);
                        float maxcal = float.Parse(maxcaltemp, System.Globalization.CultureInfo.InvariantCulture);
                        cri.calRangeMaxTempC = maxcal;
                    }
                    catch { }
                    // The displayable limits read the same MinCalTempC and MaxCalTempC keys as the
                    // calibration range. For example, MinCalTempC "-20" sets both calRangeMinTempC
                    // and minDisplayableTempC to -20.
                    try
                    {
                        string mindispaytemp = String.Empty;
                        has_CalibrationData = cameraInfo.TryGetValue("MinCalTempC", out mindispaytemp);
                        float mindispay = float.Parse(mindispaytemp, System.Globalization.CultureInfo.InvariantCulture);
                        cri.minDisplayableTempC = mindispay;
                    }
                    catch { }
                    try
                    {
                        string maxdisplaytemp = String.Empty;
                        has_CalibrationData = cameraInfo.TryGetValue("MaxCalTempC", out maxdisplaytemp);
                        float maxdisplay = float.Parse(maxdisplaytemp, System.Globalization.CultureInfo.InvariantCulture);
                        cri.maxDisplayableTempC = maxdisplay;
                    }
                    catch { }
                }
                cri.minAutoPaletteSpanDegreesC = 1.0f;
                cri.minManualPaletteSpanDegreesC = 1.0f;
                var uinvCurveDesc = new GEMINI_UINVERSE_CURVE_DESCRIPTOR_VGPB();
                uinvCurveDesc.startTempC = 0.0f;
                uinvCurveDesc.endTempC = 255.0f;
                uinvCurveDesc.U0 = 0;
                uinvCurveDesc.U1 = 1;
                uinvCurveDesc.U2 = 0;
                cri.geminiUInverseCurves.Add(uinvCurveDesc);
                cd.calRangesInfo.Add(cri);
                // Stored under the current key, so a later call takes the early return and gets
                // this same object instead of building a new one with a fresh date.
                sourceData[ZipFileLoader.GetKeyFor("CalibrationData")] = cd;
                retval = cd;
            }
            return retval;
        }

        public static Dictionary<string,object >TranslateMarkers(Dictionary<string,object> sourceData)
        {
            // The indexer throws KeyNotFoundException when Markers is absent. A value that is not
            // a dictionary gives null.
            var data = sourceData["Markers"] as Dictionary<string, object>;
            return data;
        }

        /// <summary>
        /// Returns null when PhotoNotes is absent and an empty dictionary when its value is not a
        /// dictionary. Bitmaps at the top level and one level down are JPEG-encoded at quality 100.
        /// Each is keyed "0", "1" and so on in enumeration order and wrapped in a one-entry
        /// dictionary under its original name. Other values are skipped.
        /// </summary>
        public static Dictionary<string,object> TranslatePhotonotes(Dictionary<string,object> sourceData)
        {
            var retval = new Dictionary<string, object>();
            if (!sourceData.TryGetValue("PhotoNotes", out object data_o)) return null;
            if (data_o is Dictionary<string, object> photonoteData)
            {
                int index = 0;
                foreach (var keyVal in photonoteData)
                {
                    if (keyVal.Value is System.Drawing.Bitmap)
                    {
                        var mstrm = new MemoryStream();
                        var eps = new System.Drawing.Imaging.EncoderParameters(1);
                        eps.Param[0] = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Quality, 100L);
                        // The bitmap is copied into a new Bitmap before saving. After Save the
                        // MemoryStream sits at its end, so readers must rewind it or use ToArray.
                        var bitmap = new System.Drawing.Bitmap(keyVal.Value as System.Drawing.Bitmap);
                        bitmap.Save(mstrm, System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders().FirstOrDefault(x => x.FormatID == System.Drawing.Imaging.ImageFormat.Jpeg.Guid), eps);
                        var mstrmdict = new Dictionary<string, object>() { { keyVal.Key, mstrm } };
                        retval.Add(index++.ToString(), mstrmdict);
                    }
                    else if (keyVal.Value is Dictionary<string, object>)
                    {
                        foreach (var photokv in keyVal.Value as Dictionary<string, object>)
                        {
                            if (photokv.Value is System.Drawing.Bitmap)
                            {
                                var mstrm = new MemoryStream();
                                var eps = new System.Drawing.Imaging.EncoderParameters(1);
                                eps.Param[0] = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Quality, 100L);
                                var bitmap = new System.Drawing.Bitmap(photokv.Value as System.Drawing.Bitmap);
                                bitmap.Save(mstrm, System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders().FirstOrDefault(x => x.FormatID == System.Drawing.Imaging.ImageFormat.Jpeg.Guid), eps);
                                var mstrmdict = new Dictionary<string, object>() { { photokv.Key, mstrm } };
                                retval.Add(index++.ToString(), mstrmdict);
                            }
                        }
                    }
                }
            }
            return retval;
        }

        /// <summary>
        /// Returns null when Thumbnails is absent. Each bitmap's key becomes its text before the
        /// first dot plus ".jpg", so "thumb.bmp" becomes "thumb.jpg". Two keys sharing that stem
        /// make Add throw ArgumentException.
        /// </summary>
        public static Dictionary<string, object> TranslateThumbnails(Dictionary<string, object> sourceData)
        {
            var retval = new Dictionary<string, object>();
            if (!sourceData.TryGetValue("Thumbnails", out var data_o)) return null;
            var thumbDict = data_o as Dictionary<string, object>;
            foreach (var key_object in thumbDict)
            {
                // A null value in the dictionary throws NullReferenceException on GetType.
                if (key_object.Value.GetType() == typeof(System.Drawing.Bitmap))
                {
                    var mstrm = new MemoryStream();
                    var eps = new System.Drawing.Imaging.EncoderParameters(1);
                    eps.Param[0] = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Quality, 100L);
                    var bitmap = new System.Drawing.Bitmap(key_object.Value as System.Drawing.Bitmap);
                    bitmap.Save(mstrm, System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders().FirstOrDefault(x => x.FormatID == System.Drawing.Imaging.ImageFormat.Jpeg.Guid), eps);
                    retval.Add(key_object.Key.Split('.')[0] +".jpg", mstrm);
                };
            }
            return retval;
        }

        /// <summary>
        /// Takes the first Bitmap in Images/Main in enumeration order and JPEG-encodes it at
        /// quality 100. A missing Images or Main entry leads to a NullReferenceException, and a
        /// Main with no Bitmap makes First throw InvalidOperationException.
        /// </summary>
        public static (string fileName, MemoryStream stream) TranslateVLSource(Dictionary<string, object> sourceData)
        {
            sourceData.TryGetValue("Images", out var images_o);
            var images = images_o as Dictionary<string, object>;
            images.TryGetValue("Main", out var main_o);
            var main = main_o as Dictionary<string, object>;
            var firstBitmap = main.First(x => x.Value.GetType() == typeof(System.Drawing.Bitmap));
            var mstrm = new MemoryStream();
            var eps = new System.Drawing.Imaging.EncoderParameters(1);
            eps.Param[0] = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Quality, 100L);
            var bitmap = new System.Drawing.Bitmap(firstBitmap.Value as System.Drawing.Bitmap);
            bitmap.Save(mstrm, System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders().FirstOrDefault(x => x.FormatID == System.Drawing.Imaging.ImageFormat.Jpeg.Guid), eps);

            // The file name is the key's stem before the first dot plus ".jpg", and the stream is
            // left at its end.
            return (fileName: firstBitmap.Key.Split('.')[0]+".jpg", stream: mstrm);
        }

        public static (string fileName, MemoryStream stream) TranslateIRSource(Dictionary<string, object> sourceData)
        {
            sourceData.TryGetValue("Images", out var images_o);
            var images = images_o as Dictionary<string, object>;
            images.TryGetValue("Main", out var main_o);
            var main = main_o as Dictionary<string, object>;
            // Exactly one key must contain "irdata" in any case and have at most one dot.
            // "IRData.bin" qualifies, but "IRData.bin.bak" does not. Zero or several matches make
            // Single throw.
            var firstValue = main.Single(x => (x.Key.ToLower().Contains("irdata") && x.Key.Split('.').Length <= 2)).Value;
            MemoryStream mstrm = null;
            
            if (firstValue is T_DATA_HEADER_V2 dataHeader)
            {
                // The byte count allows two bytes per pixel element, so 1000 elements copy 2000
                // bytes.
                var buffer = new byte[dataHeader.pixels.Length * 2];
                System.Buffer.BlockCopy(dataHeader.pixels, 0, buffer, 0, buffer.Length);
                mstrm = new MemoryStream(buffer);
            }
            // When the value is not a T_DATA_HEADER_V2, both the name and the stream are null.
            return (fileName: mstrm != null ? $"IR.data" : null, stream: mstrm);
        }

        public static (string fileName, MemoryStream stream) TranslateAudioSource(Dictionary<string, object> sourceData)
        {
            // When Images is present but is not a dictionary, the as cast gives null and
            // TryGetValue throws.
            if (sourceData.TryGetValue("Images", out var images_o) && (images_o as Dictionary<string, object>).TryGetValue("Main", out var main_o))
            {
                var main = main_o as Dictionary<string, object>;
                // The first key ending in ".wav" in any case. FirstOrDefault on no match yields a
                // default pair whose Value is null, which the next line turns into (null, null).
                var firstValue = main.FirstOrDefault(x => x.Key.ToLower().EndsWith(".wav"));
                if (firstValue.Value == null) return (null, null);
                if(firstValue.Value?.GetType() != typeof(byte[])) throw new NotSupportedException($"Audio file {firstValue.Key} is of an unsupported type {firstValue.Value?.GetType()}.");
                // MemoryStream wraps the existing byte array rather than a copy of it.
                return (fileName: firstValue.Key, stream: new MemoryStream(firstValue.Value as byte[]));
            }
            return (fileName: null, stream: null);
        }
    }
}
