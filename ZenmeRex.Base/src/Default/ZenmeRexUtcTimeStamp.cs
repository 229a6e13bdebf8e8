/*
 * Mutable record of who created and last modified an item, and when, with a field-by-field copy
 * from another instance.
 */
using System;

namespace ZenmeRex.Base.Default;

public sealed class ZenmeRexUtcTimeStamp : ZenmeRexHelperBase
{
    public DateTime CreatedDate { get; set; }
    
    public string CreatedBy { get; set;  }

    public DateTime ModifiedDate { get; set; }
    
    public string ModifiedBy { get; set; }

    public bool Copy(ZenmeRexUtcTimeStamp sourceTimeStamp)
    {
        // A null source leaves every field untouched and returns false; otherwise all four fields
        // are overwritten and true is returned.
        if (sourceTimeStamp == null)
        {
            return false;
        }

        CreatedBy = sourceTimeStamp.CreatedBy;
        CreatedDate = sourceTimeStamp.CreatedDate;
        ModifiedDate = sourceTimeStamp.ModifiedDate;
        ModifiedBy = sourceTimeStamp.ModifiedBy;

        return true;
    }
}
