/*
 * Defines a callback type that passes an assets-added flag and an information string.
 */
namespace ZenmeRex.Desktop.ViewModels.InspectionRounds
{
    public delegate void NewAssetsAdded(bool isAssetsAdded, string assetsAddInfo);
}
