/*
 * Adds an optional ConfigData to a DataSegment and passes the configuration interface through to
 * it. The ConfigData is created only on demand, through CreateConfigData when an item is added.
 * Until then, reads and deletes return neutral results instead of failing: a count of 0, a null
 * string, or a general-warning code. GetConfigDataSize reports zero when there is no ConfigData or
 * it has no items, so an empty configuration takes no storage. Dispose releases the base segment
 * first and then the config handle.
 */
using System;
using Selmetra.Thermography.IRData;
using Selmetra.Thermography.LibSupport1;
using System.Runtime.ExceptionServices;

namespace Selmetra.Thermography.IS2
{
    internal abstract partial class DataSegmentWithConfiguration : DataSegment, IConfigDataContainerIRData
    {
        /// <summary>
        /// Owns the ConfigData. It stays null until CreateConfigData succeeds and is disposed
        /// together with the segment.
        /// </summary>
        protected readonly SmartHandles.ConfigDataHandle m_ConfigData;

        private unsafe void CheckAutoPtrs()
        {
        }

        public unsafe virtual IConfigDataContainerIRData GetConfigData()
        {
            // Returns the owned instance itself, possibly null. The handle still owns it and
            // disposes it along with this segment.
            IConfigDataContainerIRData retVal = m_ConfigData.get();
            GC.KeepAlive(this);
            return retVal;
        }

        public unsafe virtual void ClearConfig()
        {
            // With no ConfigData yet there is nothing to clear, and none is created.
            if(m_ConfigData.get() != null)
                m_ConfigData.get().ClearConfig();
            GC.KeepAlive(this);
        }

        public unsafe virtual int GetConfigItemsCount()
        {
            int retVal = m_ConfigData.get() == null ? 0 : m_ConfigData.get().GetConfigItemsCount();
            GC.KeepAlive(this);
            return retVal;
        }

        public unsafe virtual int AddConfigItem(String configItemKey, String configItemData, ref int err)
        {
            // CreateConfigData returns true at once when a ConfigData already exists; it fails
            // only when allocating a new one runs out of memory.
            if(!CreateConfigData())
            {
                err = (int)IS2ResultCode.SeverityError_MemoryAllocationError; // unlikely!
                return -1;
            }
            // Passes on whatever ConfigData.AddConfigItem returns, together with the err it sets.
            int retVal = m_ConfigData.get().AddConfigItem(configItemKey, configItemData, ref err);
            GC.KeepAlive(this);
            return retVal;
        }

        public unsafe virtual int DeleteConfigItem(int configItemIndex)
        {
            // Without a ConfigData, no index can be valid, so a general warning is returned.
            int err = m_ConfigData.get() == null ? (int)IS2ResultCode.SeverityWarning_GeneralWarning : m_ConfigData.get().DeleteConfigItem(configItemIndex);
            GC.KeepAlive(this);
            return err;
        }

        public unsafe virtual int ChangeConfigItem(int configItemIndex, String configItemKey, String configItemData)
        {
            int err = m_ConfigData.get() == null ? (int)IS2ResultCode.SeverityWarning_GeneralWarning : m_ConfigData.get().ChangeConfigItem(configItemIndex, configItemKey, configItemData);
            GC.KeepAlive(this);
            return err;
        }

        public unsafe virtual String GetConfigItemKey(int configItemIndex, ref int err)
        {
            String retVal = null;
            if(m_ConfigData.get() != null)
            {
                // On this path err is set by ConfigData according to its own index check.
                retVal = m_ConfigData.get().GetConfigItemKey(configItemIndex, ref err);
            }
            else 
            {
                err = (int)IS2ResultCode.SeverityWarning_GeneralWarning;
            }
            GC.KeepAlive(this);
            return retVal;
        }

        public unsafe virtual String GetConfigItemData(String configItemKey, ref int err)
        {
            String retVal = null;
            if (m_ConfigData.get() != null)
            {
                retVal = m_ConfigData.get().GetConfigItemData(configItemKey, ref err);
            }
            else
            {
                err = (int)IS2ResultCode.SeverityWarning_GeneralWarning;
            }
            GC.KeepAlive(this);
            return retVal;
        }

        public unsafe virtual String GetConfigItemData(int configItemIndex, ref int err)
        {
            String retVal = null;
            if (m_ConfigData.get() != null)
            {
                retVal = m_ConfigData.get().GetConfigItemData(configItemIndex, ref err);
            }
            else
            {
                err = (int)IS2ResultCode.SeverityWarning_GeneralWarning;
            }
            GC.KeepAlive(this);
            return retVal;
        }

        protected unsafe Boolean CreateConfigData()
        {
            SmartHandles.ConfigDataHandle tmp_guard = null;
            // Returns true without allocating if a ConfigData already exists, so repeated calls
            // from AddConfigItem are cheap.
            if (m_ConfigData.get() != null)
            {
                GC.KeepAlive(this);
                return true;
            }
            SmartHandles.ConfigDataHandle guard = new SmartHandles.ConfigDataHandle();
            try
            {
                tmp_guard = guard;
                try
                {
                    // An allocation failure is turned into an empty guard, and the method then
                    // returns false instead of throwing.
                    tmp_guard.reset(new ConfigData());
                }
                catch (OutOfMemoryException)
                {
                    tmp_guard.reset(null);
                }
                if(tmp_guard.get() == null)
                {
                    GC.KeepAlive(this);
                    return false;
                }
                // op_Assign moves the new object into m_ConfigData and empties tmp_guard, so the
                // Dispose in finally does not destroy the ConfigData that was just installed.
                m_ConfigData.op_Assign(tmp_guard);
                GC.KeepAlive(this);
            }
            finally
            {
                // If something throws after the ConfigData is created but before the transfer,
                // this disposes it; otherwise the guard is already empty.
                tmp_guard.Dispose();
            }
            return true;
        }

        protected virtual unsafe int GetConfigDataSize()
        {
            int retVal = 0;
            ConfigData cfg = m_ConfigData.get();
            // A configuration with zero items reports 0 bytes, not even the 2-byte count field.
            if (cfg != null && cfg.GetConfigItemsCount() > 0)
                retVal = cfg.GetRequiredStorageSizeBytes();
            GC.KeepAlive(this);
            return retVal;
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool A_0)
        {
            // The nested finally disposes m_ConfigData even if base.Dispose throws. Called with
            // false, only the base is told to dispose.
            if (A_0)
            {
                try
                {
                    return;
                }
                finally
                {
                    try
                    {
                        base.Dispose(true);
                    }
                    finally
                    {
                        m_ConfigData.Dispose();
                    }
                }
            }
            base.Dispose(false);
        }
    }
}
