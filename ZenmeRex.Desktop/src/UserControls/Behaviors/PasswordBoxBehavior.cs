using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ZenmeRex.Desktop.UserControls.Behaviors
{
    /// <summary>
    /// Behavior class for PasswordBox.
    /// </summary>
    public static class PasswordBoxBehavior
    {
        /// <summary>
        /// Enable digits only flag.
        /// </summary>
        public static readonly DependencyProperty EnableDigitOnlyProperty =
            DependencyProperty.RegisterAttached(
            "EnableDigitOnly", typeof(bool), typeof(PasswordBoxBehavior),
            new PropertyMetadata(false, OnEnableDigitOnlyChanged));

        /// <summary>
        /// Gets the digits only flag.
        /// </summary>
        /// <param name="obj">Dependency object parameter.</param>
        /// <returns>Returns true or false.</returns>
        public static bool GetEnableDigitOnly(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnableDigitOnlyProperty);
        }

        /// <summary>
        /// Sets the digits only flag.
        /// </summary>
        /// <param name="obj">Dependency object parameter.</param>
        /// <param name="value">Value to be set.</param>
        public static void SetEnableDigitOnly(DependencyObject obj, bool value)
        {
            obj.SetValue(EnableDigitOnlyProperty, value);
        }

        /// <summary>
        /// Called when [enable digit only changed].
        /// </summary>
        /// <param name="d">The dependency object.</param>
        /// <param name="e">The EventArgs.</param>
        private static void OnEnableDigitOnlyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only PasswordBox and TextBox are wired; on any other element the property can be set
            // but has no effect.
            if (d is PasswordBox passwordBox)
            {
                if ((bool)e.NewValue)
                {
                    // Turning the flag on twice adds each handler twice, so set it to true only
                    // once per control.
                    passwordBox.PreviewTextInput += OnPreviewTextInput;
                    passwordBox.PreviewKeyDown += OnPreviewKeyDown;
                    // The paste handler is added both here and again on each Loaded, so a control
                    // that loads more than once carries several copies of it; removing the flag
                    // takes away only one.
                    passwordBox.Loaded += OnControlLoaded;
                    DataObject.AddPastingHandler(passwordBox, OnPaste);
                }
                else
                {
                    // Removal mirrors the four subscriptions above so that setting the flag back
                    // to false restores normal input.
                    passwordBox.PreviewTextInput -= OnPreviewTextInput;
                    passwordBox.PreviewKeyDown -= OnPreviewKeyDown;
                    passwordBox.Loaded -= OnControlLoaded;
                    DataObject.RemovePastingHandler(passwordBox, OnPaste);
                }
            }
            else if (d is TextBox textBox)
            {
                if ((bool)e.NewValue)
                {
                    textBox.PreviewTextInput += OnPreviewTextInput;
                    textBox.PreviewKeyDown += OnPreviewKeyDown;
                    textBox.Loaded += OnControlLoaded;
                    DataObject.AddPastingHandler(textBox, OnPaste);
                }
                else
                {
                    textBox.PreviewTextInput -= OnPreviewTextInput;
                    textBox.PreviewKeyDown -= OnPreviewKeyDown;
                    textBox.Loaded -= OnControlLoaded;
                    DataObject.RemovePastingHandler(textBox, OnPaste);
                }
            }
        }

        /// <summary>
        /// Called when [control loaded].
        /// </summary>
        /// <param name="sender">The sender parameter.</param>
        /// <param name="e">The EventArgs.</param>
        private static void OnControlLoaded(object sender, RoutedEventArgs e)
        {
            // This re-adds the paste handler whenever the control is loaded again, for example
            // after being removed from and put back into the visual tree.
            if (sender is PasswordBox passwordBox)
            {
                DataObject.AddPastingHandler(passwordBox, OnPaste);
            }
            else if (sender is TextBox textBox)
            {
                DataObject.AddPastingHandler(textBox, OnPaste);
            }
        }

        /// <summary>
        /// Called when [preview text input].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The EventArgs.</param>
        private static void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Text made only of digits passes through; any other character marks the input
            // handled, so it never reaches the box. An empty string counts as all digits and is
            // let through.
            e.Handled = !e.Text.All(char.IsDigit);
        }

        /// <summary>
        /// Called when [preview key down].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The EventArgs.</param>
        private static void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Disable the space character.
            if (e.Key == Key.Space)
            {
                e.Handled = true;
                return;
            }

            // Disable CTRL + V or Shift + Insert.
            if (Keyboard.Modifiers == ModifierKeys.Control && e.Key == Key.V ||
                Keyboard.Modifiers == ModifierKeys.Shift && e.Key == Key.Insert)
            {
                e.Handled = true;
                return;
            }

            // Allow CTRL + A/C.
            if (Keyboard.Modifiers == ModifierKeys.Control &&
                (e.Key == Key.A || e.Key == Key.C))
            {
                return;
            }

            // Editing keys (AllowedSpecialKeys).
            if (e.Key == Key.Back || e.Key == Key.Delete || e.Key == Key.Tab ||
                e.Key == Key.Left || e.Key == Key.Right || e.Key == Key.Home ||
                e.Key == Key.End)
            {
                return;
            }

            // Disable numeric special characters (Shift + 0-9).
            // I.e. "!@#$%^&*()".
            if ((e.Key >= Key.D0 && e.Key <= Key.D9 &&
                 !Keyboard.IsKeyDown(Key.LeftShift) &&
                 !Keyboard.IsKeyDown(Key.RightShift)) ||
                 (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9))
            {
                return;
            }

            // Disable all others.
            e.Handled = true;
        }

        /// <summary>
        /// Called when [paste].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The DataObjectPastingEventArgs.</param>
        private static void OnPaste(object sender, DataObjectPastingEventArgs e)
        {
            // The true argument also accepts data that can be converted to text; data with no text
            // form is cancelled in the else branch.
            if (e.SourceDataObject.GetDataPresent(DataFormats.Text, true))
            {
                // A pasted empty string is treated as all digits and allowed.
                if (!(e.SourceDataObject.GetData(DataFormats.Text) as string).All(char.IsDigit))
                {
                    // Disable the paste operation when it contains non-digit characters.
                    e.CancelCommand();
                }
            }
            else
            {
                e.CancelCommand();
            }
        }
    }
}
