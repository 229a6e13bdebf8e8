/*
 * Wraps one isotherm data object and exposes it two ways: raw Read and Write field methods that
 * pass straight through to the wrapped object, and higher-level getters and setters that pass this
 * proxy to static helpers. Those helpers call back into the raw forwarders, so every path ends at
 * the wrapped object's fields by way of this proxy. Dispose only clears the reference. After that,
 * every forwarder and every helper-based member throws NullReferenceException, while IsInitialized
 * still returns true. The caller that supplied the wrapped object keeps ownership of it.
 */
using System;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.LibSupport1;

namespace Selmetra.Thermography.IRData
{
    /// <summary>
    /// Forwards isotherm range and colour fields to the wrapped isotherm data without owning it.
    /// The ITempIsothermData members apply the static helpers to this proxy.
    /// </summary>
    internal class TempIsothermScaleProxy : IIRIsothermScaleSetup, ITempIsothermData, IDisposable
    {
        // data
        
        private ITempIsothermData _tempIsothermData;

        
        // ctor
        
        public TempIsothermScaleProxy(ITempIsothermData tempIsothermData)
        {
            // The throw below runs after the assignment, but it ends construction, so the null
            // never survives.
            _tempIsothermData = tempIsothermData;
            
            if (_tempIsothermData == null)
                throw new ArgumentNullException("tempIsothermData");
        }
        
        /// <summary>
        /// Leaves the target null, so forwarding calls would throw.
        /// </summary>
        private TempIsothermScaleProxy()
        {
            _tempIsothermData = null;
        }
        
        #region IDisposable Members

        /// <summary>
        /// Called only from Dispose(true), so a Dispose(false) call from a derived class leaves the
        /// reference set.
        /// </summary>
        private void dispose()
        {
            _tempIsothermData = null;
        }

        #endregion
        
        #region IIRIsothermScaleSetup Members
        
        public virtual bool ReadTempIsothermEnabledField()
        {
            // Keeps the proxy alive until the forwarded call returns.
            bool res = _tempIsothermData.ReadTempIsothermEnabledField();
            GC.KeepAlive(this);
            return res;
        }

        public virtual void WriteTempIsothermEnabledField(bool enabled)
        {
            _tempIsothermData.WriteTempIsothermEnabledField(enabled);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// The min and max temperatures are separate fields and are forwarded unchanged; this proxy
        /// never compares one with the other.
        /// </summary>
        public virtual float ReadTempIsothermRangeMinTempCField()
        {
            float res = _tempIsothermData.ReadTempIsothermRangeMinTempCField();
            GC.KeepAlive(this);
            return res;
        }
        
        public virtual void WriteTempIsothermRangeMinTempCField(float rangeMinTempC)
        {
            _tempIsothermData.WriteTempIsothermRangeMinTempCField(rangeMinTempC);
            GC.KeepAlive(this);
        }
        
        public virtual float ReadTempIsothermRangeMaxTempCField()
        {
            float res = _tempIsothermData.ReadTempIsothermRangeMaxTempCField();
            GC.KeepAlive(this);
            return res;
        }

        public virtual void WriteTempIsothermRangeMaxTempCField(float rangeMaxTempC)
        {
            _tempIsothermData.WriteTempIsothermRangeMaxTempCField(rangeMaxTempC);
            GC.KeepAlive(this);
        }        
        
        /// <summary>
        /// The colour choice crosses this layer as a plain int; GetColorChoice returns the typed
        /// IsothermColorChoice through the helper instead.
        /// </summary>
        public virtual int ReadTempIsothermColorChoiceField()
        {
            int res = _tempIsothermData.ReadTempIsothermColorChoiceField();
            GC.KeepAlive(this);
            return res;
        }
        
        public virtual void WriteTempIsothermColorChoiceField(int isothermColorChoice)
        {
            _tempIsothermData.WriteTempIsothermColorChoiceField(isothermColorChoice);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// The custom colour is passed as a raw RGB32 uint here, whereas GetColor and
        /// SetColorChoice take an argbFormat flag and leave any format handling to the helpers.
        /// </summary>
        public virtual uint ReadTempIsothermCustomColor()
        {
            uint res = _tempIsothermData.ReadTempIsothermCustomColor();
            GC.KeepAlive(this);
            return res;
        }

        public virtual void WriteTempIsothermCustomColor(uint colorValueRGB32)
        {
            _tempIsothermData.WriteTempIsothermCustomColor(colorValueRGB32);
            GC.KeepAlive(this);
        }

        #endregion
        
        #region ITempIsothermData Members

        /// <summary>
        /// Always true, because the public constructor requires a non-null target.
        /// </summary>
        public virtual bool IsInitialized()
        {
            return true;
        }

        public virtual bool IsEnabled()
        {
            return ITempIsothermDataHelpers.IsTempIsothermEnabled(this);
        }        

        public virtual void Enable(bool enable)
        {
            ITempIsothermDataHelpers.EnableTempIsotherm(this, enable);
        }
        
        public virtual float GetScaleMin()
        {
            return ITempIsothermDataHelpers.GetTempIsothermRangeMinTempC(this);
        }

        /// <summary>
        /// Returns the helper's int result unchanged, so whatever status it produces reaches the
        /// caller as is; SetScaleMax works the same way.
        /// </summary>
        public virtual int SetScaleMin(float scaleMin)
        {
            return ITempIsothermDataHelpers.SetTempIsothermRangeMinTempC(this,scaleMin);
        }

        public virtual float GetScaleMax()
        {
            return ITempIsothermDataHelpers.GetTempIsothermRangeMaxTempC(this);
        }

        public virtual int SetScaleMax(float scaleMax)
        {
            return ITempIsothermDataHelpers.SetTempIsothermRangeMaxTempC(this,scaleMax);
        }

        public virtual IsothermColorChoice GetColorChoice()
        {
            return ITempIsothermDataHelpers.GetTempIsothermColorChoice(this);
        }

        public virtual uint GetColor(bool argbFormat)
        {
            return ITempIsothermDataHelpers.GetTempIsothermColor(this, argbFormat);
        }

        /// <summary>
        /// Sets the choice and the colour in one call; icc, colorValue and argbFormat all go to the
        /// helper exactly as given.
        /// </summary>
        public virtual int SetColorChoice(IsothermColorChoice icc, uint colorValue, bool argbFormat)
        {
            return ITempIsothermDataHelpers.SetTempIsothermColorChoice(this, icc, colorValue, argbFormat);
        }
        
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Drops the reference only; the wrapped isotherm data keeps its own lifetime.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Don't dispose it here!!! This proxy doesn't "own" the inner ITempIsothermData object..
            if (disposing)
            {
                dispose();
            }
        }

        /// <summary>
        /// Safe to call twice in a row: the second call only sets the already-null field to null
        /// again.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // This class declares no finalizer, but a derived class that adds one will have it
            // skipped after an explicit Dispose.
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }

        #endregion
    }
}
