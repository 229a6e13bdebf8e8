/*
 * Builds a preview entry for one measurement: the constructor hands the measurement data to the
 * base view model, keeps its detail id and decodes its preview bytes into a bitmap for binding.
 * Decoding falls back to a generated default image when the stored bytes fail to decode, and
 * yields null when there are no bytes.
 */
namespace ZenmeRex.Desktop.ViewModels
{
    using ZenmeRex.ModelEntities.Measurements;
    using System;
    using System.IO;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// Defines the <see cref="ThermalMeasurementPreviewViewModel" />
    /// </summary>
    public class ThermalMeasurementPreviewViewModel : BaseMeasurementViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ThermalMeasurementPreviewViewModel"/> class.
        /// </summary>
        /// <param name="measurementBaseData">The measurementBaseData<see cref="IMeasurementRequiredOnly"/></param>
        public ThermalMeasurementPreviewViewModel(IMeasurementRequiredOnly measurementBaseData)
            : base(measurementBaseData)
        {
            MeasDetailId = measurementBaseData.MeasurementDetailId;
            this.Preview = GetPreviewImage(measurementBaseData.Preview);
        }

        /// <summary>
        /// Gets or sets the MeasDetailId
        /// </summary>
        public string MeasDetailId { get; set; }

        /// <summary>
        /// Gets or sets the Preview
        /// </summary>
        public BitmapSource Preview { get; set; }

        /// <summary>
        /// The GetPreviewImage
        /// </summary>
        /// <param name="previewBytes">The previewBytes<see cref="byte[]"/></param>
        /// <returns>The <see cref="BitmapSource"/></returns>
        private BitmapSource GetPreviewImage(byte[] previewBytes)
        {
            // Null or zero-length input skips decoding entirely, so Preview stays null rather than
            // holding an empty bitmap.
            if (previewBytes != null && previewBytes.Length != 0)
            {
                try
            {
                    var image = new BitmapImage();
                    using (var memoryStream = new MemoryStream(previewBytes))
                    {
                        image.BeginInit();
                        image.StreamSource = memoryStream;
                        // OnLoad reads the whole image during EndInit, so the memory stream can be
                        // disposed when the using block ends while the bitmap stays usable.
                        image.CacheOption = BitmapCacheOption.OnLoad;
                        image.EndInit();
                    }

                    return image;
                }
                catch (Exception)
                {
                    // Any decode failure lands here; bytes from
                    // GenerateDefualtPreviewForAviMeasurement replace the input and go through the
                    // same decode steps, and with no further catch an error here reaches the
                    // constructor's caller.
                    var img1 = new BitmapImage();
                    previewBytes = _measurementService.GenerateDefualtPreviewForAviMeasurement();
                    using (var memoryStream = new MemoryStream(previewBytes))
                    {
                        img1.BeginInit();
                        img1.StreamSource = memoryStream;
                        img1.CacheOption = BitmapCacheOption.OnLoad;
                        img1.EndInit();
                    }

                    return img1;
                }
            }
            else
            {
                return null;
            }
        }
    }
}
