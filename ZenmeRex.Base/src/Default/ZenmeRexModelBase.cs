/*
 * Model base holding an id, a description and a private audit time stamp that callers can change
 * only through its two setter methods.
 */
using System;

namespace ZenmeRex.Base.Default;

public abstract class ZenmeRexModelBase : ZenmeRexBase
{
    public string Description { get; set; }
    public string Id { get; set; }

    private readonly ZenmeRexUtcTimeStamp _timeStamp;

    protected ZenmeRexModelBase()
    {
        _timeStamp = new ZenmeRexUtcTimeStamp();
    }

    public void SetTimeStamp(ZenmeRexUtcTimeStamp timeStamp)
    {
        // Copies values into the owned stamp instead of replacing it; a null argument leaves the
        // stamp unchanged.
        _timeStamp.Copy(timeStamp);
    }

    public void SetModifiedTimeStamp(DateTime modifiedDate, string modifiedBy)
    {
        _timeStamp.ModifiedBy = modifiedBy;
        _timeStamp.ModifiedDate = modifiedDate;
    }
}
