/*
 * Builds the paging view model for the requested item type. Only when T2 is exactly
 * IInspectionRoundSelectedAssetViewModel does it create an inspection-round asset model factory
 * and wrap that model in a SelectedAssetDataFrameworkViewModel that uses the shared
 * AsyncUtilsSingleton instance. For any other T2, SelectedDataFrameworkViewModel stays null.
 */
using System;
using System.Collections.Generic;
using ZenmeRex.Desktop.ViewModels.InspectionRounds.Interface;
using ZenmeRex.Desktop.VirtualizationFrameworkViewModel.Interface;
using ZenmeRex.ModelEntities.VirtualizationFramework;
using ZenmeRex.Utils;
using VirtualizationFramework.Interface;

namespace ZenmeRex.Desktop.VirtualizationFrameworkViewModel
{
	internal class SelectedDataFrameworkViewModelFactory<T1, T2> : ISelectedDataFrameworkViewModelFactory<T1, T2>, IDisposable where T1 : ISelectedDataFrameworkBaseModel where T2 : ISelectedDataFrameworkBaseItemViewModel
	{
		ISelectedDataFrameworkViewModel _selectedDataFrameworkViewModel;

		public ISelectedDataFrameworkViewModel SelectedDataFrameworkViewModel { get { return _selectedDataFrameworkViewModel; } }

		public SelectedDataFrameworkViewModelFactory(int pageSize, int maxPagesToMaintainInMemory, List<string> selectedDataIds)
		{
			if (typeof(T2) == typeof(IInspectionRoundSelectedAssetViewModel))
			{
				var selectedAssetDataFrameworkModelFactory = new VirtualizationFramework.Default.SelectedDataFrameworkModelFactory<IInspectionRoundSelectedAssetModel>(pageSize, maxPagesToMaintainInMemory, selectedDataIds);
				// The same page size, page limit and id list go to both the model factory and the
				// view model.
				_selectedDataFrameworkViewModel = new SelectedAssetDataFrameworkViewModel(pageSize, maxPagesToMaintainInMemory, selectedDataIds, selectedAssetDataFrameworkModelFactory.SelectedDataFrameworkModel, AsyncUtilsSingleton.Instance);
			}
		}

		public void Dispose()
		{
		}
	}
}
