/*
 * Keeps an indexed list of key/data string pairs, with a count field next to the array, and gives
 * read and write access by index or by key. Every index-based accessor checks the index against
 * m_NumConfigItems before reading the array from the handle. An out-of-range index is reported as
 * a general warning code instead of an exception. Writes go through each StringPair's SetKey or
 * SetData, so the pair's own length rules decide whether a change is accepted. ClearConfig and
 * Dispose both give up the array through the handle.
 */
using System;
using System.Runtime.ExceptionServices;
using Selmetra.Thermography.LibSupport1;
using SliceIndex = System.UInt16;

namespace Selmetra.Thermography.IS2
{
    using IConfigDataContainerIRData = Selmetra.Thermography.IRData.IConfigDataContainerIRData;

    internal partial class ConfigData : IConfigDataContainerIRData, IDisposable
    {
        /// <summary>
        /// Number of valid entries in m_ConfigItems. Index checks use this value, not the array
        /// length, so it must be kept in step with the array. Because SliceIndex is UInt16, it can
        /// count at most 65535 items.
        /// </summary>
        protected SliceIndex m_NumConfigItems;
        protected readonly SmartHandles.StringPairArrayHandle m_ConfigItems;

        private unsafe void CheckAutoPtrs()
        {
        }

        public unsafe int GetRequiredStorageSizeBytes()
        {
            // Adds the 2-byte item count (sizeof(SliceIndex)) to the items' own storage. For
            // example, if the items need 100 bytes, the result is 102.
            return GetConfigItemsStorageSizeBytes() + sizeof(SliceIndex);
        }

        public unsafe virtual void ClearConfig()
        {
            // Drops the array and resets m_NumConfigItems to match.
            m_ConfigItems.reset(null);
            m_NumConfigItems = 0;
        }

        public unsafe virtual int GetConfigItemsCount()
        {
            return m_NumConfigItems;
        }

        public unsafe virtual String GetConfigItemKey(int configItemIndex, ref int err)
        {
            err = (int)IS2ResultCode.Result_OK;
            // Negative indices and indices at or past the count skip the array access and return
            // null with a general warning.
            if (configItemIndex >= 0 && configItemIndex < m_NumConfigItems)
            {
                String retVal = m_ConfigItems.get()[(configItemIndex)].GetKey();
                // Keeps this object reachable until the array element has been read.
                GC.KeepAlive(this);
                return retVal;
            }
            err = (int)IS2ResultCode.SeverityWarning_GeneralWarning;
            return null;
        }

        public unsafe virtual String GetConfigItemData(String configItemKey, ref int err)
        {
            String retVal = "";
            // Scans every item and does not stop at a match, so with duplicate keys the last match
            // wins. With no match the result is "" and err keeps the value the caller passed in.
            // The keys are compared with String.CompareTo, which is culture-sensitive.
            for (SliceIndex i = 0; i < m_NumConfigItems; i++)
            {
                if (m_ConfigItems.get()[(i)].GetKey().CompareTo(configItemKey) == 0)
                {
                    // The index overload sets err for the matched item.
                    retVal = GetConfigItemData(i, ref err);
                }
            }
            return retVal;
        }

        public unsafe virtual String GetConfigItemData(int configItemIndex, ref int err)
        {
            err = (int)IS2ResultCode.Result_OK;
            if (configItemIndex >= 0 && configItemIndex < m_NumConfigItems)
            {
                String retVal = m_ConfigItems.get()[(configItemIndex)].GetData();
                GC.KeepAlive(this);
                return retVal;
            }
            err = (int)IS2ResultCode.SeverityWarning_GeneralWarning;
            return null;
        }

        public unsafe virtual int ChangeConfigItemKey(int configItemIndex, String configItemKey)
        {
            if (configItemIndex >= 0 && configItemIndex < m_NumConfigItems)
            {
                // Returns SetKey's own result, which is a data-size error when the new key length
                // is not accepted; in that case the pair is left unchanged.
                int err = m_ConfigItems.get()[(configItemIndex)].SetKey(configItemKey);
                GC.KeepAlive(this);
                return err;
            }
            return (int)IS2ResultCode.SeverityWarning_GeneralWarning;
        }

        public unsafe virtual int ChangeConfigItemData(int configItemIndex, String configItemData)
        {
            if (configItemIndex >= 0 && configItemIndex < m_NumConfigItems)
            {
                // Returns SetData's result, so a data string that is too long leaves the item
                // unchanged.
                int err = m_ConfigItems.get()[(configItemIndex)].SetData(configItemData);
                GC.KeepAlive(this);
                return err;
            }
            return (int)IS2ResultCode.SeverityWarning_GeneralWarning;
        }

        public unsafe virtual int ChangeConfigItem(int configItemIndex, String configItemKey, String configItemData)
        {
            if (configItemIndex >= 0 && configItemIndex < m_NumConfigItems)
            {
                // StringPair is a struct, so keyValues[index] is the array element itself and the
                // SetKey/SetData calls change it in place.
                StringPair[] keyValues = m_ConfigItems.get();
                // A value copy of the item taken before any change. If SetData fails after SetKey
                // has succeeded, writing the copy back also undoes the key change, so the item
                // changes either completely or not at all.
                StringPair backup = keyValues[(configItemIndex)];
                int err = keyValues[(configItemIndex)].SetKey(configItemKey);
                if (err != (int)IS2ResultCode.Result_OK)
                {
                    keyValues[(configItemIndex)] = backup; 
                    return err;
                }
                err = keyValues[(configItemIndex)].SetData(configItemData);
                if (err != (int)IS2ResultCode.Result_OK)
                {
                    keyValues[(configItemIndex)] = backup;
                    return err;
                }
                return (int)IS2ResultCode.Result_OK;
            }
            return (int)IS2ResultCode.SeverityWarning_GeneralWarning;
        }

        protected unsafe bool IsValidConfigItemIndex(int idx)
        {
            return (idx >= 0 && idx < m_NumConfigItems);
        }

        /// <summary>
        /// Allows corrupted-state exceptions raised while disposing to reach handlers in this
        /// method.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool A_0)
        {
            if (A_0)
            {
                // The empty try with a finally makes sure the array handle is disposed when called
                // with true. Called with false, nothing is released.
                try
                {
                    return;
                }
                finally
                {
                    m_ConfigItems.Dispose();
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
