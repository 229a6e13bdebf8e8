using System;
using Catel.Data;
using ZenmeRex.Base.Interface;

namespace ZenmeRex.Base.Default;

/// <summary>
/// Catel savable model carrying the same id, description and audit stamp fields as
/// ZenmeRexModelBase.
/// </summary>
public abstract class ZenmeRexSavableModelBase : SavableModelBase<ZenmeRexSavableModelBase>, IZenmeRexModel
{
    public string Description { get; set; }

    public string Id { get; set; }
    
    private readonly ZenmeRexUtcTimeStamp _timeStamp;

    protected ZenmeRexSavableModelBase()
    {
        _timeStamp = new ZenmeRexUtcTimeStamp();
    }

    public void SetTimeStamp(ZenmeRexUtcTimeStamp timeStamp)
    {
        // Copies values into the owned stamp rather than keeping the caller's instance; null is
        // ignored.
        _timeStamp.Copy(timeStamp);
    }

    public void SetModifiedTimeStamp(DateTime modifiedDate, string modifiedBy)
    {
        // Only the modified fields change; the created fields stay as last copied.
        _timeStamp.ModifiedBy = modifiedBy;
        _timeStamp.ModifiedDate = modifiedDate;
    }
}
