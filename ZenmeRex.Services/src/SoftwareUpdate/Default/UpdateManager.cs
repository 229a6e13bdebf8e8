using ZenmeRex.ModelEntities;

namespace ZenmeRex.Services.SoftwareUpdate.Default
{
    /// <summary>
    /// Deleagte for OnWebUpdateStatusChanged event
    /// </summary>
    /// <param name="status">Web update status</param>
    /// <param name="progress">Percentage</param>
    public delegate void WebUpdateStatusEvenetHandler(SoftwareUpdateStatus status, int progress = 0);
}
