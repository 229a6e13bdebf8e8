#region Using Directives

using System.ComponentModel;
using System.Windows.Controls;
using Catel.Services;
using ZenmeRex.Utils;

#endregion

namespace ZenmeRex.Desktop.Views
{
    /// <summary>
    ///     Custom MessageBox so we can have different labels for the buttons
    /// </summary>
    public partial class ReportSavePrompt
    {
        #region Fields

        /// <summary>
        ///     The result
        /// </summary>
        private ReportSaveOption _result;
        /// <summary>
        /// The report save option index to fail with
        /// </summary>
        private ReportSaveOption _failIndex = ReportSaveOption.None;

        #endregion

        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="ReportSavePrompt" /> class.
        /// </summary>
        private ReportSavePrompt()
        {
            // The window binds to its own Message property, so DataContext has to be this window
            // rather than a view model.
            InitializeComponent();
            DataContext = this;
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="ReportSavePrompt" /> class.
        /// </summary>
        /// <param name="firstButtonContent">Content for first button</param>
        /// <param name="secondButtonContent">Content for second button</param>
        /// <param name="failIndex">The report save option index to fail with</param>
        public ReportSavePrompt(string firstButtonContent, string secondButtonContent, ReportSaveOption failIndex) : this()
        {
            // Buttons carry their option in Tag; SetResult reads it back, so a button left without
            // a Tag yields ReportSaveOption.None.
            UI_Button_NewVersion.Content = secondButtonContent;
            UI_Button_Update.Content = firstButtonContent;
            UI_Button_Update.Tag = ReportSaveOption.Update;
            UI_Button_NewVersion.Tag = ReportSaveOption.CreateNewVersion;
            _result = ReportSaveOption.None;
            // Choosing the option equal to failIndex closes the dialog with DialogResult false;
            // every other option counts as a success.
            _failIndex = failIndex;
        }

        #endregion

        #region Properties
        /// <summary>
        ///     Gets or sets the message.
        /// </summary>
        /// <value>The message.</value>
        public string Message { get; set; }

        /// <summary>
        /// Gets or sets the message icon.
        /// </summary>
        /// <value>
        /// The message icon.
        /// </value>
        public MessageImage MessageIcon { get; set; }

        /// <summary>
        ///     Gets the result of the user interaction (user input).
        /// </summary>
        /// <value>The result.</value>
        public ReportSaveOption Result
        {
            get { return _result; }
            private set { _result = value; }
        }

        /// <summary>
        /// Gets the message result.
        /// </summary>
        /// <value>The message result.</value>
        public MessageResult MessageResult { get; private set; }
        #endregion

        #region Methods

        /// <summary>
        /// Handles the Click event of the Ok control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void OkClick(object sender, System.Windows.RoutedEventArgs e)
        {
            var messageButton = sender as Button;

            SetResult(messageButton);

            Close();
        }

        /// <summary>
        ///     Sets the result.
        /// </summary>
        /// <param name="button">The button.</param>
        private void SetResult(Button button)
        {
            // Reset first so a button with a null Tag reports None instead of an earlier choice.
            Result = ReportSaveOption.None;
            if (button.Tag != null)
                Result = (ReportSaveOption) button.Tag;
            // If failIndex is None, a button without a Tag also takes this branch and returns
            // false.
            if (Result == _failIndex)
            {
                // Setting DialogResult on a modal window closes it, so the Close call in OkClick
                // runs against a window that is already closing.
                DialogResult = false;
                MessageResult = MessageResult.No;
            }
            else
            {
                DialogResult = true;
                MessageResult = MessageResult.OK;
            }
        }

        /// <summary>
        /// Handles the Closing event of the StyledWindow control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="CancelEventArgs" /> instance containing the event data.</param>
        private void StyledWindow_Closing(object sender, CancelEventArgs e)
        {
            // This runs on every close, including after a button click; only a close without a
            // button choice is given a result here, so SetResult's values are kept.
            if (DialogResult == null)
            {
                DialogResult = false;
                MessageResult = MessageResult.None;
            }
        }
        #endregion
    }
}
