/*
 * Exposes a list of bitmaps as an observable collection for binding. The constructor copies the
 * given list into a new collection, and replacing ImageBitMap raises a change notification.
 */
using ZenmeRex.Base.Default;
using ZenmeRex.Base.Interface;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Media.Imaging;

namespace ZenmeRex.Desktop.ViewModels
{
    public class ReferenceViewModel : ZenmeRexCatelViewModelBase
    {
        private ObservableCollection<BitmapSource> _imageBitMap;

        public ReferenceViewModel(List<BitmapSource> images) : base(null)
        {
            ImageBitMap = new ObservableCollection<BitmapSource>(images);
        }

        public ObservableCollection<BitmapSource> ImageBitMap { get => _imageBitMap; set { _imageBitMap = value; RaisePropertyChanged("ImageBitMap"); } }
    }
}
