/*
 * Blocks typed input whose last character is not a decimal digit by marking the preview event
 * handled, so the TextBox never receives it.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace ZenmeRex.UserControls.CustomControls
{
    /// <summary>
    /// Only allows numeric inputs in textboxes
    /// </summary>
    public class NumericTextBox : TextBox
    {

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            if (e.Text.Length > 0 && !char.IsDigit(e.Text, e.Text.Length - 1))
                e.Handled = true;
        }
    }
}
