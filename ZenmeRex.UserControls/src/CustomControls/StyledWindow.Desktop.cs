using Catel.MVVM;

namespace ZenmeRex.UserControls.CustomControls
{
    public partial class StyledWindow
    {
        /// <summary>
        /// The view model the window shows (its DataContext), as the desktop closes and queries it.
        /// </summary>
        public IViewModel ViewModel => DataContext as IViewModel;
    }
}
