using Catel.IoC;
using ZenmeRex.ModelEntities.Asset;
using ZenmeRex.ModelEntities.System;
using ZenmeRex.Services.Asset;
using ZenmeRex.Services.Metadata;
using ZenmeRex.Services.Measurements;

namespace ZenmeRex.Desktop.ViewModels
{
    /// <summary>
    /// Has no members and only a parameterless constructor.
    /// </summary>
    public class MoveAssetGroupViewModel
    {
        public MoveAssetGroupViewModel()
        {
        }
    }
}
