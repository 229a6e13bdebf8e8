/*
 * Lets the user pick a JPEG or PNG for an image placeholder in a template, copies it into a
 * per-user folder, and reports the result to the canvas. Activating Command opens the file dialog
 * through the message service. CopyFile stores a copy of the picked file, and the copy's path
 * replaces the graphic's attachment list. The copied file is then decoded into the preview
 * ImageSource and wrapped in an ImageBrush that OnDataUpdated hands to listeners. Services come
 * from the Catel service locator when the object is constructed.
 */
using Catel.IoC;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Services.Messages;
using ZenmeRex.Services.Settings;
using ZenmeRex.Utils;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ZenmeRex.Desktop.ViewModels.Template_Creation.Default
{
    public class ImageSelectionViewModel : DynamicRenderControlViewModel
    {
        public const string TEMPLATES_FOLDER_NAME = "Templates";
        public ImageSelectionViewModel(string id, string title, System.Windows.Media.Brush brush, ITemplateGraphic graphic,ICommand command) : base(id, title, command)
		{
			_settingsManager = ServiceLocator.Default.ResolveType<ISettingsManager>();
            _applicationMessageService = (IApplicationMessageService)ServiceLocator.Default.ResolveType(typeof(IApplicationMessageService));
            _applicationAuthenticationProvider = (IApplicationAuthenticationProvider)ServiceLocator.Default.ResolveType(typeof(IApplicationAuthenticationProvider));
            DeleteCommand = command;
            // The base constructor also receives command, but Command is overwritten here so that
            // the control opens the picker; the passed command stays reachable only through
            // DeleteCommand.
            Command = new RelayCommand(OnExecuteImageRequestCommand);
            _graphic = graphic;

            if (brush != null)
            {
                // A brush that is not an ImageBrush, such as a SolidColorBrush, yields null here
                // and leaves the preview empty.
                ImageSource = (brush as ImageBrush)?.ImageSource;
            }
        }

        private void OnExecuteImageRequestCommand(object data)
        {
            // A null or empty result from the dialog ends the method with nothing changed.
            string selectedFilePath = _applicationMessageService.GetBrowseFilePath("Select a file", "All supported graphics|*.jpg;*.jpeg;*.png|JPEG (*.jpg;*.jpeg)|*.jpg;*.jpeg|Portable Network Graphic (*.png)|*.png");
            if (!string.IsNullOrEmpty(selectedFilePath))
            {
                // CopyFile returns an empty string on any failure, so a failed copy is handled the
                // same way as an empty selection.
                var fileName = CopyFile(selectedFilePath);


                if (!string.IsNullOrEmpty(fileName) )
                {
                    // update the template graphics
                    if (_graphic is TemplateCreationLibrary.IGraphic && !string.IsNullOrEmpty(fileName))
                    {
                        var templateGraphic = _graphic as TemplateCreationLibrary.IGraphic;
                        if (templateGraphic != null)
                        {
                            // The list is replaced rather than appended to, so the graphic refers
                            // only to the most recently picked image.
                            templateGraphic.Attachment = new List<string>() { fileName };
                        }
                    }

                    // The copy is loaded, not the picked original, so the preview shows exactly
                    // the file the graphic now points to.
                    Image imageFromFile = Image.FromFile(fileName);
                    // Just to be safe
                    if (imageFromFile != null)
                    {
                        // new Bitmap(image) draws the pixels into a separate bitmap, so disposing
                        // imageFromFile below does not affect the converted source.
                        BitmapSource bitmapSource = Is2Utils.ConvertIsiImageToBitmapImage(new Bitmap(imageFromFile));
                        ImageSource = bitmapSource;
                        ImageBrush newBrush = new ImageBrush(bitmapSource);
                        if (imageFromFile != null)
                        {
                            // Image.FromFile keeps the file open until the image is disposed, so
                            // disposing it releases the copied file.
                            imageFromFile.Dispose();
                        }

                        // update the view model in the canvas
                        OnDataUpdated?.Invoke(this, newBrush);
                    }
                }

            }
        }
        /// <summary>
        /// Method to copy the file to user location
        /// </summary>
        private string CopyFile(string selctedFilePath)
        {
            string savedName = "";

            try
            {
                // A null CurrentUser, or any error from the folder lookup or the copy, is caught
                // below and turns into an empty return value.
                var folderPath = FileUtils.GetReportsSavePath(_applicationAuthenticationProvider.CurrentUser.Email);
               
                // Only the extension of the picked file is kept; the rest of the stored name comes
                // from GetRandomFilePath.
                var fileName = FileUtils.GetRandomFilePath(Path.GetExtension(selctedFilePath));
                savedName = Path.Combine(@folderPath, fileName);
                FileUtils.SafeCopy(selctedFilePath, savedName);
                return savedName;
            }
            catch
            {
                // Callers test for an empty string rather than catching exceptions.
                savedName = "";
            }
            return savedName;

            
        }

        private ImageSource _imageSource;
        /// <summary>
        /// The setter raises PropertyChanged so a bound preview refreshes. It is set once by the
        /// constructor and again after each successful pick.
        /// </summary>
        public ImageSource ImageSource
        {
            get
            {
                return _imageSource;
            }

            set
            {
                _imageSource = value;
                RaisePropertyChanged(nameof(ImageSource));
            }
        }

        private ITemplateGraphic _graphic;
        /// <summary>
        /// The argument is the new ImageBrush built from the copied file.
        /// </summary>
        public override event EventHandler<object> OnDataUpdated;
        private readonly ISettingsManager _settingsManager;
        private IApplicationMessageService _applicationMessageService;
        private readonly IApplicationAuthenticationProvider _applicationAuthenticationProvider;


        public ICommand DeleteCommand { get; }
    }

}
