/*
 * Holds a reference photo with its notes and header text. Dispose frees the photo's stream and
 * clears all three.
 */
using ZenmeRex.Base.Default;
using ZenmeRex.Utils;
using System.Windows.Media.Imaging;

namespace ZenmeRex.ModelEntities.ReportGeneration.Default
{
    public class ReportRefererenceImageModel : ZenmeRexSavableModelBase
    {
        #region Properties
        public BitmapSource MainImage { get; set; }
        public string PhotoNotes { get; set; }
        public string ImageHeader { get; set; }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Only a BitmapImage that has a StreamSource gets its stream disposed, and any other
        /// BitmapSource is just dropped.
        /// </summary>
        public void Dispose()
        {
            (this.MainImage as BitmapImage)?.StreamSource?.Dispose();
            this.MainImage = null;
            this.PhotoNotes = null;
            this.ImageHeader = null;
        }
        #endregion Methods
    }
}
