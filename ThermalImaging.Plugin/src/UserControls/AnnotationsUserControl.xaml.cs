using System.Windows.Controls;
using ZenmeRex.Language;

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
            // The category type command compares its parameter, the radio's label, with these phrases.
            rbSingleSelect.Content = LanguageLookup.GetString("SINGLE_SELECT_CATEGORY");
            rbMultiSelect.Content = LanguageLookup.GetString("MULTI_SELECT_CATEGORY");
        }
    }
}
