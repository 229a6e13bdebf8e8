// Stand-in for DevExpress.Mvvm's splash screen view model (DevExpress not served): the status text,
// progress a splash window binds to, with change notification.
using System.ComponentModel;

namespace DevExpress.Mvvm
{
    public partial class DXSplashScreenViewModel : INotifyPropertyChanged
    {
        private string _status;
        private double _progress;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Status
        {
            get { return _status; }
            set { _status = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Status))); }
        }

        public double Progress
        {
            get { return _progress; }
            set { _progress = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Progress))); }
        }
    }
}
