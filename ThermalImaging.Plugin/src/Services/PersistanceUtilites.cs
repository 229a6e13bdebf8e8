/*
 * Static helpers for the desktop UI: save and open file dialogs, an image brush loaded from a pack
 * URI, and a default text style for report graphics. The methods share no state and can be called
 * in any order. GetSavePath passes the chosen path to a callback, while GetBrowseFilePath returns
 * it, or null on cancel. GetDefaultImageBrush and GetGenericTextProperty build a new object on
 * every call.
 */
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities.ReportGeneration.Template.Default;
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ZenmeRex.Desktop.Services
{
    public static class PersistanceUtilites
    {
        /// <summary>
        /// Uses the Windows Forms SaveFileDialog. The callback runs only when the user confirms
        /// with OK, and a null callback is skipped.
        /// </summary>
        public static void GetSavePath(string filter, string defaultFileExtension, string initialDirectory, Action<string> action)
        {
            System.Windows.Forms.SaveFileDialog dlg = new System.Windows.Forms.SaveFileDialog();
            dlg.Filter = filter;
            dlg.DefaultExt = defaultFileExtension;
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                action?.Invoke(dlg.FileName);
            }
        }

        /// <summary>
        /// Filter entries are description|pattern pairs joined by '|'. The first entry combines
        /// both formats, so JPEG and PNG files show together by default.
        /// </summary>
        public const string IMAGE_SELCTION_FILTER = "All supported graphics|*.jpg;*.jpeg;*.png|" +
                                                            "JPEG (*.jpg;*.jpeg)|*.jpg;*.jpeg|" +
                                                            "Portable Network Graphic (*.png)|*.png";

        /// <summary>
        /// Uses the WPF OpenFileDialog, whose ShowDialog returns a nullable bool, so only an
        /// explicit true counts as a selection.
        /// </summary>
        public static string GetBrowseFilePath(string title, string filter)
        {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();

            dlg.Title = title;
            dlg.Filter = filter;

            // Show open file dialog box
            var result = dlg.ShowDialog();

            // Process open file dialog box results
            if (result == true)
            {
                return dlg.FileName;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// The default path is a pack URI into the ZenmeRex.UserControls assembly resources.
        /// </summary>
        public static Brush GetDefaultImageBrush(string path = "pack://application:,,,/ZenmeRex.UserControls;component/Themes/Icons/SELMETRA_desktop_icon_measurement.png")
        {
            ImageBrush resultBrush = null;
            try
            {
                // Any failure, such as a malformed URI or a missing resource, is logged and yields
                // null, so callers must handle a null brush.
                resultBrush = new ImageBrush(new BitmapImage(new Uri(path)));
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException(nameof(GetDefaultImageBrush), ex);
                resultBrush = null;
            }
            return resultBrush;
        }

        public static GraphicMetaData GetGenericTextProperty()
        {
            // Returns a fresh instance, so a caller can change its fields without affecting later
            // callers. The colour string parses as fully opaque (alpha FF).
            return new GraphicMetaData
            {
                TextFontStyle = FontStyles.Normal,
                TextFontWeight = FontWeights.Normal,
                TextFontFamilyName = "arial",
                TextFontSize = 14,
                ObjectColor = (Color)ColorConverter.ConvertFromString("#FF4D4D4D"),
                TextDecorator = null
            };
        }
    }
}
