/*
 * Exposes a palette's isotherm settings. The temperature range comes from the palette, while
 * colour and boundaries come from the isotherm scale setup that the palette hands over once, at
 * construction. Setting the colour stores the matching colour choice and redraws the palette when
 * the visible isotherm changed.
 */
using System;
using System.Drawing;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRData;

namespace Selmetra.Thermography.IRAccess1
{
  internal class IRIsothermSettingsImpl : IRIsothermSettings
  {
    private IRPaletteObject _palette;
    private IIRIsothermScaleSetup _isothermSettings;

    public IRIsothermSettingsImpl(IRPaletteObject palette)
    {
      this._palette = palette;
      this._isothermSettings = palette.GetInternalIsothermSettings();
    }

    public virtual IRTempRange TempRange
    {
      get
      {
        IsothermTempRange isothermTempRange = this._palette.GetIsothermTempRange();
        GC.KeepAlive(this);
        return isothermTempRange;
      }
    }

    public virtual IRPalette Palette
    {
      get
      {
        return this._palette;
      }
    }

    public virtual Color IsothermColor
    {
      get
      {
        IIRIsothermScaleSetup isothermScaleSetup = this._isothermSettings;
        // Without a scale setup, white is reported.
        if (null == isothermScaleSetup)
        {
          Color white = Color.White;
          GC.KeepAlive(this);
          return white;
        }
        uint color = isothermScaleSetup.GetColor(true);
        Color fromArgb = Color.FromArgb((int) color);
        GC.KeepAlive(this);
        return fromArgb;
      }
      set
      {
        if (value.IsEmpty)
          throw new ArgumentException("Empty/Invalid isotherm color");
        IsothermColorChoice isothermColor;
        // Color equality also compares known-colour identity, so Color.FromArgb(255, 0, 0) is not
        // equal to Color.Red and is stored as a custom choice with its ARGB value.
        if (value == Color.Black)
          isothermColor = IsothermColorChoice.Black;
        else if (value == Color.Red)
          isothermColor = IsothermColorChoice.Red;
        else if (value == Color.White)
          isothermColor = IsothermColorChoice.White;
        else
          isothermColor = IsothermColorChoice.Custom;
        // The old choice and colour are read before the update so that a change can be detected
        // below.
        IsothermColorChoice colorChoice = this._isothermSettings.GetColorChoice();
        uint oldColor = this._isothermSettings.GetColor(true);
        this._isothermSettings.SetColorChoice(isothermColor, (uint) value.ToArgb(), true);
        // The palette is redrawn only when the choice kind or the colour changed and isotherms are
        // shown.
        if ((isothermColor != colorChoice || oldColor != (uint) value.ToArgb()) && this._palette.IsIsothermsEnabled)
          this._palette.Invalidate();
        GC.KeepAlive(this);
      }
    }

    public double LowBoundaryTempC
    {
      get
      {
        IIRIsothermScaleSetup isothermScaleSetup = this._isothermSettings;
        // -274 is below absolute zero and marks that no scale setup is available; the high
        // boundary uses the same value.
        if (null == isothermScaleSetup)
        {
          return -274.0;
        }
        double scaleMin = isothermScaleSetup.GetScaleMin();
        GC.KeepAlive(this);
        return scaleMin;
      }
    }

    public double HighBoundaryTempC
    {
      get
      {
        IIRIsothermScaleSetup isothermScaleSetup = this._isothermSettings;
        if (null == isothermScaleSetup)
        {
          return -274.0;
        }
        double scaleMax = isothermScaleSetup.GetScaleMax();
        GC.KeepAlive(this);
        return scaleMax;
      }
    }
  }
}
