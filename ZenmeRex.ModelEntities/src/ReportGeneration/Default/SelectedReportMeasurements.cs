/*
 * Presents a thermal measurement as a selectable report item. It reads the id, name and date
 * straight from the wrapped data and decodes the stored preview bytes into a bitmap on request.
 * Dispose must be the last call, because afterwards any property read throws
 * NullReferenceException.
 */
using ZenmeRex.ModelEntities.ReportGeneration.MeasurementSelectionForReportGeneration.Default;
using System;
using System.IO;
using System.Windows.Media.Imaging;

namespace ZenmeRex.ModelEntities.ReportGeneration.Default
{
    public class SelectedReportMeasurements : ISelectedMeasurements
    {
        private IThermalReportMeasurementData _measurementData;

        #region Constructor
        public SelectedReportMeasurements(IThermalReportMeasurementData measurementData)
        {
            this._measurementData = measurementData;
        }
        #endregion Constructor

        #region Properties
        public string Id
        {
            get { return this._measurementData.MeasurementDetailId; }
        }

        public string Name
        {
            get { return this._measurementData.OriginalName; }
        }

        public DateTime DateModified
        {
            get { return this._measurementData.DateModified; }
        }

        public BitmapSource Preview
        {
            get
            {
                byte[] previewBytes = this._measurementData.Preview;
                // Null or empty bytes give no preview. Each read decodes the bytes anew and
                // returns a new image, so callers should keep the result rather than read the
                // property repeatedly.
                if (previewBytes != null && previewBytes.Length != 0)
                {
                    var stream = new MemoryStream(previewBytes);
                    var image = new BitmapImage();
                    image.BeginInit();
                    image.StreamSource = stream;
                    // OnLoad decodes the whole image during EndInit, so the image no longer needs
                    // the stream afterwards.
                    image.CacheOption = BitmapCacheOption.OnLoad;
                    image.EndInit();
                    return image;
                }
                return null;
            }
        }
        #endregion Properties

        #region Methods
        public void Dispose()
        {
            (this.Preview as BitmapImage)?.StreamSource.Dispose();
            // The preview is read above before its bytes are cleared here, because in the reverse
            // order the getter would return null.
            this._measurementData.Preview = null;
            this._measurementData = null;
        }
        #endregion Methods
    }
}
