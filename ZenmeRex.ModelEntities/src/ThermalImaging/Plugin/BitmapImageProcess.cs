namespace ZenmeRex.ModelEntities.ThermalImaging.Plugin
{
    #region "Namespaces"

    using System;
    using Catel.Data;
    using Selmetra.Thermography.SmartView.Components;
    using System.Windows.Media.Imaging;

    #endregion

    /// <summary>
    /// This class is used for image(reference and streaming).
    /// </summary>
    public class BitmapImageProcess : SavableModelBase<BitmapImageProcess>, IDisposable
    {
        #region "Private Variables"
        private BitmapSource _bitmapImage;
        private string _imageName;
        private string _description;
        #endregion

        #region "Pub. Variables"

        /// <summary>
        /// Holds the instance of "IReferenceImage".
        /// </summary>
        public IReferenceImage referenceImage;
        #endregion

        /// <summary>
        /// Instantiate the "BitmapImageProcess".
        /// </summary>
        /// <param name="IRImage"></param>
        public BitmapImageProcess(IReferenceImage IRImage)
        {
            referenceImage = IRImage;
            // Goes through the setter, which writes the same label back to the reference image; a
            // null image throws here.
            this.ImageName = IRImage.Label;
        }

        /// <summary>
        /// Get or set the image bitmap.
        /// </summary>
        public BitmapSource ImageBitMap
        {
            get
            {
                return _bitmapImage;
            }
            set
            {
                _bitmapImage = value;
            }
        }

        /// <summary>
        /// Get or set the image name.
        /// </summary>
        public string ImageName
        {
            get
            {
                return _imageName;
            }
            set
            {
                _imageName = value;
                // The setter writes to the reference image without a null check, so using it after
                // Dispose throws.
                this.referenceImage.Label = value;
            }
        }

        /// <summary>
        /// Gets or sets the description for the reference image.
        /// </summary>
        public string Description
        {
            get { return _description; }
            set
            {
                _description = value;
                this.referenceImage.Description = value;
                // Only Description raises a change notification; changes to ImageName and
                // ImageBitMap are not announced.
                RaisePropertyChanged("Description");
            }
        }

        /// <summary>
        /// Dispose method to dispose the "BitmapImageProcess".
        /// </summary>
        public void Dispose()
        {
            // After Dispose, setting ImageName or Description throws because the reference image
            // is gone.
            this.referenceImage = null;
            ImageBitMap = null;
        }
    }
}
