using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO.Compression;
using MathNet.Numerics;
using MathNet.Numerics.LinearRegression;
using Selmetra.Thermography.IRAccess.Utilities;
using Selmetra.Thermography.IRAccess.OAImageImplementation;
using Selmetra.Thermography.IRAccess.ProtocolBuffers;
using Selmetra.Thermography.IRAccess.OAImageImplementation.TemperatureDataConverter;

namespace Selmetra.Thermography.IRAccess.GuideIS2Export
{
  /// <summary>
  /// Encapsulates methods to convert sets of radiometric jpeg files to a camera
  /// calibration data file for an ISG2 device.
  /// </summary>
  public class GuideIS2ExportHelper
  {
    private string _filename                                              = string.Empty;
    public string Filename
    {
      get 
      { 
        return _filename; 
      }
      set 
      { 
        _filename = value; 
      }
    }

    private FrameData_Rex _frameDataProvider                              = null;
    private Dictionary<string,object> _origSourceData                     = null;
    private THERMAL_IMAGER_INFO_DATA_GPB _imagerInfo                      = null;
    private CalibrationInfo _calData                                      = null;
    public THERMAL_IMAGER_INFO_DATA_GPB ImagerInfo
    {
      get
      {
        return _imagerInfo;
      }
      set
      {
        _imagerInfo = value;
      }
    }


    private THERMAL_IMAGE_INFO_DATA_VGPB _imageInfo                       = null;
    public THERMAL_IMAGE_INFO_DATA_VGPB ImageInfo
    {
      get
      {
        return _imageInfo;
      }
      set
      {
        _imageInfo = value;
      }
    }


    public CalibrationInfo CalData
    {
      get
      {
        return _calData;
      }
      set
      {
        _calData = value;
      }
    }


    public FrameData_Rex FrameDataProvider
    {
      get
      {
        return _frameDataProvider;
      }
      set
      {
        _frameDataProvider = value;
      }
    }


    private TemporaryFileProxy _localProxy                                = null;
    private List<double[]> _temperatureRangeList                          = null;
    public List<double[]> TemperatureRangeList
    {
      get
      {
        if (_temperatureRangeList == null)
        {
          // Since this is an artificial structure, it's possible user overrides
          // are desireable. That's why the setter is available.
          _temperatureRangeList = new List<double[]>();
          // Ranges are contiguous and ascending. ProcessRangeData walks them in order, so the
          // upper ends must rise and the last one must cover the top of the data.
          _temperatureRangeList.Add(new double[] {-30.0, 0.0});
          _temperatureRangeList.Add(new double[] {0.0, 20.0});
          _temperatureRangeList.Add(new double[] {20.0, 50.0});
          _temperatureRangeList.Add(new double[] {50.0, 80.0});
          _temperatureRangeList.Add(new double[] {80.0, 100.0});
          _temperatureRangeList.Add(new double[] {100.0, 120.0});
          _temperatureRangeList.Add(new double[] {120.0, 150.0});
          _temperatureRangeList.Add(new double[] {150.0, 550.0});
        }
        return _temperatureRangeList;
      }
      set
      {
        _temperatureRangeList = value;
      }
    }


    /// <summary>
    /// Loads in the ir jpeg and supporting pr json metadata files in order
    /// to parse out the data needed for temperature conversion.
    /// In addition we use this function to initialize most of the variables
    /// incorporated by this class and needed to complete calibration file
    /// export.
    /// </summary>
    public void LoadFileData()
    {
      ZipArchive archive                     = ZipFile.OpenRead(_filename);
      _origSourceData                        = ZipFileLoader.Deserialize(archive,null,false);
      archive                                = null;

      // Avoid an exception when helper code is used to facilitate file analysis fixups. 
      DictionaryBufferHelpers.GetControlImageForSingleFrame(0, IR_CAMERA_FAMILY.IR_CAMERA_FAMILY_REX,true,false,_origSourceData);

      // The frame provider reads from this saved temporary copy, not from the original file.
      _localProxy                            = TemporaryFileProxy.New(null);
      ZipFileLoader.SaveToZip(_localProxy.Filename, _origSourceData,
                                               null,false);

      ImagerInfo                             = DictionaryBufferHelpers.GetCameraInfo(_origSourceData);
      CalData                                = DictionaryBufferHelpers.GetCalibrationData(_origSourceData);

      // Gemini imagers don't use the address ATOM_CAL_RANGE_INFO_VGPB to store the calibration data range
      if (CalData.GetCalibrationRangeMaxTemp(TemperatureUnit.C)<=0)
      {
        IRCalData_Gemini cdGemini            = CalData as IRCalData_Gemini;
        FixupCalibrationData (cdGemini);
      }


      ImageInfo                              = DictionaryBufferHelpers.GetImageInfo(0, _origSourceData);
      FrameDataProvider                      = FrameData_Rex.New(_localProxy,0,ImagerInfo,CalData);
    }


  /// <summary>
    /// Computes the complete set of curve calculation parameters per emissivity and background temperature.
    /// </summary>
    /// <param name="newEmissivity"></param>
    /// <param name="newBGTemp"></param>
    /// <param name="newTransmissivity"></param>
    /// <returns></returns>
    public bool HandleCurveSetCreation (out double[] newEmissivity, out double[] newBGTemp, out double[] newTransmissivity)
    {
      double emissivity_delta               = Math.Round(0.02f,2);
      double bgtemp_delta                   = Math.Round(10.0f,1);
      double transmissivity_delta           = Math.Round(0.10f,2);

      List<double> emissivities             = new List<double>();
      List<double> bgTemps                  = new List<double>();
      List<double> transmissivities         = new List<double>();

      double[] emissivity_endpoints         = new double[2];
      double[] BGTemp_endpoints             = new double[2];
      double[] transmissivity_endpoints     = new double[2];

      BGTemp_endpoints [0]                  = 50.0f;
      BGTemp_endpoints [1]                  = 0.0f;

      transmissivity_endpoints[0]           = 1.0f;
      transmissivity_endpoints[1]           = 0.5f;

      // For each emissivity, interpolate along
      emissivity_delta                      = Math.Round(0.02f,2);
      bgtemp_delta                          = Math.Round(10.0f,1);
      transmissivity_delta                  = Math.Round(0.10f,2);


      emissivity_delta                      = Math.Round(0.01f,2);
      emissivity_endpoints [0]              = 1.0f;
      emissivity_endpoints [1]              = 0.99f;
      // The sweep is 1.00 to 0.99 emissivity with transmissivity 1.0 to 0.5. Later bands restrict
      // transmissivity to 1.0 to 0.8. Background always runs 50 to 0 °C in steps of 10, which is 6
      // values.
      InterpolateLoopParameters (emissivity_endpoints,emissivity_delta,BGTemp_endpoints,bgtemp_delta,
                                             transmissivity_endpoints,transmissivity_delta, 
                                             ref emissivities, ref bgTemps, ref transmissivities);

      transmissivity_endpoints[0]           = 1.0f;
      transmissivity_endpoints[1]           = 0.8f;
      emissivity_delta                      = Math.Round(0.01f,2);
      emissivity_endpoints[0]               = 0.98f;
      emissivity_endpoints[1]               = 0.91f;
      InterpolateLoopParameters (emissivity_endpoints,emissivity_delta,BGTemp_endpoints,bgtemp_delta,
                                             transmissivity_endpoints,transmissivity_delta, 
                                             ref emissivities, ref bgTemps, ref transmissivities);

      // Steps of 0.04 from 0.90 give 0.90, 0.86 … 0.54 (10 values). 0.51 itself is not reached.
      emissivity_delta                      = 0.04f;
      emissivity_endpoints[0]               = 0.90f;
      emissivity_endpoints[1]               = 0.51f;
      InterpolateLoopParameters (emissivity_endpoints,emissivity_delta,BGTemp_endpoints,bgtemp_delta,
                                             transmissivity_endpoints,transmissivity_delta, 
                                             ref emissivities, ref bgTemps, ref transmissivities);

      emissivity_delta                      = 0.1f;
      emissivity_endpoints[0]               = 0.5f;
      emissivity_endpoints[1]               = 0.21f;
      InterpolateLoopParameters (emissivity_endpoints,emissivity_delta,BGTemp_endpoints,bgtemp_delta,
                                             transmissivity_endpoints,transmissivity_delta, 
                                             ref emissivities, ref bgTemps, ref transmissivities);

      emissivity_delta                      = 0.1f;
      emissivity_endpoints[0]               = 0.2f;
      emissivity_endpoints[1]               = 0.01f;
      // Only this last call's result is returned. Every call always returns true.
      bool results                          = InterpolateLoopParameters (emissivity_endpoints,emissivity_delta,BGTemp_endpoints,bgtemp_delta,
                                                                         transmissivity_endpoints,transmissivity_delta, 
                                                                         ref emissivities, ref bgTemps, ref transmissivities);
      
      newEmissivity                         = emissivities.ToArray();
      newBGTemp                             = bgTemps.ToArray();
      newTransmissivity                     = transmissivities.ToArray();
      return results;
    }


    /// <summary>
    /// Generates three parallel arrays of equal length that specify all possible
    /// combinations of Emissivity, BackgroundTemperature, and Transmissivity for use
    /// by export operations.
    /// </summary>
    /// <param name="emissivity_endpoints"></param>
    /// <param name="emissivity_delta"></param>
    /// <param name="BGTemp_endpoints"></param>
    /// <param name="bgtemp_delta"></param>
    /// <param name="transmissivity_endpoints"></param>
    /// <param name="transmissivity_delta"></param>
    /// <param name="newEmissivity"></param>
    /// <param name="newBGTemp"></param>
    /// <param name="newTransmissivity"></param>
    /// <returns></returns>
    public bool InterpolateLoopParameters (double[] emissivity_endpoints, double emissivity_delta,
                                           double[] BGTemp_endpoints,     double  bgtemp_delta,
                                           double[] transmissivity_endpoints, double  transmissivity_delta, 
                                           out double[] newEmissivity, out double[] newBGTemp, out double[] newTransmissivity)
    {
      List<double> emissivities             = new List<double>();
      List<double> bgTemps                  = new List<double>();
      List<double> transmissivities         = new List<double>();

      bool results = InterpolateLoopParameters (emissivity_endpoints,emissivity_delta,
                                                BGTemp_endpoints, bgtemp_delta,
                                                transmissivity_endpoints,transmissivity_delta, 
                                                ref emissivities, ref bgTemps, ref transmissivities);

      newEmissivity                         = emissivities.ToArray();
      newBGTemp                             = bgTemps.ToArray();
      newTransmissivity                     = transmissivities.ToArray();
      return results;
    }


    /// <summary>
    /// Appends every combination of emissivity, background temperature and transmissivity
    /// within the given endpoints to the supplied lists.
    /// </summary>
    /// <param name="emissivity_endpoints"></param>
    /// <param name="emissivity_delta"></param>
    /// <param name="BGTemp_endpoints"></param>
    /// <param name="bgtemp_delta"></param>
    /// <param name="transmissivity_endpoints"></param>
    /// <param name="transmissivity_delta"></param>
    /// <param name="emissivities"></param>
    /// <param name="bgTemps"></param>
    /// <param name="transmissivities"></param>
    /// <returns></returns>
    public bool InterpolateLoopParameters (double[] emissivity_endpoints, double emissivity_delta,
                                           double[] BGTemp_endpoints,     double  bgtemp_delta,
                                           double[] transmissivity_endpoints, double  transmissivity_delta, 
                                           ref List<double> emissivities, 
                                           ref List<double> bgTemps,
                                           ref List<double> transmissivities)
    {
      // Each loop counts down from endpoint[0] to endpoint[1] inclusive. Rounding to 2 decimals (1
      // for background) stops float drift from skipping the final step. If endpoint[0] is below
      // endpoint[1], nothing is appended. A delta of zero or less never ends.
      for (double emissivity = emissivity_endpoints[0]; emissivity >= emissivity_endpoints[1]; emissivity = Math.Round(emissivity - emissivity_delta,2)) 
      {
        for (double BGTemp = BGTemp_endpoints[0]; BGTemp >= BGTemp_endpoints[1]; BGTemp = Math.Round(BGTemp - bgtemp_delta,1)) 
        {
          for (double transmissivity = transmissivity_endpoints[0]; transmissivity >= transmissivity_endpoints[1]; transmissivity = Math.Round(transmissivity - transmissivity_delta,2)) 
          {
            emissivities.Add (emissivity);
            bgTemps.Add (BGTemp);
            transmissivities.Add (transmissivity);
          }
        }
      }
      return true;
    }


    /// <summary>
    /// For each combination of emissivity, background temperature, and transmissivity, 
    /// we compute a set of three element parametric temperature conversion equation parameters
    /// that are needed on the runtime processing side.
    /// </summary>
    /// <param name="newEmissivity"></param>
    /// <param name="newBGTemp"></param>
    /// <param name="newTransmissivity"></param>
    /// <param name="keylist"></param>
    /// <param name="y_to_temperature_dataTables"></param>
    /// <param name="pixel_yData_full"></param>
    /// <param name="pixel_temperature_data_full"></param>
    /// <param name="curve_yData_full"></param>
    /// <param name="curve_temperature_data_full"></param>
    /// <param name="curveSegmentSets"></param>
    public void ComputeTemperatureDataLoop (
                                           double[] newEmissivity, double[] newBGTemp, double[] newTransmissivity, 
                                           out Dictionary<int,string> keylist,
                                           out Dictionary<string, float[]> y_to_temperature_dataTables,
                                           out Dictionary<string, double[]> pixel_yData_full,
                                           out Dictionary<string, double[]> pixel_temperature_data_full,
                                           out Dictionary<string, double[]> curve_yData_full,
                                           out Dictionary<string, double[]> curve_temperature_data_full,
                                           out Dictionary<string,CurveSegmentSet> curveSegmentSets)
    {
      CalibrationInfo localCalData                                = FrameDataProvider.CalData;
      keylist                                                     = new Dictionary<int, string>(); 
      y_to_temperature_dataTables                                 = new Dictionary<string, float[]>(); 
      pixel_yData_full                                            = new Dictionary<string, double[]>(); 
      pixel_temperature_data_full                                 = new Dictionary<string, double[]>(); 
      curve_yData_full                                            = new Dictionary<string, double[]>(); 
      curve_temperature_data_full                                 = new Dictionary<string, double[]>(); 
      Dictionary<string, double[][]> curveDictionarySet           = new Dictionary<string, double[][]>();

      curveSegmentSets                                            = new Dictionary<string,CurveSegmentSet>();
      CurveSegmentSet localCurveSegmentSet                        = null;
      for (int i = 0; i < newEmissivity.Length; i++)
      {
        string iTableKey                                          = i.ToString("0");
        // The cache is cleared and the frame re-rendered so that PixelYToTemperatureLookupCache
        // reflects this sweep point's emissivity, background and transmissivity rather than an
        // earlier one.
        FrameDataProvider.ClearFrameCache ();
        FrameDataProvider.EBTInfo.SetEmissivity (newEmissivity[i]);
        FrameDataProvider.EBTInfo.SetBackgroundTemp(newBGTemp[i],TemperatureUnit.C);
        FrameDataProvider.EBTInfo.SetTransmissionCorrectionCoefficient((float) newTransmissivity[i]);
        FrameDataProvider.GetIRDataFrameForSingleFrame(0);

        Dictionary<string,float[]> pixelYToTemperatureLookupCache = FrameDataProvider.PixelYToTemperatureLookupCache;
        foreach (string key in pixelYToTemperatureLookupCache.Keys)
        {
          // We will have many duplicate entries to deal with here since many of the parameters are being
          // held constant in our spanning of the parameter space
          // Keep the data cache mechanism to prevent wasted calculations
          if (!curveDictionarySet.ContainsKey(key))
          {
            string tablekey                                                      = iTableKey;
            keylist.Add(i,key);
            float[] y_to_temperature_data                                        = pixelYToTemperatureLookupCache[key];
            y_to_temperature_dataTables.Add (tablekey,y_to_temperature_data);
            int subrange_length                                                  = y_to_temperature_data.Length;
            double[] ydata_full                                                  = null;
            double[] temperature_data_full                                       = null;
            double[] curve_ydata_full                                            = null;
            double[] curve_temperature_data                                      = null;
            double[][] coefficients                                              = null;
            ProcessRangeData(y_to_temperature_data, localCalData, out ydata_full, out temperature_data_full, 
              out curve_ydata_full, out curve_temperature_data, out coefficients);

            pixel_yData_full.Add (tablekey,ydata_full);
            pixel_temperature_data_full.Add (tablekey,temperature_data_full);

            curve_yData_full.Add (tablekey,curve_ydata_full);
            curve_temperature_data_full.Add (tablekey,curve_temperature_data);

            curveDictionarySet.Add (key,coefficients);
          }
        }
      } // End For i

      int failureCount                                              = 0;
      foreach (string key in curveDictionarySet.Keys)
      {
        double[][] coefficients                                     = curveDictionarySet[key];
        // get full calibration range to determine if the curve segment set
        // is usable
        double fullRangeMinTemperatureC                             = localCalData.GetDisplayRangeMinTemp(TemperatureUnit.C);
        double fullRangeMaxTemperatureC                             = localCalData.GetDisplayRangeMaxTemp(TemperatureUnit.C);
        if (coefficients == null)
        {
          failureCount                                             += 1;
          continue;
        }

        string[] tokens                                            = key.Split(new char[] {';',','});
        // Keys are split on ';' and ','. Field 0 is emissivity in percent, field 2 is background
        // temperature in °C, and field 3 is transmissivity in percent, so "95;x;20,80" becomes
        // 0.95, 20 °C and 0.80. Field 1 is ignored.
        double emissivity                                          = double.Parse(tokens[0]) / 100.0f;
        double bgTempCelsius                                       = double.Parse(tokens[2]);
        double transmissivity                                      = double.Parse(tokens[3]) / 100.0f;

        localCurveSegmentSet                                        = new CurveSegmentSet();
        localCurveSegmentSet.emissivity                             = emissivity;
        localCurveSegmentSet.bgTempCelsius                          = bgTempCelsius;
        localCurveSegmentSet.transmissivity                         = transmissivity;
        double curveSegmentSetMinTemperature                        = double.MaxValue;
        double curveSegmentSetMaxTemperature                        = double.MinValue;

        // Decode coefficients row to make a CurveSegmentStructure
        int numberOfSegments                                        = coefficients.GetLength(0);
        for (int i = 0; i < numberOfSegments; i++)
        {
          CurveSegment curveSegment                                 = new CurveSegment();
          localCurveSegmentSet.curves.Add(curveSegment);
          double y_min                                              = Math.Round(coefficients[i][2],0);
          double y_max                                              = Math.Round(coefficients[i][3],0);
          curveSegment.y_min                                        = (int) y_min;
          curveSegment.y_max                                        = (int) y_max;
          curveSegment.subrangeMinTemperatureCelsius                = coefficients[i][0];
          curveSegment.subrangeMaxTemperatureCelsius                = coefficients[i][1];

          // Track the min and max values encountered here.
          curveSegmentSetMinTemperature                             = Math.Min (curveSegment.subrangeMinTemperatureCelsius, curveSegmentSetMinTemperature);
          curveSegmentSetMaxTemperature                             = Math.Max (curveSegment.subrangeMaxTemperatureCelsius, curveSegmentSetMaxTemperature);
          
          // The fit's ascending coefficients [4],[5],[6] are reversed so that rangeValues holds
          // c2, c1, c0. The JSON dump relies on this when it labels entries C2, C1, C0.
          curveSegment.rangeValues[0]                               = coefficients[i][6];
          curveSegment.rangeValues[1]                               = coefficients[i][5];
          curveSegment.rangeValues[2]                               = coefficients[i][4];
        }
        // A set is kept only if its segments together span at least the full display range.
        // Otherwise it counts as a failure, just like a set with no coefficients.
        if ((curveSegmentSetMinTemperature <= fullRangeMinTemperatureC) && (curveSegmentSetMaxTemperature >= fullRangeMaxTemperatureC))
        {
          curveSegmentSets.Add(key,localCurveSegmentSet);
        }
        else
        {
          failureCount                                             += 1;
        }
      } // End forach

      // We don't want to proceed with a curve file generated for which we don't have most coefficient sets.
      double percentCurveSegmentSetsFailed                         = 100.0f * curveSegmentSets.Count / (curveSegmentSets.Count + failureCount);
      if (percentCurveSegmentSetsFailed <= 70.0f)
      {
        throw new ArgumentException("Inadequate data samples for complete conversion!");
      }
    }


    /// <summary>
    /// Linear search for a temperature value given a yValue.
    /// </summary>
    /// <param name="yValue"></param>
    /// <param name="pixel_yData"></param>
    /// <param name="pixel_temperature_data"></param>
    /// <returns></returns>
    public double FindTemperatureValueForYValue (double yValue, double[] pixel_yData, double[] pixel_temperature_data)
    {
      double yIndex                                           = double.NaN;
      for (int i = 0; i < pixel_yData.Length; i++)
      {
        // This is an exact floating-point match. If nothing matches, the result is NaN.
        if (pixel_yData[i] == yValue)
        {
          yIndex                                              = pixel_temperature_data[i];
          break;
        }
      }
      return yIndex;
    }


    /// <summary>
    /// Converts our temporary in-memory curveSegment representation to human readable .json string data
    /// </summary>
    /// <param name="curveSegments"></param>
    /// <returns></returns>
    public StringBuilder DumpCurveTableJson (Dictionary<string,CurveSegmentSet> curveSegments)
    {
      StringBuilder sb                                        = new StringBuilder();
      sb.AppendLine ("[ ");
      foreach (string key in curveSegments.Keys)
      {
        CurveSegmentSet curveSegmentSet                       = curveSegments[key];

        sb.AppendLine("{ ");
        sb.Append("{ \"emissivity\": ");
        sb.Append(curveSegmentSet.emissivity.ToString("0.00"));
        sb.Append(", \"bgTemp\": ");
        sb.Append(curveSegmentSet.bgTempCelsius.ToString("0"));
        sb.Append(", \"transmissivity\": ");
        sb.Append(curveSegmentSet.transmissivity.ToString("0.00"));
        sb.Append(" }, ");
        sb.AppendLine("[ ");
        for (int i = 0; i < curveSegmentSet.curves.Count; i++)
        {
          sb.Append("{ \"startYValue\": ");
          sb.Append(curveSegmentSet.curves[i].y_min.ToString("0"));
          sb.Append(", \"endYValue\": ");
          sb.Append(curveSegmentSet.curves[i].y_max.ToString("0"));
          sb.Append(", \"startTempC\": ");
          sb.Append(curveSegmentSet.curves[i].subrangeMinTemperatureCelsius.ToString("0.0"));
          sb.Append(", \"endTempC\": ");
          sb.Append(curveSegmentSet.curves[i].subrangeMaxTemperatureCelsius.ToString("0.0"));
          double[] rangeValues = curveSegmentSet.curves[i].rangeValues.ToArray();
          // We want to print them largest to smallest in c2, c1, c0 order
          for (int j = 0; j < rangeValues.Length; j++)
          {
            // Indexes 0, 1, 2 are labelled C2, C1, C0, matching the reversed order stored in
            // rangeValues. The output is not strict JSON: it ends with trailing commas and uses an
            // object followed by an array.
            sb.Append(", \"C" + (2 - j).ToString("0") + "\": " + rangeValues[j].ToString());
          }
          sb.AppendLine(" },");
        }
        
        sb.AppendLine(" ]},");
      }
      sb.Append(" ]");
      return sb;
    }


    /// <summary>
    /// Uses our in-memory representation of curve segments and exports it in the proper format
    /// for digestion by the ISGUIDE2 mobile development device.
    /// </summary>
    /// <param name="bw"></param>
    /// <param name="curveSegments"></param>
    /// <returns></returns>
    public bool DumpCurveTableBinary(EndianBinaryWriter bw, Dictionary<string, CurveSegmentSet> curveSegments)
    {
      foreach(CurveSegmentSet curveSegmentSet in curveSegments.Values)
      {
        // The record layout is: emissivity byte (percent), Int16 background in tenths of °C,
        // transmissivity byte (percent), segment count byte, then per segment UInt16 y_min and
        // y_max, float min and max temperatures, and three float coefficients c2, c1, c0. The
        // emissivity is rounded to the nearest percent; the other casts truncate. More than 255
        // segments wraps.
        bw.Write((byte) Math.Round(100.0f * curveSegmentSet.emissivity));
        // For example, 50 °C is written as 500. This range fits easily in Int16.
        bw.Write((Int16)Math.Round(10 * curveSegmentSet.bgTempCelsius));
        bw.Write((byte)(100.0f * curveSegmentSet.transmissivity));

        int numberOfSegments = curveSegmentSet.curves.Count;
        bw.Write ((byte) numberOfSegments);
        for (int i = 0; i < numberOfSegments; i++)
        {
          bw.Write ((UInt16) curveSegmentSet.curves[i].y_min);
          bw.Write ((UInt16) curveSegmentSet.curves[i].y_max);
          bw.Write ((float) curveSegmentSet.curves[i].subrangeMinTemperatureCelsius);
          bw.Write ((float) curveSegmentSet.curves[i].subrangeMaxTemperatureCelsius);
          double[] rangeValues = curveSegmentSet.curves[i].rangeValues.ToArray ();
          for (int j = 0; j < rangeValues.Length; j++)
          {
            bw.Write ((float)rangeValues[j]);
          }
        }
      }
      return true;
    }


    /// <summary>
    /// After computing our version of the curve segment coefficients, we
    /// need to be able to figure out at which pixelY value transitions between
    /// curve segments occur. 
    /// 
    /// This function accomplishes this by computing the temperature for each pixel_y value
    /// between the first and last segment boundaries, producing a table that
    /// can be used on the export side as well as to generate compliant .ismd3 files.
    /// </summary>
    /// <param name="coefficients"></param>
    /// <param name="minY"></param>
    /// <param name="maxY"></param>
    /// <returns></returns>
    public double[] ComputeYToTemperatureTable (double[][] coefficients, out double minY, out double maxY)
    {
      int index                     = 0;
      // These first reads are overwritten below, and only minY, maxY and the segment-0 terms
      // matter. Index 2 is a y value, not a coefficient, despite the name c2.
      double c0                     = coefficients[index][0];
      double c1                     = coefficients[index][1];
      double c2                     = coefficients[index][2];
      double y_min                  = coefficients[index][2];
      double y_max                  = coefficients[index][3];
      minY                          = (int) coefficients[0][2];
      // maxY is one past the last segment's final y value, so the table covers minY..maxY-1
      // inclusive and has maxY - minY entries. For example, segments spanning 1200..5400 give 4201
      // entries.
      maxY                          = 1 + (int) coefficients[coefficients.GetLength(0) - 1][3];
      double[] coefficientSet       = new double[coefficients[index].Length - 4];
      Array.Copy(coefficients[index],4,coefficientSet,0,coefficientSet.Length);


      double[] results              = new double[(int)(maxY - minY)];
      int numberOfSegments          = coefficients.GetLength(0);
      int segmentIndex              = 0;
      c0                            = coefficients[segmentIndex][0];
      c1                            = coefficients[segmentIndex][1];
      c2                            = coefficients[segmentIndex][2];
      y_max                         = coefficients[segmentIndex][3];
      var constantCoeff             = coefficients[segmentIndex][4];
      var linearCoeff               = coefficients[segmentIndex][5];
      var quadraticCoeff            = coefficients[segmentIndex][6];

      // B was B-naught but the extra number two computations were made part of
      // the cached values.
      // B2N
      double B2N                    = linearCoeff * linearCoeff;  
      // C1
      double C1                     = -linearCoeff;
      // C1N
      double C1N                    = quadraticCoeff*2.0d;
      // C2
      double C2                     = 4.0 * quadraticCoeff;
      // C2N
      double C2N                    = B2N - (C2 * constantCoeff);

      for (int i =(int)minY; i < (int)maxY; i++)
      {
        try
        {
          // Magic code to detect when we we hit a segment transition
          while (i > y_max)
          {
            segmentIndex++;
            if (segmentIndex >= numberOfSegments)
            {
              break;
            }
            c0                  = coefficients[segmentIndex][0];
            c1                  = coefficients[segmentIndex][1];
            c2                  = coefficients[segmentIndex][2];
            y_max               = coefficients[segmentIndex][3];
            constantCoeff       = coefficients[segmentIndex][4];
            linearCoeff         = coefficients[segmentIndex][5];
            quadraticCoeff      = coefficients[segmentIndex][6];

            B2N                    = linearCoeff * linearCoeff;  
            C1                     = -linearCoeff;
            C1N                    = quadraticCoeff*2.0d;
            C2                     = 4.0 * quadraticCoeff;
            C2N                    = B2N - (C2 * constantCoeff);
          }
          // Inverts y = a + b*T + c*T^2 for T with the positive root, T = (-b + sqrt(b^2 - 4c(a -
          // y))) / 2c. C2N + C2*i expands to b^2 - 4c*a + 4c*y. For example, a=100, b=10, c=0.5,
          // y=150 gives (-10 + sqrt(100 - 200 + 300)) / 1 = 4.14.
          var xx                   = (C1 + (double) Math.Sqrt (C2N + C2*i)) / C1N;
          // Curve set data tables can contain NaN values. These have to be handled
          // specifically because the reversion won't work properly with NaN data values.
          if (double.IsNaN (xx)) 
          {
            // Fall back to the segment's minimum temperature.
            xx                    = c0;
          }
          results[i - (int) minY]   = xx;
        }
        catch (Exception)
        {
        }
      }
      return results;
    }


    /// <summary>
    /// Filters out all points that aren't of use. Only data points that generate a unique yValue
    /// data point relationship is required to build our curves.
    /// </summary>
    /// <param name="minRangeValue"></param>
    /// <param name="maxRangeValue"></param>
    /// <param name="rangeData"></param>
    /// <param name="newDomainData"></param>
    /// <param name="newRangeData"></param>
    /// <returns></returns>
    public bool FilterDuplicatesOut(double minRangeValue, double maxRangeValue, float[] rangeData, 
                                    out double[] newDomainData, out double [] newRangeData)
    {
      bool results                           = true;
      int validValues                        = 0;
      int leftBound                          = 0;
      // The loop stops at Length-3 so that rangeData[i+1] is always in bounds. The last two table
      // entries are never kept. With fewer than 3 entries, nothing is kept.
      int rightBound                         = rangeData.Length - 2;
      double[] keepDomainValues              = new double[rangeData.Length];
      double[] keepRangeValues               = new double[rangeData.Length];
      int NaNValues                          = 0;
      int outOfBoundsValues                  = 0;
      for (int i = leftBound; i < rightBound; i++)
      {
        double datum                         = rangeData[i];
        if (double.IsNaN(datum))
        {
          NaNValues++;
          continue;
        }
        if ((datum < minRangeValue) || (datum > maxRangeValue))
        {
          outOfBoundsValues++;
          continue;
        }
        // NaN and out-of-range entries are dropped before rounding. A NaN right neighbour makes
        // the difference NaN, so the comparison fails and the entry is dropped.
        datum                               = (float) Math.Round(datum,8);
        float datumRight                    = (float) Math.Round(rangeData[i+1],8);
        // An entry is kept only if the next entry differs by more than 0.001, so only the last
        // entry of each flat run survives. The kept domain value is the table index, which is the
        // pixel y value.
        if (Math.Abs(datum - datumRight) > 0.001)
        {
          keepDomainValues[validValues]     = i;
          keepRangeValues [validValues]     = datum;
          validValues++;
        }
      }
      newDomainData                         = new double[validValues];
      newRangeData                          = new double[validValues];
      Array.Copy (keepDomainValues,0,newDomainData,0,validValues);
      Array.Copy (keepRangeValues,0,newRangeData,0,validValues);
      return results;
    }


    /// <summary>
    /// This function simply emulates the temperature conversion operation that the
    /// ISGUIDE2 device will ultimately have to make. It looks up the temperature
    /// value as a function of the input pixelY value.
    /// </summary>
    /// <param name="yValue"></param>
    /// <param name="coefficients"></param>
    /// <returns></returns>
    private double ComputeTemperatureFromPixelValue (double yValue, double[][] coefficients)
    {
      // Returned unchanged when yValue is outside every segment.
      double results     = -274.15;
      for (int i = 0; i < coefficients.GetLength(0); i++)
      {
        double y_min     = coefficients[i][2];
        double y_max     = coefficients[i][3];

        // The upper bound is the next segment's last y value, not this segment's, so overlapping
        // segments resolve to the lowest one that matches. The last segment's own bound is
        // exclusive.
        if (i < coefficients.GetLength(0) - 1)
        {
          y_max          = coefficients[i+1][3];
        }
        
        if ((yValue >= y_min) && (yValue < y_max))
        {
          // Coefficient parsing yields
          // 0.. Min Temp of Curve Segment
          // 1 .. Max Temp of Curve Segment
          // 2 .. Min Y value
          // 3 .. Max Y Value
          // 4.. 0'th
          // 5.. 1'st
          // 6.. 2'nd
          double c0  = coefficients[i][0];
          double c1  = coefficients[i][1];
          // Isolate to get the degree c0... c1 computations.
          double[] localCoefficients = new double[coefficients[i].Length - 4];
          Array.Copy(coefficients[i],4,localCoefficients,0,localCoefficients.Length);
          results = 0.0d;
          // Horner evaluation of the ascending coefficients, giving a + b*y + c*y^2. This
          // evaluates the polynomial at y directly and does not invert it.
          for (int j = localCoefficients.Length - 1; j >= 0; j--)
          {
            results  = results * yValue + localCoefficients[j];
          }
          break;
        }
      }
      return results;
    }


    /// <summary>
    /// Fills in the calibration range limits for Gemini imagers that don't store them,
    /// based on the camera calibration method, and rebuilds the calibration data.
    /// </summary>
    /// <param name="cdUpdateable"></param>
    private void FixupCalibrationData (IRCalData_Gemini cdUpdateable)
    {
      CALIBRATION_RANGE_INFO_VGPB curveSegmentData      = null;
      CALIBRATION_DATA_VGPB rangeData                   = DictionaryBufferHelpers.GetCalibrationData_Gemini (_origSourceData);
      // With no ranges stored, one is added so index 0 always exists to receive the limits.
      if (rangeData.calRangesInfo.Count == 0)
      {
        curveSegmentData                                = new CALIBRATION_RANGE_INFO_VGPB ();
        rangeData.calRangesInfo.Add (curveSegmentData);
      }
      else
      {
        curveSegmentData                                = rangeData.calRangesInfo[0];
      }
      curveSegmentData.calRangeIndex                  = 0;

      switch (rangeData.cameraCalibrationMethod)
      {
          case TI_CALIBRATION_METHOD.TI_CAL_METHOD_REX_RESERVED_3:
          case TI_CALIBRATION_METHOD.TI_CAL_METHOD_REX_RESERVED_4:
          case TI_CALIBRATION_METHOD.TI_CAL_METHOD_REX_RESERVED_5:
          case TI_CALIBRATION_METHOD.TI_CAL_METHOD_REX_RESERVED_6:
          case TI_CALIBRATION_METHOD.TI_CAL_METHORD_RAPTOR_DISTANCE_EMISS_BG_TRANSMISSIVITY_2:
          case TI_CALIBRATION_METHOD.TI_CAL_METHORD_RAPTOR_DISTANCE_EMISS_BG_TRANSMISSIVITY_3:
            curveSegmentData.calRangeMaxTempC             = ( float ) 400.0;
            curveSegmentData.calRangeMinTempC             = ( float ) -10.0;
            curveSegmentData.maxDisplayableTempC          = ( float ) 405.0;
            curveSegmentData.minDisplayableTempC          = ( float ) -30.0;
            break;

          case TI_CALIBRATION_METHOD.TI_CAL_METHOD_REX_DISTANCE:
          case TI_CALIBRATION_METHOD.TI_CAL_METHOD_REX_DISTANCE_EMISS_BG_TRANSMISSIVITY:
          case TI_CALIBRATION_METHOD.TI_CAL_METHOD_REX_DISTANCE_EMISS_BG_TRANSMISSIVITY_2:
            curveSegmentData.calRangeMaxTempC             = (float) 150.0;
            curveSegmentData.calRangeMinTempC             = (float) -10.0;
            curveSegmentData.maxDisplayableTempC          = (float) 155.0;
            curveSegmentData.minDisplayableTempC          = (float) -30.0;
            break;

          case TI_CALIBRATION_METHOD.TI_CAL_METHORD_DAYTONA_DISTANCE_EMISS_BG_TRANSMISSIVITY_2:
          case TI_CALIBRATION_METHOD.TI_CAL_METHORD_DAYTONA_DISTANCE_EMISS_BG_TRANSMISSIVITY_3:
          case TI_CALIBRATION_METHOD.TI_CAL_METHORD_DAYTONA_DISTANCE_EMISS_BG_TRANSMISSIVITY_4:
          case TI_CALIBRATION_METHOD.TI_CAL_METHORD_DAYTONA_DISTANCE_EMISS_BG_TRANSMISSIVITY_5:
          case TI_CALIBRATION_METHOD.TI_CAL_METHORD_DAYTONA_DISTANCE_EMISS_BG_TRANSMISSIVITY_6:
          case TI_CALIBRATION_METHOD.TI_CAL_METHORD_DAYTONA_DISTANCE_EMISS_BG_TRANSMISSIVITY_7:
          case TI_CALIBRATION_METHOD.TI_CAL_METHORD_DAYTONA_DISTANCE_EMISS_BG_TRANSMISSIVITY_8:

          // These variants focus on Tis55, Tis75 cameras
          case TI_CALIBRATION_METHOD.TI_CAL_METHOD_TIS75:
          case TI_CALIBRATION_METHOD.TI_CAL_METHOD_TIS75_EMISS_BG_FIX_1:
          case TI_CALIBRATION_METHOD.TI_CAL_METHOD_TIS75_SPARE_1:
          case TI_CALIBRATION_METHOD.TI_CAL_METHOD_TIS75_SPARE_2:
          case TI_CALIBRATION_METHOD.TI_CAL_METHOD_TIS75_SPARE_3:
          case TI_CALIBRATION_METHOD.TI_CAL_METHOD_TIS75_SPARE_4:
          case TI_CALIBRATION_METHOD.TI_CAL_METHOD_TIS75_SPARE_5:

          case TI_CALIBRATION_METHOD.TI_CAL_METHOD_TIS55:
          case TI_CALIBRATION_METHOD.TI_CAL_METHOD_TIS55_EMISS_BG_FIX_1:
          case TI_CALIBRATION_METHOD.TI_CAL_METHOD_TIS55_SPARE_1:
          case TI_CALIBRATION_METHOD.TI_CAL_METHOD_TIS55_SPARE_2:
          case TI_CALIBRATION_METHOD.TI_CAL_METHOD_TIS55_SPARE_3:
          case TI_CALIBRATION_METHOD.TI_CAL_METHOD_TIS55_SPARE_4:
          case TI_CALIBRATION_METHOD.TI_CAL_METHOD_TIS55_SPARE_5:
            curveSegmentData.calRangeMaxTempC             = (float) 550.0;
            curveSegmentData.calRangeMinTempC             = (float) -10.0;
            curveSegmentData.maxDisplayableTempC          = (float) 555.0;
            curveSegmentData.minDisplayableTempC          = (float) -30.0;
            break;

          // These methods and unknown ones get no temperature limits, so the range maximum stays
          // as loaded.
          case TI_CALIBRATION_METHOD.TI_CAL_METHOD_REX_RESERVED_7:
          break;

          case TI_CALIBRATION_METHOD.TI_CAL_METHOD_REX_RESERVED_8:
          break;

        default:
          break;
      }
      curveSegmentData.minManualPaletteSpanDegreesC         = 1.0f;
      curveSegmentData.minAutoPaletteSpanDegreesC           = 2.0f;
      curveSegmentData.maxCalRangeIndex                     = 0;
      // Calibration data is rebuilt from the patched record. The calling code then reads ImageInfo
      // and FrameDataProvider using this new CalData.
      _calData = IRCalData_Factory.New(rangeData);
    }


    /// <summary>
    /// Fits piecewise quadratic curve segments relating pixel y values and temperatures
    /// for the given y to temperature lookup table.
    /// </summary>
    /// <param name="y_to_temperature_data"></param>
    /// <param name="calData"></param>
    /// <param name="ydata_full"></param>
    /// <param name="temperature_data_full"></param>
    /// <param name="curve_ydata_full"></param>
    /// <param name="curve_temperature_data_full"></param>
    /// <param name="curve_coefficients"></param>
    /// <returns></returns>
    public bool ProcessRangeData (
      float[] y_to_temperature_data, CalibrationInfo calData,
      out double[] ydata_full, out double[] temperature_data_full, 
      out double[] curve_ydata_full, out double[] curve_temperature_data_full, 
      out double[][] curve_coefficients)
    {
      int i;
      int polynomialDegree                                    = 2;
      int subrange_length                                     = 0;


      int temperature_delta;
      List<double[]> tempcoeff                                = new List<double[]>();

      double calRangeMinC                                     = calData.GetDisplayRangeMinTemp(TemperatureUnit.C);
      double calRangeMaxC                                     = calData.GetDisplayRangeMaxTemp(TemperatureUnit.C);


      int which_temperature_range                             = 0;
      double[] desiredRange                                   = TemperatureRangeList[which_temperature_range];

      double ditchRange                                       = desiredRange[1] - desiredRange[0];

      FilterDuplicatesOut(calRangeMinC,calRangeMaxC,y_to_temperature_data, out ydata_full, out temperature_data_full);
      
      // NaN if every table entry is NaN or the table is empty.
      double pixelRangeMin                                    = y_to_temperature_data.Where(value => !float.IsNaN(value)).DefaultIfEmpty(float.NaN).Min();
      subrange_length                                         = 0;
      if (ydata_full != null)
      {
        subrange_length = ydata_full.Length;
      }
      if (subrange_length == 0)
      {
        curve_temperature_data_full                               = null;
        curve_ydata_full                                          = null;
        curve_coefficients                                        = null;
      }
      else
      {
        // Make a new curve set every time we have a spanning range larger than the next temperature range.
        // 5% miss factor in unioning the curve data ranges is acceptable.
        double ydata_min                                      = temperature_data_full[0];
        double ydata_max                                      = temperature_data_full[subrange_length - 1];
        int startIndex                                        = 0;
        double subrange_testValue                             = ydata_min;
        while ((subrange_testValue < ydata_max))
        {
          // This test is flawed. We'll have a nice color transition at the boundary but
          // a break in the data points trying to map pixelYValues to temperature.
          while (subrange_testValue > desiredRange[1])
          {
            which_temperature_range                           = which_temperature_range + 1;
            desiredRange                                      = TemperatureRangeList[which_temperature_range];
            ditchRange                                        = desiredRange[1] - desiredRange[0];
          }

          // Assume select a set of range in the .02 span range above this stopping criteria and
          // assume we're good
          int subRange_startIndex                             = startIndex;
          // Compute the remaining available subrange of pixel_y values. If they fall short, we want
          int subRange_endIndex                               = subRange_startIndex + 1;

          // Optimized to minimize runtime.
          for (i = startIndex; i < ydata_full.Length - 1; i++)
          {
            // Make sure we have enough value to represent the 10 degC change we want to represent
            if (ydata_max - temperature_data_full[subRange_endIndex] < 5.0f)
            {
              subRange_endIndex               = subrange_length - 1;
              break;
            }
            if (temperature_data_full[subRange_endIndex] >= (subrange_testValue + ditchRange))
            {
              break;
            }
            subRange_endIndex               = subRange_endIndex + 1;
          }

          temperature_delta                                   = subRange_endIndex - subRange_startIndex;
          // A quadratic fit needs at least 3 points, so short segments are widened.
          if (temperature_delta < 3)
          {
            subRange_endIndex                               += 3 - temperature_delta;
            temperature_delta                                = subRange_endIndex - subRange_startIndex;
          }
          // Within 4 points of the end, the segment absorbs the rest of the data.
          if (subRange_endIndex + 4 > ydata_full.Length)
          {
            subRange_endIndex                                 = ydata_full.Length;
            temperature_delta                                 = subRange_endIndex - subRange_startIndex;
          }
          if (temperature_delta < 3)
          {
            break;
          }

          double[] subrange_ydata                             = new double[temperature_delta];
          double[] subrange_temperature_data                  = new double[temperature_delta];
          Array.Copy (ydata_full,subRange_startIndex,subrange_ydata,0,temperature_delta);
          Array.Copy (temperature_data_full,subRange_startIndex,subrange_temperature_data,0,temperature_delta);
          // Fit.Polynomial takes (x, y, order), so x is temperature and y is pixel value: the fit
          // gives pixel value as a quadratic in temperature, coefficients in ascending order c0,
          // c1, c2. ComputeYToTemperatureTable inverts this with the quadratic formula, so
          // swapping the argument order would break that inversion.
          double[] coeff                                      = MathNet.Numerics.Fit.Polynomial(subrange_temperature_data, subrange_ydata,polynomialDegree, DirectRegressionMethod.QR);
          // Row layout: [0] range min temp, [1] range max temp, [2] first y, [3] last y,
          // [4..4+n-1] ascending coefficients, then the temperature range index. With degree 2
          // that is 8 entries, and callers read indexes 4 to 6 as c0, c1, c2.
          double[] new_row                                    = new double[coeff.Length + 5];
          new_row[0]                                          = desiredRange[0];
          new_row[1]                                          = desiredRange[1];
          new_row[2]                                          = subrange_ydata[0];
          new_row[3]                                          = subrange_ydata[temperature_delta-1];

          Array.Copy(coeff,0,new_row,4,coeff.Length);
          // Include by convention the domain validation index at this point
          new_row[4+coeff.Length]                             = which_temperature_range;
          tempcoeff.Add(new_row);

          StringBuilder sb                                    = new StringBuilder();
          // Pick up the degC
          for (int j = 0; j < new_row.Length; j++)
          {
            sb.Append(new_row[j].ToString("0.00000000000") + ", ");
          }
          // force reevaluation of which_temperature_range by setting value to
          // previous value.
          startIndex                    = subRange_endIndex-1;
          if (startIndex >= ydata_full.Length)
          {
            break;
          }
          subrange_testValue                    = temperature_data_full[startIndex];

          // Every segment after the first moves on to the next range even if its data spans less.
          // Running past the list ends fitting, which can leave high temperatures uncovered.
          which_temperature_range                             = which_temperature_range + 1;
          if (which_temperature_range >= TemperatureRangeList.Count)
          {
            break;
          }
          desiredRange                                        = TemperatureRangeList[which_temperature_range];
          ditchRange                                          = desiredRange[1] - desiredRange[0];
        }

        if (tempcoeff.Count == 0)
        {
          curve_temperature_data_full                         = null;
          curve_ydata_full                                    = null;
          curve_coefficients                         = null;
        }
        else
        {
          double minY;
          double maxY;
          curve_coefficients                                  = tempcoeff.ToArray();
          curve_temperature_data_full                         = ComputeYToTemperatureTable (curve_coefficients, out minY, out maxY);
          curve_ydata_full                                    = new double[(int) maxY - (int) minY];
          for (i = (int) minY; i < (int) maxY; i++)
          {
            curve_ydata_full[i - (int) minY]                  = i;
          }
        }
      }
      return true;
    }


    public class CurveSegmentSet
    {
      public int subrangeID                                   = 0;
      public double emissivity                                = 1.0f;
      public double bgTempCelsius                             = -273.15f;
      public double transmissivity                            = 1.0f;
      public List<CurveSegment> curves                        = new List<CurveSegment>();
    }


    public class CurveSegment 
    {
      public int y_min                                       = 0;
      public int y_max                                       = 0;
      public double subrangeMinTemperatureCelsius            = -273.15f;
      public double subrangeMaxTemperatureCelsius            = -273.15f;
      public double[] rangeValues                            = new double[3];
    }
  }
}
