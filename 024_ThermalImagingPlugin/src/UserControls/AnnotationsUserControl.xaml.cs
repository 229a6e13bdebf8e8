using System.Windows.Controls;

namespace ThermalImaging.Plugin.UserControls
{
    public partial class AnnotationsUserControl : UserControl
    {
        /// <summary>
        /// Annotation panel view; its behaviour comes from the markup.
        /// </summary>
        public AnnotationsUserControl()
        {
            this.InitializeComponent();
        }
    }
}
