using System.Windows;
using System.Windows.Controls;
using ZenmeRex.Desktop.ViewModels;

namespace ZenmeRex.Desktop.Views
{
    /// <summary>
    ///     Interaction logic for ToolFiles.xaml.
    /// </summary>
    public partial class ToolFilesView
    {
        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="ToolFilesView" /> class.
        /// </summary>
        public ToolFilesView(ToolFilesViewModel viewModel)
            : base(viewModel)
        {
            InitializeComponent();
        }

        #endregion
    }
}
