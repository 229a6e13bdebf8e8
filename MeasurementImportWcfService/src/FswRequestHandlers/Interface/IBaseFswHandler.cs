namespace MeasurementImportWcfService.FswRequestHandlers.Interface
{
    /// <summary>
    /// Common contract of the add, rename and delete handlers.
    /// </summary>
    public interface IBaseFswHandler
    {
    }
}
