/*
 * Shows modal message windows owned by the application's main window and turns the button the user
 * pressed into a return value.
 */
using System.Windows;

namespace ZenmeRex.UserControls.Helpers
{
    public static class Dialog
    {
        public static bool PromptForConfirmation(string header, string message)
        {
            MessageBox modalWindow = new MessageBox
            {
                Title = header,
                Message = message,
                MessageButton = Catel.Services.MessageButton.OKCancel,
                Owner = Application.Current.MainWindow,
                MessageIcon = Catel.Services.MessageImage.Question
            };

            modalWindow.ShowDialog();

            // Only an OK result yields true; Cancel or any other result gives false.
            if (modalWindow.MessageResult == Catel.Services.MessageResult.OK)
                return true;

            return false;
        }

        /// <summary>
        /// Just show a message box.
        /// </summary>
        /// <param name="header">The header.</param>
        /// <param name="message">The message.</param>
        public static bool? ShowInformation(string header, string message)
        {
            var win = new MessageBox
            {
                Title = header,
                Message = message,
                MessageButton = Catel.Services.MessageButton.OK,
                Owner = Application.Current.MainWindow,
                MessageIcon = Catel.Services.MessageImage.Information
            };

            win.ShowDialog();

            // Returns the window's DialogResult after it closes, which is a nullable bool and may
            // be null, so callers should not treat it as a plain bool.
            return win.DialogResult;
        }
    }
}
