/*
 * Specializes the paging base so that each model row becomes an
 * InspectionRoundSelectedAssetViewModel, placed in the visible, next or previous list as the base
 * class asks. It also renames a selected item by id, searching the visible collection first, then
 * the prefetched next list, then the previous list.
 */
using System.Collections.Generic;
using System.Linq;
using ZenmeRex.Desktop.ViewModels.InspectionRounds;
using ZenmeRex.Desktop.ViewModels.InspectionRounds.Interface;
using ZenmeRex.Desktop.VirtualizationFrameworkViewModel.Interface;
using ZenmeRex.ModelEntities.VirtualizationFramework;
using ZenmeRex.Utils.Interface;
using VirtualizationFramework.Interface;

namespace ZenmeRex.Desktop.VirtualizationFrameworkViewModel
{
	internal class SelectedAssetDataFrameworkViewModel : SelectedDataFrameworkViewModel,ISelectedAssetDataFrameworkViewModel
	{
		/// <summary>
		/// Only the first item with a matching id is renamed, in whichever of the three lists it
		/// currently sits. If no list holds the id, nothing changes.
		/// </summary>
		protected override void OnUpdateSelectedItemData(string id, string name)
		{
			var item = _virtualizationCollection.FirstOrDefault(x => x.SelectedItemId.Equals(id));
			if (item != null)
			{
				(item as IInspectionRoundSelectedAssetViewModel).SelectedItemName = name;
			}
			else
			{
				item = _nextVirtualizationCollection.FirstOrDefault(x => x.SelectedItemId.Equals(id));
				if (item != null)
				{
					(item as IInspectionRoundSelectedAssetViewModel).SelectedItemName = name;
				}
				else
				{
					item = _previousVirtualizationCollection.FirstOrDefault(x => x.SelectedItemId.Equals(id));
					if (item != null)
					{
						(item as IInspectionRoundSelectedAssetViewModel).SelectedItemName = name;
					}
				}
			}
		}

		/// <summary>
		/// Runs on the caller's thread from RetriveData, so it adds straight into the observable
		/// collection.
		/// </summary>
		protected override void PrepareCurrentData(IList<ISelectedDataFrameworkBaseModel> data)
		{
			foreach (ISelectedDataFrameworkBaseModel parentChildRelationData in data)
			{
				var inspectionRoundSelectedAssetViewModel = new InspectionRoundSelectedAssetViewModel(parentChildRelationData as IInspectionRoundSelectedAssetModel);
				_virtualizationCollection.Add(inspectionRoundSelectedAssetViewModel);
			}
		}
		/// <summary>
		/// The base class calls this inside its ExecuteAsync prefetch task, so it fills the plain
		/// next list rather than the observable collection.
		/// </summary>
		protected override void PrepareNextData(IList<ISelectedDataFrameworkBaseModel> data)
		{
			foreach (ISelectedDataFrameworkBaseModel parentChildRelationData in data)
			{
				var inspectionRoundSelectedAssetViewModel = new InspectionRoundSelectedAssetViewModel(parentChildRelationData as IInspectionRoundSelectedAssetModel);
				_nextVirtualizationCollection.Add(inspectionRoundSelectedAssetViewModel);
			}
		}
		/// <summary>
		/// Also runs inside a background prefetch task; the base class reverses this list before
		/// moving it into view, so rows are added here in the order the model returns them.
		/// </summary>
		protected override void PreparePreviousData(IList<ISelectedDataFrameworkBaseModel> data)
		{
			foreach (ISelectedDataFrameworkBaseModel parentChildRelationData in data)
			{
				var inspectionRoundSelectedAssetViewModel = new InspectionRoundSelectedAssetViewModel(parentChildRelationData as IInspectionRoundSelectedAssetModel);
				_previousVirtualizationCollection.Add(inspectionRoundSelectedAssetViewModel);
			}
		}

		/// <summary>
		/// All arguments are passed unchanged to the base class, which derives the window limit
		/// from pageSize and maxPagesToMaintainInMemory.
		/// </summary>
		public SelectedAssetDataFrameworkViewModel(int pageSize, int maxPagesToMaintainInMemory, IList<string> selectedDataIds, ISelectedDataFrameworkModel selectedDataFrameworkModel, IAsyncUtilsSingleton asyncUtilsSingleton) : base(pageSize, maxPagesToMaintainInMemory, selectedDataIds, selectedDataFrameworkModel, asyncUtilsSingleton)
		{
		}
	}
}
