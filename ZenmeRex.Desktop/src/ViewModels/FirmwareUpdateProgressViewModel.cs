/*
 * Holds the header and message texts for a firmware update progress dialog, plus a progress value
 * and a progress text whose setters notify the view on each assignment. The close-key command
 * calls a handler with an empty body.
 */
namespace ZenmeRex.Desktop.ViewModels
{
  using System.Windows.Input;
  using ZenmeRex.Base.Default;
  using ZenmeRex.ModelEntities;

  public class FirmwareUpdateProgressViewModel : ZenmeRexCatelViewModelBase
  {
    private string progressText;
    private int progressValue;

    #region Constructor

    public FirmwareUpdateProgressViewModel(string headerText, string message1, string message2) : base(null)
    {
      this.HeaderText = headerText;
      this.Message1 = message1;
      this.Message2 = message2;

      this.CloseKeyCommand = new RelayCommand((object param) =>
     {
       this.OnCloseByKey();
     });
    }

    public int ProgressValue
    {
      get { return this.progressValue; }
      set
      {
        this.progressValue = value;
        this.RaisePropertyChanged("ProgressValue");
      }
    }

    public string ProgressText
    {
      get { return this.progressText; }
      set
      {
        this.progressText = value;
        this.RaisePropertyChanged("ProgressText");
      }
    }

    /// <summary>
    /// Message1, Message2 and HeaderText raise no notification themselves, unlike the two progress
    /// properties, and the constructor fills them once.
    /// </summary>
    public string Message1 { get; set; }

    public string Message2 { get; set; }

    public string HeaderText { get; set; }

    public ICommand CloseKeyCommand { get; set; }

    #endregion Constructor

    #region Methods

    private void OnCloseByKey()
    {
    }

    #endregion Methods
  }
}
