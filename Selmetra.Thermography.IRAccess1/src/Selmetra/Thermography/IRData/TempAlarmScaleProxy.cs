/*
 * Wraps an existing ITempAlarmData object and exposes it as both IIRColorAlarmScaleSetup and
 * ITempAlarmData. The Read…Field and Write…Field members forward one-to-one to the wrapped object.
 * The ITempAlarmData members instead pass this proxy to static ITempAlarmDataHelpers routines. The
 * reference is set once in the constructor and cleared by Dispose, after which any forwarding call
 * throws NullReferenceException. The alarm enable flag, inverted flag, range bounds with their
 * enable flags, and isotherm mode each have a raw field accessor pair plus a higher-level wrapper.
 */
using System;
using Selmetra.Thermography.LibSupport1;

namespace Selmetra.Thermography.IRData
{
    /// <summary>
    /// All members are virtual, so a subclass can intercept individual field accesses, including
    /// those that helper calls make through this proxy.
    /// </summary>
    internal class TempAlarmScaleProxy : 
        IIRColorAlarmScaleSetup, ITempAlarmData, IDisposable
    {
        // data
        
        private ITempAlarmData _tempAlarmData;

        
        // ctor
        
        public TempAlarmScaleProxy(ITempAlarmData tempAlarmData)
        {
            // Throws ArgumentNullException for null input. The field is assigned first, but the
            // throw means no instance built here is returned holding null.
            _tempAlarmData = tempAlarmData;
            
            if (tempAlarmData == null)
                throw new ArgumentNullException("tempAlarmData");
        }

        /// <summary>
        /// Private, and leaves the wrapped reference null; forwarding calls on such an instance
        /// throw NullReferenceException.
        /// </summary>
        private TempAlarmScaleProxy()
        {
            _tempAlarmData = null;
        }

        #region IDisposable Members

        private void dispose()
        {
            _tempAlarmData = null;
        }

        #endregion

        #region IIRColorAlarmScaleSetup Members
        
        /// <summary>
        /// Straight pass-through, with GC.KeepAlive after the call so the proxy stays reachable
        /// until the wrapped object returns. Every field accessor in this region has the same
        /// shape.
        /// </summary>
        public virtual bool ReadTempAlarmEnabledField()
        {
            bool res = _tempAlarmData.ReadTempAlarmEnabledField();
            GC.KeepAlive(this);
            return res;
        }

        public virtual void WriteTempAlarmEnabledField(bool enabled)
        {
            _tempAlarmData.WriteTempAlarmEnabledField(enabled);
            GC.KeepAlive(this);
        }

        public virtual bool ReadTempAlarmRangeInvertedField()
        {
            bool res = _tempAlarmData.ReadTempAlarmRangeInvertedField();
            GC.KeepAlive(this);
            return res;
        }

        public virtual void WriteTempAlarmRangeInvertedField(bool invertedRange)
        {
            _tempAlarmData.WriteTempAlarmRangeInvertedField(invertedRange);
            GC.KeepAlive(this);
        }

        public virtual bool ReadTempAlarmRangeMinEnabledField()
        {
            bool res = _tempAlarmData.ReadTempAlarmRangeMinEnabledField();
            GC.KeepAlive(this);
            return res;
        }

        public virtual void WriteTempAlarmRangeMinEnabledField(bool minRangeEnabled)
        {
            _tempAlarmData.WriteTempAlarmRangeMinEnabledField(minRangeEnabled);
            GC.KeepAlive(this);
        }

        public virtual float ReadTempAlarmRangeMinTempCField()
        {
            float res = _tempAlarmData.ReadTempAlarmRangeMinTempCField();
            GC.KeepAlive(this);
            return res;
        }

        public virtual void WriteTempAlarmRangeMinTempCField(float rangeMinTempC)
        {
            _tempAlarmData.WriteTempAlarmRangeMinTempCField(rangeMinTempC);
            GC.KeepAlive(this);
        }

        public virtual bool ReadTempAlarmRangeMaxEnabledField()
        {
            bool res = _tempAlarmData.ReadTempAlarmRangeMaxEnabledField();
            GC.KeepAlive(this);
            return res;
        }

        public virtual void WriteTempAlarmRangeMaxEnabledField(bool maxRangeEnabled)
        {
            _tempAlarmData.WriteTempAlarmRangeMaxEnabledField(maxRangeEnabled);
            GC.KeepAlive(this);
        }

        public virtual float ReadTempAlarmRangeMaxTempCField()
        {
            float res = _tempAlarmData.ReadTempAlarmRangeMaxTempCField();
            GC.KeepAlive(this);
            return res;
        }

        public virtual void WriteTempAlarmRangeMaxTempCField(float rangeMaxTempC)
        {
            _tempAlarmData.WriteTempAlarmRangeMaxTempCField(rangeMaxTempC);
            GC.KeepAlive(this);
        }

        public virtual bool ReadIsothermModeField()
        {
            bool res = _tempAlarmData.ReadIsothermModeField();
            GC.KeepAlive(this);
            return res;
        }

        public virtual void WriteIsothermModeField(bool isothermModeFlag)
        {
            _tempAlarmData.WriteIsothermModeField(isothermModeFlag);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// The colour passes through as a raw uint; unlike GetIsothermModeColor, no format choice
        /// is involved here.
        /// </summary>
        public virtual uint ReadIsothermModeColorRGB32()
        {
            uint res = _tempAlarmData.ReadIsothermModeColorRGB32();
            GC.KeepAlive(this);
            return res;
        }

        public virtual void WriteIsothermModeColorRGB32(uint isothermModeColorRGB32)
        {
            _tempAlarmData.WriteIsothermModeColorRGB32(isothermModeColorRGB32);
            GC.KeepAlive(this);
        }
        
        #endregion
        
        #region ITempAlarmData Members

        /// <summary>
        /// Reports true unconditionally, also after Dispose has cleared the wrapped reference.
        /// </summary>
        public virtual bool IsInitialized()
        {
            return true;
        }

        /// <summary>
        /// Passes this proxy, not _tempAlarmData, to the helper, so anything the helper calls on
        /// its argument goes through this proxy's virtual members. Every ITempAlarmData method
        /// below does the same.
        /// </summary>
        public virtual bool IsEnabled()
        {
            return ITempAlarmDataHelpers.IsTempAlarmEnabled(this);
        }

        public virtual void Enable(bool enable)
        {
            ITempAlarmDataHelpers.EnableTempAlarm(this, enable);
        }
        
        /// <summary>
        /// "Inside range" is the inverse of the stored inverted flag: inverted false gives true,
        /// and inverted true gives false.
        /// </summary>
        public virtual bool GetInsideRange() 
        {
            return ITempAlarmDataHelpers.IsTempAlarmRangeInverted(this) == false;
        }

        public virtual void SetInsideRange(bool insideRange)
        {
            // Maps insideRange to the inverted flag through a byte. For example, true becomes 0
            // and then inverted false, while false becomes 1 and then inverted true. The net
            // effect equals passing !insideRange, mirroring GetInsideRange.
            byte bInsideRange = (byte)(insideRange ? 0 : 1);
            ITempAlarmDataHelpers.SetTempAlarmRangeInverted(this, bInsideRange != 0);
        }

        public virtual bool IsScaleMinEnabled()
        {
            return ITempAlarmDataHelpers.IsTempAlarmRangeMinEnabled(this);
        }

        public virtual void EnableScaleMin(bool enable)
        {
            ITempAlarmDataHelpers.EnableTempAlarmRangeMin(this, enable);
        }
        
        /// <summary>
        /// GetScaleMin/SetScaleMin and the Max pair act on the alarm range bounds in Celsius. Each
        /// setter's int is the helper's result, returned as is.
        /// </summary>
        public virtual float GetScaleMin()
        {
            return ITempAlarmDataHelpers.GetTempAlarmRangeMinTempC(this);
        }

        public virtual int SetScaleMin(float scaleMin)
        {
            return ITempAlarmDataHelpers.SetTempAlarmRangeMinTempC(this, scaleMin);
        }

        public virtual bool IsScaleMaxEnabled()
        {
            return ITempAlarmDataHelpers.IsTempAlarmRangeMaxEnabled(this);
        }

        public virtual void EnableScaleMax(bool enable)
        {
            ITempAlarmDataHelpers.EnableTempAlarmRangeMax(this, enable);
        }
        
        public virtual float GetScaleMax()
        {
            return ITempAlarmDataHelpers.GetTempAlarmRangeMaxTempC(this);
        }

        public virtual int SetScaleMax(float scaleMax)
        {
            return ITempAlarmDataHelpers.SetTempAlarmRangeMaxTempC(this, scaleMax);
        }

        public virtual bool IsIsothermModeEnabled()
        {
            return ITempAlarmDataHelpers.IsIsothermModeEnabled(this);
        }

        public virtual void EnableIsothermMode(bool isothermModeFlag)
        {
            ITempAlarmDataHelpers.EnableIsothermMode(this, isothermModeFlag);
        }

        /// <summary>
        /// argbColorRequired is forwarded to the helper, which decides the layout of the returned
        /// colour.
        /// </summary>
        public virtual uint GetIsothermModeColor(bool argbColorRequired)
        {
            return ITempAlarmDataHelpers.GetIsothermModeColor(this, argbColorRequired);
        }

        /// <summary>
        /// The value goes to the helper as given; the proxy does no conversion.
        /// </summary>
        public virtual void SetIsothermModeColor(uint argbColor)
        {
            ITempAlarmDataHelpers.SetIsothermModeColor(this, argbColor);
        }
        
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Only the disposing path clears the reference; with false nothing happens.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Don't dispose it here!!! This proxy doesn't "own" the inner ITempAlarmData object..
            if (disposing)
            {
                dispose();
            }
        }

        /// <summary>
        /// GC.KeepAlive holds the proxy reachable until Dispose(true) completes. The class has no
        /// finalizer, so SuppressFinalize only matters for a subclass that declares one.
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
