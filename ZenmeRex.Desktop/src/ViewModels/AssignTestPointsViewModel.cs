/*
 * Lets the user pick a test point in a tree for one asset and then close the dialog with either
 * assign or cancel. The assign button stays disabled until the tree reports a selection change.
 * Assign records the choice and builds SelectedPath from the tree's current item before closing,
 * while cancel closes without doing either. GetAssignButtonStatus then tells the caller which way
 * the dialog was closed.
 */
namespace ZenmeRex.Desktop.ViewModels
{
  using System.Windows.Input;
  using ZenmeRex.Base.Default;
  using ZenmeRex.Desktop.ViewModels.Assets.Default;
  using ZenmeRex.ModelEntities;

  public class AssignTestPointsViewModel : ZenmeRexCatelViewModelBase
  {
    private AssetAssignTreeViewModel testpointUserControl;

    private bool isAssignClicked;

    private bool isAssignButtonEnabled;

    public AssignTestPointsViewModel(string assetId) : base(null)
    {
      this.testpointUserControl = new AssetAssignTreeViewModel(assetId);
      // The tree handler is subscribed here, and nothing in this class removes it.
      this.testpointUserControl.TestPointSelectionChangedEvent += this.TestpointUserControl_TestPointSelectionChangedEvent;

      this.AssignCommand = new RelayCommand(this.OnAssignClick);
      this.CancelCommand = new RelayCommand(this.OnCancelClick);
      this.isAssignClicked = false;
      this.IsAssignButtonEnabled = false;
    }

    public ICommand AssignCommand { get; set; }

    public ICommand CancelCommand { get; set; }

    public string SelectedPath { get; set; }

    public bool IsAssignButtonEnabled
    {
      get
      {
        return this.isAssignButtonEnabled;
      }

      set
      {
        this.isAssignButtonEnabled = value;
        this.RaisePropertyChanged("IsAssignButtonEnabled");
      }
    }

    public AssetAssignTreeViewModel TestPointUserControlInstance
    {
      get
      {
        return this.testpointUserControl;
      }

      set
      {
        this.testpointUserControl = value;
        this.RaisePropertyChanged("TestPointUserControlInstance");
      }
    }

    public AssetTestPointViewModel GetCurrentSelectedAsset()
    {
      return this.testpointUserControl.GetCurrentSelectedItem();
    }

    public bool GetAssignButtonStatus()
    {
      return this.isAssignClicked;
    }

    /// <summary>
    /// Any selection change enables assign. The passed test point values are ignored, and nothing
    /// disables the button again.
    /// </summary>
    private void TestpointUserControl_TestPointSelectionChangedEvent(string[] testPointAsset)
    {
      this.IsAssignButtonEnabled = true;
    }

    private void OnCancelClick(object obj)
    {
      this.isAssignClicked = false;
      this.CloseViewModel(true);
    }

    private void OnAssignClick(object obj)
    {
      this.isAssignClicked = true;
      // SelectedPath is filled before closing so that it can be read afterwards together with
      // GetAssignButtonStatus.
      this.SelectedPath = this.testpointUserControl.GeneratePath(this.testpointUserControl.GetCurrentSelectedItem());
      this.CloseViewModel(true);
    }
  }
}
