/*
 * Wraps a radiometric thermal image as a bindable view model. At construction it reads calibration
 * (emissivity, background temperature, transmission), palette, saturation, temperature span and
 * alarm settings from the image. Its property setters push edits back into the image and re-render
 * a WPF preview. The full constructor runs LoadFile, which sets IrImg, then dew-point setup,
 * SetInitParameters and InitializeSource, all while _isInitialLoad stops rendering; it renders
 * once when setup is done. Markers are mirrored both ways and matched by name: GetMarkersFromIsi
 * and GetUserDefinedMarkers build model markers from the image's child markers, while the
 * collection and shape-change handlers write model edits back into the image.
 */
namespace ZenmeRex.ModelEntities.ThermalImaging.Plugin.Models
{
  using System;
  using System.Collections.Generic;
  using System.Collections.Specialized;
  using System.ComponentModel;
  using System.Drawing;
  using System.Drawing.Drawing2D;
  using System.Drawing.Imaging;
  using System.IO;
  using System.Linq;
  using System.Runtime.InteropServices;
  using System.Windows;
  using System.Windows.Interop;
  using System.Windows.Media;
  using System.Windows.Media.Imaging;
  using System.Windows.Threading;

  using ZenmeRex.Language;
  using ZenmeRex.Logger;
  using ZenmeRex.ModelEntities.Measurements;
  using ZenmeRex.ModelEntities.ReportGeneration.Default;
  using ZenmeRex.ModelEntities.ThermalImaging.Plugin.Common;
  using ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers;
  using ZenmeRex.ModelEntities.ThermalImaging.Plugin.Models.Interface;
  using ZenmeRex.Utils;

  using Selmetra.Thermography.IRAccess;
  using Selmetra.Thermography.IRAccess.ProtocolBuffers;
  using Selmetra.Thermography.SmartView.Components;
  using Selmetra.Thermography.SmartView.OpenAccessPlugIn;

  using Marker = Selmetra.Thermography.SmartView.Components.Marker;

  public class IsiImageSourceModel : IrImageSourceModel, IIsiImageSourceModel
  {
    /// <summary>
    /// Severity text that HandleSeverityValue maps to SeverityType.Normal. It is needed because
    /// this text is not an enum member name and would not parse.
    /// </summary>
    private const string Noproblemfound = "No problem found";

    private const int IMAGE_ANGLE = 0; // 0 degree for image, roi angle displayed is inverse of image angle

    /// <summary>
    /// Upper limit used by GetBoundValue when clamping BlendingLevel; the lower limit is 0.
    /// </summary>
    private static int MAX_BLENDING_VALUE = 255;

    /// <summary>
    /// True only while the full constructor runs. UpdateFormStillFrame returns at once while it is
    /// set, so the many setters called during setup do not each build a preview bitmap.
    /// </summary>
    private bool _isInitialLoad;
    /// <summary>
    /// Common attributes cast from the image's loadable object in InitializeSource. It supplies the
    /// isotherm colour, the sensor size for Width and Height, and the file markers used by
    /// GetMatchingFileMarker.
    /// </summary>
    private IRImageCommonAttributes _attributes;
    /// <summary>
    /// The image viewed as a radiometric palette. SetRadiometricPalette assigns it only when the
    /// image implements the interface, and later code reads palette limits, allowed schemes and the
    /// saturation type from it.
    /// </summary>
    private IRadiometricPalette _radiometricPalette;
    /// <summary>
    /// Standard hot, cold, centre-point and centre-box markers found among the image's child
    /// images, keyed by type. FillStandardMarkers rebuilds it and GetMarkersFromIsi reads it;
    /// Dictionary.Add throws if two children of the same standard type appear.
    /// </summary>
    private Dictionary<IR_MARKER_TYPE, Marker> _standardMarkersMap;
    /// <summary>
    /// Colour schemes the image allows, keyed by scheme id. InitializeSource keeps only the
    /// palettes of AllPalettes whose scheme number is a key here.
    /// </summary>
    private IDictionary<int, PaletteColorScheme> _allowedColorSchemes;

    private ImageSource _source;

    /// <summary>
    /// The three calibration fields hold the values returned by the image's EBT setters or getters,
    /// not the raw input, so a binding shows what the image actually accepted.
    /// </summary>
    private double _emissivity;
    private double _backgroundTemp;
    /// <summary>
    /// Held as a percentage from 0 to 100; the image itself stores a 0 to 1 coefficient.
    /// </summary>
    private double _transmission;
    private ImageSourcePaletteModel _palette;
    private bool _shouldEnablePip = true;
    private bool _shouldEnableBlendLevel = true;
    private Saturation _saturation;
    private TemperatureAlarm _temperatureAlarm;
    private TemperatureAlarmRange _temperatureAlarmRange;
    /// <summary>
    /// Scratch Temperature used for unit conversion. Each conversion assigns a fresh instance, sets
    /// it in one unit and reads it back in another.
    /// </summary>
    private Temperature _tempSpan;
    /// <summary>
    /// double.MinValue marks a bound that has not been set yet. ApplyColorAlarm and
    /// ApplyColorAlarmRange skip any bound that still holds it.
    /// </summary>
    private double _lowRange = double.MinValue;
    /// <summary>
    /// Because _highRange starts at double.MinValue, a first LowRange write fails the "value &lt;=
    /// high" check and is dropped. HighRange therefore has to be written before LowRange on a fresh
    /// instance; the HighRange check against _lowRange passes because _lowRange also starts at
    /// double.MinValue.
    /// </summary>
    private double _highRange = double.MinValue;
    private double _alarmHighRange = double.MinValue;
    private double _alarmLowRange = double.MinValue;

    private bool _isAutoScale;
    private bool _ultraContrastEnabled;
    private bool _isDisplayMarker;

    /// <summary>
    /// Kept in 0..255 by GetBoundValue, and written to the image as an int.
    /// </summary>
    private double _blendingLevel;
    /// <summary>
    /// True means PIP, which the fusion image shows as Simple display mode; false means blending,
    /// shown as Alpha.
    /// </summary>
    private bool _isPipModeSet;
    private SeverityType _selectedSeverity;

    private string _colorName = string.Empty;
    /// <summary>
    /// When true, UpdateFormStillFrame clears Source instead of rendering. It is set once, from the
    /// constructor argument.
    /// </summary>
    private bool _supressUpdateStillFrame;

    /// <summary>
    /// Limit fields for the range sliders. They are set by the LowRange, HighRange, AlarmLowRange
    /// and AlarmHighRange setters: they take the alarm bound while an alarm mode is active,
    /// otherwise the range value itself.
    /// </summary>
    private double _lowRangeHigherLimit;
    private double _highRangeLowerLimit;

    /// <summary>
    /// The image viewed as IFusion. It is assigned in the constructor only after InitializeSource,
    /// so the IsPipModeSet call made earlier by SetInitThermalValues finds it null and does not
    /// change the fusion display mode.
    /// </summary>
    private IFusion _fusion;

    /// <summary>
    /// Set by SetFamilyParams for Ti100 and Ti95 model names. UpdatePreview passes it to both
    /// Is2Utils bitmap helpers.
    /// </summary>
    private bool _isCameraModelTi100;

    /// <summary>
    /// Full constructor. LoadFile must run first because every later step reads IrImg.
    /// PrepareDewPointData and InitializeSource cast the image to OANemesisImage, and the fusion
    /// step reads DisplayMode without a null check, so the image must implement IFusion.
    /// </summary>
    public IsiImageSourceModel(IsiImage image, IMeasurementDetail measurementDetail, TEMP_UNIT tempUnit, bool supressUpdateStillFrame = false)
      : base(image, measurementDetail, tempUnit)
    {
      _isInitialLoad = true;
      this.Image = image;
      this._supressUpdateStillFrame = supressUpdateStillFrame;
      // The file path is used only in the message LoadFile shows when reading the loadable object
      // fails; the image itself is already loaded.
      this.LoadFile(_measurementDetail.MeasFilePath);

      this.PrepareDewPointData();

      this.SetInitParameters();
      this.InitializeSource(image);
      // Both handlers are attached after InitializeSource. Property and marker changes made during
      // setup therefore never reach them. Dispose detaches both.
      this.PropertyChanged += this.IsiImageSource_PropertyChanged;

      this.Markers.CollectionChanged += this.Markers_CollectionChanged;

      // Now that _fusion is set, the IsPipModeSet setter below also writes the display mode back.
      // Any mode other than Alpha is read as PIP and rewritten as Simple when the image supports
      // PIP.
      this._fusion = image as IFusion;
      if (_fusion.DisplayMode == FusionDisplayMode.Alpha)
      {
        this.IsPipModeSet = false;
      }
      else
      {
        this.IsPipModeSet = true;
      }

      // The flag is cleared before the call so that this single render actually runs. All settings
      // gathered above are applied in one preview.
      this._isInitialLoad = false;
      this.UpdateFormStillFrame();
    }

    /// <summary>
    /// Lightweight constructor. It passes no measurement detail to the base class and loads nothing
    /// else: IrImg, the calibration fields, palette and markers keep their defaults, and only the
    /// image and unit are set.
    /// </summary>
    public IsiImageSourceModel(IsiImage image, TEMP_UNIT tempUnit)
      : base(image, null, tempUnit)
    {
      this.Image = image;
    }

    public override IsiImage Image
    {
      get
      {
        return this._image;
      }

      set
      {
        this._image = value;
      }
    }

    /// <summary>
    /// Returns the image's average temperature converted to the current unit. It returns 0 when the
    /// image is not IImageInfo or reports no average.
    /// </summary>
    public override double AverageTemp
    {
      get
      {
        if (this._image is IImageInfo && ((IImageInfo)this._image).AverageTemp != null)
        {
          return ((IImageInfo)this._image).AverageTemp.GetAs(_tempUnit);
        }

        return 0;
      }
    }

    public override double Emissivity
    {
      get
      {
        return this._emissivity;
      }

      // Only a changed value runs this setter. An in-range value is stored and announced, then
      // passed through SetEmissivity. For example, typing 0.95 stores 0.95, raises the emissivity
      // event, then stores whatever SetEmissivity returns.
      set
      {
        if (this._emissivity != value)
        {
          if (value > 1)
          {
            // Out-of-range input is clamped to 1 only on a later dispatcher pass. The
            // SetEmissivity call below still runs now, with the old stored value, so the raise
            // event fires only for in-range values.
            Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() => this._emissivity = 1));
          }
          else if (value < 0.01)
          {
            // The lower bound is 0.01, so zero and negative emissivity never reach the image; the
            // clamp is queued on the dispatcher just like the upper one.
            Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() => this._emissivity = 0.01));
          }
          else
          {
            this._emissivity = value;
            this.RaiseEmissivityChangedEvent?.Invoke(value, new EventArgs());
          }

          // The value the image accepts is written back into the field. The binding then shows
          // whatever the library stored, which may differ from the typed value.
          this._emissivity = this.IrImg.EBT.SetEmissivity(_emissivity);

          // Update the changes in Binding
          this.RaisePropertyChanged("Emissivity");

          // Update data in the image
          this.UpdateFormStillFrame();

          // AutoScale Values to be updated
          this.UpdateTemperatureValuesBasedOnAutoScale();

          // Emissivity changes fire the background temperature event as well. This lets listeners
          // that only watch the background temperature refresh after an emissivity edit.
          this.RaiseBackgroundTempChangedEvent?.Invoke(this.BackgroundTemp, new EventArgs());
          // The span is recomputed again after the background-temperature handlers have run, so it
          // reflects the hot and cold spots as they stand at that point.
          this.UpdateTemperatureValuesBasedOnAutoScale();
        }
      }
    }

    public override double BackgroundTemp
    {
      get
      {
        return this._backgroundTemp;
      }

      set
      {
        if (this._backgroundTemp != value)
        {
          if (value > this.MaxCalibrationRange)
          {
            // Background temperature is limited to the calibration range, which
            // SetRadiometricPalette reads from the palette limits in the current unit. The clamp
            // is applied later on the dispatcher, not in this call.
            Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() => this._backgroundTemp = this.MaxCalibrationRange));
          }
          else if (value < this.MinCalibrationRange)
          {
            Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() => this._backgroundTemp = this.MinCalibrationRange));
          }
          else
          {
            // An in-range value is announced before the image normalises it. Listeners therefore
            // receive the typed value, while the field ends up holding the value SetBackgroundTemp
            // returns.
            this._backgroundTemp = value;
            this.RaiseBackgroundTempChangedEvent?.Invoke(value, new EventArgs());
          }

          // SetBackgroundTemp takes the current unit, and its return value becomes the stored
          // value.
          this._backgroundTemp = this.IrImg.EBT.SetBackgroundTemp(_backgroundTemp, this._tempUnit);

          // Update the changes in Binding
          this.RaisePropertyChanged("BackgroundTemp");

          // Update data in the image
          this.UpdateFormStillFrame();

          // AutoScale Values to be updated
          this.UpdateTemperatureValuesBasedOnAutoScale();
        }
      }
    }

    public override double Transmission
    {
      get
      {
        return this._transmission;
      }

      set
      {
        if (this._transmission != value)
        {
          // Transmission is held as a percentage, 0 to 100. Values above 100 are clamped later on
          // the dispatcher; values below zero are not clamped here.
          if (value > 100)
          {
            Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() => this._transmission = 100));
          }
          else
          {
            this._transmission = value;
          }

          // The image stores a 0 to 1 coefficient, so the percentage is scaled by 0.01 on the way
          // in and by 100 on the way back. For example, 85 is sent as 0.85, and the returned
          // coefficient times 100 becomes the stored value.
          this._transmission = this.IrImg.EBT.SetTransmissionCorrectionCoefficient((float)(this._transmission * 0.01)) * 100;

          // Update the changes in Binding
          this.RaisePropertyChanged("Transmission");

          // Update data in the image
          this.UpdateFormStillFrame();

          // AutoScale Values to be updated
          this.UpdateTemperatureValuesBasedOnAutoScale();
        }
      }
    }

    public override ImageSourcePaletteModel Palette
    {
      get
      {
        return this._palette;
      }

      set
      {
        // Compared by reference, so assigning an equal but distinct palette object still runs the
        // update.
        if (this._palette != value)
        {
          this._palette = value;
          // The event is raised before the image is changed, so handlers see the new Palette while
          // the rendered image still uses the old scheme.
          if (this.RaisePaletteChangedEvent != null)
          {
            this.RaisePaletteChangedEvent.Invoke(value, new EventArgs());
          }

          this.RaisePropertyChanged("Palette");
          if (this.IrImg != null)
          {
            // The scheme is passed to the image by its integer value, so the PaletteScheme and
            // IR_PALETTE numbering have to agree for the same palette to be selected.
            var paletteColorSchemeId = (int)value.PaletteScheme;

            // The autoscale mode is written again before the scheme changes, so the new palette
            // keeps the current autoscale setting.
            this.IrImg.Palette.Settings.AutoscaleMode = this.IsAutoScale;
            this.IrImg.Palette.Settings.PaletteScheme = (IR_PALETTE)paletteColorSchemeId;
            this.UpdateFormStillFrame();
          }
        }
      }
    }

    public override Saturation Saturation
    {
      get
      {
        return this._saturation;
      }

      set
      {
        // As with Palette, a different Saturation object is required. Listeners are notified
        // before the image settings change.
        if (this._saturation != value)
        {
          this._saturation = value;
          if (this.RaiseSaturationChangedEvent != null)
          {
            this.RaiseSaturationChangedEvent.Invoke(value, new EventArgs());
          }

          this.RaisePropertyChanged("Saturation");
          if (this.IrImg != null)
          {
            // The type is read back through the property just assigned. SetSaturationColor has no
            // case for None, so only the enable flag changes for that type.
            var saturationType = this.Saturation.Type;
            // Saturation colours are turned off only for the None type. Every other type enables
            // them and then picks its colours in SetSaturationColor.
            this.IrImg.Palette.Settings.EnableSaturationColors(!(saturationType == Selmetra.Thermography.SmartView.Components.PaletteSaturationType.None));

            this.SetSaturationColor(saturationType);
            this.UpdateFormStillFrame();
          }
        }
      }
    }

    public override TemperatureAlarm TemperatureAlarm
    {
      get
      {
        return this._temperatureAlarm;
      }

      set
      {
        if (this._temperatureAlarm != value)
        {
          // Stored before ClipTemperatureAlarm and ApplyColorAlarm run, because both read
          // TemperatureAlarm.Mode to choose which image settings to enable.
          this._temperatureAlarm = value;
          this.RaisePropertyChanged("TemperatureAlarm");

          // Adjust Temperature values
          this.ClipTemperatureAlarm();
          this.ApplyColorAlarm();
        }
      }
    }

    public override TemperatureAlarmRange TemperatureAlarmRange
    {
      get
      {
        return this._temperatureAlarmRange;
      }

      set
      {
        if (this._temperatureAlarmRange != value)
        {
          // For a one-sided range, the AdjustAlarmRange overload resets the unused bound to the
          // span edge before ApplyColorAlarm writes the bounds. For example, choosing
          // AboveAlarmUpperBound sets AlarmLowRange to LowRange.
          this._temperatureAlarmRange = value;

          // Adjust Alarm Range
          this.AdjustAlarmRange(value);

          this.RaisePropertyChanged("TemperatureAlarmRange");
          this.ApplyColorAlarm();
        }
      }
    }

    public override bool IsAutoScale
    {
      get
      {
        return this._isAutoScale;
      }

      set
      {
        if (_isAutoScale != value)
        {
          _isAutoScale = value;
          this.RaiseAutoscaleChangedEvent?.Invoke(value, new EventArgs()); // To enable HighRange and LowRange

          if (this.IrImg != null)
          {
            // The image's autoscale flag is written first, so the image's own spot markers reflect
            // the new mode before the span is read from them.
            this.IrImg.Palette.Settings.AutoscaleMode = value;
            if (value == true)
            {
              // In autoscale, the span follows the cold-spot and hot-spot averages, clamped to the
              // palette limits. For example, with limits -20..650 and spots at -25 and 80, the
              // span becomes -20..80.
              MarkersCollection markersCollection = this.IrImg;
              // Cold-spot and hot-spot averages are read in the display unit, so they compare
              // directly with MinRange and MaxRange.
              double lRange = markersCollection.GetStdMarker(IR_MARKER_TYPE.IR_MARKER_COLDSPOT).GetAvgTemp(this._tempUnit);
              double hRange = markersCollection.GetStdMarker(IR_MARKER_TYPE.IR_MARKER_HOTSPOT).GetAvgTemp(this._tempUnit);
              double newMinRange = lRange < this.MinRange ? this.MinRange : lRange;
              double newMaxRange = hRange > this.MaxRange ? this.MaxRange : hRange;

              // Goes through the LowRange and HighRange setters, so each bound is validated,
              // announced and written to the image in Celsius.
              this.UpdateTemperatureRangeValues(newMinRange, newMaxRange);
            }
          }

          this.RaisePropertyChanged("IsAutoScale");
        }
      }
    }

    /// <summary>
    /// The order of the two writes matters because each setter checks the new value against the
    /// other bound. If the new span starts at or above the current high bound, the high bound must
    /// move first or the low setter would reject the value.
    /// </summary>
    private void UpdateTemperatureRangeValues(double lRange, double hRange)
    {
      // The second test compares hRange with LowRange. Since hRange is normally above the low
      // bound, most calls take the high-first branch.
      if (lRange >= this.HighRange || hRange >= this.LowRange)
      {
        this.HighRange = hRange;
        this.LowRange = lRange;
      }
      else
      {
        this.LowRange = lRange;
        this.HighRange = hRange;
      }
    }

    public override bool UltraContrastEnabled
    {
      get
      {
        return this._ultraContrastEnabled;
      }

      set
      {
        if (this._ultraContrastEnabled != value)
        {
          // The image setting changes only when IrImg exists; without it the flag and its
          // notifications still update.
          this._ultraContrastEnabled = value;
          this.RaiseUltraContrastChangedEvent?.Invoke(value, new EventArgs());
          this.RaisePropertyChanged("UltraContrastEnabled");
          if (this.IrImg != null)
          {
            this.IrImg.Palette.Settings.UltraContrastMode = value;
            this.UpdateFormStillFrame();
          }
        }
      }
    }

    public override bool IsDisplayMarker
    {
      get
      {
        return this._isDisplayMarker;
      }

      set
      {
        // There is no change check here. Every assignment writes ShowMarkers to the image and
        // re-renders.
        this._isDisplayMarker = value;
        this.RaisePropertyChanged("IsDisplayMarker");
        if (this.Image != null)
        {
          (this.Image as IMarkers).ShowMarkers = value;
          this.UpdateFormStillFrame();
        }
      }
    }

    public override double BlendingLevel
    {
      get
      {
        return this._blendingLevel;
      }

      set
      {
        // The blending level is kept between 0 and MAX_BLENDING_VALUE (255) before comparing.
        // Out-of-range input is therefore clamped rather than rejected.
        value = this.GetBoundValue(value);
        // The comparison uses the clamped value. Setting 300 when the level is already 255
        // therefore does nothing.
        if (this._blendingLevel != value)
        {
          this._blendingLevel = value;
          this.RaisePropertyChanged("BlendingLevel");
          // The image holds an int, so fractional input is truncated there while the field keeps
          // it. For example, 127.9 becomes 127 in the image. IrImg is used without a null check,
          // so this setter needs a loaded image.
          this.IrImg.BlendingLevel = (int)value;
          this.UpdateFormStillFrame();
        }
      }
    }

    public override double LowRange
    {
      get
      {
        return this._lowRange;
      }

      set
      {
        // The change test uses the raw value while the range checks below use one decimal. A value
        // differing only past the first decimal still runs the checks.
        if (this._lowRange != value)
        {
          // Values are compared at one decimal place. A low value below the palette minimum widens
          // MinRange instead of being refused.
          if (Math.Round(value, 1) < Math.Round(this.MinRange, 1))
          {
            // For example, with MinRange -20.0 and value -25.04, MinRange becomes -25.0. The value
            // then passes the next test because its rounded form -25.0 is not below the new
            // MinRange.
            this.MinRange = Math.Round(value, 1);
          }

          // A low value above the current high bound is silently dropped. No event or property
          // change is raised for it.
          if (Math.Round(value, 1) <= Math.Round(this._highRange, 1) && Math.Round(value, 1) >= Math.Round(this.MinRange, 1))
          {
            // With an alarm active, the low slider is limited by the alarm low bound, not by its
            // own value.
            if (this.TemperatureAlarm.Mode != ColorAlarmMode.None)
            {
              this.LowRangeHigherLimit = this.AlarmLowRange;
            }
            else
            {
              this.LowRangeHigherLimit = value;
            }

            // The field keeps the unrounded value. Only the comparisons are rounded.
            this._lowRange = value;
            this.RaiseLowRangeChangedEvent?.Invoke(value, new EventArgs());
            this.RaisePropertyChanged("LowRange");

            this.ClipTemperatureAlarm("low");
            // The image boundary is written only when it differs from the new value, which avoids
            // a redundant re-render. The image always stores Celsius, so Fahrenheit and Kelvin
            // values are converted first.
            if (this.IrImg != null && this.IrImg.Palette.Settings.TempRange.GetLowBoundaryTemp() != value)
            {
              // Update Temperature
              if (this._tempUnit == TEMP_UNIT.IR_FAHRENHEIT)
              {
                // For example, 212 in Fahrenheit is written to the image as 100 Celsius; 373.15 in
                // Kelvin is also written as 100.
                this._tempSpan = new Temperature();
                this._tempSpan.Fahrenheit = value;
                this.IrImg.Palette.Settings.TempRange.SetLowBoundaryTemp(_tempSpan.Celsius);
              }
              else if (this._tempUnit == TEMP_UNIT.IR_KELVIN)
              {
                this._tempSpan = new Temperature();
                this._tempSpan.Kelvin = value;
                this.IrImg.Palette.Settings.TempRange.SetLowBoundaryTemp(_tempSpan.Celsius);
              }
              else
              {
                this.IrImg.Palette.Settings.TempRange.SetLowBoundaryTemp(value);
              }

              this.UpdateFormStillFrame();
            }
          }
        }
      }
    }

    public override double HighRange
    {
      get
      {
        return this._highRange;
      }

      set
      {
        if (this._highRange != value)
        {
          // A high value above the palette maximum widens MaxRange instead of being refused.
          if (Math.Round(value, 1) > Math.Round(this.MaxRange, 1))
          {
            // For example, with MaxRange 650.0 and value 700.26, MaxRange becomes 700.3. The value
            // then passes the upper check because its rounded form 700.3 equals the new limit.
            this.MaxRange = Math.Round(value, 1);
          }

          // A high value below the current low bound is silently dropped.
          if (Math.Round(value, 1) >= Math.Round(this._lowRange, 1) && Math.Round(value, 1) <= Math.Round(this.MaxRange, 1))
          {
            if (this.TemperatureAlarm.Mode != ColorAlarmMode.None)
            {
              // With an alarm active, the high slider's limit follows the alarm high bound;
              // otherwise it follows the new value.
              this.HighRangeLowerLimit = this.AlarmHighRange;
            }
            else
            {
              this.HighRangeLowerLimit = value;
            }

            // Stored unrounded, then announced before the alarm bounds are clipped and the image
            // boundary is written.
            this._highRange = value;
            this.RaiseHighRangeChangedEvent?.Invoke(value, new EventArgs());
            this.RaisePropertyChanged("HighRange");

            this.ClipTemperatureAlarm("high");
            if (this.IrImg != null && this.IrImg.Palette.Settings.TempRange.GetHighBoundaryTemp() != value)
            {
              // Update temperature range
              if (this._tempUnit == TEMP_UNIT.IR_FAHRENHEIT)
              {
                this._tempSpan = new Temperature();
                this._tempSpan.Fahrenheit = value;
                this.IrImg.Palette.Settings.TempRange.SetHighBoundaryTemp(_tempSpan.Celsius);
              }
              else if (this._tempUnit == TEMP_UNIT.IR_KELVIN)
              {
                this._tempSpan = new Temperature();
                this._tempSpan.Kelvin = value;
                this.IrImg.Palette.Settings.TempRange.SetHighBoundaryTemp(_tempSpan.Celsius);
              }
              else
              {
                this.IrImg.Palette.Settings.TempRange.SetHighBoundaryTemp(value);
              }

              this.UpdateFormStillFrame();
            }
          }
        }
      }
    }

    public override double AlarmLowRange
    {
      get
      {
        return this._alarmLowRange;
      }

      set
      {
        // This setter does not clamp the value into the span. SetTemperatureSpan clamps through
        // AdjustAlarmRange, and UpdateDewPointValues checks the span before assigning.
        if (this._alarmLowRange != value)
        {
          // The low-range limit follows the alarm low bound only while an alarm mode is active.
          // Otherwise it falls back to LowRange.
          if (this.TemperatureAlarm.Mode != ColorAlarmMode.None)
          {
            this.LowRangeHigherLimit = value;
          }
          else
          {
            this.LowRangeHigherLimit = this.LowRange;
          }

          this._alarmLowRange = value;
          this.RaisePropertyChanged("AlarmLowRange");
          // ApplyColorAlarm converts the bound to Celsius, writes it into the isotherm or
          // colour-alarm settings, and re-renders.
          this.ApplyColorAlarm();
        }
      }
    }

    public override double AlarmHighRange
    {
      get
      {
        return this._alarmHighRange;
      }

      set
      {
        if (this._alarmHighRange != value)
        {
          if (this.TemperatureAlarm.Mode != ColorAlarmMode.None)
          {
            // The high limit mirrors the low case: the alarm high bound while an alarm mode is
            // active, otherwise HighRange.
            this.HighRangeLowerLimit = value;
          }
          else
          {
            this.HighRangeLowerLimit = this.HighRange;
          }

          this._alarmHighRange = value;
          this.RaisePropertyChanged("AlarmHighRange");
          this.ApplyColorAlarm();
        }
      }
    }

    public override System.Windows.Media.Color AlarmColor
    {
      get
      {
        return this._alarmColor;
      }

      set
      {
        // The backing field is declared in the base class. A change is pushed to the image only
        // through ApplyColorAlarm, which copies it into the isotherm colour.
        if (this._alarmColor != value)
        {
          this._alarmColor = value;
          this.RaisePropertyChanged("AlarmColor");
          this.ApplyColorAlarm();
        }
      }
    }

    public override double HighRangeLowerLimit
    {
      get { return this._highRangeLowerLimit; }

      set
      {
        // Always notifies, even when the value is unchanged, so bound sliders re-read their limit.
        this._highRangeLowerLimit = value;
        this.RaisePropertyChanged("HighRangeLowerLimit");
      }
    }

    public override double LowRangeHigherLimit
    {
      get { return this._lowRangeHigherLimit; }

      set
      {
        this._lowRangeHigherLimit = value;
        this.RaisePropertyChanged("LowRangeHigherLimit");
      }
    }

    public override SeverityType SelectedSeverity
    {
      get
      {
        return this._selectedSeverity;
      }

      set
      {
        // There is no change check, and IrImg is used without a null check. The severity reaches
        // the image as the enum member name, so Normal is stored as "Normal", not as the "No
        // problem found" text.
        this._selectedSeverity = value;
        this.RaisePropertyChanged("SelectedSeverity");
        this.IrImg.Severity = this._selectedSeverity.ToString();
      }
    }

    public override bool IsPipModeSet
    {
      get
      {
        return this._isPipModeSet;
      }

      set
      {
        // On images that do not support PIP, the request is ignored entirely and the field keeps
        // its old value.
        if (this.IrImg.IsPIPModeSupported)
        {
          // Accepted values always re-render, even when unchanged, because there is no equality
          // check before the fusion mode is written.
          this._isPipModeSet = value;
          this.RaisePropertyChanged("IsPipModeSet");
          if (this._fusion != null)
          {
            if (value)
            {
              // PIP maps to the Simple fusion display mode; blending maps to Alpha. The
              // constructor reads the same mapping back from the image.
              this._fusion.DisplayMode = FusionDisplayMode.Simple;
            }
            else
            {
              this._fusion.DisplayMode = FusionDisplayMode.Alpha;
            }
          }

          this.UpdateFormStillFrame();
        }
      }
    }

    public override bool ShouldEnablePip
    {
      get
      {
        return this._shouldEnablePip;
      }

      set
      {
        // Only a changed flag raises the notification; ShouldEnableBlendLevel below has no such
        // check.
        if (this._shouldEnablePip != value)
        {
          this._shouldEnablePip = value;
          this.RaisePropertyChanged("ShouldEnablePip");
        }
      }
    }

    public override bool ShouldEnableBlendLevel
    {
      get
      {
        return this._shouldEnableBlendLevel;
      }

      set
      {
        this._shouldEnableBlendLevel = value;
        this.RaisePropertyChanged("ShouldEnableBlendLevel");
      }
    }

    public override ImageSource Source
    {
      get
      {
        return this._source;
      }

      set
      {
        // The preview is replaced as a whole. UpdateFormStillFrame assigns a frozen BitmapSource,
        // or null when updates are suppressed.
        this._source = value;
        this.RaisePropertyChanged("Source");
      }
    }

    public override float Angle
    {
      get
      {
        // Reads through to the image each time, so SetImageAngle changes show here at once.
        return this.Image.Angle;
      }
    }

    #region CalibrationEvents

    /// <summary>
    /// The calibration events pass the new value as the sender and an empty EventArgs, so handlers
    /// must unbox the sender to read the value.
    /// </summary>
    public override event EventHandler RaiseBackgroundTempChangedEvent;

    public override event EventHandler RaiseEmissivityChangedEvent;
    #endregion

    #region Events

    /// <summary>
    /// These events follow the same pattern: the new value is the sender. Each is raised only from
    /// its matching setter when the value changes, before the image is updated.
    /// </summary>
    public override event EventHandler RaisePaletteChangedEvent;

    public override event EventHandler RaiseSaturationChangedEvent;

    public override event EventHandler RaiseHighRangeChangedEvent;

    public override event EventHandler RaiseLowRangeChangedEvent;

    public override event EventHandler RaiseAutoscaleChangedEvent;

    public override event EventHandler RaiseUltraContrastChangedEvent;
    #endregion

    #region Public Methods
    /// <summary>
    /// GDI DeleteObject, used by Bitmap2BitmapImage to free the HBITMAP that Bitmap.GetHbitmap
    /// creates.
    /// </summary>
    [DllImport("gdi32.dll")]
    public static extern bool DeleteObject(IntPtr hObject);

    #endregion

    #region Private Methods
    /// <summary>
    /// Runs in the constructor before InitializeSource and fills AmbientTemperature and
    /// RelativeHumidity from the image. Any exception, including a failed cast to OANemesisImage,
    /// takes the catch path and its defaults.
    /// </summary>
    private void PrepareDewPointData()
    {
      try
      {
        // The cast to the concrete image type is used instead of image properties so the
        // underlying object is not activated.
        OANemesisImage dewPointImage = (OANemesisImage)this._image;// not accessing like image.property to avoid underlying object activation.
        // The value is in the image's own temperature unit (_tempImageUnit), which can differ from
        // the display unit _tempUnit.
        double ambTemp = dewPointImage.GetAirTemperature();

        // The image may report air temperature in Fahrenheit or Kelvin; AmbientTemperature is
        // always kept in Celsius.
        if ((_tempImageUnit == TemperatureUnit.Fahrenheit) || (_tempImageUnit == TemperatureUnit.Kelvin))
        {
          ambTemp = Is2Utils.ConvertTemperatureUnits(_tempImageUnit, TemperatureUnit.Celsius, ambTemp);
        }

        this.AmbientTemperature = ambTemp;

        // The image returns humidity as a fraction; the conversion to a percent follows.
        double relHumidity = dewPointImage.GetRelativeHumidity();

        // Humidity arrives as a fraction and is stored as a whole percent. For example, 0.456
        // becomes 46, and zero or negative input becomes 0.
        this.RelativeHumidity = Math.Round(relHumidity > 0 ? relHumidity * 100 : 0);
      }
      catch (Exception ex)
      {
        ZenmeRexLogger.Logger.LogException("PrepareDewPointData : ", ex);
        // If the file has no usable dew-point data, both values fall back to 20.
        this.AmbientTemperature = 20;
        this.RelativeHumidity = 20; // default value requirement
      }
    }

    /// <summary>
    /// Writes the edited ambient temperature and humidity back into the image and reads the dew
    /// point the image computes from them. Returns true only when that dew point was applied as the
    /// alarm low bound.
    /// </summary>
    protected override bool UpdateDewPointValues()
    {
      try
      {
        // The cast throws for an image that is not OANemesisImage. The catch below then turns that
        // into a false result, so the null check only covers a null Image.
        OANemesisImage dewPointImage = (OANemesisImage)this.Image;

        if (dewPointImage != null)
        {
          // AmbientTemperature is held in Celsius, so it is converted to the image unit only when
          // that unit differs.
          double ambTemp = AmbientTemperature;

          if ((_tempImageUnit == TemperatureUnit.Fahrenheit) || (_tempImageUnit == TemperatureUnit.Kelvin))
          {
            // The conversion runs the other way here: Celsius is converted back to the image unit
            // before writing. Humidity is divided by 100 to return it to a fraction.
            ambTemp = Is2Utils.ConvertTemperatureUnits(TemperatureUnit.Celsius, _tempImageUnit, AmbientTemperature);
          }

          dewPointImage.SetAirTemperature(ambTemp);
          dewPointImage.SetRelativeHumidity(RelativeHumidity / 100);

          // The dew point comes back in the image unit and is converted to Celsius before it is
          // compared with the span.
          double dewPointValue = dewPointImage.GetDewpoint();
          if ((_tempImageUnit == TemperatureUnit.Fahrenheit) || (_tempImageUnit == TemperatureUnit.Kelvin))
          {
            dewPointValue = Is2Utils.ConvertTemperatureUnits(_tempImageUnit, TemperatureUnit.Celsius, dewPointValue);
          }

          // The dew point becomes the alarm low bound only when it is a number inside the current
          // span. Otherwise the method returns false and nothing is changed.
          if (!double.IsNaN(dewPointValue) && dewPointValue >= this.LowRange && dewPointValue <= this.HighRange)
          {
            // Assigning AlarmLowRange runs ApplyColorAlarm, which writes the bound into the image
            // and re-renders the preview.
            this.AlarmLowRange = dewPointValue;
            this.DewPointValue = dewPointValue;
            return true;
          }
        }
      }
      catch (Exception ex)
      {
        ZenmeRexLogger.Logger.LogException("UpdateDewPointValues : ", ex);
      }

      return false;
    }
    #endregion

    /// <summary>
    /// Returns the isotherm colour stored in the file attributes. When any link in that chain is
    /// missing, it returns a default Color with all channels zero.
    /// </summary>
    protected override System.Windows.Media.Color GetColor()
    {
      if (this._attributes != null &&
            this._attributes.Palette != null && null != this._attributes.Palette.IsothermSettings)
      {
        var saveColor = this._attributes.Palette.IsothermSettings.IsothermColor;
        return System.Windows.Media.Color.FromArgb(saveColor.A, saveColor.R, saveColor.G, saveColor.B);
      }
      else
      {
        return new System.Windows.Media.Color();
      }
    }

    /// <summary>
    /// Null when Image is null or does not implement IIsiImageFile. SaveImage and SaveThermalImage
    /// read FileName from it directly.
    /// </summary>
    private IIsiImageFile File
    {
      get
      {
        IIsiImageFile file = null;
        if (this.Image != null)
        {
          file = this.Image as IIsiImageFile;
        }

        return file;
      }
    }

    /// <summary>
    /// Order matters here. Palette limits must exist before SetTemperatureSpan clamps to them.
    /// TemperatureAlarms must be filled before the First lookup. AlarmColor is set before
    /// TemperatureAlarm so ApplyColorAlarm writes the file's isotherm colour, not a default.
    /// </summary>
    private void InitializeSource(IsiImage image)
    {
      // The explicit cast throws if the loadable object is a different type. The result is null
      // only when LoadableObject itself is null.
      this._attributes = (IRImageCommonAttributes)image.LoadableObject;

      this.SetRadiometricPalette(image);
      // Chooses which alarm modes are offered; the First lookup below needs the image's current
      // mode to be among them.
      this.SetTemperatureAlarms();

      if (this._attributes != null)
      {
        // Unlike GetColor, this path reads Palette and IsothermSettings without null checks.
        var alarmColor = this._attributes.Palette.IsothermSettings.IsothermColor;
        this.AlarmColor = System.Windows.Media.Color.FromArgb(alarmColor.A, alarmColor.R, alarmColor.G, alarmColor.B);
      }

      // The constructor requires that a matching TemperatureAlarm exists. First throws if the
      // image's alarm mode is not in the allowed list.
      var tempratureAlarm = ((OANemesisImage)(this.Image)).ColorAlarm.AlarmMode;
      this.TemperatureAlarm = this.TemperatureAlarms.First(x => x.Mode == tempratureAlarm);

      if (this.IrImg != null)
      {
        this.SetTemperatureSpan();
        // SetCalibration writes the backing fields directly rather than the setters, so loading
        // does not push values back into the image or raise the calibration events.
        this.SetCalibration();
      }

      // _radiometricPalette is used without a check here, so the image must implement
      // IRadiometricPalette for construction to succeed.
      this._allowedColorSchemes = _radiometricPalette.AllowedColorSchemes;
      // Only the palettes the image allows are offered. The current palette is selected only if
      // the image's scheme is among them.
      this.Palettes = IrImageSourceModel.AllPalettes.Where(x => this._allowedColorSchemes.ContainsKey(Convert.ToInt32(x.PaletteScheme)));
      // The presence test reads the scheme from the IrImg settings, while the selection below
      // matches on the radiometric palette's ColorScheme key.
      if (this.Palettes.Any(x => (int)x.PaletteScheme == (int)this.IrImg.Palette.Settings.PaletteScheme))
      {
        this.Palette = this.Palettes.FirstOrDefault(x => (int)x.PaletteScheme == this._radiometricPalette.ColorScheme.key);
      }

      if (_attributes != null)
      {
        // Width and Height come from the IR sensor location. Marker ParentWidth and ParentHeight
        // are later taken from these values.
        Width = (_attributes.IRSensorFOV.SensorLocation.Width);
        // These sizes become the ParentWidth and ParentHeight of every marker created or updated
        // in GetMarkersFromIsi and GetUserDefinedMarkers.
        Height = (_attributes.IRSensorFOV.SensorLocation.Height);
      }

      // Need to do after "Angle" set and camera angle update as for angle before "Angle", isi callback do not work.
      this.FillStandardMarkers();

      // First throws if the palette's saturation type has no entry in Saturations. Assigning it
      // runs the Saturation setter, which enables or disables saturation colours in the image.
      this.Saturation = this.Saturations.First(x => x.Type == this._radiometricPalette.Palette.SaturationColorType);

      // Assigning the alarm range last runs AdjustAlarmRange and ApplyColorAlarm once more, now
      // with the span and alarm mode both known.
      this.TemperatureAlarmRange = this.TemperatureAlarmRanges.First(x => x.Range == ((OANemesisImage)(this.Image)).ColorAlarm.AlarmRange);

      // Reset flag
      MarkersChanged = false;
    }

    /// <summary>
    /// Leaves MinRange, MaxRange and the calibration limits unchanged when the image is not a
    /// radiometric palette or a limit is missing. The image argument is not read; the field _image
    /// is used.
    /// </summary>
    private void SetRadiometricPalette(IsiImage image)
    {
      if (this._image is IRadiometricPalette)
      {
        this._radiometricPalette = (IRadiometricPalette)this._image;
        if (this._radiometricPalette.PaletteLimits != null)
        {
          if (this._radiometricPalette.PaletteLimits.Min != null)
          {
            // MinRange is rounded to one decimal place to match the setter comparisons. The
            // calibration range keeps full precision for clamping the background temperature.
            this.MinRange = Math.Round(this._radiometricPalette.PaletteLimits.Min.GetAs(_tempUnit), 1);
            this.MinCalibrationRange = this._radiometricPalette.PaletteLimits.Min.GetAs(_tempUnit);
          }

          if (this._radiometricPalette.PaletteLimits.Max != null)
          {
            this.MaxRange = Math.Round(this._radiometricPalette.PaletteLimits.Max.GetAs(_tempUnit), 1);
            this.MaxCalibrationRange = this._radiometricPalette.PaletteLimits.Max.GetAs(_tempUnit);
          }
        }
      }
    }

    /// <summary>
    /// Reads the image's stored span and alarm bounds, clamps the span to the palette limits, and
    /// converts everything to the display unit before assigning it through the setters.
    /// </summary>
    private void SetTemperatureSpan()
    {
      // double.MinValue marks an unset alarm bound. ApplyColorAlarm skips any bound still holding
      // it.
      double lowAlarmRange = double.MinValue;
      double highAlarmRange = double.MinValue;

      double newHighRange = this.IrImg.Palette.Settings.TempRange.GetHighBoundaryTemp();
      double newLowRange = this.IrImg.Palette.Settings.TempRange.GetLowBoundaryTemp();

      double updatedMinRangeValue, updatedMaxRangeValue;

      // The palette limits are held in the display unit, but the image span is compared in
      // Celsius. For example, Fahrenheit limits -4..1202 become -20..650 Celsius, so a stored high
      // bound of 700 is clamped to 650.
      if (this._tempUnit == TEMP_UNIT.IR_FAHRENHEIT)
      {
        Temperature tempSpan = new Temperature();
        tempSpan.Fahrenheit = this.MaxRange;
        updatedMaxRangeValue = tempSpan.Celsius;
        tempSpan.Fahrenheit = this.MinRange;
        updatedMinRangeValue = tempSpan.Celsius;
      }
      else if (this._tempUnit == TEMP_UNIT.IR_KELVIN)
      {
        Temperature tempSpan = new Temperature();
        tempSpan.Kelvin = this.MaxRange;
        updatedMaxRangeValue = tempSpan.Celsius;
        tempSpan.Kelvin = this.MinRange;
        updatedMinRangeValue = tempSpan.Celsius;
      }
      else
      {
        updatedMinRangeValue = this.MinRange;
        updatedMaxRangeValue = this.MaxRange;
      }

      // Images from models starting with "279FC" keep their stored span even when it lies outside
      // the palette limits. All other images are clamped to MinRange..MaxRange, converted to
      // Celsius.
      OANemesisImage oaImage = this.Image as OANemesisImage;
      if (oaImage != null && !(oaImage.Model.StartsWith("279FC")))
      {
        if (newHighRange < updatedMinRangeValue)
        {
          newHighRange = updatedMinRangeValue;
        }
        else if (newHighRange > updatedMaxRangeValue)
        {
          newHighRange = updatedMaxRangeValue;
        }

        if (newLowRange > updatedMaxRangeValue)
        {
          newLowRange = updatedMaxRangeValue;
        }
        else if (newLowRange < updatedMinRangeValue)
        {
          newLowRange = updatedMinRangeValue;
        }
      }

      var alarmMode = ((OANemesisImage)(this.Image)).ColorAlarm.AlarmMode;
      // For ColorAlarmMode.None neither case runs, so both alarm bounds stay double.MinValue.
      // AdjustAlarmRange then lifts them to LowRange, and the block at the end sets them to the
      // span edges.
      switch (alarmMode)
      {
        case ColorAlarmMode.Isotherm:
          // When the image has no isotherm settings, the span bounds stand in for the alarm
          // bounds.
          lowAlarmRange = this.IrImg.Palette.IsothermSettings != null ? this.IrImg.Palette.IsothermSettings.TempRange.GetLowBoundaryTemp() : newLowRange;
          highAlarmRange = this.IrImg.Palette.IsothermSettings != null ? this.IrImg.Palette.IsothermSettings.TempRange.GetHighBoundaryTemp() : newHighRange;
          break;
        case ColorAlarmMode.Color:
          lowAlarmRange = this.IrImg.Palette.ColorAlarmSettings != null ? this.IrImg.Palette.ColorAlarmSettings.TempRange.GetLowBoundaryTemp() : newLowRange;
          highAlarmRange = this.IrImg.Palette.ColorAlarmSettings != null ? this.IrImg.Palette.ColorAlarmSettings.TempRange.GetHighBoundaryTemp() : newHighRange;
          break;
      }

      // Palette bounds arrive in Celsius and are converted to the display unit. HighRange is set
      // before LowRange so the low setter validates against the new high bound.
      if (this._tempUnit == TEMP_UNIT.IR_FAHRENHEIT)
      {
        this._tempSpan = new Temperature();
        this._tempSpan.Celsius = newHighRange;
        this.HighRange = this._tempSpan.Fahrenheit;
        this._tempSpan.Celsius = newLowRange;
        this.LowRange = this._tempSpan.Fahrenheit;

        this._tempSpan.Celsius = highAlarmRange;
        // Alarm bounds are clipped into the new span by the double overload of AdjustAlarmRange.
        this.AlarmHighRange = this.AdjustAlarmRange(this._tempSpan.Fahrenheit);
        this._tempSpan.Celsius = lowAlarmRange;
        this.AlarmLowRange = this.AdjustAlarmRange(this._tempSpan.Fahrenheit);
      }
      else if (this._tempUnit == TEMP_UNIT.IR_KELVIN)
      {
        this._tempSpan = new Temperature();
        this._tempSpan.Celsius = newHighRange;
        this.HighRange = this._tempSpan.Kelvin;
        this._tempSpan.Celsius = newLowRange;
        this.LowRange = this._tempSpan.Kelvin;

        this._tempSpan.Celsius = highAlarmRange;
        this.AlarmHighRange = this.AdjustAlarmRange(this._tempSpan.Kelvin);
        this._tempSpan.Celsius = lowAlarmRange;
        this.AlarmLowRange = this.AdjustAlarmRange(this._tempSpan.Kelvin);
      }
      else
      {
        // Each alarm setter also calls ApplyColorAlarm. Its render is skipped during construction
        // because _isInitialLoad is set.
        this.HighRange = newHighRange;
        this.LowRange = newLowRange;
        this.AlarmHighRange = this.AdjustAlarmRange(highAlarmRange);

        this.AlarmLowRange = this.AdjustAlarmRange(lowAlarmRange);
      }

      /*
       * When an isotherm is created from user, it create with default hotspot temp as upper limit
       * and coldspot temp as lower limit. while changing alarm change, if alarm mode is isotherm
       * we need take the color schemes isotherm temp range and if color mode we have to take the
       * color schemes default temp range
      */
      var alarmMode1 = this.IrImg.Palette.Settings.AutoscaleMode;
      // The backing field starts false, so an image saved in autoscale mode makes this setter run.
      // It replaces the span just read with the clamped cold-spot and hot-spot averages.
      this.IsAutoScale = alarmMode1;

      // With no alarm, the alarm bounds mirror the span so the sliders start at its edges.
      if (alarmMode == ColorAlarmMode.None)
      {
        this.AlarmHighRange = this.HighRange;
        this.AlarmLowRange = this.LowRange;
      }
    }

    /// <summary>
    /// Clamps a value into LowRange..HighRange. For example, with a span of 20..80, 95 becomes 80
    /// and 10 becomes 20.
    /// </summary>
    private double AdjustAlarmRange(double value)
    {
      // This clamps a value into LowRange..HighRange. If the range is inverted, the low bound wins
      // because it is checked last.
      if (value > this.HighRange)
      {
        value = this.HighRange;
      }

      if (value < this.LowRange)
      {
        value = this.LowRange;
      }

      return value;
    }

    private void AdjustAlarmRange(TemperatureAlarmRange alarmRange)
    {
      // BetweenUpperAndLowerBounds and OutsideUpperAndLowerBounds leave both bounds as they are,
      // since both are used.
      switch (alarmRange.Range)
      {
        case ColorAlarmRangeSelection.AboveAlarmUpperBound:
          this.AlarmLowRange = this.LowRange;
          break;
        case ColorAlarmRangeSelection.BelowAlarmLowerBound:
        case ColorAlarmRangeSelection.AboveAndBelowBounds:
          this.AlarmHighRange = this.HighRange;
          break;
      }
    }

    /// <summary>
    /// Fills the calibration fields from the image without going through the setters, then notifies
    /// bindings.
    /// </summary>
    private void SetCalibration()
    {
      // EBT
      this._emissivity = this.IrImg.EBT.GetEmissivity();
      // The coefficient is rounded to a whole percent here, while the setter keeps the unrounded
      // product.
      this._transmission = (int)Math.Round((this.IrImg.EBT.GetTransmissionCorrectionCoefficient() * 100));
      // Read in the display unit, so it compares directly with MinCalibrationRange and
      // MaxCalibrationRange in the BackgroundTemp setter.
      this._backgroundTemp = this.IrImg.EBT.GetBackgroundTemp(_tempUnit);

      this.RaisePropertyChanged("Emissivity");
      this.RaisePropertyChanged("BackgroundTemp");
      this.RaisePropertyChanged("Transmission");
    }

    /// <summary>
    /// Called after each calibration edit, because emissivity, background temperature and
    /// transmission change the temperatures the hot and cold spots report. It does nothing unless
    /// autoscale is on.
    /// </summary>
    private void UpdateTemperatureValuesBasedOnAutoScale()
    {
      if (this.IsAutoScale)
      {
        MarkersCollection markersCollection = this.IrImg;
        double lRange = markersCollection.GetStdMarker(IR_MARKER_TYPE.IR_MARKER_COLDSPOT).GetAvgTemp(this._tempUnit);
        double hRange = markersCollection.GetStdMarker(IR_MARKER_TYPE.IR_MARKER_HOTSPOT).GetAvgTemp(this._tempUnit);
        double newMinRange = lRange < this.MinRange ? this.MinRange : lRange;
        double newMaxRange = hRange > this.MaxRange ? this.MaxRange : hRange;

        // The same clamped spot averages as in the IsAutoScale setter, written high-first or
        // low-first by UpdateTemperatureRangeValues.
        this.UpdateTemperatureRangeValues(newMinRange, newMaxRange);

        // All six notifications are raised even for values the range setters left unchanged, so
        // every bound slider re-reads its value and limits.
        this.RaisePropertyChanged("LowRangeHigherLimit");
        this.RaisePropertyChanged("HighRangeLowerLimit");
        this.RaisePropertyChanged("LowRange");
        this.RaisePropertyChanged("HighRange");
        this.RaisePropertyChanged("AlarmLowRange");
        this.RaisePropertyChanged("AlarmHighRange");
      }
    }

    private void SetTemperatureAlarms()
    {
      if (this.IrImg != null)
      {
        // Images without an embedded control image, and the TiRanger and TiX families, are offered
        // only the first two alarm modes.
        if (!this.IrImg.HasEmbeddedControlImage ||
          this.IrImg.CameraInfo.IRCameraFamily == IR_CAMERA_FAMILY.IR_CAMERA_FAMILY_TIRANGER ||
          this.IrImg.CameraInfo.IRCameraFamily == IR_CAMERA_FAMILY.IR_CAMERA_FAMILY_TIX)
        {
          // Take(2) keeps the first two entries of AllTemperatureAlarms, so the order of that list
          // decides which alarm modes these images offer.
          var temperatureAlarmsAllowed = IrImageSourceModel.AllTemperatureAlarms.Take(2);
          this.TemperatureAlarms = temperatureAlarmsAllowed;
        }
        else
        {
          this.TemperatureAlarms = IrImageSourceModel.AllTemperatureAlarms;
        }
      }
    }

    /// <summary>
    /// SetFamilyParams runs after SetLensParams, so for the VT family ShouldEnablePip ends up as
    /// IsPIPModeSupported even when the wide lens turned it off.
    /// </summary>
    private void SetInitParameters()
    {
      if (this.IrImg != null)
      {
        this.SetInitThermalValues();
        this.SetLensParams();
        this.SetFamilyParams();
      }
    }

    private void SetInitThermalValues()
    {
      // Goes through the setter, so the stored level is clamped to 0..255 and written back to the
      // image as an int.
      this.BlendingLevel = this.IrImg.BlendingLevel;
      // _fusion is still null at this point, so only the flag changes. The constructor later
      // replaces it with the mode read from the fusion image.
      this.IsPipModeSet = this.IrImg.PIPMode;
      // "No problem found" maps to Normal. Unknown text parses to the enum's default value, and an
      // empty severity leaves the selection unchanged.
      if (!string.IsNullOrEmpty(this.IrImg.Severity))
      {
        this.SelectedSeverity = this.HandleSeverityValue(this.IrImg.Severity);
      }
    }

    /// <summary>
    /// The "No problem found" text maps to Normal. Any other text is parsed as a case-sensitive
    /// enum name; for example, "normal" does not parse and yields the enum's default value.
    /// </summary>
    private SeverityType HandleSeverityValue(string value)
    {
      if (value == Noproblemfound)
      {
        return SeverityType.Normal;
      }

      Enum.TryParse(value, out SeverityType retSeverityType);
      return retSeverityType;
    }

    /// <summary>
    /// The lens description must match exactly, including case.
    /// </summary>
    private void SetLensParams()
    {
      // PIP is turned off for the wide 2X lens, which is detected either by its lens type or by
      // its description text.
      if (this.IrImg.CameraInfo.IRLensType == IR_LENS_TYPE.IR_LENS_TYPE_SELMETRA_Wide2X_German ||
            this.IrImg.CameraInfo.IRLensDescription.Equals("SELVEVO-LENS/WIDE2"))
      {
        this.ShouldEnablePip = false;
      }
    }

    private void SetFamilyParams()
    {
      // Only the TInNOVARAZOR, VT and TIRANGER families change flags here. Other families keep the
      // PIP flag set by SetLensParams.
      IR_CAMERA_FAMILY cameraFamily = this.IrImg.CameraInfo.IRCameraFamily;
      // Names are lower-cased before the prefix test, so a model name such as "TI100" matches.
      // Ti100 is tested first, so a longer name starting with "ti100" also takes that branch.
      if (cameraFamily == IR_CAMERA_FAMILY.IR_CAMERA_FAMILY_TInNOVARAZOR)
      {
        string cameraModel = this.IrImg.CameraInfo.ModelName;
        // Model names are matched by case-insensitive prefix. Ti100 disables both PIP and
        // blending; Ti95 shares only the Ti100 preview flag passed to the bitmap helpers.
        if (cameraModel.ToLower().StartsWith("ti100"))
        {
          this.ShouldEnablePip = false;
          this.ShouldEnableBlendLevel = false;
          this._isCameraModelTi100 = true;
        }
        else if (cameraModel.ToLower().StartsWith("ti90"))
        {
          this.ShouldEnablePip = false;
        }
        else if (cameraModel.ToLower().StartsWith("ti95"))
        {
          this._isCameraModelTi100 = true;
        }
      }
      else if (cameraFamily == IR_CAMERA_FAMILY.IR_CAMERA_FAMILY_VT)
      {
        this.ShouldEnablePip = this.IrImg.IsPIPModeSupported;
      }
      else if (cameraFamily == IR_CAMERA_FAMILY.IR_CAMERA_FAMILY_TIRANGER)
      {
        this.ShouldEnablePip = false;
      }

      // Always runs, whichever family branch was taken above.
      this.SetBlendingLevelDisable(cameraFamily);
    }

    private void SetBlendingLevelDisable(IR_CAMERA_FAMILY cameraFamily)
    {
      if (this.IrImg != null)
      {
        // Blending is disabled in the UI for any image without a control image, whatever the
        // family.
        if (!this.IrImg.HasEmbeddedControlImage)
        {
          this.ShouldEnableBlendLevel = false;
        }

        if (this.IrImg.CameraInfo.IRLensType == IR_LENS_TYPE.IR_LENS_TYPE_SELMETRA_Wide2X_German ||
            this.IrImg.CameraInfo.IRLensDescription.Equals("SELVEVO-LENS/WIDE2"))
        {
          // A ti camera family is cameras like laser, signal except vt family
          if (cameraFamily == IR_CAMERA_FAMILY.IR_CAMERA_FAMILY_TI)
          {
            this.ShouldEnableBlendLevel = false;
          }
        }
      }

      // When image does not have control image, PIP & BlendLevel should be disabled.
      // Also, Blending should be 0. So wait till editing to set blending to 0.
      var supportedFamilies = new IR_CAMERA_FAMILY[] { IR_CAMERA_FAMILY.IR_CAMERA_FAMILY_TInNOVARAZOR, IR_CAMERA_FAMILY.IR_CAMERA_FAMILY_TI, IR_CAMERA_FAMILY.IR_CAMERA_FAMILY_TIR };

      // The array membership test decides only whether blending is forced to zero; the enable
      // flags above apply to all families.
      if (supportedFamilies.Contains(cameraFamily))
      {
        // Blending is forced to 0 only when an IR image exists but no control image does, and only
        // for the listed families.
        if (!(this.IrImg.HasEmbeddedControlImage) && ((this.Image as OANemesisImage).IrImage != null))
        {
          // Goes through the BlendingLevel setter, which also writes 0 into the image. The
          // constructor's final render then shows the plain IR picture.
          this.BlendingLevel = 0;
        }
      }
    }

    // Fix for UR #15 item 2 (marker cannot move)
    private void StandardMarker_VisibleChanged(object sender, System.EventArgs e)
    {
      // Visibility set on a standard marker is copied to the matching standard marker in the
      // file's collection.
      var markersCollection = (this.Image as OANemesisImage).GetMarkersCollection();
      // Hot, cold, centre-point and centre-box markers are checked in that order; any other sender
      // type is ignored. The file's marker collection is fetched anew for each event.
      if (sender is HotPointMarker)
      {
        var irMarker = markersCollection.GetStdMarker(IR_MARKER_TYPE.IR_MARKER_HOTSPOT);
        var hotMarkersModel = sender as HotPointMarker;
        irMarker.Visible = hotMarkersModel.IsVisible;
      }
      else if (sender is ColdPointMarker)
      {
        var irMarker = markersCollection.GetStdMarker(IR_MARKER_TYPE.IR_MARKER_COLDSPOT);
        var coldMarkersModel = sender as ColdPointMarker;
        irMarker.Visible = coldMarkersModel.IsVisible;
      }
      else if (sender is CenterPointMarker)
      {
        var irMarker = markersCollection.GetStdMarker(IR_MARKER_TYPE.IR_MARKER_CENTERSPOT);
        var centerMarkerModel = sender as CenterPointMarker;
        irMarker.Visible = centerMarkerModel.IsVisible;
      }
      else if (sender is CenterBoxMarker)
      {
        var irMarker = markersCollection.GetStdMarker(IR_MARKER_TYPE.IR_MARKER_CENTERBOX);
        var centerMarkerModel = sender as CenterBoxMarker;
        irMarker.Visible = centerMarkerModel.IsVisible;
      }
    }

    private void IsiImageSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Refreshes only the range limits and the background temperature binding. These limits are
      // not rounded, unlike the ones SetRadiometricPalette sets at load.
      if (e.PropertyName == "TempUnit")
      {
        // After a unit change, every range limit is re-read from the palette limits. Unlike at
        // load, these values are not rounded.
        this.MinRange = this._radiometricPalette.PaletteLimits.Min.GetAs(_tempUnit);
        // Range and calibration limits are read from the same palette limits, so after a unit
        // change they share the unrounded values.
        this.MaxRange = this._radiometricPalette.PaletteLimits.Max.GetAs(_tempUnit);
        this.MinCalibrationRange = this._radiometricPalette.PaletteLimits.Min.GetAs(_tempUnit);
        this.MaxCalibrationRange = this._radiometricPalette.PaletteLimits.Max.GetAs(_tempUnit);
        this.RaisePropertyChanged("BackgroundTemp");
      }
    }

    private void Markers_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      var markersCollection = (this.Image as OANemesisImage).GetMarkersCollection();
      // The unit is mapped once per event and used for every marker added below.
      TemperatureUnit tempUnit = this.GetTemperatureUnit();

      if (markersCollection != null)
      {
        // Removals are handled before additions. A Replace action, which carries both lists, first
        // removes the old image marker and then adds the new one.
        if (e.OldItems != null)
        {
          foreach (ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers.Marker deletedMarker in e.OldItems.Cast<ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers.Marker>())
          {
            var isiIamge = this.Image as IMarkers;
            // Deleted markers are matched to image markers by name, so marker names must be
            // unique.
            var marker = isiIamge.Markers.FirstOrDefault(x => x.Name == deletedMarker.Name);
            // If no image marker has the deleted marker's name, the FirstOrDefault result is null
            // and that null is what is passed to RemoveMarker.
            isiIamge.RemoveMarker(marker);
          }
        }

        if (e.NewItems != null)
        {
          // Each supported model marker type gets a matching image marker type. Point markers use
          // MarkerPoint; line, rectangle and ellipse use their shape classes; polygon uses
          // MarkerPolygon; marquee uses MarkerRectangle.
          foreach (ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers.Marker marker in e.NewItems.Cast<ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers.Marker>())
          {
            if (marker is PointMarker)
            {
              var myMarker = marker as PointMarker;
              myMarker.ShapeChanged += this.Marker_Changed;
              var markers = this.Image as IMarkers;

              var radiometric = this.Image as IRadiometric;
              // Each new marker is mirrored into the image with its label settings. It is added
              // only if no image marker already has that name, which stops reload paths from
              // creating duplicates.
              Marker ActiveMarker = new MarkerPoint(radiometric.AccurateRange, radiometric.ApproximateRange, radiometric.CalculationsRange, tempUnit, myMarker.CenterPixel, myMarker.CenterPixel);
              // The image marker takes the model marker's name. Later lookups by Marker_Changed
              // and PolygonMarker_PolygonPointChanged depend on that name.
              ActiveMarker.Name = marker.Name;
              (ActiveMarker as MarkerPoint).DisplayNameOnLabel = true;
              (ActiveMarker as MarkerPoint).DisplayTemperatureOnLabel = true;
              ActiveMarker.LabelAlignment = ContentAlignment.MiddleCenter;
              if (!markers.Markers.Exists(m => m.Name.Equals(ActiveMarker.Name)))
              {
                markers.AddMarker(ActiveMarker);
              }
            }
            else if (marker is LineMarker)
            {
              var myMarker = marker as LineMarker;
              myMarker.ShapeChanged += this.Marker_Changed;
              var markers = this.Image as IMarkers;
              var radiometric = this.Image as IRadiometric;
              // Shape markers are created with empty rectangles and then given the model marker's
              // location, which replaces that placeholder geometry.
              Marker ActiveMarker = new MarkerLine(radiometric.AccurateRange, radiometric.ApproximateRange, radiometric.CalculationsRange, tempUnit, new RectangleF(new PointF(0, 0), new SizeF(0, 0)), new RectangleF(new PointF(0, 0), new SizeF(0, 0)));
              ActiveMarker.Location = myMarker.Location;
              ActiveMarker.Name = marker.Name;
              ActiveMarker.DisplayNameOnLabel = true;
              (ActiveMarker as MarkerShape).DisplayAverageOnLabel = true;
              (ActiveMarker as MarkerShape).DisplayMaxOnLabel = true;
              (ActiveMarker as MarkerShape).DisplayMinOnLabel = true;
              ActiveMarker.LabelAlignment = ContentAlignment.MiddleCenter;
              if (!markers.Markers.Exists(m => m.Name.Equals(ActiveMarker.Name)))
              {
                markers.AddMarker(ActiveMarker);
              }
            }
            else if (marker is RectangleMarker)
            {
              var myMarker = marker as RectangleMarker;
              myMarker.ShapeChanged += this.Marker_Changed;
              var markers = this.Image as IMarkers;
              var radiometric = this.Image as IRadiometric;
              Marker ActiveMarker = new MarkerRectangle(radiometric.AccurateRange, radiometric.ApproximateRange, radiometric.CalculationsRange, tempUnit, new RectangleF(new PointF(0, 0), new SizeF(0, 0)), new RectangleF(new PointF(0, 0), new SizeF(0, 0)));
              ActiveMarker.Location = myMarker.Location;
              ActiveMarker.Name = marker.Name;
              ActiveMarker.DisplayNameOnLabel = true;
              (ActiveMarker as MarkerShape).DisplayAverageOnLabel = true;
              (ActiveMarker as MarkerShape).DisplayMaxOnLabel = true;
              (ActiveMarker as MarkerShape).DisplayMinOnLabel = true;
              ActiveMarker.LabelAlignment = ContentAlignment.MiddleCenter;
              if (!markers.Markers.Exists(m => m.Name.Equals(ActiveMarker.Name)))
              {
                markers.AddMarker(ActiveMarker);
              }
            }
            else if (marker is EllipseMarker)
            {
              var myMarker = marker as EllipseMarker;
              myMarker.ShapeChanged += this.Marker_Changed;
              var markers = this.Image as IMarkers;
              var radiometric = this.Image as IRadiometric;
              Marker ActiveMarker = new MarkerEllipse(radiometric.AccurateRange, radiometric.ApproximateRange, radiometric.CalculationsRange, tempUnit, new RectangleF(new PointF(0, 0), new SizeF(0, 0)), new RectangleF(new PointF(0, 0), new SizeF(0, 0)));
              ActiveMarker.Location = myMarker.Location;
              ActiveMarker.Name = marker.Name;
              ActiveMarker.DisplayNameOnLabel = true;
              (ActiveMarker as MarkerShape).DisplayAverageOnLabel = true;
              (ActiveMarker as MarkerShape).DisplayMaxOnLabel = true;
              (ActiveMarker as MarkerShape).DisplayMinOnLabel = true;
              ActiveMarker.LabelAlignment = ContentAlignment.MiddleCenter;
              if (!markers.Markers.Exists(m => m.Name.Equals(ActiveMarker.Name)))
              {
                markers.AddMarker(ActiveMarker);
              }
            }
            else if (marker is PolygonMarker)
            {
              try
              {
                (marker as PolygonMarker).ShapeChanged += this.Marker_Changed;
                (marker as PolygonMarker).PolygonPointChanged += this.PolygonMarker_PolygonPointChanged;
                var myMarker = marker as PolygonMarker;
                var markers = this.Image as IMarkers;
                var radiometric = this.Image as IRadiometric;
                // Polygon vertices are copied one by one and the polygon is marked complete, so
                // the image treats it as a closed shape.
                MarkerPolygon ActiveMarker = new MarkerPolygon(radiometric.AccurateRange, radiometric.ApproximateRange, radiometric.CalculationsRange, tempUnit);
                ActiveMarker.Name = marker.Name;

                foreach (PointF point in myMarker.Points)
                {
                  ActiveMarker.Points.Add(point);
                }

                ActiveMarker.CompletePolygon = true;
                ActiveMarker.DisplayNameOnLabel = true;
                ActiveMarker.DisplayAverageOnLabel = true;
                ActiveMarker.DisplayMaxOnLabel = true;
                ActiveMarker.DisplayMinOnLabel = true;
                ActiveMarker.LabelAlignment = ContentAlignment.MiddleCenter;
                if (!markers.Markers.Exists(m => m.Name.Equals(ActiveMarker.Name)))
                {
                  markers.AddMarker(ActiveMarker);
                }

                // The polygon branch ends with continue; any exception is logged and rethrown.
                continue;
              }
              catch (Exception ex)
              {
                ZenmeRexLogger.Logger.LogException("Markers_CollectionChanged", ex);
                // The exception is rethrown after logging, so a failed polygon stops the loop and
                // the remaining new markers are not mirrored.
                throw;
              }
            }
            else if (marker is MarqueeMarker)
            {
              var myMarker = marker as MarqueeMarker;
              myMarker.ShapeChanged += this.Marker_Changed;
              var markers = this.Image as IMarkers;
              var radiometric = this.Image as IRadiometric;
              // A marquee marker is stored in the image as a plain rectangle.
              // GetUserDefinedMarkers reads a rectangle back as a marquee only when its name
              // contains "Batch".
              Marker ActiveMarker = new MarkerRectangle(radiometric.AccurateRange, radiometric.ApproximateRange, radiometric.CalculationsRange, tempUnit, new RectangleF(new PointF(0, 0), new SizeF(0, 0)), new RectangleF(new PointF(0, 0), new SizeF(0, 0)));
              ActiveMarker.Location = myMarker.Location;
              ActiveMarker.Name = marker.Name;
              ActiveMarker.DisplayNameOnLabel = true;
              (ActiveMarker as MarkerShape).DisplayAverageOnLabel = true;
              (ActiveMarker as MarkerShape).DisplayMaxOnLabel = true;
              (ActiveMarker as MarkerShape).DisplayMinOnLabel = true;
              ActiveMarker.LabelAlignment = ContentAlignment.MiddleCenter;
              if (!markers.Markers.Exists(m => m.Name.Equals(ActiveMarker.Name)))
              {
                markers.AddMarker(ActiveMarker);
              }
            }
          }
        }

        // Set whenever the collection exists, even for changes that carry no old or new items.
        this.MarkersChanged = true;
      }
    }

    /// <summary>
    /// Keeps a polygon's vertices in step when one point is dragged. The sender's PointPosition is
    /// the vertex index, and PointModified is its new position.
    /// </summary>
    private void PolygonMarker_PolygonPointChanged(object sender, EventArgs e)
    {
      ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers.Marker tempMarker = sender as ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers.Marker;
      List<Marker> markers = (this.Image as IMarkers).Markers;
      MarkerPolygon existingMarker = markers.FirstOrDefault(x => x.Name == tempMarker.Name) as MarkerPolygon;
      // Only the moved vertex is replaced in the image polygon; the model's points are then copied
      // from the image.
      existingMarker.Points.ReplaceAt(tempMarker.PointPosition, new PointF(tempMarker.PointModified.X, tempMarker.PointModified.Y));

      // The model marker is found again by name and takes the image polygon's location, completion
      // state and points.
      var mmsMarker = this.Markers.FirstOrDefault(x => x.Name == existingMarker.Name);
      var mmsPolygonMarker = mmsMarker != null ? (mmsMarker as PolygonMarker) : null;
      if (mmsPolygonMarker != null)
      {
        mmsPolygonMarker.Location = existingMarker.Location;
        mmsPolygonMarker.CompletePolygon = existingMarker.CompletePolygon;
        mmsPolygonMarker.Points = existingMarker.Points;
      }
    }

    /// <summary>
    /// Copies a moved or resized model marker's location into the image marker with the same name,
    /// then refreshes its temperature readings. MarkersChanged is set even when no image marker
    /// matches.
    /// </summary>
    private void Marker_Changed(object sender, EventArgs e)
    {
      ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers.Marker tempMarker = sender as ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers.Marker;
      var existingMarker = (this.Image as IMarkers).Markers.FirstOrDefault(x => x.Name == tempMarker.Name);

      if (existingMarker != null)
      {
        existingMarker.Location = tempMarker.Location;
        // Passing true reads the statistics through the file marker found by IndexInFile, so the
        // readings reflect the new location.
        this.GetDetailsOfMarkers(tempMarker, existingMarker, true);
      }

      this.MarkersChanged = true;
    }

    /// <summary>
    /// On failure IrImg becomes null and a message box is shown. Construction carries on, and most
    /// later steps check IrImg before using it.
    /// </summary>
    private void LoadFile(string filename)
    {
      try
      {
        IRLoadable loadableObject = this.Image.LoadableObject;
        this.IrImg = loadableObject as IRImg;
      }
      catch (Exception)
      {
        this.IrImg = null;
        MessageBox.Show("Couldn't open file '" + filename + "'");
      }
    }

    private void UpdateFormStillFrame()
    {
      // Rendering is skipped during construction. The constructor renders once after all setters
      // have run.
      if (this._isInitialLoad)
      {
        return;
      }

      try
      {
        // Source is cleared before returning, so a bound view shows nothing rather than a stale
        // frame.
        if (this._supressUpdateStillFrame)
        {
          // When updates are suppressed, the preview is cleared instead of rendered.
          Source = null;
          return;
        }

        if (this.IrImg != null)
        {
          Bitmap previewBmp;
          // A fused bitmap is used when a control image exists, or for any family other than
          // TInNOVARAZOR. That family without a control image gets the plain IR bitmap.
          if (this.IrImg.HasEmbeddedControlImage)
          {
            // The two fused branches make the same call, using the image's own blending level and
            // PIP mode, full IR bitmap size and 32-bit ARGB.
            previewBmp = this.IrImg.GetFusedBitmap(this.IrImg.IRBitmapSize.Width, this.IrImg.IRBitmapSize.Height, this.IrImg.BlendingLevel, this.IrImg.PIPMode, 0, string.Empty, System.Drawing.Imaging.PixelFormat.Format32bppArgb, InterpolationMode.Default, InterpolationMode.Default, 0.0f);
          }
          else if (this.IrImg.CameraInfo.IRCameraFamily != IR_CAMERA_FAMILY.IR_CAMERA_FAMILY_TInNOVARAZOR)
          {
            previewBmp = this.IrImg.GetFusedBitmap(this.IrImg.IRBitmapSize.Width, this.IrImg.IRBitmapSize.Height, this.IrImg.BlendingLevel, this.IrImg.PIPMode, 0, string.Empty, System.Drawing.Imaging.PixelFormat.Format32bppArgb, InterpolationMode.Default, InterpolationMode.Default, 0.0f);
          }
          else
          {
            previewBmp = this.IrImg.GetIRBitmap(BITMAP_OBJECT_TYPE.IR_BITMAP_OBJECT_IR, this.IrImg.IRBitmapSize.Width, this.IrImg.IRBitmapSize.Height) as System.Drawing.Bitmap;
          }

          // The GDI+ bitmap is converted to a frozen WPF source before it is disposed, so the
          // preview no longer depends on it.
          Source = this.Bitmap2BitmapImage(previewBmp);

          previewBmp.Dispose();
          previewBmp = null;
        }
      }
      catch (Exception ex)
      {
        ZenmeRexLogger.Logger.LogException("UpdateFormStillFrame", ex);
        throw;
      }
    }

    /// <summary>
    /// Converts a GDI+ bitmap for WPF by way of a GDI HBITMAP. The caller keeps ownership of the
    /// Bitmap itself.
    /// </summary>
    private BitmapSource Bitmap2BitmapImage(Bitmap bitmap)
    {
      // GetHbitmap creates a GDI handle that WPF does not own. It is deleted in finally even if
      // the conversion throws, and the source is frozen so other threads can use it.
      IntPtr hBitmap = bitmap.GetHbitmap();
      BitmapSource src;
      try
      {
        src = Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
        src.Freeze();
      }
      finally
      {
        IsiImageSourceModel.DeleteObject(hBitmap);
      }

      return src;
    }

    /// <summary>
    /// There is no case for None. The Saturation setter turns saturation colours off for that type
    /// before calling here.
    /// </summary>
    private void SetSaturationColor(PaletteSaturationType saturationType)
    {
      switch (saturationType)
      {
        case PaletteSaturationType.Standard:
          this.IrImg.Palette.Settings.SelectStdSaturationColors();
          break;
        case PaletteSaturationType.Custom:
          // Custom saturation uses fixed blue and red; grayscale uses black and white.
          this.IrImg.Palette.Settings.SetSaturationColors(System.Drawing.Color.Blue, System.Drawing.Color.Red);
          break;
        case PaletteSaturationType.Grayscale:
          this.IrImg.Palette.Settings.SetSaturationColors(System.Drawing.Color.Black, System.Drawing.Color.White);
          break;
      }
    }

    /// <summary>
    /// Brings the image's alarm display in line with TemperatureAlarm.Mode and the alarm bounds,
    /// then re-renders. Nothing happens, not even a render, when the image or the alarm is missing.
    /// </summary>
    private void ApplyColorAlarm()
    {
      // Get color schemes and apply proper alarm
      if (this.IrImg != null && this.TemperatureAlarm != null)
      {
        switch (this.TemperatureAlarm.Mode)
        {
          case ColorAlarmMode.Isotherm:
            // Isotherms and colour alarms are mutually exclusive, so the other one is turned off
            // first. All bounds are converted to Celsius before they reach the image.
            this.IrImg.Palette.EnableColorAlarms(false);
            this.IrImg.Palette.EnableIsotherms(true);
            if (this.AlarmHighRange != double.MinValue)
            {
              if (this._tempUnit == TEMP_UNIT.IR_FAHRENHEIT)
              {
                this._tempSpan = new Temperature();
                this._tempSpan.Fahrenheit = this.AlarmHighRange;
                this.IrImg.Palette.IsothermSettings.TempRange.SetHighBoundaryTemp(_tempSpan.Celsius);
              }
              else if (this._tempUnit == TEMP_UNIT.IR_KELVIN)
              {
                this._tempSpan = new Temperature();
                this._tempSpan.Kelvin = this.AlarmHighRange;
                this.IrImg.Palette.IsothermSettings.TempRange.SetHighBoundaryTemp(_tempSpan.Celsius);
              }
              else
              {
                this.IrImg.Palette.IsothermSettings.TempRange.SetHighBoundaryTemp(this.AlarmHighRange);
              }
            }

            if (this.AlarmLowRange != double.MinValue)
            {
              if (this._tempUnit == TEMP_UNIT.IR_FAHRENHEIT)
              {
                this._tempSpan = new Temperature();
                this._tempSpan.Fahrenheit = this.AlarmLowRange;
                this.IrImg.Palette.IsothermSettings.TempRange.SetLowBoundaryTemp(_tempSpan.Celsius);
              }
              else if (this._tempUnit == TEMP_UNIT.IR_KELVIN)
              {
                this._tempSpan = new Temperature();
                this._tempSpan.Kelvin = this.AlarmLowRange;
                this.IrImg.Palette.IsothermSettings.TempRange.SetLowBoundaryTemp(_tempSpan.Celsius);
              }
              else
              {
                this.IrImg.Palette.IsothermSettings.TempRange.SetLowBoundaryTemp(this.AlarmLowRange);
              }
            }

            var alarmColor = this._alarmColor;
            // The WPF colour is copied channel by channel into a GDI colour for the isotherm.
            this.IrImg.Palette.IsothermSettings.IsothermColor = System.Drawing.Color.FromArgb(alarmColor.A, alarmColor.R, alarmColor.G, alarmColor.B);
            break;

          case ColorAlarmMode.Color:
            this.IrImg.Palette.EnableIsotherms(false);
            this.IrImg.Palette.EnableColorAlarms(true);
            // Which bounds are written for a colour alarm depends on TemperatureAlarmRange,
            // handled in ApplyColorAlarmRange.
            this.ApplyColorAlarmRange();
            break;

          case ColorAlarmMode.None:
            this.IrImg.Palette.EnableIsotherms(false);
            this.IrImg.Palette.EnableColorAlarms(false);
            // With no alarm, the palette span is pushed back to the image in place of any alarm
            // bounds.
            if (this.HighRange != double.MinValue)
            {
              if (this._tempUnit == TEMP_UNIT.IR_FAHRENHEIT)
              {
                this._tempSpan = new Temperature();
                this._tempSpan.Fahrenheit = this.HighRange;
                this.IrImg.Palette.Settings.TempRange.SetHighBoundaryTemp(_tempSpan.Celsius);
              }
              else if (this._tempUnit == TEMP_UNIT.IR_KELVIN)
              {
                this._tempSpan = new Temperature();
                this._tempSpan.Kelvin = this.HighRange;
                this.IrImg.Palette.Settings.TempRange.SetHighBoundaryTemp(_tempSpan.Celsius);
              }
              else
              {
                this.IrImg.Palette.Settings.TempRange.SetHighBoundaryTemp(this.HighRange);
              }
            }

            if (this.LowRange != double.MinValue)
            {
              if (this._tempUnit == TEMP_UNIT.IR_FAHRENHEIT)
              {
                this._tempSpan = new Temperature();
                this._tempSpan.Fahrenheit = this.LowRange;
                this.IrImg.Palette.Settings.TempRange.SetLowBoundaryTemp(_tempSpan.Celsius);
              }
              else if (this._tempUnit == TEMP_UNIT.IR_KELVIN)
              {
                this._tempSpan = new Temperature();
                this._tempSpan.Kelvin = this.LowRange;
                this.IrImg.Palette.Settings.TempRange.SetLowBoundaryTemp(_tempSpan.Celsius);
              }
              else
              {
                this.IrImg.Palette.Settings.TempRange.SetLowBoundaryTemp(this.LowRange);
              }
            }
            break;
        }

        this.UpdateFormStillFrame();
      }
    }

    /// <summary>
    /// Each case writes only the alarm bounds its selection uses, converted to Celsius, and then
    /// sets the image's alarm mode. Nothing is written when TemperatureAlarmRange is null.
    /// </summary>
    private void ApplyColorAlarmRange()
    {
      if (this.TemperatureAlarmRange != null)
      {
        switch (this.TemperatureAlarmRange.Range)
        {
          // Only the upper bound matters above it, so the low bound already in the image is left
          // as it is.
          case ColorAlarmRangeSelection.AboveAlarmUpperBound:
            if (this.AlarmHighRange != double.MinValue)
            {
              if (this._tempUnit == TEMP_UNIT.IR_FAHRENHEIT)
              {
                this._tempSpan = new Temperature();
                this._tempSpan.Fahrenheit = this.AlarmHighRange;
                this.IrImg.Palette.ColorAlarmSettings.TempRange.SetHighBoundaryTemp(_tempSpan.Celsius);
              }
              else if (this._tempUnit == TEMP_UNIT.IR_KELVIN)
              {
                this._tempSpan = new Temperature();
                this._tempSpan.Kelvin = this.AlarmHighRange;
                this.IrImg.Palette.ColorAlarmSettings.TempRange.SetHighBoundaryTemp(_tempSpan.Celsius);
              }
              else
              {
                this.IrImg.Palette.ColorAlarmSettings.TempRange.SetHighBoundaryTemp(this.AlarmHighRange);
              }
            }

            this.IrImg.Palette.ColorAlarmSettings.TempRange.SetAlarmMode(ColorAlarmRangeSelection.AboveAlarmUpperBound);
            break;
          // Only the lower bound matters below it; the image's upper bound is not touched.
          case ColorAlarmRangeSelection.BelowAlarmLowerBound:
            if (this.AlarmLowRange != double.MinValue)
            {
              if (this._tempUnit == TEMP_UNIT.IR_FAHRENHEIT)
              {
                this._tempSpan = new Temperature();
                this._tempSpan.Fahrenheit = this.AlarmLowRange;
                this.IrImg.Palette.ColorAlarmSettings.TempRange.SetLowBoundaryTemp(_tempSpan.Celsius);
              }
              else if (this._tempUnit == TEMP_UNIT.IR_KELVIN)
              {
                this._tempSpan = new Temperature();
                this._tempSpan.Kelvin = this.AlarmLowRange;
                this.IrImg.Palette.ColorAlarmSettings.TempRange.SetLowBoundaryTemp(_tempSpan.Celsius);
              }
              else
              {
                this.IrImg.Palette.ColorAlarmSettings.TempRange.SetLowBoundaryTemp(this.AlarmLowRange);
              }
            }

            this.IrImg.Palette.ColorAlarmSettings.TempRange.SetAlarmMode(ColorAlarmRangeSelection.BelowAlarmLowerBound);
            break;
          // Between and outside both use the full band, so both bounds are written before the
          // mode.
          case ColorAlarmRangeSelection.BetweenUpperAndLowerBounds:
            if (this.AlarmHighRange != double.MinValue)
            {
              if (this._tempUnit == TEMP_UNIT.IR_FAHRENHEIT)
              {
                this._tempSpan = new Temperature();
                this._tempSpan.Fahrenheit = this.AlarmHighRange;
                this.IrImg.Palette.ColorAlarmSettings.TempRange.SetHighBoundaryTemp(_tempSpan.Celsius);
              }
              else if (this._tempUnit == TEMP_UNIT.IR_KELVIN)
              {
                this._tempSpan = new Temperature();
                this._tempSpan.Kelvin = this.AlarmHighRange;
                this.IrImg.Palette.ColorAlarmSettings.TempRange.SetHighBoundaryTemp(_tempSpan.Celsius);
              }
              else
              {
                this.IrImg.Palette.ColorAlarmSettings.TempRange.SetHighBoundaryTemp(this.AlarmHighRange);
              }
            }

            if (this.AlarmLowRange != double.MinValue)
            {
              if (this._tempUnit == TEMP_UNIT.IR_FAHRENHEIT)
              {
                this._tempSpan = new Temperature();
                this._tempSpan.Fahrenheit = this.AlarmLowRange;
                this.IrImg.Palette.ColorAlarmSettings.TempRange.SetLowBoundaryTemp(_tempSpan.Celsius);
              }
              else if (this._tempUnit == TEMP_UNIT.IR_KELVIN)
              {
                this._tempSpan = new Temperature();
                this._tempSpan.Kelvin = this.AlarmLowRange;
                this.IrImg.Palette.ColorAlarmSettings.TempRange.SetLowBoundaryTemp(_tempSpan.Celsius);
              }
              else
              {
                this.IrImg.Palette.ColorAlarmSettings.TempRange.SetLowBoundaryTemp(this.AlarmLowRange);
              }
            }

            this.IrImg.Palette.ColorAlarmSettings.TempRange.SetAlarmMode(ColorAlarmRangeSelection.BetweenUpperAndLowerBounds);
            break;
          case ColorAlarmRangeSelection.OutsideUpperAndLowerBounds:
            if (this.AlarmHighRange != double.MinValue)
            {
              if (this._tempUnit == TEMP_UNIT.IR_FAHRENHEIT)
              {
                this._tempSpan = new Temperature();
                this._tempSpan.Fahrenheit = this.AlarmHighRange;
                this.IrImg.Palette.ColorAlarmSettings.TempRange.SetHighBoundaryTemp(_tempSpan.Celsius);
              }
              else if (this._tempUnit == TEMP_UNIT.IR_KELVIN)
              {
                this._tempSpan = new Temperature();
                this._tempSpan.Kelvin = this.AlarmHighRange;
                this.IrImg.Palette.ColorAlarmSettings.TempRange.SetHighBoundaryTemp(_tempSpan.Celsius);
              }
              else
              {
                this.IrImg.Palette.ColorAlarmSettings.TempRange.SetHighBoundaryTemp(this.AlarmHighRange);
              }
            }

            if (this.AlarmLowRange != double.MinValue)
            {
              if (this._tempUnit == TEMP_UNIT.IR_FAHRENHEIT)
              {
                this._tempSpan = new Temperature();
                this._tempSpan.Fahrenheit = this.AlarmLowRange;
                this.IrImg.Palette.ColorAlarmSettings.TempRange.SetLowBoundaryTemp(_tempSpan.Celsius);
              }
              else if (this._tempUnit == TEMP_UNIT.IR_KELVIN)
              {
                this._tempSpan = new Temperature();
                this._tempSpan.Kelvin = this.AlarmLowRange;
                this.IrImg.Palette.ColorAlarmSettings.TempRange.SetLowBoundaryTemp(_tempSpan.Celsius);
              }
              else
              {
                this.IrImg.Palette.ColorAlarmSettings.TempRange.SetLowBoundaryTemp(this.AlarmLowRange);
              }
            }

            this.IrImg.Palette.ColorAlarmSettings.TempRange.SetAlarmMode(ColorAlarmRangeSelection.OutsideUpperAndLowerBounds);
            break;
          case ColorAlarmRangeSelection.AboveAndBelowBounds:
            // This case compares with NearlyEqual rather than != and sets only the low bound.
            if (!CommonUtils.NearlyEqual(this.AlarmLowRange, double.MinValue))
            {
              if (this._tempUnit == TEMP_UNIT.IR_FAHRENHEIT)
              {
                this._tempSpan = new Temperature();
                this._tempSpan.Fahrenheit = this.AlarmLowRange;
                this.IrImg.Palette.ColorAlarmSettings.TempRange.SetLowBoundaryTemp(_tempSpan.Celsius);
              }
              else if (this._tempUnit == TEMP_UNIT.IR_KELVIN)
              {
                this._tempSpan = new Temperature();
                this._tempSpan.Kelvin = this.AlarmLowRange;
                this.IrImg.Palette.ColorAlarmSettings.TempRange.SetLowBoundaryTemp(_tempSpan.Celsius);
              }
              else
              {
                this.IrImg.Palette.ColorAlarmSettings.TempRange.SetLowBoundaryTemp(this.AlarmLowRange);
              }
            }

            this.IrImg.Palette.ColorAlarmSettings.TempRange.SetAlarmMode(ColorAlarmRangeSelection.AboveAndBelowBounds);
            break;
        }
      }
    }

    /// <summary>
    /// For example, -5 gives 0, 300 gives 255, and 128.5 is returned unchanged.
    /// </summary>
    private double GetBoundValue(double value)
    {
      if (value < 0)
      {
        return 0;
      }

      if (value > MAX_BLENDING_VALUE)
      {
        return MAX_BLENDING_VALUE;
      }

      return value;
    }

    /// <summary>
    /// Stores a marker's colour as a config item. The colour name is a WPF Color string such as
    /// "#FFFF0000" for opaque red.
    /// </summary>
    private void SaveMarkerColor(IRMarker marker, string colorName)
    {
      int resultValue = 0;
      // Config data is cleared first, so repeated saves replace the colour item rather than adding
      // another.
      marker.ConfigData.ClearConfig();
      marker.ConfigData.AddConfigItem("MarkerColor", colorName, ref resultValue);
    }

    /// <summary>
    /// Rebuilds the measurement's preview in one of two ways. By default it reloads from the saved
    /// file; with isImageLoadRequired false it renders the passed edit-window image. A null bitmap
    /// leaves the previous preview in place.
    /// </summary>
    private void UpdatePreview(bool isTempValuesToBeShown = false, bool isImageLoadRequired = true, IsiImage isiImage = null)
    {
      if (isImageLoadRequired)
      {
        // The cache entry is removed so the next preview is rebuilt from the saved file rather
        // than a cached copy.
        ImageLoader.Cache.Remove(_measurementDetail.MeasFilePath);
        ImageLoader.Cache.Remove(_measurementDetail.MeasFilePath);
        // The Ti100 flag and the temperature-label option are passed on, so the preview matches
        // those camera settings.
        var bitmap = Is2Utils.GetIs2Bitmap(_measurementDetail.MeasFilePath, false, this._tempUnit, this._isCameraModelTi100, isTempValuesToBeShown);
        if (bitmap != null)
        {
          _measurementDetail.Preview = Bitmap2BitmapImage(bitmap);
        }
      }
      else
      {
        var bitmap = Is2Utils.GetIs2BitmapForEditWindow(isiImage, false, this._tempUnit, this._isCameraModelTi100, isTempValuesToBeShown);
        if (bitmap != null)
        {
          _measurementDetail.Preview = Bitmap2BitmapImage(bitmap);
        }
      }
    }

    /// <summary>
    /// Rebuilds the map on every call. Children that are not one of the four standard marker types
    /// are skipped here and handled by GetUserDefinedMarkers.
    /// </summary>
    private void FillStandardMarkers()
    {
      this._standardMarkersMap = new Dictionary<IR_MARKER_TYPE, Marker>();

      foreach (IsiImage child in this.Image.ChildImages)
      {
        if (child is MarkerHot)
        {
          var marker = child as Marker;
          this._standardMarkersMap.Add(IR_MARKER_TYPE.IR_MARKER_HOTSPOT, marker);
        }
        else if (child is MarkerCold)
        {
          var marker = child as Marker;
          this._standardMarkersMap.Add(IR_MARKER_TYPE.IR_MARKER_COLDSPOT, marker);
        }
        else if (child is MarkerCenterPoint)
        {
          var marker = child as Marker;
          this._standardMarkersMap.Add(IR_MARKER_TYPE.IR_MARKER_CENTERSPOT, marker);
        }
        else if (child is MarkerCenterBox)
        {
          var marker = child as Marker;
          this._standardMarkersMap.Add(IR_MARKER_TYPE.IR_MARKER_CENTERBOX, marker);
        }
      }
    }

    /// <summary>
    /// Maps the display unit to the enum the marker constructors take. Any unit other than the
    /// three listed falls back to Celsius.
    /// </summary>
    private TemperatureUnit GetTemperatureUnit()
    {
      var tempUnitOfOate = TemperatureUnit.Celsius;

      if (this.TempUnit == TEMP_UNIT.IR_CELSIUS)
      {
        tempUnitOfOate = TemperatureUnit.Celsius;
      }
      else if (this.TempUnit == TEMP_UNIT.IR_KELVIN)
      {
        tempUnitOfOate = TemperatureUnit.Kelvin;
      }
      else if (this.TempUnit == TEMP_UNIT.IR_FAHRENHEIT)
      {
        tempUnitOfOate = TemperatureUnit.Fahrenheit;
      }

      return tempUnitOfOate;
    }

    private void GetUserDefinedMarkers(float rotationAngle)
    {
      // The branch order matters. Standard markers are excluded by type, and rectangles are split
      // by name into plain rectangles and "Batch" marquees.
      foreach (IsiImage child in Image.ChildImages)
      {
        // Point markers exclude the hot, cold and centre standard markers. Rectangles whose name
        // contains "Batch" are treated as marquee markers.
        if (child is MarkerPoint && !(child is MarkerHot) &&
          !(child is MarkerCenterPoint) && !(child is MarkerCold))
        {
          var markerPoint = child as Marker;
          // Unnamed file markers get a generated name because the name is the key linking file
          // markers to model markers.
          if (string.IsNullOrEmpty(markerPoint.Name))
          {
            markerPoint.Name = this.GenerateNewNameForMarker(new PointMarker(string.Empty));
            markerPoint.DisplayNameOnLabel = true;
          }

          // A model marker with the same name is updated in place: only geometry, parent size and
          // rotation change, and its label settings are kept.
          var findMarker = this.Markers.FirstOrDefault(x => x.Name == markerPoint.Name);
          if (findMarker != null)
          {
            findMarker.Location = markerPoint.Location;
            findMarker.ParentWidth = this.Width;
            findMarker.ParentHeight = this.Height;
            findMarker.RotationAngle = rotationAngle;

            this.SetReferenceMarkerProperty(markerPoint, findMarker);
          }
          else
          {
            // A new model marker copies visibility, colour, location, label settings, alignment
            // and annotations from the file, and subscribes to shape changes.
            findMarker = new PointMarker(markerPoint.Name);
            findMarker.IsVisible = markerPoint.Visible;
            findMarker.Color = System.Windows.Media.Color.FromArgb(markerPoint.Color.A, markerPoint.Color.R, markerPoint.Color.G, markerPoint.Color.B);
            findMarker.Location = markerPoint.Location;
            findMarker.ParentWidth = this.Width;
            findMarker.ParentHeight = this.Height;
            findMarker.ShapeChanged += this.Marker_Changed;
            findMarker.IsDisplayName = markerPoint.DisplayNameOnLabel;

            // This flag hides the temperature in both finalized image and edit screen.
            // Using Edit screen markers name & Temperature coordinates in MMS.
            if (findMarker is PointMarker)
            {
              (findMarker as PointMarker).IsDisplayTemperature = ((MarkerPoint)markerPoint).DisplayTemperatureOnLabel;
            }

            findMarker.MarkerLabelAlignment = markerPoint.LabelAlignment;
            findMarker.RotationAngle = rotationAngle;
            findMarker.MarkerAnnotations = markerPoint.AnnotationText;
            this.SetReferenceMarkerProperty(markerPoint, findMarker);
            this.GetDetailsOfMarkers(findMarker, markerPoint, true);
            // Adding raises Markers_CollectionChanged, which would mirror the marker back into the
            // image. The name-existence check there finds it already present, so no duplicate is
            // added.
            this.Markers.Add(findMarker);
          }
        }
        else if (child is MarkerLine)
        {
          var markerLine = child as Marker;
          if (string.IsNullOrEmpty(markerLine.Name))
          {
            markerLine.Name = this.GenerateNewNameForMarker(new LineMarker(string.Empty));
            markerLine.DisplayNameOnLabel = true;
          }

          // Unlike the point branch, the line, rectangle, ellipse, polygon and marquee branches do
          // not call SetReferenceMarkerProperty.
          var findMarker = this.Markers.FirstOrDefault(x => x.Name == markerLine.Name);
          if (findMarker != null)
          {
            findMarker.Location = markerLine.Location;
            findMarker.ParentWidth = this.Width;
            findMarker.ParentHeight = this.Height;
            findMarker.RotationAngle = rotationAngle;
          }
          else
          {
            findMarker = new LineMarker(markerLine.Name);
            findMarker.IsVisible = markerLine.Visible;
            findMarker.Color = System.Windows.Media.Color.FromArgb(markerLine.Color.A, markerLine.Color.R, markerLine.Color.G, markerLine.Color.B);
            findMarker.Location = markerLine.Location;
            findMarker.ParentWidth = this.Width;
            findMarker.ParentHeight = this.Height;
            findMarker.ShapeChanged += this.Marker_Changed;
            findMarker.IsDisplayName = markerLine.DisplayNameOnLabel;
            findMarker.IsDisplayMin = ((MarkerShape)markerLine).DisplayMinOnLabel;
            findMarker.IsDisplayMax = ((MarkerShape)markerLine).DisplayMaxOnLabel;
            findMarker.IsDisplayAvg = ((MarkerShape)markerLine).DisplayAverageOnLabel;
            findMarker.MarkerLabelAlignment = markerLine.LabelAlignment;
            findMarker.RotationAngle = rotationAngle;
            findMarker.MarkerAnnotations = markerLine.AnnotationText;
            this.GetDetailsOfMarkers(findMarker, markerLine, true);
            this.Markers.Add(findMarker);
          }
        }
        else if (child is MarkerRectangle && !(child is MarkerCenterBox) && !((child as Marker).Name.Contains("Batch")))
        {
          // A rectangle whose name lacks "Batch" becomes a RectangleMarker; the same name test
          // sends the others to the marquee branch further down.
          var markerRectangle = child as Marker;
          if (string.IsNullOrEmpty(markerRectangle.Name))
          {
            markerRectangle.Name = this.GenerateNewNameForMarker(new RectangleMarker(string.Empty));
            markerRectangle.DisplayNameOnLabel = true;
          }

          var findMarker = this.Markers.FirstOrDefault(x => x.Name == markerRectangle.Name);
          if (findMarker != null)
          {
            findMarker.Location = markerRectangle.Location;
            findMarker.ParentWidth = this.Width;
            findMarker.ParentHeight = this.Height;
            findMarker.RotationAngle = rotationAngle;
          }
          else
          {
            findMarker = new RectangleMarker(markerRectangle.Name);
            findMarker.IsVisible = markerRectangle.Visible;
            findMarker.Color = System.Windows.Media.Color.FromArgb(markerRectangle.Color.A, markerRectangle.Color.R, markerRectangle.Color.G, markerRectangle.Color.B);
            findMarker.Location = markerRectangle.Location;
            findMarker.ParentWidth = this.Width;
            findMarker.ParentHeight = this.Height;
            findMarker.ShapeChanged += this.Marker_Changed;
            findMarker.IsDisplayName = markerRectangle.DisplayNameOnLabel;
            findMarker.IsDisplayMin = ((MarkerShape)markerRectangle).DisplayMinOnLabel;
            findMarker.IsDisplayMax = ((MarkerShape)markerRectangle).DisplayMaxOnLabel;
            findMarker.IsDisplayAvg = ((MarkerShape)markerRectangle).DisplayAverageOnLabel;
            findMarker.MarkerLabelAlignment = markerRectangle.LabelAlignment;
            findMarker.RotationAngle = rotationAngle;
            findMarker.MarkerAnnotations = markerRectangle.AnnotationText;
            this.GetDetailsOfMarkers(findMarker, markerRectangle, true);
            this.Markers.Add(findMarker);
          }
        }
        else if (child is MarkerEllipse)
        {
          var markerEllipse = child as Marker;
          if (string.IsNullOrEmpty(markerEllipse.Name))
          {
            markerEllipse.Name = this.GenerateNewNameForMarker(new EllipseMarker(string.Empty));
            markerEllipse.DisplayNameOnLabel = true;
          }

          var findMarker = this.Markers.FirstOrDefault(x => x.Name == markerEllipse.Name);
          if (findMarker != null)
          {
            findMarker.Location = markerEllipse.Location;
            findMarker.ParentWidth = this.Width;
            findMarker.ParentHeight = this.Height;
            findMarker.RotationAngle = rotationAngle;
          }
          else
          {
            findMarker = new EllipseMarker(markerEllipse.Name);
            findMarker.IsVisible = markerEllipse.Visible;
            findMarker.Color = System.Windows.Media.Color.FromArgb(markerEllipse.Color.A, markerEllipse.Color.R, markerEllipse.Color.G, markerEllipse.Color.B);
            findMarker.Location = markerEllipse.Location;
            findMarker.ParentWidth = this.Width;
            findMarker.ParentHeight = this.Height;
            findMarker.ShapeChanged += this.Marker_Changed;
            findMarker.IsDisplayName = markerEllipse.DisplayNameOnLabel;
            findMarker.IsDisplayMin = ((MarkerShape)markerEllipse).DisplayMinOnLabel;
            findMarker.IsDisplayMax = ((MarkerShape)markerEllipse).DisplayMaxOnLabel;
            findMarker.IsDisplayAvg = ((MarkerShape)markerEllipse).DisplayAverageOnLabel;
            findMarker.MarkerLabelAlignment = markerEllipse.LabelAlignment;
            findMarker.RotationAngle = rotationAngle;
            findMarker.MarkerAnnotations = markerEllipse.AnnotationText;
            this.GetDetailsOfMarkers(findMarker, markerEllipse, true);
            this.Markers.Add(findMarker);
          }
        }
        else if (child is MarkerPolygon)
        {
          var markerPolygon = child as MarkerPolygon;
          if (string.IsNullOrEmpty(markerPolygon.Name))
          {
            markerPolygon.Name = this.GenerateNewNameForMarker(new PolygonMarker(string.Empty));
            markerPolygon.DisplayNameOnLabel = true;
          }

          var findMarker = this.Markers.FirstOrDefault(x => x.Name == markerPolygon.Name);
          // A same-named model marker of another type counts as not found, so a new PolygonMarker
          // with that name is created and added.
          var polygonMarker = findMarker != null ? findMarker as PolygonMarker : null;
          if (polygonMarker != null)
          {
            polygonMarker.Location = markerPolygon.Location;
            polygonMarker.CompletePolygon = markerPolygon.CompletePolygon;
            polygonMarker.Points = markerPolygon.Points;
            polygonMarker.ParentWidth = this.Width;
            polygonMarker.ParentHeight = this.Height;
            polygonMarker.RotationAngle = rotationAngle;
          }
          else
          {
            findMarker = new PolygonMarker(markerPolygon.Name);
            findMarker.IsVisible = markerPolygon.Visible;
            findMarker.Color = System.Windows.Media.Color.FromArgb(markerPolygon.Color.A, markerPolygon.Color.R, markerPolygon.Color.G, markerPolygon.Color.B);
            findMarker.Location = markerPolygon.Location;
            (findMarker as PolygonMarker).CompletePolygon = markerPolygon.CompletePolygon;
            (findMarker as PolygonMarker).Points = markerPolygon.Points;
            findMarker.ParentWidth = this.Width;
            findMarker.ParentHeight = this.Height;
            findMarker.ShapeChanged += this.Marker_Changed;
            (findMarker as PolygonMarker).PolygonPointChanged += this.PolygonMarker_PolygonPointChanged;
            findMarker.IsDisplayName = markerPolygon.DisplayNameOnLabel;
            findMarker.IsDisplayMin = markerPolygon.DisplayMinOnLabel;
            findMarker.IsDisplayMax = markerPolygon.DisplayMaxOnLabel;
            findMarker.IsDisplayAvg = markerPolygon.DisplayAverageOnLabel;
            findMarker.MarkerLabelAlignment = markerPolygon.LabelAlignment;
            findMarker.RotationAngle = rotationAngle;
            findMarker.MarkerAnnotations = markerPolygon.AnnotationText;
            this.GetDetailsOfMarkers(findMarker, markerPolygon, true);
            this.Markers.Add(findMarker);
          }
        }
        else if (child is MarkerRectangle && !(child is MarkerCenterBox) && ((child as Marker).Name.Contains("Batch")))
        {
          // The marquee name keeps "Batch" only if the file name had it. A generated name for an
          // unnamed marker could not reach this branch, because the name test runs first.
          var markerMarquee = child as Marker;
          if (string.IsNullOrEmpty(markerMarquee.Name))
          {
            markerMarquee.Name = this.GenerateNewNameForMarker(new MarqueeMarker(string.Empty));
            markerMarquee.DisplayNameOnLabel = true;
          }

          var findMarker = this.Markers.FirstOrDefault(x => x.Name == markerMarquee.Name);
          if (findMarker != null)
          {
            findMarker.Location = markerMarquee.Location;
            findMarker.ParentWidth = this.Width;
            findMarker.ParentHeight = this.Height;
            findMarker.RotationAngle = rotationAngle;
          }
          else
          {
            findMarker = new MarqueeMarker(markerMarquee.Name);
            findMarker.IsVisible = markerMarquee.Visible;
            findMarker.Color = System.Windows.Media.Color.FromArgb(markerMarquee.Color.A, markerMarquee.Color.R, markerMarquee.Color.G, markerMarquee.Color.B);
            findMarker.Location = markerMarquee.Location;
            findMarker.ParentWidth = this.Width;
            findMarker.ParentHeight = this.Height;
            findMarker.ShapeChanged += this.Marker_Changed;
            findMarker.IsDisplayName = markerMarquee.DisplayNameOnLabel;
            findMarker.IsDisplayMin = ((MarkerShape)markerMarquee).DisplayMinOnLabel;
            findMarker.IsDisplayMax = ((MarkerShape)markerMarquee).DisplayMaxOnLabel;
            findMarker.IsDisplayAvg = ((MarkerShape)markerMarquee).DisplayAverageOnLabel;
            findMarker.MarkerLabelAlignment = markerMarquee.LabelAlignment;
            findMarker.RotationAngle = rotationAngle;
            findMarker.MarkerAnnotations = markerMarquee.AnnotationText;
            this.GetDetailsOfMarkers(findMarker, markerMarquee, true);
            this.Markers.Add(findMarker);
          }
        }
      }
    }

    /// <summary>
    /// Fills a model marker's temperature readings and its link to the file marker. User markers
    /// are read through their file index; standard markers copy the statistics already held by the
    /// radiometric marker.
    /// </summary>
    private void GetDetailsOfMarkers(ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers.Marker displayarker, Selmetra.Thermography.SmartView.Components.Marker marker, bool isUserDefinedMarker)
    {
      if (isUserDefinedMarker)
      {
        var markersCollection = (this.Image as OANemesisImage).GetMarkersCollection();
        // User markers are found in the file by their index; standard markers are matched by type
        // in GetMatchingFileMarker.
        IRMarker irMarker = markersCollection.GetUserDefinedMarkerByIndex(marker.IndexInFile);
        // The file marker is looked up by the marker's IndexInFile and read at frame 0 in the
        // current unit.
        displayarker.IrMarker = irMarker as IRMarker2;
        this.GetDetailsOfUserDefinedMarker(displayarker.IrMarker, displayarker, 0, TempUnit);
      }
      else
      {
        // For standard markers the statistics come from the component marker in the current unit.
        // A unit other than the three listed leaves the marker's previous values in place.
        var mkr = marker as MarkerRadiometric;
        if (mkr.TempRange != null)
        {
          if (TempUnit == TEMP_UNIT.IR_CELSIUS)
          {
            displayarker.LatestMin = mkr.TempRange.Min.Celsius;
            displayarker.LatestMax = mkr.TempRange.Max.Celsius;
          }
          else if (TempUnit == TEMP_UNIT.IR_KELVIN)
          {
            displayarker.LatestMin = mkr.TempRange.Min.Kelvin;
            displayarker.LatestMax = mkr.TempRange.Max.Kelvin;
          }
          else if (TempUnit == TEMP_UNIT.IR_FAHRENHEIT)
          {
            displayarker.LatestMin = mkr.TempRange.Min.Fahrenheit;
            displayarker.LatestMax = mkr.TempRange.Max.Fahrenheit;
          }
        }

        if (mkr.AverageTemp != null)
        {
          if (TempUnit == TEMP_UNIT.IR_CELSIUS)
          {
            displayarker.LatestAvg = mkr.AverageTemp.Celsius;
          }
          else if (TempUnit == TEMP_UNIT.IR_KELVIN)
          {
            displayarker.LatestAvg = mkr.AverageTemp.Kelvin;
          }
          else if (TempUnit == TEMP_UNIT.IR_FAHRENHEIT)
          {
            displayarker.LatestAvg = mkr.AverageTemp.Fahrenheit;
          }
        }

        displayarker.TempUnit = TempUnit;
        // Emissivity is 0 when the component marker has none.
        displayarker.Emissivity = mkr.Emissivity != null ? Convert.ToDouble((mkr.Emissivity).Value) : 0;
        if (mkr.BackgroundTemp != null)
        {
          if (TempUnit == TEMP_UNIT.IR_CELSIUS)
          {
            displayarker.BackgroundTemperature = mkr.BackgroundTemp.Celsius;
          }
          else if (TempUnit == TEMP_UNIT.IR_KELVIN)
          {
            displayarker.BackgroundTemperature = mkr.BackgroundTemp.Kelvin;
          }
          else if (TempUnit == TEMP_UNIT.IR_FAHRENHEIT)
          {
            displayarker.BackgroundTemperature = mkr.BackgroundTemp.Fahrenheit;
          }
        }

        displayarker.LatestStDev = mkr.Stdev;
        // The file marker is matched by type for standard markers, so later edits write back to
        // the correct standard entry.
        displayarker.IrMarker = this.GetMatchingFileMarker(marker);
      }
    }

    /// <summary>
    /// Returns the file marker behind a component marker. A non-negative IndexInFile selects a user
    /// marker; otherwise the standard marker type decides. Any other type returns null.
    /// </summary>
    private IRMarker2 GetMatchingFileMarker(Selmetra.Thermography.SmartView.Components.Marker marker)
    {
      IRMarker2 irMarker = null;
      // An IndexInFile of -1 means the marker is not user defined, so the marker is matched by its
      // standard type instead.
      if (-1 != marker.IndexInFile)
      {
        irMarker = _attributes.Markers.GetUserDefinedMarkerByIndex(marker.IndexInFile) as IRMarker2;
      }
      else if (marker is MarkerCenterPoint)
      {
        irMarker = _attributes.Markers.GetStdMarker(IR_MARKER_TYPE.IR_MARKER_CENTERSPOT) as IRMarker2;
      }
      else if (marker is MarkerCenterBox)
      {
        irMarker = _attributes.Markers.GetStdMarker(IR_MARKER_TYPE.IR_MARKER_CENTERBOX) as IRMarker2;
      }
      else if (marker is MarkerCold)
      {
        irMarker = _attributes.Markers.GetStdMarker(IR_MARKER_TYPE.IR_MARKER_COLDSPOT) as IRMarker2;
      }
      else if (marker is MarkerHot)
      {
        irMarker = _attributes.Markers.GetStdMarker(IR_MARKER_TYPE.IR_MARKER_HOTSPOT) as IRMarker2;
      }

      return irMarker;
    }

    public override void Dispose()
    {
      // The base class is disposed first, then the handlers attached in the constructor and in the
      // marker loaders are detached.
      base.Dispose();
      this.PropertyChanged -= this.IsiImageSource_PropertyChanged;
      foreach (var markerItem in this.Markers)
      {
        markerItem.ShapeChanged -= this.Marker_Changed;
      }

      this.Markers.CollectionChanged -= this.Markers_CollectionChanged;

      // References to the image and its settings objects are dropped once the handlers are gone.
      _source = null;
      _palette = null;
      _saturation = null;
      _temperatureAlarm = null;
      _temperatureAlarmRange = null;
      _tempSpan = null;
      _fusion = null;
      this.Image = null;
      _radiometricPalette = null;
    }

    /// <summary>
    /// Builds localised label and value rows for the image details panel in display order:
    /// calibration, optional average, calibration range, camera and sensor data, then extra rows
    /// added by the common helper.
    /// </summary>
    public override List<KeyValueModel> GetImagInfo()
    {
      List<KeyValueModel> detailBlockList = new List<KeyValueModel>();
      var irImg = this.Image.LoadableObject as IRImg;

      // Image.LoadableObject is read before the null check on Image.
      if (this.Image != null && irImg != null)
      {
        // Background temperature is shown with one decimal in the current unit, followed by its
        // symbol.
        var bgTemp = irImg.EBT.GetBackgroundTemp(_tempUnit);
        var cameraModel = irImg.CameraInfo.ModelName;
        KeyValueModel backgroundTemperature = new KeyValueModel(LanguageLookup.GetString("BACKGROUND_TEMPERATURE"), bgTemp.ToString("N1") + " " + this.TempSymbol);
        detailBlockList.Add(backgroundTemperature);

        detailBlockList.Add(new KeyValueModel(LanguageLookup.GetString("EMISSIVITY"), irImg.EBT.GetEmissivity().ToString("N2")));

        // Transmission is shown as the raw 0 to 1 coefficient with two decimals, not as the
        // percentage held by the Transmission property. For example, 0.85 is shown as "0.85".
        detailBlockList.Add(new KeyValueModel(LanguageLookup.GetString("TRANSMISSION"), irImg.EBT.GetTransmissionCorrectionCoefficient().ToString("N2")));

        // Average temperature is omitted for the 279FC device type and for camera models starting
        // with "VT".
        if (this._measurementDetail.DeviceType == null ||
          !this._measurementDetail.DeviceType.Equals("279FC", StringComparison.InvariantCultureIgnoreCase))
        {
          // A null model name keeps the average row; the prefix test ignores case.
          if (cameraModel == null || !cameraModel.StartsWith("VT", StringComparison.InvariantCultureIgnoreCase))
          {
            var avgTemp = this.AverageTemp;
            KeyValueModel averageTemperature = new KeyValueModel(LanguageLookup.GetString("AVERAGE_TEMPERATURE"), avgTemp.ToString("N1") + " " + this.TempSymbol);
            detailBlockList.Add(averageTemperature);
          }
        }

        var tempUnitOfOate = Is2Utils.GetTemperatureUnit(_tempUnit);

        KeyValueModel calibrationRange = new KeyValueModel(LanguageLookup.GetString("CALIBRATION_RANGE"), (this.Image as IImageInfo).GetFormattedCalRange(tempUnitOfOate));
        detailBlockList.Add(calibrationRange);

        KeyValueModel cameraModelName = new KeyValueModel(LanguageLookup.GetString("CAMERA_MODEL"), cameraModel);
        detailBlockList.Add(cameraModelName);

        // The sensor size is shown as width, "X" and height, for example "320X240".
        KeyValueModel sensorSize = new KeyValueModel(LanguageLookup.GetString("IR_SENSOR_SIZE"), irImg.ImageInfo.ModelIRSensorSize.Width.ToString() + "X" + irImg.ImageInfo.ModelIRSensorSize.Height.ToString());
        detailBlockList.Add(sensorSize);

        string cameraSerialNumber = this.Image is IImageInfo ? (this.Image as IImageInfo).CameraSerialNum : null;
        // A missing serial number shows as an empty value rather than being left out.
        KeyValueModel serialNumber = new KeyValueModel(LanguageLookup.GetString("CAMERA_SERIAL_NUMBER"), string.IsNullOrEmpty(cameraSerialNumber) ? string.Empty : cameraSerialNumber);
        detailBlockList.Add(serialNumber);

        KeyValueModel dspVersion = new KeyValueModel(LanguageLookup.GetString("DSP_VERSION"), irImg.CameraInfo.DSPSoftwareVersion);
        detailBlockList.Add(dspVersion);

        KeyValueModel ocaVersion = new KeyValueModel(LanguageLookup.GetString("OCA_VERSION"), irImg.CameraInfo.OCASoftwareVersion);
        detailBlockList.Add(ocaVersion);

        KeyValueModel cameraManufacturer = new KeyValueModel(LanguageLookup.GetString("CAMERA_MANUFACTURER"), "Selmetra Corporation");
        detailBlockList.Add(cameraManufacturer);

        CommonHelperFunctions.UpdateSelmetraWirelessDeviceMeasurements(this.Image, detailBlockList);
      }

      return detailBlockList;
    }

    /// <summary>
    /// Copies a file marker's statistics for the given frame into a model marker. The values are
    /// read in the model's _tempUnit, while the marker's TempUnit comes from the tempUnit argument.
    /// </summary>
    public override void GetDetailsForMarker(IRMarker irMarker, ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers.Marker marker, int frameIndex = 0, TEMP_UNIT tempUnit = TEMP_UNIT.IR_CELSIUS)
    {
      var minTemp = irMarker.GetMinTemp(frameIndex, _tempUnit);
      marker.LatestMin = minTemp;
      var maxTemp = irMarker.GetMaxTemp(frameIndex, _tempUnit);
      marker.LatestMax = maxTemp;
      var avgTemp = irMarker.GetAvgTemp(frameIndex, _tempUnit);
      marker.LatestAvg = avgTemp;
      marker.TempUnit = tempUnit;
      marker.Emissivity = irMarker.GetEmissivity();
      marker.BackgroundTemperature = irMarker.GetBackgroundTemp(_tempUnit);
      marker.LatestStDev = irMarker.GetStdDev(_tempUnit);
      marker.IrMarker = irMarker as IRMarker2;
    }

    public override void SaveMarkersColors()
    {
      // Colours are saved only when the hot-spot marker is the library's implementation type. User
      // markers are then matched to model markers by name.
      var markersCollection = (this.Image as OANemesisImage).GetMarkersCollection();
      if (markersCollection != null)
      {
        var hotSpotLocation = markersCollection.GetStdMarker(IR_MARKER_TYPE.IR_MARKER_HOTSPOT);
        if (hotSpotLocation is Selmetra.Thermography.IRAccess.OAImageImplementation.IRMarker_Implementation)
        {
          var hotMarker = this.Markers.FirstOrDefault(m => m is HotPointMarker);
          if (hotMarker != null)
          {
            this.SaveMarkerColor(hotSpotLocation, hotMarker.Color.ToString());
          }

          var coldSpotLocation = markersCollection.GetStdMarker(IR_MARKER_TYPE.IR_MARKER_COLDSPOT);
          var colddMarker = this.Markers.FirstOrDefault(m => m is ColdPointMarker);
          if (colddMarker != null)
          {
            this.SaveMarkerColor(coldSpotLocation, colddMarker.Color.ToString());
          }

          var cenrterPointLocation = markersCollection.GetStdMarker(IR_MARKER_TYPE.IR_MARKER_CENTERSPOT);
          var centerMarker = this.Markers.FirstOrDefault(m => m is CenterPointMarker);
          if (centerMarker != null)
          {
            this.SaveMarkerColor(cenrterPointLocation, centerMarker.Color.ToString());
          }

          var centerBoxLocation = markersCollection.GetStdMarker(IR_MARKER_TYPE.IR_MARKER_CENTERBOX);
          var centerBoxMarker = this.Markers.FirstOrDefault(m => m is CenterBoxMarker);
          if (centerBoxMarker != null)
          {
            this.SaveMarkerColor(centerBoxLocation, centerBoxMarker.Color.ToString());
          }

          // User markers are walked by index. A file marker with no same-named model marker keeps
          // its stored colour.
          int count = markersCollection.GetUserDefinedMarkerCount();
          for (int i = 0; i < count; i++)
          {
            IRMarker thIrMarker = markersCollection.GetUserDefinedMarkerByIndex(i);
            var mmsMarker = this.Markers.FirstOrDefault(m => m.Name == thIrMarker.Name);
            if (mmsMarker != null)
            {
              this.SaveMarkerColor(thIrMarker, mmsMarker.Color.ToString());
            }
          }
        }
      }
    }

    /// <summary>
    /// Moves the visible image over the IR image by one step in the given direction, or re-centres
    /// it, and re-renders. The image must implement IFusion.
    /// </summary>
    public override void Align(FusionAdjustmentDirection direction)
    {
      IFusion fusion = Image as IFusion;

      if (direction == FusionAdjustmentDirection.FusionAdjustmentDirection_Autocenter)
      {
        fusion.ResetImageOffset();
      }
      else
      {
        // The delta is for the unrotated image and is rotated below before being added to the
        // current offset.
        System.Drawing.Point delt = fusion.GetImageOffsetDelta(direction);
        int deltaX = delt.X;
        int deltaY = delt.Y;

        int newX = deltaX;
        int newY = deltaY;

        if (Image != null)
        {
          // The offset delta is rotated to match the displayed angle. For example, at 90 degrees a
          // delta of (3, 1) becomes (1, -3). Angles other than 90, 180 and 270 use the delta
          // unchanged.
          switch ((int)Image.Angle)
          {
            case 90:
              newX = deltaY;
              newY = -deltaX;
              break;

            case 180:
              newX = -deltaX;
              newY = -deltaY;
              break;

            case 270:
              newX = -deltaY;
              newY = deltaX;
              break;
          }
        }

        System.Drawing.Point offset = fusion.ImageOffset;
        // The rotated delta is added to the existing offset, so repeated calls accumulate. For
        // example, an offset of (10, 4) and a rotated delta of (1, -3) give (11, 1).
        fusion.ImageOffset = new System.Drawing.Point(offset.X + newX, offset.Y + newY);
      }

      this.UpdateFormStillFrame();
    }

    /// <summary>
    /// Marks a clean measurement as modified, rebuilds its preview by way of UpdatePreview, and
    /// returns that preview.
    /// </summary>
    public override BitmapSource SaveThermalImage(bool isTempValuesToBeShown = false, bool isImageLoadRequired = true, IsiImage isiImage = null)
    {
      // Only Clean data becomes Modified, so other statuses are kept.
      if (this._measurementDetail.DataStatus == LocalDataStatus.Clean)
      {
        this._measurementDetail.DataStatus = LocalDataStatus.Modified;
      }

      string filename = this.File.FileName;
      this.UpdatePreview(isTempValuesToBeShown, isImageLoadRequired, isiImage);

      // When no bitmap could be built, this returns the previous preview unchanged.
      return this._measurementDetail.Preview;
    }

    public override void SaveImage()
    {
      try
      {
        string filename = this.File.FileName;
        // Writes the image through the file interface and re-renders. Only IO failures are logged
        // here before being rethrown.
        this.File.SaveFile(null, false);
        this.UpdateFormStillFrame();
      }
      catch (IOException ex)
      {
        ZenmeRexLogger.Logger.LogException("Exception in SaveImage:", ex);
        throw;
      }
    }

    /// <summary>
    /// This does not render. Callers re-read markers with the new angle through GetMarkersFromIsi.
    /// </summary>
    public override void SetImageAngle(float rotationAngle)
    {
      this.Image.Angle = rotationAngle;
    }

    /// <summary>
    /// For each standard marker found in the file, it updates the model marker that has the same
    /// standard key name. When none exists, it creates one named from the file, or with a default
    /// name when the file name is empty. User-defined markers are loaded afterwards.
    /// </summary>
    public override void GetMarkersFromIsi(float rotationAngle)
    {
      if (this._standardMarkersMap.ContainsKey(IR_MARKER_TYPE.IR_MARKER_HOTSPOT))
      {
        var hotMarker = this._standardMarkersMap[IR_MARKER_TYPE.IR_MARKER_HOTSPOT];
        // Existing standard markers are found by their localised key name. A new marker uses the
        // file name, or a default name when that is empty.
        var findMarker = this.Markers.FirstOrDefault(x => x.StandardMarkerKeyName == ZipFileLoader.GetKeyFor("Hotpoint"));
        // Standard markers are matched by StandardMarkerKeyName rather than by display name, so a
        // renamed hot spot is still found.
        if (findMarker != null)
        {
          findMarker.Location = hotMarker.Location;
          findMarker.ParentWidth = this.Width;
          findMarker.ParentHeight = this.Height;
          findMarker.RotationAngle = rotationAngle;
        }
        else if (hotMarker.Name != string.Empty)
        {
          // A newly created standard marker has no ShapeChanged handler attached here, unlike user
          // markers.
          findMarker = new HotPointMarker(hotMarker.Name);
          findMarker.IsVisible = hotMarker.Visible;
          findMarker.Color = System.Windows.Media.Color.FromArgb(hotMarker.Color.A, hotMarker.Color.R, hotMarker.Color.G, hotMarker.Color.B);
          findMarker.Location = hotMarker.Location;
          findMarker.ParentWidth = this.Width;
          findMarker.ParentHeight = this.Height;
          findMarker.IsDisplayName = hotMarker.DisplayNameOnLabel;

          // This flag hides temperature in both finalized image and edit screen.
          // Using Edit screen markers name & Temperature coordinates in MMS.
          if (findMarker is PointMarker)
          {
            (findMarker as PointMarker).IsDisplayTemperature = ((MarkerPoint)hotMarker).DisplayTemperatureOnLabel;
          }

          findMarker.MarkerLabelAlignment = hotMarker.LabelAlignment;
          findMarker.RotationAngle = rotationAngle;
          findMarker.MarkerAnnotations = hotMarker.AnnotationText;
          this.SetReferenceMarkerProperty(hotMarker, findMarker);
          // Passing false copies statistics held by the component marker and links the file marker
          // by type.
          this.GetDetailsOfMarkers(findMarker, hotMarker, false);
          this.Markers.Add(findMarker);
        }
        else
        {
          findMarker = new HotPointMarker("Hotpoint");
          findMarker.IsVisible = hotMarker.Visible;
          findMarker.Color = System.Windows.Media.Color.FromArgb(hotMarker.Color.A, hotMarker.Color.R, hotMarker.Color.G, hotMarker.Color.B);
          findMarker.Location = hotMarker.Location;
          findMarker.ParentWidth = this.Width;
          findMarker.ParentHeight = this.Height;
          findMarker.IsDisplayName = hotMarker.DisplayNameOnLabel;

          // This flag hides temperature in both finalized image and edit screen.
          // Using Edit screen markers name & Temperature coordinates in MMS.
          if (findMarker is PointMarker)
          {
            (findMarker as PointMarker).IsDisplayTemperature = ((MarkerPoint)hotMarker).DisplayTemperatureOnLabel;
          }

          findMarker.MarkerLabelAlignment = hotMarker.LabelAlignment;
          findMarker.RotationAngle = rotationAngle;
          findMarker.MarkerAnnotations = hotMarker.AnnotationText;
          this.SetReferenceMarkerProperty(hotMarker, findMarker);
          this.GetDetailsOfMarkers(findMarker, hotMarker, false);
          this.Markers.Add(findMarker);
        }
      }

      if (this._standardMarkersMap.ContainsKey(IR_MARKER_TYPE.IR_MARKER_COLDSPOT))
      {
        var coldMarker = this._standardMarkersMap[IR_MARKER_TYPE.IR_MARKER_COLDSPOT];
        // The cold, centre-point and centre-box blocks repeat the hot-spot pattern with their own
        // key names and default names.
        var findMarker = this.Markers.FirstOrDefault(x => x.StandardMarkerKeyName == ZipFileLoader.GetKeyFor("Coldpoint"));
        if (findMarker != null)
        {
          findMarker.Location = coldMarker.Location;
          findMarker.ParentWidth = this.Width;
          findMarker.ParentHeight = this.Height;
          findMarker.RotationAngle = rotationAngle;
        }
        else if (coldMarker.Name != string.Empty)
        {
          findMarker = new ColdPointMarker(coldMarker.Name);
          findMarker.IsVisible = coldMarker.Visible;
          findMarker.Color = System.Windows.Media.Color.FromArgb(coldMarker.Color.A, coldMarker.Color.R, coldMarker.Color.G, coldMarker.Color.B);
          findMarker.Location = coldMarker.Location;
          findMarker.ParentWidth = this.Width;
          findMarker.ParentHeight = this.Height;
          findMarker.IsDisplayName = coldMarker.DisplayNameOnLabel;

          // This flag hides temperature in both finalized image and edit screen.
          // Using Edit screen markers name & Temperature coordinates in MMS.
          if (findMarker is PointMarker)
          {
            (findMarker as PointMarker).IsDisplayTemperature = ((MarkerPoint)coldMarker).DisplayTemperatureOnLabel;
          }

          findMarker.MarkerLabelAlignment = coldMarker.LabelAlignment;
          findMarker.RotationAngle = rotationAngle;
          findMarker.MarkerAnnotations = coldMarker.AnnotationText;
          this.SetReferenceMarkerProperty(coldMarker, findMarker);
          this.GetDetailsOfMarkers(findMarker, coldMarker, false);
          this.Markers.Add(findMarker);
        }
        else
        {
          findMarker = new ColdPointMarker("Coldpoint");
          findMarker.IsVisible = coldMarker.Visible;
          findMarker.Color = System.Windows.Media.Color.FromArgb(coldMarker.Color.A, coldMarker.Color.R, coldMarker.Color.G, coldMarker.Color.B);
          findMarker.Location = coldMarker.Location;
          findMarker.ParentWidth = this.Width;
          findMarker.ParentHeight = this.Height;
          findMarker.IsDisplayName = coldMarker.DisplayNameOnLabel;
          if (findMarker is PointMarker)
          {
            (findMarker as PointMarker).IsDisplayTemperature = ((MarkerPoint)coldMarker).DisplayTemperatureOnLabel;
          }

          findMarker.MarkerLabelAlignment = coldMarker.LabelAlignment;
          findMarker.RotationAngle = rotationAngle;
          findMarker.MarkerAnnotations = coldMarker.AnnotationText;
          this.SetReferenceMarkerProperty(coldMarker, findMarker);
          this.GetDetailsOfMarkers(findMarker, coldMarker, false);
          this.Markers.Add(findMarker);
        }
      }

      if (this._standardMarkersMap.ContainsKey(IR_MARKER_TYPE.IR_MARKER_CENTERSPOT))
      {
        var centerMarker = this._standardMarkersMap[IR_MARKER_TYPE.IR_MARKER_CENTERSPOT];
        var findMarker = this.Markers.FirstOrDefault(x => x.StandardMarkerKeyName == ZipFileLoader.GetKeyFor("Centerpoint"));
        if (findMarker != null)
        {
          findMarker.Location = centerMarker.Location;
          findMarker.ParentWidth = this.Width;
          findMarker.ParentHeight = this.Height;
          findMarker.RotationAngle = rotationAngle;
        }
        else if (centerMarker.Name != string.Empty)
        {
          findMarker = new CenterPointMarker(centerMarker.Name);
          findMarker.IsVisible = centerMarker.Visible;
          findMarker.Color = System.Windows.Media.Color.FromArgb(centerMarker.Color.A, centerMarker.Color.R, centerMarker.Color.G, centerMarker.Color.B);
          findMarker.Location = centerMarker.Location;
          findMarker.ParentWidth = this.Width;
          findMarker.ParentHeight = this.Height;
          findMarker.IsDisplayName = centerMarker.DisplayNameOnLabel;

          // This flag hides temperature in both finalized image and edit screen.
          // Using Edit screen markers name & Temperature coordinates in MMS.
          if (findMarker is PointMarker)
          {
            (findMarker as PointMarker).IsDisplayTemperature = ((MarkerPoint)centerMarker).DisplayTemperatureOnLabel;
          }

          findMarker.MarkerLabelAlignment = centerMarker.LabelAlignment;
          findMarker.RotationAngle = rotationAngle;
          findMarker.MarkerAnnotations = centerMarker.AnnotationText;
          this.SetReferenceMarkerProperty(centerMarker, findMarker);
          this.GetDetailsOfMarkers(findMarker, centerMarker, false);
          this.Markers.Add(findMarker);
        }
        else
        {
          findMarker = new CenterPointMarker("Centerpoint");
          findMarker.IsVisible = centerMarker.Visible;
          findMarker.Color = System.Windows.Media.Color.FromArgb(centerMarker.Color.A, centerMarker.Color.R, centerMarker.Color.G, centerMarker.Color.B);
          findMarker.Location = centerMarker.Location;
          findMarker.ParentWidth = this.Width;
          findMarker.ParentHeight = this.Height;
          findMarker.IsDisplayName = centerMarker.DisplayNameOnLabel;

          // This flag hides temperature in both finalized image and edit screen.
          // Using Edit screen markers name & Temperature coordinates in MMS.
          if (findMarker is PointMarker)
          {
            (findMarker as PointMarker).IsDisplayTemperature = ((MarkerPoint)centerMarker).DisplayTemperatureOnLabel;
          }

          findMarker.MarkerLabelAlignment = centerMarker.LabelAlignment;
          findMarker.RotationAngle = rotationAngle;
          findMarker.MarkerAnnotations = centerMarker.AnnotationText;
          this.SetReferenceMarkerProperty(centerMarker, findMarker);
          this.GetDetailsOfMarkers(findMarker, centerMarker, false);
          this.Markers.Add(findMarker);
        }
      }

      if (this._standardMarkersMap.ContainsKey(IR_MARKER_TYPE.IR_MARKER_CENTERBOX))
      {
        var boxMarker = this._standardMarkersMap[IR_MARKER_TYPE.IR_MARKER_CENTERBOX];
        var findMarker = this.Markers.FirstOrDefault(x => x.StandardMarkerKeyName == ZipFileLoader.GetKeyFor("Centerbox"));
        if (findMarker != null)
        {
          findMarker.Location = boxMarker.Location;
          findMarker.ParentWidth = this.Width;
          findMarker.ParentHeight = this.Height;
          findMarker.RotationAngle = rotationAngle;
        }
        else if (boxMarker.Name != string.Empty)
        {
          // The centre box is a shape, so it copies min, max and average label flags instead of
          // the point-only temperature flag, and SetReferenceMarkerProperty is not called for it.
          findMarker = new CenterBoxMarker(boxMarker.Name);
          findMarker.IsVisible = boxMarker.Visible;
          findMarker.Color = System.Windows.Media.Color.FromArgb(boxMarker.Color.A, boxMarker.Color.R, boxMarker.Color.G, boxMarker.Color.B);
          findMarker.Location = boxMarker.Location;
          findMarker.ParentWidth = this.Width;
          findMarker.ParentHeight = this.Height;
          findMarker.IsDisplayName = boxMarker.DisplayNameOnLabel;
          findMarker.IsDisplayMin = ((MarkerShape)boxMarker).DisplayMinOnLabel;
          findMarker.IsDisplayMax = ((MarkerShape)boxMarker).DisplayMaxOnLabel;
          findMarker.IsDisplayAvg = ((MarkerShape)boxMarker).DisplayAverageOnLabel;
          findMarker.MarkerLabelAlignment = boxMarker.LabelAlignment;
          findMarker.RotationAngle = rotationAngle;
          findMarker.MarkerAnnotations = boxMarker.AnnotationText;
          this.GetDetailsOfMarkers(findMarker, boxMarker, false);
          this.Markers.Add(findMarker);
        }
        else
        {
          findMarker = new CenterBoxMarker("CenterBox");
          findMarker.IsVisible = boxMarker.Visible;
          findMarker.Color = System.Windows.Media.Color.FromArgb(boxMarker.Color.A, boxMarker.Color.R, boxMarker.Color.G, boxMarker.Color.B);
          findMarker.Location = boxMarker.Location;
          findMarker.ParentWidth = this.Width;
          findMarker.ParentHeight = this.Height;
          findMarker.IsDisplayName = boxMarker.DisplayNameOnLabel;
          findMarker.IsDisplayMin = ((MarkerShape)boxMarker).DisplayMinOnLabel;
          findMarker.IsDisplayMax = ((MarkerShape)boxMarker).DisplayMaxOnLabel;
          findMarker.IsDisplayAvg = ((MarkerShape)boxMarker).DisplayAverageOnLabel;
          findMarker.MarkerLabelAlignment = boxMarker.LabelAlignment;
          findMarker.RotationAngle = rotationAngle;
          findMarker.MarkerAnnotations = boxMarker.AnnotationText;
          this.GetDetailsOfMarkers(findMarker, boxMarker, false);
          this.Markers.Add(findMarker);
        }
      }

      // User markers are loaded after the standard ones, so their generated names can take
      // existing model markers into account.
      this.GetUserDefinedMarkers(rotationAngle);
      // This handler is subscribed on every call, so repeated calls add it more than once.
      this.Markers.CollectionChanged += this.Markers_CollectionChanged;
    }

    /// <summary>
    /// Set temp for markers
    /// </summary>
    /// <param name="irMarker">Marker</param>
    /// <param name="marker">ModelEntity</param>
    /// <param name="frameIndex">frame index is set as default</param>
    /// <param name="tempUnit">temp unit is set as default</param>
    public override void GetDetailsOfUserDefinedMarker(IRMarker irMarker, ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers.Marker marker, int frameIndex = 0, TEMP_UNIT tempUnit = TEMP_UNIT.IR_CELSIUS)
    {
      // Reads min, max and average for the frame in the model's TempUnit; a null file marker
      // leaves the model marker unchanged.
      if (irMarker != null)
      {
        var minTemp = irMarker.GetMinTemp(frameIndex, TempUnit);
        marker.LatestMin = minTemp;

        var maxTemp = irMarker.GetMaxTemp(frameIndex, TempUnit);
        marker.LatestMax = maxTemp;

        var avgTemp = irMarker.GetAvgTemp(frameIndex, TempUnit);
        marker.LatestAvg = avgTemp;

        // If min exceeds max, min and average are set to the max value.
        if (minTemp > maxTemp)
        {
          // For example, min 35 and max 30 give 30 for both min and average, while max stays 30.
          marker.LatestMin = maxTemp;
          marker.LatestAvg = maxTemp;
        }

        // A minimum of exactly 10000 is treated as "no reading". For point markers, the value is
        // then read from the pixel at the marker's relative location scaled to the main image
        // size.
        if (minTemp == 10000)
        {
          if (irMarker.Type.Equals(IR_MARKER_TYPE.IR_MARKER_POINT))
          {
            // The relative location, from 0 to 1, is scaled to the main image size. For example,
            // (0.5, 0.25) on a 320 by 240 image reads pixel (160, 60).
            var imageCrosshairPoint = new System.Drawing.Point((int)(marker.Location.LocationRel.X * this.Image.MainImage.Width), (int)(marker.Location.LocationRel.Y * this.Image.MainImage.Height));
            // The temperature is read from frame 0 whatever frameIndex was passed; when none is
            // returned, the 10000 readings stay.
            var temperature = (this.Image as IRadiometric).GetTemperature(0, imageCrosshairPoint.X, imageCrosshairPoint.Y);
            if (temperature != null)
            {
              marker.LatestMin = temperature.GetAs(TempUnit);
              marker.LatestMax = temperature.GetAs(TempUnit);
              marker.LatestAvg = temperature.GetAs(TempUnit);
            }
          }
        }

        // The marker's unit comes from the tempUnit argument, and the background temperature is
        // read in that unit, while the statistics above use TempUnit.
        marker.TempUnit = tempUnit;
        // When the background temperature is below the calibration minimum, that minimum is
        // reported instead.
        marker.BackgroundTemperature = this.BackgroundTemp < this.MinCalibrationRange ? this.MinCalibrationRange : irMarker.GetBackgroundTemp(tempUnit);
        // Reports 0.01 only when the model's emissivity is negative; otherwise the file marker's
        // own emissivity is used.
        marker.Emissivity = this.Emissivity < 0 ? 0.01 : irMarker.GetEmissivity();
        marker.LatestStDev = irMarker.GetStdDev(TempUnit);
        // The link to the file marker is kept for later refreshes; it is null when the marker is
        // not an IRMarker2.
        marker.IrMarker = irMarker as IRMarker2;
      }
    }
  }
}
