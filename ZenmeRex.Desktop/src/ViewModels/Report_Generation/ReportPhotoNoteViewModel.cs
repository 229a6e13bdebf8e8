/*
 * Holds a report's photo notes as bitmaps and releases their streams on dispose.
 */
using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace ZenmeRex.Desktop.ViewModels.Report_Generation
{
    public class ReportPhotoNoteViewModel : ReportOverflowItemsViewModel
    {
        private List<BitmapSource> _photoNotes;

        public List<BitmapSource> PhotoNotes
        {
            get
            {
                return _photoNotes;
            }
            set
            {
                _photoNotes = value;
            }
        }

        /// <summary>
        /// Disposes the stream behind each BitmapImage and skips other BitmapSource types. The ?.
        /// covers only a failed cast, so each BitmapImage needs a StreamSource.
        /// </summary>
        protected override void OnDispose(bool disposing)
        {
            if (PhotoNotes != null)
            {
                foreach (var photoNoteBitmapSource in PhotoNotes)
                {
                    (photoNoteBitmapSource as BitmapImage)?.StreamSource.Dispose();
                }
                PhotoNotes = null;
            }

            base.OnDispose(disposing);
        }
    }
}
