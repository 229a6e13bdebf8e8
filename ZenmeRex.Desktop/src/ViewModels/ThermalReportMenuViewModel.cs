/*
 * Represents one menu entry with an id and a title behind a command: executing the command passes
 * its parameter on to OnItemSelected, and CanExecute reports IsVisible.
 */
using System;
using System.Windows.Input;
using ZenmeRex.Base.Default;
using ZenmeRex.ModelEntities;

namespace ZenmeRex.Desktop.ViewModels
{
	public class ThermalReportMenuViewModel : ZenmeRexViewModelBase
	{
		public ThermalReportMenuViewModel(string id, string title)
		{
			Id = id;
			Title = title;
			Command = new RelayCommand(OnExecuteCommand, CanExecute);
		}

		/// <summary>
		/// Handlers receive the command parameter as sender and null event args.
		/// </summary>
		void OnExecuteCommand(object data)
		{
			if (OnItemSelected != null)
				OnItemSelected(data, null);
		}

		bool CanExecute(object b)
		{
			return IsVisible;
		}
		public ICommand Command { get; set; }
		public string Id { get; set; }
		public event EventHandler OnItemSelected;
		private bool _isVisible;
        public bool IsVisible
        {
            get
			{
				return _isVisible;
			}

            set
            {
				_isVisible =value;
				RaisePropertyChanged("IsVisible");
			}
        }

        protected override void OnDispose(bool disposing)
        {
            Command = null;
            base.OnDispose(disposing);
        }
    }
}
