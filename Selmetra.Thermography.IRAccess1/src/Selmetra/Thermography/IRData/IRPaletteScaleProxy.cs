/*
 * Wraps an existing IIRPaletteData object and exposes it as both IIRPaletteScaleSetup and
 * IIRPaletteData. The Read…Field and Write…Field members forward one-to-one to the wrapped object.
 * The higher-level IIRPaletteData members instead pass this proxy to static IIRPaletteDataHelpers
 * routines. The wrapped reference is set once in the constructor and cleared by Dispose, without
 * disposing the wrapped object. After Dispose, any forwarding call dereferences null and throws
 * NullReferenceException.
 */
using System;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.LibSupport1;

namespace Selmetra.Thermography.IRData
{
    /// <summary>
    /// Every member is virtual, so a subclass can intercept single field reads or writes. The
    /// helper-based methods hand over this proxy, so such overrides are what the helpers reach
    /// whenever they call through the interfaces.
    /// </summary>
    internal class IRPaletteScaleProxy : IIRPaletteScaleSetup, IIRPaletteData, IDisposable
    {
        // data
        
        private IIRPaletteData _irPaletteData;

        
        // ctor
        
        public IRPaletteScaleProxy(IIRPaletteData irPaletteData)
        {
            // The field is assigned before the null check. Because the constructor throws, though,
            // no proxy built this way is ever returned holding null; only the private constructor
            // and Dispose leave the field null.
            _irPaletteData = irPaletteData;
            
            if (_irPaletteData == null)
                throw new ArgumentNullException("irPaletteData");
        }

        /// <summary>
        /// Leaves the proxy with no wrapped object, so any forwarding call on an instance made this
        /// way throws NullReferenceException. Being private, it can only be reached from inside the
        /// class.
        /// </summary>
        private IRPaletteScaleProxy()
        {
            _irPaletteData = null;
        }

        #region IDisposable Members

        /// <summary>
        /// Clears the reference and nothing else; calling it again just assigns null again.
        /// </summary>
        private void dispose()
        {
            _irPaletteData = null;
        }

        #endregion


        #region IIRPaletteScaleSetup Members

        /// <summary>
        /// Pure pass-through: returns exactly what the wrapped object reports, with no validation
        /// or caching. Every Read…/Write… method in the IIRPaletteScaleSetup regions follows this
        /// same shape.
        /// </summary>
        public virtual uint ReadPaletteSizeField()
        {
            uint res = _irPaletteData.ReadPaletteSizeField();
            // GC.KeepAlive keeps this proxy reachable until the wrapped call has returned. That
            // way the proxy cannot become eligible for collection mid-call, even when the caller
            // holds no other reference to it.
            GC.KeepAlive(this);
            return res;
        }

        public virtual float ReadMinPaletteSpanCForManualScaleMode()
        {
            float res = _irPaletteData.ReadMinPaletteSpanCForManualScaleMode();
            GC.KeepAlive(this);
            return res;
        }

        public virtual float ReadMinPaletteSpanCForAutoScaleMode()
        {
            float res = _irPaletteData.ReadMinPaletteSpanCForAutoScaleMode();
            GC.KeepAlive(this);
            return res;
        }

        
        #region IIRPaletteScaleSetup Members
        
        public virtual bool ReadAutoScaleModeField()
        {
            bool res = _irPaletteData.ReadAutoScaleModeField();
            GC.KeepAlive(this);
            return res;
        }

        public virtual void WriteAutoScaleModeField(bool autoScaleMode)
        {
            _irPaletteData.WriteAutoScaleModeField(autoScaleMode);
            GC.KeepAlive(this);
        }

        #endregion

        public virtual int ReadPaletteSchemeField()
        {
            int res = _irPaletteData.ReadPaletteSchemeField();
            GC.KeepAlive(this);
            return res;
        }

        public virtual void WritePaletteSchemeField(int palScheme)
        {
            _irPaletteData.WritePaletteSchemeField(palScheme);
            GC.KeepAlive(this);
        }

        
        #region IIRPaletteScaleSetup Members
        
        public virtual float ReadPaletteRangeMinTempCField()
        {
            float res = _irPaletteData.ReadPaletteRangeMinTempCField();
            GC.KeepAlive(this);
            return res;
        }

        public virtual void WritePaletteRangeMinTempCField(float rangeMinTempC)
        {
            _irPaletteData.WritePaletteRangeMinTempCField(rangeMinTempC);
            GC.KeepAlive(this);
        }

        public virtual float ReadPaletteRangeMaxTempCField()
        {
            float res = _irPaletteData.ReadPaletteRangeMaxTempCField();
            GC.KeepAlive(this);
            return res;
        }
        public virtual void WritePaletteRangeMaxTempCField(float rangeMaxTempC)
        {
            _irPaletteData.WritePaletteRangeMaxTempCField(rangeMaxTempC);
            GC.KeepAlive(this);
        }
        
        #endregion

        public virtual int ReadSaturationColorChoiceField()
        {
            int res = _irPaletteData.ReadSaturationColorChoiceField();
            GC.KeepAlive(this);
            return res;
        }

        public virtual void WriteSaturationColorChoiceField(int saturationColorChoice)
        {
            _irPaletteData.WriteSaturationColorChoiceField(saturationColorChoice);
            GC.KeepAlive(this);
        }

        
        #region IIRPaletteScaleSetup Members
        
        public virtual uint ReadCustomMinSaturationColorRGB32Field()
        {
            uint res = _irPaletteData.ReadCustomMinSaturationColorRGB32Field();
            GC.KeepAlive(this);
            return res;
        }

        public virtual void WriteCustomMinSaturationColorRGB32Field(uint rgbColorValue)
        {
            _irPaletteData.WriteCustomMinSaturationColorRGB32Field(rgbColorValue);
            GC.KeepAlive(this);
        }

        public virtual uint ReadCustomMaxSaturationColorRGB32Field()
        {
            uint res = _irPaletteData.ReadCustomMaxSaturationColorRGB32Field();
            GC.KeepAlive(this);
            return res;
        }

        public virtual void WriteCustomMaxSaturationColorRGB32Field(uint rgbColorValue)
        {
            _irPaletteData.WriteCustomMaxSaturationColorRGB32Field(rgbColorValue);
            GC.KeepAlive(this);
        }
        
        public virtual bool ReadUltraContrastModeField()
        {
            bool res = _irPaletteData.ReadUltraContrastModeField();
            GC.KeepAlive(this);
            return res;
        }

        public virtual void WriteUltraContrastModeField(bool UltraContrastMode)
        {
            _irPaletteData.WriteUltraContrastModeField(UltraContrastMode);
            GC.KeepAlive(this);
        }

        public virtual bool ReadUltraContrastModeSupported()
        {
            bool res = _irPaletteData.ReadUltraContrastModeSupported();
            GC.KeepAlive(this);
            return res;
        }
        public virtual IRomulusUltracontrastParameters GetUltracontrastParameters()
        {
            IRomulusUltracontrastParameters res = _irPaletteData.GetUltracontrastParameters();
            GC.KeepAlive(this);
            return res;
        }
   
        #endregion

        #endregion

    
        #region IIRPaletteData Members

        /// <summary>
        /// Reports true unconditionally, also after Dispose has cleared the wrapped reference.
        /// Initialization is established by the constructor's null check rather than tracked in
        /// state.
        /// </summary>
        public virtual bool IsInitialized()
        {
            return true;
        }

        /// <summary>
        /// Returns the wrapped object itself, or null once Dispose has run. Callers using it bypass
        /// the proxy's virtual members.
        /// </summary>
        public virtual IIRPaletteData GetIRPaletteData()
        {
            return _irPaletteData;
        }
        
        /// <summary>
        /// From here on each method delegates to IIRPaletteDataHelpers with this proxy as the data
        /// source, not _irPaletteData. Anything the helper calls on its argument therefore goes
        /// through the proxy's own members.
        /// </summary>
        public virtual uint GetPaletteSize()
        {
            return IIRPaletteDataHelpers.GetPaletteSize(this);
        }

        public virtual float GetMinPaletteRangeSpanC(PaletteScaleMode scaleMode)
        {
            return IIRPaletteDataHelpers.GetMinPaletteRangeSpanC(this, scaleMode);
        }

        public virtual bool GetAutoScaleMode()
        {
            return IIRPaletteDataHelpers.GetAutoScaleMode(this);
        }

        public virtual void SetAutoScaleMode(bool autoScaleModeFlag)
        {
            IIRPaletteDataHelpers.SetAutoScaleMode(this, autoScaleModeFlag);
        }

        public virtual IR_PALETTE GetPaletteScheme()
        {
            return IIRPaletteDataHelpers.GetPaletteScheme(this);
        }

        public virtual int SetPaletteScheme(IR_PALETTE scheme)
        {
            return IIRPaletteDataHelpers.SetPaletteScheme(this, scheme);
        }

        /// <summary>
        /// Scale min and max map to the palette range temperatures in Celsius.
        /// GetScaleMin/SetScaleMin use the helper's PaletteRangeMinTempC routines, and the Max pair
        /// uses the matching Max routines. The int each setter returns is the helper's result,
        /// passed through unchanged.
        /// </summary>
        public virtual float GetScaleMin()
        {
            return IIRPaletteDataHelpers.GetPaletteRangeMinTempC(this);
        }

        public virtual int SetScaleMin(float scaleMin)
        {
            return IIRPaletteDataHelpers.SetPaletteRangeMinTempC(this, scaleMin);
        }

        public virtual float GetScaleMax()
        {
            return IIRPaletteDataHelpers.GetPaletteRangeMaxTempC(this);
        }

        public virtual int SetScaleMax(float scaleMax)
        {
            return IIRPaletteDataHelpers.SetPaletteRangeMaxTempC(this, scaleMax);
        }

        public virtual PaletteSaturationColorChoice GetSaturationColorChoice()
        {
            return IIRPaletteDataHelpers.GetSaturationColorChoice(this);
        }

        /// <summary>
        /// argbFormat is forwarded as given, and the helper decides the layout of the returned
        /// uint. The four saturation-colour getters differ only in which helper they call.
        /// </summary>
        public virtual uint GetMinSaturationColor(bool argbFormat)
        {
            return IIRPaletteDataHelpers.GetMinSaturationColor(this, argbFormat);
        }

        public virtual uint GetMaxSaturationColor(bool argbFormat)
        {
            return IIRPaletteDataHelpers.GetMaxSaturationColor(this, argbFormat);
        }

        public virtual uint GetStdMinSaturationColor(bool argbFormat)
        {
            return IIRPaletteDataHelpers.GetStdMinSaturationColor(this, argbFormat);
        }

        public virtual uint GetStdMaxSaturationColor(bool argbFormat)
        {
            return IIRPaletteDataHelpers.GetStdMaxSaturationColor(this, argbFormat);
        }

        /// <summary>
        /// Both colours and argbFormat go to the helper unchanged; the proxy adds no checks of its
        /// own.
        /// </summary>
        public virtual PaletteSaturationColorChoice DetermineSaturationColorChoice(
            uint lowSaturationColor, uint highSaturationColor, bool argbFormat)
        {
            return IIRPaletteDataHelpers.DetermineSaturationColorChoice(this, lowSaturationColor, highSaturationColor, argbFormat);
        }

        /// <summary>
        /// setMin and setMax are forwarded as given, so the helper can update just one of the two
        /// colours. Its int result is returned unchanged.
        /// </summary>
        public virtual int SetSaturationColors(PaletteSaturationColorChoice pscc,
            uint minSatColor, uint maxSatColor, 
            bool setMin, bool setMax, bool argbFormat)
        {
            return IIRPaletteDataHelpers.SetSaturationColors(this, pscc, minSatColor, maxSatColor, setMin, setMax, argbFormat);
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// When disposing is false nothing happens, so only an explicit Dispose call clears the
        /// reference.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Don't dispose it here!!! This proxy doesn't "own" the inner IIRPaletteData object..
            if (disposing)
            {
                dispose();
            }
        }

        /// <summary>
        /// GC.KeepAlive holds the proxy reachable until Dispose(true) has finished. The class
        /// declares no finalizer, so SuppressFinalize only has an effect for a subclass that adds
        /// one.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }

        #endregion
    }
}
