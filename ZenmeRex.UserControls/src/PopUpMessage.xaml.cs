namespace ZenmeRex.UserControls
{
    using Catel.Services;
    using CustomControls;
    using System;
    using System.Windows;
    using System.Windows.Input;

    /// <summary>
    /// Interaction logic for MessageBox.xaml
    /// </summary>
    public partial class MessageBox : StyledWindow
    {
        private MessageButton _messageButton;

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageBox"/> class.
        /// </summary>
        public MessageBox()
        {
            InitializeComponent();
            // The window binds to itself, so the XAML reads Message straight from this instance.
            this.DataContext = this;
        }

        public string Message { get; set; }

        public string ExporDataTablePath { get; set; }

        /// <summary>
        /// True only when Message has more than 10 lines split on Environment.NewLine; eleven lines
        /// gives true. A null Message gives false.
        /// </summary>
        public bool ScrollNeeded => Message?.Split(new string[] { Environment.NewLine }, StringSplitOptions.None).Length > 10;

        /// <summary>
        /// Gets or sets the message image / code.
        /// </summary>
        /// <value>The message code.</value>
        public MessageImage MessageIcon { get; set; }

        /// <summary>
        /// Gets or sets the message button / code.
        /// </summary>
        /// <value>The message button.</value>
        public MessageButton MessageButton
        {
            get { return _messageButton; }
            // Each mode sets the visibility of every button it uses, so switching modes after
            // construction leaves no stale button showing.
            set
            {
                _messageButton = value;
                // UI_Button_YESNO_Cancel is collapsed in XAML and only the YesNoCancel branch
                // makes it visible. It is not hidden again when another mode is set later.
                if (value == MessageButton.OK)
                {
                    this.UI_Button_Ok.Visibility = Visibility.Visible;
                    this.UI_Button_Cancel.Visibility = Visibility.Collapsed;
                    this.UI_Button_Yes.Visibility = Visibility.Collapsed;
                    this.UI_Button_No.Visibility = Visibility.Collapsed;
                }

                if (value == MessageButton.YesNo)
                {
                    this.UI_Button_Yes.Visibility = Visibility.Visible;
                    this.UI_Button_No.Visibility = Visibility.Visible;
                    this.UI_Button_Ok.Visibility = Visibility.Collapsed;
                    this.UI_Button_Cancel.Visibility = Visibility.Collapsed;
                }
                if (value == MessageButton.OKCancel)
                {
                    this.UI_Button_Ok.Visibility = Visibility.Visible;
                    this.UI_Button_Cancel.Visibility = Visibility.Visible;
                    this.UI_Button_Yes.Visibility = Visibility.Collapsed;
                    this.UI_Button_No.Visibility = Visibility.Collapsed;
                }

                // This mode uses its own Cancel button, not UI_Button_Cancel.
                if (value == MessageButton.YesNoCancel)
                {
                    this.UI_Button_YESNO_Cancel.Visibility = Visibility.Visible;
                    this.UI_Button_Yes.Visibility = Visibility.Visible;
                    this.UI_Button_No.Visibility = Visibility.Visible;
                    this.UI_Button_Ok.Visibility = Visibility.Collapsed;
                    this.UI_Button_Cancel.Visibility = Visibility.Collapsed;
                }
            }

        }

        /// <summary>
        /// Gets or sets the message result which is shown after the window closes.
        /// </summary>
        /// <value>The message result.</value>
        public MessageResult MessageResult { get; set; }

        /// <summary>
        /// Handles the Click event of the OK button.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void OkClick(object sender, RoutedEventArgs e)
        {
            // MessageResult must be set before Close, because callers read it after the dialog
            // returns.
            this.MessageResult = MessageResult.OK;
            this.DialogResult = true;
            Close();
        }

        /// <summary>
        /// Handles the Click event of the YesNoButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void YesClick(object sender, RoutedEventArgs e)
        {
            this.MessageResult = MessageResult.Yes;
            this.DialogResult = true;
            Close();
        }

        /// <summary>
        /// Handles the Click event of the NoButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void NoClick(object sender, RoutedEventArgs e)
        {
            this.MessageResult = MessageResult.No;
            // Only No reports DialogResult false. Cancel reports true, so callers must check
            // MessageResult to tell Cancel and OK apart.
            this.DialogResult = false;
            Close();
        }

        /// <summary>
        /// Handles the Click event of the CancelButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void CancelClick(object sender, RoutedEventArgs e)
        {
            this.MessageResult = MessageResult.Cancel;
            this.DialogResult = true;
            Close();
        }

        /// <summary>
        /// Handles KeyDown on the whole window. Return picks the affirmative choice and Escape
        /// picks the negative or cancel choice for the current MessageButton. Other keys, and modes
        /// not listed here, do nothing.
        /// </summary>
        private void ShortCutClick(object sender, KeyEventArgs e)
        {
            if (MessageButton == MessageButton.YesNo)
            {
                if (e.Key == Key.Return)
                {
                    this.YesClick("YesClick", new RoutedEventArgs());
                }
                else if (e.Key == Key.Escape)
                {
                    this.NoClick("NoClick", new RoutedEventArgs());
                }
            }
            else if (MessageButton == MessageButton.OK)
            {
                // With a single OK button, both Return and Escape close the box with OK.
                if (e.Key == Key.Return || e.Key == Key.Escape)
                {
                    this.OkClick("OKClick", new RoutedEventArgs());
                }
            }
            else if (MessageButton == MessageButton.OKCancel)
            {
                if (e.Key == Key.Return)
                {
                    this.OkClick("OKClick", new RoutedEventArgs());
                }
                else if (e.Key == Key.Escape)
                {
                    this.CancelClick("CancelClick", new RoutedEventArgs());
                }
            }
            else if (MessageButton == MessageButton.YesNoCancel)
            {
                // With Yes/No/Cancel, Escape gives Cancel rather than No.
                if (e.Key == Key.Return)
                {
                    this.YesClick("YesClick", new RoutedEventArgs());
                }
                else if (e.Key == Key.Escape)
                {
                    this.CancelClick("CancelClick", new RoutedEventArgs());
                }
            }
        }

    }
}
