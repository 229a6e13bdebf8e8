using ZenmeRex.Desktop.ViewModels;
using ZenmeRex.Language;
using ZenmeRex.Logger;
using System.Windows;

namespace ZenmeRex.Desktop.Views
{
	/// <summary>
	/// Interaction logic for SelectToolActionView.xaml.
	/// </summary>
	public partial class SelectToolActionView
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectToolActionView"/> class.
        /// </summary>
        public SelectToolActionView(SelectToolActionViewModel viewModel)
            : base(viewModel)
        {
            // The view model goes to the base constructor before InitializeComponent loads the
            // XAML.
            InitializeComponent();
        }

        #endregion
    }
}
