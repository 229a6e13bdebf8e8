/*
 * Wraps a selected-data model so that a view can bind to its id and name.
 */
using ZenmeRex.Base.Default;
using ZenmeRex.Desktop.VirtualizationFrameworkViewModel.Interface;
using ZenmeRex.ModelEntities.VirtualizationFramework;

namespace ZenmeRex.Desktop.VirtualizationFrameworkViewModel
{
	public class SelectedDataFrameworkBaseViewModel : ZenmeRexViewModelBase, ISelectedDataFrameworkBaseItemViewModel
	{
		private ISelectedDataFrameworkBaseModel _selectedDataFrameworkBaseModel;
		public SelectedDataFrameworkBaseViewModel(ISelectedDataFrameworkBaseModel selectedDataFrameworkBaseModel)
		{
			_selectedDataFrameworkBaseModel = selectedDataFrameworkBaseModel;
		}
		public string SelectedItemId { get { return _selectedDataFrameworkBaseModel.SelectedItemId; } }
		/// <summary>
		/// The name is stored only in the wrapped model, so any other holder of that model sees the
		/// change. The notification is raised even when the value is unchanged.
		/// </summary>
		public string SelectedItemName { get { return _selectedDataFrameworkBaseModel.SelectedItemName; } set { _selectedDataFrameworkBaseModel.SelectedItemName = value; OnPropertyChanged("SelectedItemName"); } }
	}
}
