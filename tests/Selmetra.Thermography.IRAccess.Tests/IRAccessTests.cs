/*
 * Tests the helpers that build calibration data from a dictionary of loaded file parts, the export
 * curve-table interpolation and binary dump, reference-counted temporary files, and string
 * helpers. Calibration tests fill a dictionary under ZipFileLoader.GetKeyFor keys, or under a raw
 * legacy record key, then check which record type comes back and which fields carry over. Curve
 * tests write through an EndianBinaryWriter into a MemoryStream and check byte counts and offsets.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRAccess.GuideIS2Export;
using Selmetra.Thermography.IRAccess.LegacyIS2;
using Selmetra.Thermography.IRAccess.ProtocolBuffers;
using Selmetra.Thermography.IRAccess.Utilities;
using Xunit;

namespace Selmetra.Thermography.IRAccess.Tests
{
    public class IRAccessTests
    {
        /// <summary>
        /// Copies a boxed struct's marshalled layout into a new array of Marshal.SizeOf bytes, the
        /// raw form in which the legacy record sits in the dictionary; the array is pinned only
        /// while StructureToPtr writes.
        /// </summary>
        private static byte[] Raw(object record)
        {
            byte[] bytes = new byte[Marshal.SizeOf(record)];
            GCHandle h = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            Marshal.StructureToPtr(record, h.AddrOfPinnedObject(), false);
            h.Free();
            return bytes;
        }

        [Fact]
        public void TranslateCalibrationData_UpgradesLegacyRomulusRecord()
        {
            var legacy = new ROMULUS_CALIBRATION_DATA_V2();
            legacy.overallCalData.lowestCalTempC = -20;
            legacy.overallCalData.highestCalTempC = 350;
            legacy.overallCalData.maxDisplayableTempC = 360;
            var date = new CALIBRATION_DATE { calibrationYear4Digits = 2019 };
            var source = new Dictionary<string, object>
            {
                { "CalibrationData.Romulus", Raw(legacy) },
                { ZipFileLoader.GetKeyFor("CameraInfo"), new THERMAL_IMAGER_INFO_DATA_GPB { cameraCalibrationDate = date } },
                { ZipFileLoader.GetKeyFor("ImageInfo"), new THERMAL_IMAGE_INFO_DATA_VGPB { capturedEmissivity = 0.9f, irScaleFactor = 3 } },
            };

            // Assert.IsType checks that the legacy record was upgraded to CALIBRATION_DATA_SUPER
            // and also returns it typed.
            var result = Assert.IsType<DictionaryBufferHelperTranslator.CALIBRATION_DATA_SUPER>(DictionaryBufferHelperTranslator.TranslateCalibrationData(source));

            // The date must be the same instance held by the camera info, not a copy.
            Assert.Same(date, result.cameraCalibrationDate);
            // The legacy overall range becomes range 0: its minimum is -20 and its displayable
            // maximum is 360.
            Assert.Equal(-20f, result.calRangesInfo[0].calRangeMinTempC);
            Assert.Equal(360f, result.calRangesInfo[0].maxDisplayableTempC);
            Assert.Equal(0.9f, result.imageInfo.emissivity);
            Assert.Equal(3, result.imageInfo.scaleFactor);
        }

        [Fact]
        public void TranslateCalibrationData_BuildsAndStoresDefaultWhenNoneIsPresent()
        {
            // Only JSON image info is present, so a default record must be built; "bad" cannot be
            // read as a number.
            var source = new Dictionary<string, object>
            {
                { ZipFileLoader.GetKeyFor("ImageInfo.json"), new Dictionary<string, string> { { "MinCalTempC", "-10" }, { "MaxCalTempC", "bad" } } },
            };

            var cd = Assert.IsType<CALIBRATION_DATA_VGPB>(DictionaryBufferHelperTranslator.TranslateCalibrationData(source));

            Assert.Equal(-10f, cd.calRangesInfo[0].calRangeMinTempC);
            // The unreadable maximum falls back to 350, while the readable minimum of -10 is kept.
            Assert.Equal(350f, cd.calRangesInfo[0].calRangeMaxTempC);
            // A second call returns the very same object, so the default built on the first call
            // was stored in source.
            Assert.Same(cd, DictionaryBufferHelperTranslator.TranslateCalibrationData(source));
        }

        [Fact]
        public void TranslateCalibrationData_ReadsJsonDecimalsWhateverTheCulture()
        {
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            try
            {
                // German culture uses a comma as its decimal separator, so these asserts pass only
                // if the JSON values are read independently of the current culture.
                System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
                var source = new Dictionary<string, object>
                {
                    { ZipFileLoader.GetKeyFor("ImageInfo.json"), new Dictionary<string, string> { { "MinCalTempC", "-10.5" }, { "MaxCalTempC", "120.5" } } },
                };

                var cd = Assert.IsType<CALIBRATION_DATA_VGPB>(DictionaryBufferHelperTranslator.TranslateCalibrationData(source));

                Assert.Equal(-10.5f, cd.calRangesInfo[0].calRangeMinTempC);
                Assert.Equal(120.5f, cd.calRangesInfo[0].maxDisplayableTempC);
            }
            finally
            {
                // Restored in finally so a failed assert does not leave German culture in place
                // for later tests.
                System.Globalization.CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void CurveSet_SpansEveryCombinationAndDumpsFixedRecords()
        {
            var helper = new GuideIS2ExportHelper();
            double[] e, bg, t;
            // Emissivity 1.0 to 0.99 in steps of 0.01 gives 2 values, background 50 to 0 in steps
            // of 10 gives 6, and transmission 1.0 to 0.8 in steps of 0.1 gives 3, so each output
            // array has 2 * 6 * 3 = 36 entries.
            helper.InterpolateLoopParameters(new[] { 1.0, 0.99 }, 0.01, new[] { 50.0, 0.0 }, 10, new[] { 1.0, 0.8 }, 0.1, out e, out bg, out t);
            Assert.Equal(2 * 6 * 3, e.Length);
            // t[2] is 0.8, so transmission varies fastest: the first three entries are 1.0, 0.9
            // and 0.8.
            Assert.Equal(0.8, t[2], 6);

            var set = new GuideIS2ExportHelper.CurveSegmentSet { emissivity = 0.95, bgTempCelsius = 20 };
            set.curves.Add(new GuideIS2ExportHelper.CurveSegment { y_min = 1, y_max = 2 });
            var ms = new MemoryStream();
            var bw = new Selmetra.Thermography.IRAccess.OAImageImplementation.EndianBinaryWriter(ms);
            Assert.True(helper.DumpCurveTableBinary(bw, new Dictionary<string, GuideIS2ExportHelper.CurveSegmentSet> { { "k", set } }));
            bw.Flush();
            // 5 header bytes, then per segment 2+2 bytes of y and 5 floats.
            Assert.Equal(5 + 4 + 5 * 4, ms.Length);
            // Bytes 1 and 2 read as a 16-bit value give 200 for a background of 20 C, that is,
            // tenths of a degree.
            Assert.Equal(200, BitConverter.ToInt16(ms.ToArray(), 1));
        }

        [Fact]
        public void CurveSet_DumpWritesSweepEmissivityAsNearestPercent()
        {
            // In double arithmetic 0.58 * 100 is 57.99999999999999, so truncating would write 57;
            // the expected 58 requires rounding. The set has no curves, so only the header is
            // written.
            var set = new GuideIS2ExportHelper.CurveSegmentSet { emissivity = 0.58, bgTempCelsius = 20 };
            var ms = new MemoryStream();
            var bw = new Selmetra.Thermography.IRAccess.OAImageImplementation.EndianBinaryWriter(ms);
            new GuideIS2ExportHelper().DumpCurveTableBinary(bw, new Dictionary<string, GuideIS2ExportHelper.CurveSegmentSet> { { "k", set } });
            bw.Flush();
            Assert.Equal(58, ms.ToArray()[0]);
        }

        [Fact]
        public void TemporaryFileProxy_KeepsFileUntilLastReferenceIsReleased()
        {
            var proxy = TemporaryFileProxy.NewWithExtension("is2");
            // After this call two releases are needed before the file is removed.
            proxy.AddReference();
            string path = proxy.Filename;
            File.WriteAllText(path, "data");

            Assert.Same(proxy, proxy.ReleaseReference());
            Assert.True(File.Exists(path));
            Assert.Equal(path, proxy.Filename);

            // Releasing the last reference returns null and deletes the file.
            Assert.Null(proxy.ReleaseReference());
            Assert.False(File.Exists(path));
        }

        [Fact]
        public void StringUtilities_MatchesAnyOfSeveralPatterns()
        {
            Assert.True(StringUtilities.StringMatchesRegularExpression("TIX560-1", "T.X520\\-.*", "T.X560\\-.*"));
            // "TIS60-1" has no X in the third position, so neither pattern matches.
            Assert.False(StringUtilities.StringMatchesRegularExpression("TIS60-1", "T.X520\\-.*", "T.X560\\-.*"));
        }

        [Fact]
        public void StringUtilities_JsonDequoteGivesBackWhatJsonEnquoteQuoted()
        {
            const string text = "Lens \"25\"\tC:\\Temp";
            // Quotes, a tab and a backslash each need escaping, so the round trip checks that
            // every escape is undone.
            Assert.Equal(text, StringUtilities.JsonDequote(StringUtilities.JsonEnquote(text)));
        }
    }
}
