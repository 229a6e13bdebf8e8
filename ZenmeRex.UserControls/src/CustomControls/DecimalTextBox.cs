/*
 * Text input that is exactly "." returns before NumericTextBox's preview handling runs; every
 * other input goes through the base override.
 */
using System.Windows.Input;

namespace ZenmeRex.UserControls.CustomControls
{
    public class DecimalTextBox : NumericTextBox
    {
        public DecimalTextBox()
        {

        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            if (e.Text.Equals("."))
                return;

            base.OnPreviewTextInput(e);
        }
    }
}
