/*
 * Provides one shared splash-screen view model, created eagerly in a static field behind a private
 * constructor. Its Assembly text is read from a ProductInfo created together with it.
 */
namespace ZenmeRex.Desktop.ViewModels
{
  using DevExpress.Mvvm;
  using ZenmeRex.Desktop.Services;
  using ZenmeRex.Desktop.Services.Default;

  public class SplashScreenViewModel : DXSplashScreenViewModel
  {
    private static readonly SplashScreenViewModel _instance = new SplashScreenViewModel();

    private readonly IProductInfo _productInfo;

    private SplashScreenViewModel()
    {
      this._productInfo = new ProductInfo();
    }

    public static SplashScreenViewModel Instance
    {
      get { return _instance; }
    }

    public string Assembly { get => this._productInfo.Assembly; }
  }
}
