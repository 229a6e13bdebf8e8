// Stand-in for the maker's thermal-image SDK (not served): the per-frame data provider of an image
// file. It carries the file, imager info, calibration and radiometric settings it is given; it
// decodes no frames, so its lookup cache stays empty.
using System;
using System.Collections.Generic;
using Selmetra.Thermography.IRAccess.ProtocolBuffers;

namespace Selmetra.Thermography.IRAccess.OAImageImplementation
{
    public partial class FrameData_Rex
    {
        public static FrameData_Rex New(IDisposable fileProxy, int frameIndex, THERMAL_IMAGER_INFO_DATA_GPB imagerInfo, CalibrationInfo calData)
        {
            return new FrameData_Rex { FileProxy = fileProxy, FrameIndex = frameIndex, ImagerInfo = imagerInfo, CalData = calData };
        }

        public IDisposable FileProxy { get; private set; }
        public int FrameIndex { get; private set; }
        public THERMAL_IMAGER_INFO_DATA_GPB ImagerInfo { get; private set; }
        public CalibrationInfo CalData { get; private set; }
        public EmissivityBGTempTransmission EBTInfo { get; } = new EBTValues();
        public Dictionary<string, float[]> PixelYToTemperatureLookupCache { get; } = new Dictionary<string, float[]>();

        public void ClearFrameCache()
        {
            PixelYToTemperatureLookupCache.Clear();
        }

        public object GetIRDataFrameForSingleFrame(int frameIndex)
        {
            return null;
        }

        /// <summary>Keeps the radiometric settings set on it; conversions are not modelled (NaN).</summary>
        private class EBTValues : EmissivityBGTempTransmission
        {
            private double _emissivity = 1.0, _bgTempC = 20.0;
            private float _transmission = 1.0f;
            private int _humidity, _distance;

            public double GetEmissivity() { return _emissivity; }
            public double SetEmissivity(double v) { return _emissivity = v; }
            public double GetBackgroundTemp(TemperatureUnit u) { return TemperatureMath.ConvertTemperatureUnits(_bgTempC, TemperatureUnit.Celsius, u); }
            public double SetBackgroundTemp(double v, TemperatureUnit u) { _bgTempC = TemperatureMath.ConvertTemperatureUnits(v, u, TemperatureUnit.Celsius); return v; }
            public float GetTransmissionCorrectionCoefficient() { return _transmission; }
            public float SetTransmissionCorrectionCoefficient(float v) { return _transmission = v; }
            public double GetTemperatureValueUnderDifferentAssumptions(double t, double e0, double b0, double t0, double e1, double b1, double t1) { return double.NaN; }
            public double ConvertSensorValue2TempC(int f, float v, float e, float b, float t) { return double.NaN; }
            public double ConvertTempC2SensorValue(int f, float v, float e, float b, float t) { return double.NaN; }
            public int GetHumidityPercent() { return _humidity; }
            public int SetHumidityPercent(int v) { return _humidity = v; }
            public int GetDistanceMeters() { return _distance; }
            public int SetDistanceMeters(int v) { return _distance = v; }
            public float GetHumidityTransmission() { return 1.0f; }
        }
    }

    /// <summary>A binary writer that writes multi-byte values big-endian when asked to.</summary>
    public partial class EndianBinaryWriter : System.IO.BinaryWriter
    {
        public EndianBinaryWriter(System.IO.Stream output, bool bigEndian = false) : base(output)
        {
            BigEndian = bigEndian;
        }

        public bool BigEndian { get; set; }

        private void WriteOrdered(byte[] bytes)
        {
            if (BigEndian == BitConverter.IsLittleEndian)
            {
                Array.Reverse(bytes);
            }
            base.Write(bytes);
        }

        public override void Write(short value) { WriteOrdered(BitConverter.GetBytes(value)); }
        public override void Write(ushort value) { WriteOrdered(BitConverter.GetBytes(value)); }
        public override void Write(int value) { WriteOrdered(BitConverter.GetBytes(value)); }
        public override void Write(uint value) { WriteOrdered(BitConverter.GetBytes(value)); }
        public override void Write(float value) { WriteOrdered(BitConverter.GetBytes(value)); }
        public override void Write(double value) { WriteOrdered(BitConverter.GetBytes(value)); }
    }
}
