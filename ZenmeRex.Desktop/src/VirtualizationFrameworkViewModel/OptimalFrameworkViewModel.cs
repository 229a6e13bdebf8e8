/*
 * Pages model rows of type T1 into an observable collection of view models of type T2, replacing
 * the whole collection each time a page is fetched. RetrieveData builds a request entity from the
 * id and asks the model for the chosen page. It then passes the rows to a builder that disposes
 * and clears the current items and adds new view models through ExecuteOnUIThread. Only two T2
 * types are built: IAssetAnalysisSavedCnxMeasurementViewModel and AssetImageViewModel. Any other
 * T2 leaves the collection cleared or unchanged. The returned Page value comes from comparing the
 * row count with PageSize.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ZenmeRex.Desktop.ViewModels.Assets;
using ZenmeRex.Desktop.ViewModels.Assets.Default;
using ZenmeRex.Desktop.VirtualizationFrameworkViewModel.Interface;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.ModelEntities.Assets.Defualt;
using ZenmeRex.ModelEntities.VirtualizationFramework;
using ZenmeRex.ModelEntities.VirtualizationFramework.Default;
using ZenmeRex.Utils;
using ZenmeRex.Utils.Interface;
using VirtualizationFramework.Interface;

namespace ZenmeRex.Desktop.VirtualizationFrameworkViewModel
{
	public class OptimalFrameworkViewModel<T1, T2> : IOptimalFrameworkViewModel<T1, T2> where T1 : class where T2 : class
	{
		readonly IOptimalFrameworkModel<T1>            _optimalFrameworkModel;
		readonly ObservableCollection<T2>              _virtualizationCollection = new ObservableCollection<T2>();
		readonly IAsyncUtilsSingleton                  _asyncUtilsSingleton;
		/// <summary>
		/// Default page size; each fetched page's row count is compared against this value to
		/// decide whether it was the last page.
		/// </summary>
		private  int                                   _pageSize                 = 30;
		public int PageSize
		{
			get { return _pageSize;  }
			// Writes through to the model as well, so the number of rows fetched and the size used
			// for the Last test stay the same value.
			set
			{
				_pageSize                = value;
				_optimalFrameworkModel.PageSize = value;
			}
		}
		public ObservableCollection<T2> VirtualizationCollection { get { return _virtualizationCollection; } }

		public OptimalFrameworkViewModel(IOptimalFrameworkModel<T1> optimalFrameworkModel, IAsyncUtilsSingleton asyncUtilsSingleton)
		{
			_optimalFrameworkModel = optimalFrameworkModel;
			_asyncUtilsSingleton   = asyncUtilsSingleton;
		}

		/// <summary>
		/// Only items that implement IOptimalFrameworkClientViewModel are disposed; any other items
		/// are simply removed. Disposal and Clear go through ExecuteOnUIThread, the same route the
		/// builders use to add items.
		/// </summary>
		void CleanUp()
		{
			_asyncUtilsSingleton.ExecuteOnUIThread(() =>
			{
				foreach (T2 viewModel in _virtualizationCollection)
				{
					var virtualizationFrameworkClientViewModel = viewModel as IOptimalFrameworkClientViewModel;
					virtualizationFrameworkClientViewModel?.Dispose();
				}

				_virtualizationCollection.Clear();
			});
		}
		/// <summary>
		/// Existing items are cleared only if there are any. T2 is matched by exact type equality,
		/// so a T2 that merely derives from or implements one of the two handled types matches
		/// neither branch.
		/// </summary>
		void RetrieveInitialData(IList<T1> modelData)
		{
			if (_virtualizationCollection.Count > 0)
				CleanUp();

			if (typeof(T2) == typeof(IAssetAnalysisSavedCnxMeasurementViewModel))
			{
				_asyncUtilsSingleton.ExecuteOnUIThread(() =>
				{
					foreach (T1 model in modelData)
					{
						// The as cast passes null to the constructor when a row does not implement
						// IAssetAnalysisSavedCnxMeasurementData.
						var assetAnalysisViewModel = new AssetAnalysisSavedCnxMeasurementViewModel(model as IAssetAnalysisSavedCnxMeasurementData);
						_virtualizationCollection.Add(assetAnalysisViewModel as T2);
					}
				});
			}
			else if (typeof(T2) == typeof(AssetImageViewModel))
			{
				_asyncUtilsSingleton.ExecuteOnUIThread(() =>
				{
					foreach (T1 model in modelData)
					{
						// Rows must be AssetNamePathModel here: the as cast yields null otherwise,
						// and the property reads on the next line would throw.
						var assetNamePathModel = model as AssetNamePathModel;
						var assetImageViewModel = new AssetImageViewModel(assetNamePathModel.AssetName, assetNamePathModel.AssetImagePath, assetNamePathModel.CompositeViewId, assetNamePathModel.AssetId);
						_virtualizationCollection.Add(assetImageViewModel as T2);
					}
				});
			}
		}
		/// <summary>
		/// An empty page leaves the current items in place and reports Last. A non-empty page
		/// replaces them; for example, with a page size of 30, a page of 30 rows gives Middle and a
		/// page of 12 rows gives Last.
		/// </summary>
		Page PrepareNextData(IList<T1> modelData)
		{
			if (modelData.Count > 0)
			{
				CleanUp();

				if (typeof(T2) == typeof(IAssetAnalysisSavedCnxMeasurementViewModel))
				{
					_asyncUtilsSingleton.ExecuteOnUIThread(() =>
					{
						foreach (T1 model in modelData)
						{
							var assetAnalysisViewModel = new AssetAnalysisSavedCnxMeasurementViewModel(model as IAssetAnalysisSavedCnxMeasurementData);
							_virtualizationCollection.Add(assetAnalysisViewModel as T2);
						}
					});
				}
				else if (typeof(T2) == typeof(AssetImageViewModel))
				{
					_asyncUtilsSingleton.ExecuteOnUIThread(() =>
					{
						foreach (T1 model in modelData)
						{
							var assetNamePathModel      = model as AssetNamePathModel;
							var assetImageViewModel = new AssetImageViewModel(assetNamePathModel.AssetName, assetNamePathModel.AssetImagePath, assetNamePathModel.CompositeViewId, assetNamePathModel.AssetId);
							_virtualizationCollection.Add(assetImageViewModel as T2);
						}
					});
				}

				return ReturnPageStatus(modelData);
			}

			return Page.Last;
		}
		/// <summary>
		/// A full page cannot show whether more rows exist, so it reports Middle. If no further
		/// rows exist, the next fetch comes back empty and PrepareNextData then reports Last.
		/// </summary>
		Page ReturnPageStatus(IList<T1> modelData)
		{
			if (modelData.Count < _pageSize)
			{
				return Page.Last;
			}

			return Page.Middle;
		}
		/// <summary>
		/// An empty previous page keeps the current items and reports First. A non-empty one is
		/// classified by ReturnPageStatus, so it yields Middle or Last, never First.
		/// </summary>
		Page PreparePreviousData(List<T1> modelData)
		{
			if (modelData.Count > 0)
			{
				CleanUp();

				if (typeof(T2) == typeof(IAssetAnalysisSavedCnxMeasurementViewModel))
				{
					_asyncUtilsSingleton.ExecuteOnUIThread(() =>
					{
						foreach (T1 model in modelData)
						{
							var assetAnalysisViewModel = new AssetAnalysisSavedCnxMeasurementViewModel(model as IAssetAnalysisSavedCnxMeasurementData);
							_virtualizationCollection.Add(assetAnalysisViewModel as T2);
						}
					});
				}
				else if (typeof(T2) == typeof(AssetImageViewModel))
				{
					_asyncUtilsSingleton.ExecuteOnUIThread(() =>
					{
						foreach (T1 model in modelData)
						{
							var assetNamePathModel      = model as AssetNamePathModel;
							var assetImageViewModel = new AssetImageViewModel(assetNamePathModel.AssetName, assetNamePathModel.AssetImagePath, assetNamePathModel.CompositeViewId, assetNamePathModel.AssetId);
							_virtualizationCollection.Add(assetImageViewModel as T2);
						}
					});
				}

				return ReturnPageStatus(modelData);
			}

			return Page.First;
		}

		/// <summary>
		/// The request always sorts ascending and uses an empty string for its second field. The
		/// model result must be a List&lt;T1&gt;; any other list type casts to null.
		/// </summary>
		public Page RetrieveData(string id, DataSelection dataSelection)
		{
			var virtualizationFrameworkModelEntity = new BaseVirtualizationFrameworkModelEntity(id, string.Empty, SortType.Ascending);
			var modelData                          = _optimalFrameworkModel.RetrieveData(virtualizationFrameworkModelEntity, dataSelection) as List<T1>;

			switch (dataSelection)
			{
				case DataSelection.InitialData:
					RetrieveInitialData(modelData);
					// With a page size of 30, an initial page of 29 rows reports Last and one of
					// 30 rows reports First.
					if(modelData.Count < _pageSize)	return Page.Last;
					return Page.First;
				case DataSelection.Next:
					return PrepareNextData(modelData);
				case DataSelection.Previous:
					return PreparePreviousData(modelData);
				// Any other selection still queries the model but leaves the collection untouched.
				default:
					return Page.First;
			}
		}
	}
}
