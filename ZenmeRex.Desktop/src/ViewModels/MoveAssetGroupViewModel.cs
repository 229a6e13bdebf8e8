/*
 * Holds no state or behaviour; its single member is an empty constructor.
 */
using Catel.IoC;
using ZenmeRex.Services.Measurements;

namespace ZenmeRex.Desktop.ViewModels
{
    public class MoveAssetGroupViewModel
    {
        public MoveAssetGroupViewModel()
        {
        }
    }
}
