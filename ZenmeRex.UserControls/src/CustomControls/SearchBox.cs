/*
 * Text box that runs ActionCommand with its text on Enter, on losing focus while text is present,
 * and whenever the text becomes empty, so clearing it also runs the command. HasText is updated
 * after each text change and on focus loss.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ZenmeRex.UserControls.CustomControls
{
    /// <summary>
    /// Class for search box in side of a text box/ search field, currently not used
    /// </summary>
    public class SearchBox : TextBox
    {
        public static DependencyProperty LabelTextProperty = DependencyProperty.Register("LabelText", typeof(string), typeof(SearchBox));

        /// <summary>
        /// HasText is read-only to bindings and XAML; its writes go through this key.
        /// </summary>
        private static readonly DependencyPropertyKey HasTextPropertyKey = DependencyProperty.RegisterReadOnly("HasText", typeof(bool), typeof(SearchBox), new PropertyMetadata());

        private static DependencyProperty ActionCommandProperty = DependencyProperty.Register("ActionCommand", typeof(ICommand), typeof(SearchBox));

        /// <summary>
        /// ShowSearch defaults to true.
        /// </summary>
        private static DependencyProperty ShowSearchProperty = DependencyProperty.Register("ShowSearch", typeof(bool), typeof(SearchBox), new PropertyMetadata(true));

        private static DependencyProperty HasTextProperty =  HasTextPropertyKey.DependencyProperty;

        public bool ShowSearch
        {
            get => (bool)GetValue(ShowSearchProperty);
            set => SetValue(ShowSearchProperty, value);
        }

        public bool HasText
        {
            get => (bool)GetValue(HasTextProperty);
            set => SetValue(HasTextPropertyKey, value);
        }

        public string LabelText
        {
            get => (string)GetValue(LabelTextProperty);
            set => SetValue(LabelTextProperty, value);
        }

        public ICommand ActionCommand
        {
            get { return (ICommand)GetValue(ActionCommandProperty); }
            set { SetValue(ActionCommandProperty, value); }
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            HasText = Text.Length != 0;
            if (Text.Length == 0 && ActionCommand != null)
                ActionCommand.Execute(Text);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Escape clears the text, which raises OnTextChanged and so runs ActionCommand with an
            // empty string; Escape and Enter are not passed on to the base handler.
            if (e.Key == Key.Escape)
            {
                Text = "";
            }
            else if (e.Key == Key.Enter || e.Key == Key.Return)
            {
                if (ActionCommand != null)
                    ActionCommand.Execute(Text);
            }
            else
            {
                base.OnKeyDown(e);
            }
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);
            HasText = Text.Length != 0;

            // Empty text is skipped here because OnTextChanged has already sent it.
            if (Text.Length != 0 && ActionCommand != null)
                ActionCommand.Execute(Text);
        }
    }
}
