/*
 * Adds a thumbnail to the selection row, decoded from the thermal measurement's preview bytes.
 * Each read of Preview decodes a new, frozen image, and returns null when there are no bytes.
 */
using System.Windows.Media.Imaging;
using ZenmeRex.ModelEntities.ReportGeneration.MeasurementSelectionForReportGeneration.Default;
using System.IO;

namespace ZenmeRex.Desktop.ViewModels.Report_Generation.ReportMeasurementSelection
{
    public class ThermalReportSelectionViewModel : ReportSelectionBaseViewModel
    {
        /// <summary>
        /// Reading Preview here decodes the bytes again; the cast holds because the getter only
        /// returns a BitmapImage or null.
        /// </summary>
        protected override void OnDispose(bool disposing)
        {
            ((BitmapImage)Preview)?.StreamSource?.Dispose();
            base.OnDispose(disposing);
        }

        public ThermalReportSelectionViewModel(IThermalReportMeasurementData thermalReportMeasurementData) : base(thermalReportMeasurementData)
        {
        }

        public BitmapSource Preview
        {
            get
            {
                byte[] image = null;

                // The base data may not be thermal, in which case image stays null and the getter
                // returns null.
                if (_reportMeasurementData is IThermalReportMeasurementData)
                {
                    image = (_reportMeasurementData as IThermalReportMeasurementData).Preview;
                }

                if (image != null && image.Length > 0)
                {
                    MemoryStream imageStreamSource = new MemoryStream(image);
                    BitmapImage bitmap = new BitmapImage();
                    bitmap.BeginInit();
                    bitmap.StreamSource = imageStreamSource;
                    // OnLoad decodes the whole image during EndInit, so the bitmap does not need
                    // the stream afterwards. Freeze makes it read-only and usable from other
                    // threads.
                    bitmap.CacheOption = BitmapCacheOption.OnLoad;
                    bitmap.EndInit();
                    bitmap.Freeze();
                    return bitmap;
                }
                else
                { return null; }
            }
        }
    }
}
