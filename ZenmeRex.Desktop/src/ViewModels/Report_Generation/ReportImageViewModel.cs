using System.Windows.Media.Imaging;
using ZenmeRex.ModelEntities.ReportGeneration.AdvanceReport;
using ZenmeRex.Utils;

namespace ZenmeRex.Desktop.ViewModels.Report_Generation
{
    /// <summary>
    /// Image widget; the exported layout carries the image's source URI, when it has one, as its
    /// single attachment.
    /// </summary>
    public class ReportImageViewModel : ReportTemplateUtilizationViewModelBase
    {
        private BitmapSource _source;
        private ImageStretchType _imageStretch ;

        /// <summary>
        /// Disposes the decode stream only when the source is a BitmapImage with a stream; other
        /// sources are just released.
        /// </summary>
        protected override void OnDispose(bool disposing)
        {
            (_source as BitmapImage)?.StreamSource?.Dispose();
            _source = null;
            base.OnDispose(disposing);
        }

        public ReportImageViewModel() : base()
        {
        }
        #region Properties

        public BitmapSource Source
        {
            get => _source;
            set
            {
                _source = value;
                RaisePropertyChanged();
            }
        }

        public ImageStretchType ImageStretch
        {
            get =>_imageStretch;
            set
            {
                _imageStretch = value;
                RaisePropertyChanged();
            }
        }

        #endregion

        public override AdvanceReportTagItem GetWidgetInfo()
        {
            AdvanceReportTagItem _item = new AdvanceReportTagItem(base.GetWidgetInfo());
            _item.Type = _item.SelectionType =  "IMAGE";
            _item.Attachment = new System.Collections.Generic.List<string>();
            // Only a BitmapImage with a UriSource contributes an attachment; other sources leave the list empty.
            var uri = (Source as BitmapImage)?.UriSource;
            if (uri != null)
                _item.Attachment.Add(uri.ToString());
            return _item;
        }
    }
}
