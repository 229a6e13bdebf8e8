/*
 * Holds the header text for a download progress dialog and exposes a close-key command whose
 * handler does nothing.
 */
namespace ZenmeRex.Desktop.ViewModels
{
  using System.Windows.Input;
  using ZenmeRex.Base.Default;
  using ZenmeRex.ModelEntities;

  public class CnxDownloadProgressViewModel : ZenmeRexCatelViewModelBase
  {
    public CnxDownloadProgressViewModel(string headetText) : base(null)
    {
      this.HeadetText = headetText;

      this.CloseKeyCommand = new RelayCommand((object param) =>
      {
        this.OnCloseByKey();
      });
    }

    public string HeadetText { get; set; }

    public ICommand CloseKeyCommand { get; set; }

    #region Methods

    /// <summary>
    /// Empty body, so invoking CloseKeyCommand has no effect in this class.
    /// </summary>
    private void OnCloseByKey()
    {
    }

    #endregion Methods
  }
}
