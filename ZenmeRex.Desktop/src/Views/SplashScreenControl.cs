/*
 * A splash window built on the DevExpress SplashScreenWindow whose constructor only loads its
 * XAML-defined content.
 */
namespace ZenmeRex.Desktop.Views
{
    #region Using Directives

    using System.Windows;
    using DevExpress.Xpf.Core;
    using ZenmeRex.Desktop.ViewModels;

    #endregion
    
    public partial class SplashScreenControl : SplashScreenWindow
    {
        public SplashScreenControl()
        {
            InitializeComponent();
        }
    }
}
