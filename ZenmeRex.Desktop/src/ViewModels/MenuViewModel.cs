/*
 * Menu entry view model whose DisplayHeader is the localized string for HeaderKey.
 */
using Catel.IoC;
using Catel.MVVM;
using ZenmeRex.Base.Default;
using ZenmeRex.CommonServices;
using ZenmeRex.Language;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Services;
using ZenmeRex.Services.DataAccess.Default;
using ZenmeRex.UserControls;
using ZenmeRex.Utils;
using System.Text;
using System.Windows;
using System.Windows.Threading;

namespace ZenmeRex.Desktop.ViewModels
{
    public class MenuViewModel : ZenmeRexCatelViewModelBase
    {
        
        public MenuViewModel() : base()
        {
            
        }

        public string HeaderKey { get; set; }

        /// <summary>
        /// Looked up on every read. Changing HeaderKey raises no notification for DisplayHeader.
        /// </summary>
        public string DisplayHeader => LanguageLookup.GetString(HeaderKey);

    }
}
