/*
 * Declares an empty view model that has only a parameterless constructor and holds no state.
 */
namespace ZenmeRex.Desktop.ViewModels
{
  public class DeleteAssetGroupViewModel
  {
    public DeleteAssetGroupViewModel()
    {
    }
  }
}
