/*
 * Shows a set of reference bitmaps. The constructor copies the given list into an observable
 * collection that views can bind to.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Media.Imaging;

namespace ThermalImaging.Plugin.ViewModels
{
    public class ReferenceViewModel : ThermalImagingPluginViewModelBase
    {
        private ObservableCollection<BitmapSource> _imageBitMap;
        public ReferenceViewModel(List<BitmapSource> images)
        {
            // The list is copied, so later changes to the caller's list do not reach this
            // collection.
            ImageBitMap = new ObservableCollection<BitmapSource>(images);
        }

        public ObservableCollection<BitmapSource> ImageBitMap
        {
            get { return _imageBitMap; }
            set
            {
                _imageBitMap = value;
                RaisePropertyChanged(nameof(ImageBitMap));
            }
        }
    }
}
