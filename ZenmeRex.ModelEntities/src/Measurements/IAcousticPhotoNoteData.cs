/*
 * A photo note with an id, a name and a WPF BitmapSource image, so it depends on
 * System.Windows.Media.Imaging.
 */
using System.Windows.Media.Imaging;

namespace ZenmeRex.ModelEntities.Measurements
{
    public interface IAcousticPhotoNoteData
    {
        string PhotoNoteId { get; set; }

        BitmapSource PhotoNoteImage { get; set; }

        string PhotoNoteName { get; set; }
    }
}
