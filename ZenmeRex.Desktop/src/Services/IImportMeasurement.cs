/*
 * Contract with one method, CheckExsistingIS2Files, that takes and returns nothing.
 */
namespace ZenmeRex.Desktop.Services
{
    public interface IImportMeasurement
    {
        void CheckExsistingIS2Files();
    }
}
