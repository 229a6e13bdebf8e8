/*
 * Steps through a list of images one at a time for a full-screen view. The constructor shows the
 * image at the given index and sets the left and right enable flags from that position. The left
 * and right commands then move the index by one, swap the shown image and update the flags. The
 * commands check no bounds themselves, so keeping the index inside the list depends on the bound
 * view respecting those flags.
 */
namespace ZenmeRex.Desktop.ViewModels
{
  using System.Collections.Generic;
  using System.Windows.Input;
  using System.Windows.Media.Imaging;
  using ZenmeRex.Base.Default;
  using ZenmeRex.ModelEntities;

  public class AssetFullScreenImageViewModel : ZenmeRexCatelViewModelBase
  {
    private readonly IList<BitmapSource> imageList;

    private readonly int totalImageCount;

    private int selectedIndex;

    private BitmapSource imageSource;

    private bool isLeftEnable = true;

    private bool isRightEnable = true;

    /// <summary>
    /// selectedIndex must lie within the list, because the image at that index is read directly.
    /// For example, with three images, index 0 disables left, index 2 disables right and index 1
    /// leaves both enabled. A single image disables both.
    /// </summary>
    public AssetFullScreenImageViewModel(int selectedIndex, IList<BitmapSource> imageList) : base(null)
    {
      this.selectedIndex = selectedIndex;
      this.imageList = imageList;
      this.totalImageCount = this.imageList.Count;
      if (this.totalImageCount == 1)
      {
        this.IsLeftEnable = false;
        this.IsRightEnable = false;
      }

      if (this.selectedIndex == this.totalImageCount - 1)
      {
        this.IsRightEnable = false;
      }

      if (this.selectedIndex == 0)
      {
        this.IsLeftEnable = false;
      }

      this.imageSource = this.imageList[this.selectedIndex];
      this.LeftCommand = new RelayCommand(this.LeftClick);
      this.RightCommand = new RelayCommand(this.RightClick);
    }

    public BitmapSource ImageSource
    {
      get
      {
        return this.imageSource;
      }

      set
      {
        this.imageSource = value;
        this.RaisePropertyChanged("ImageSource");
      }
    }

    public bool IsLeftEnable
    {
      get
      {
        return this.isLeftEnable;
      }

      set
      {
        this.isLeftEnable = value;
        this.RaisePropertyChanged("IsLeftEnable");
      }
    }

    public bool IsRightEnable
    {
      get
      {
        return this.isRightEnable;
      }

      set
      {
        this.isRightEnable = value;
        this.RaisePropertyChanged("IsRightEnable");
      }
    }

    public ICommand LeftCommand { get; set; }

    public ICommand RightCommand { get; set; }

    private void RightClick(object obj)
    {
      // Reaching the last image disables right: with four images, moving from index 2 to index 3
      // turns the flag off. Any move to the right makes left available again.
      if (this.selectedIndex == this.totalImageCount - 2)
      {
        this.IsRightEnable = false;
      }

      this.selectedIndex++;
      this.ImageSource = this.imageList[this.selectedIndex];
      this.IsLeftEnable = true;
    }

    private void LeftClick(object obj)
    {
      // Mirrors RightClick: moving from index 1 to index 0 disables left, and every move to the
      // left re-enables right.
      if (this.selectedIndex == 1)
      {
        this.IsLeftEnable = false;
      }

      this.selectedIndex--;
      this.ImageSource = this.imageList[this.selectedIndex];
      this.IsRightEnable = true;
    }
  }
}
