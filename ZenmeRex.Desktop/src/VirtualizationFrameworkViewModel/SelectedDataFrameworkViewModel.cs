/*
 * Keeps a sliding window of selected items in an observable collection, with the next and previous
 * pages prefetched on background tasks into plain lists. A Current request waits for both
 * prefetches, disposes everything, loads the first page and starts a Next prefetch. Next and
 * Previous wait for their own task, splice the prefetched list onto the bottom or top of the
 * window, and trim the window back to _maxMeasurementsToBeInMemory. Trimmed items are pushed into
 * the opposite list, which is then cut to one page, before the following prefetch starts.
 * Subclasses supply the three Prepare methods that turn model rows into item view models.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using ZenmeRex.Desktop.VirtualizationFrameworkViewModel.Interface;
using ZenmeRex.ModelEntities.VirtualizationFramework;
using ZenmeRex.Utils;
using ZenmeRex.Utils.Interface;
using VirtualizationFramework.Interface;

namespace ZenmeRex.Desktop.VirtualizationFrameworkViewModel
{
	internal class SelectedDataFrameworkViewModel : ISelectedDataFrameworkViewModel, IDisposable
	{
		protected readonly     ObservableCollection<ISelectedDataFrameworkBaseItemViewModel>            _virtualizationCollection = new ObservableCollection<ISelectedDataFrameworkBaseItemViewModel>();                                           //virtualization collection - first-middle-last data sets.
		protected              List<ISelectedDataFrameworkBaseItemViewModel>                            _nextVirtualizationCollection = new List<ISelectedDataFrameworkBaseItemViewModel>();                                                      //for the middle virtualization set - next set.
		protected              List<ISelectedDataFrameworkBaseItemViewModel>                            _previousVirtualizationCollection = new List<ISelectedDataFrameworkBaseItemViewModel>();                                                  //for the middle virtualization set - previous set.
		readonly               IAsyncUtilsSingleton                                                     _asyncUtilsSingleton;
		IList<string>                                                                                   _selectedDataIds;
		private                ISelectedDataFrameworkModel                                              _selectedDataFrameworkModel;
		/// <summary>
		/// Fills _nextVirtualizationCollection off the calling thread; every reader of that list
		/// first waits through CheckForNextSetRetrivalTaskCompletion.
		/// </summary>
		private Task              _nextDataSetRetrivalTask;                                                                                                 //prefetch new data set before user clicks on "next" page.
		private Task              _previousDataSetRetrivalTask;                                                                                             //prefetch new data set before user clicks on "previous" page.
		/// <summary>
		/// Set in the constructor to pageSize * (maxPages - 1); for example, 10 and 6 give 50.
		/// </summary>
		private int               _maxMeasurementsToBeInMemory;                                                                                             //max number of datas that needs to be held in virtualization collection.
		private int               _pageSize                       = 10;                                                                                    //Page size(or number of data read from db for each time)
		private                int _maxPagesToMaintainInMemory    = 6;                                                                                    //max number of pages in collection (first,middle-nth,last are different - they count).
		
		protected virtual void OnUpdateSelectedItemData(string id, string name) { }

		protected virtual void PrepareCurrentData(IList<ISelectedDataFrameworkBaseModel> data) { }
		protected virtual void PrepareNextData(IList<ISelectedDataFrameworkBaseModel> data) { }
		protected virtual void PreparePreviousData(IList<ISelectedDataFrameworkBaseModel> data) { }

		/// <summary>
		/// Blocks the caller in 100 ms steps until the prefetch has finished, so that its list is
		/// complete before being read or cleared. Any completed state, including faulted or
		/// cancelled, ends the wait.
		/// </summary>
		private void CheckForNextSetRetrivalTaskCompletion()
		{
			if (_nextDataSetRetrivalTask != null)
			{
				while (!_nextDataSetRetrivalTask.IsCompleted)
				{
					Thread.Sleep(100);
				}
			}
		}
		/// <summary>
		/// Previous-list counterpart of the wait above, used before
		/// _previousVirtualizationCollection is read, trimmed or cleared.
		/// </summary>
		private void CheckForPreviousSetRetrivalTaskCompletion()
		{
			if (_previousDataSetRetrivalTask != null)
			{
				while (!_previousDataSetRetrivalTask.IsCompleted)
				{
					Thread.Sleep(100);
				}
			}
		}

		/// <summary>
		/// Disposes and empties all three lists, so any item still held in the window or in either
		/// prefetch list is released.
		/// </summary>
		private void ClearCurrentData()
		{
			if (_virtualizationCollection.Count > 0)
			{
				foreach (ISelectedDataFrameworkBaseItemViewModel item in _virtualizationCollection)
				{
					item.Dispose();
				}

				_virtualizationCollection.Clear();
			}
			if (_nextVirtualizationCollection.Count > 0)
			{
				foreach (ISelectedDataFrameworkBaseItemViewModel item in _nextVirtualizationCollection)
				{
					item.Dispose();
				}

				_nextVirtualizationCollection.Clear();
			}
			if (_previousVirtualizationCollection.Count > 0)
			{
				foreach (ISelectedDataFrameworkBaseItemViewModel item in _previousVirtualizationCollection)
				{
					item.Dispose();
				}

				_previousVirtualizationCollection.Clear();
			}
		}

		/// <summary>
		/// The list is cleared without disposing because, after ProcessNextData, its items now live
		/// in the window. The builder then refills it in the background task.
		/// </summary>
		private void PrepareNextDataSet()
		{
			_nextVirtualizationCollection.Clear();
			_nextDataSetRetrivalTask = _asyncUtilsSingleton.ExecuteAsync(() =>
			{
				var data = _selectedDataFrameworkModel.RetrieveData(DataSelection.Next);
				PrepareNextData(data);
			});
		}
		private void RemovePreviousData()
		{
			CheckForPreviousSetRetrivalTaskCompletion();
			RemoveDataAtTheTop();
			RemovePreviousVirtualizationCollection();
		}
		/// <summary>
		/// For example, with a limit of 50 and 60 items, the 10 oldest are moved in order to the
		/// end of the previous list. The last one appended is therefore the item just above the new
		/// window top.
		/// </summary>
		private void RemoveDataAtTheTop()
		{
			int collectionCount = _virtualizationCollection.Count;
			int moveCount       = collectionCount - _maxMeasurementsToBeInMemory;

			for (int i = 0; i < moveCount; i++)
			{
				_previousVirtualizationCollection.Add(_virtualizationCollection[0]);
				_virtualizationCollection.RemoveAt(0);
			}
		}
		/// <summary>
		/// Keeps only the last _pageSize entries, which sit directly above the window, and disposes
		/// the older ones dropped from the front.
		/// </summary>
		private void RemovePreviousVirtualizationCollection()
		{
			int collectionCount = _previousVirtualizationCollection.Count;
			if (collectionCount > _pageSize)
			{
				int diff = collectionCount - _pageSize;
				for (int i = 0; i < diff; i++)
				{
					_previousVirtualizationCollection[0].Dispose();
					_previousVirtualizationCollection.RemoveAt(0);
				}
			}
		}

		/// <summary>
		/// An empty next list leaves the window unchanged and marks the last page. IsFirstPage is
		/// cleared only when trimming actually pushes items out at the top.
		/// </summary>
		private void ProcessNextData()
		{
			int nextMeasurementsCount = _nextVirtualizationCollection.Count;
			if (nextMeasurementsCount > 0)
			{
				FillVirtualizationCollection();
				if (_virtualizationCollection.Count > _maxMeasurementsToBeInMemory)
				{
					IsFirstPage = false;
					RemovePreviousData();
				}
				PrepareNextDataSet();
				// The count was taken before PrepareNextDataSet cleared the list; with a page size
				// of 10, a next page of 7 items marks the last page.
				IsLastPage = nextMeasurementsCount < _pageSize;
			}
			else
			{
				IsLastPage = true;
			}
		}
		private void FillVirtualizationCollection()
		{
			foreach (ISelectedDataFrameworkBaseItemViewModel viewModel in _nextVirtualizationCollection)
			{
				_virtualizationCollection.Add(viewModel);
			}
		}
		private void ProcessPreviousData()
		{
			int previousMeasurementsCount = _previousVirtualizationCollection.Count;
			if (previousMeasurementsCount > 0)
			{
				// Each item is inserted at index 0, which flips the order. For example, [a,b,c] is
				// reversed to [c,b,a], and inserting c, then b, then a puts a,b,c on top in their
				// original order.
				_previousVirtualizationCollection.Reverse();
				FillPreviousDataToVirtualizationCollection();
				if (_virtualizationCollection.Count > _maxMeasurementsToBeInMemory)
				{
					IsLastPage = false;
					RemoveLastData();
				}
				PreparePreviousDataSet();
				IsFirstPage = previousMeasurementsCount < _pageSize;
			}
			else
			{
				IsFirstPage = true;

			}
		}
		private void FillPreviousDataToVirtualizationCollection()
		{
			foreach (ISelectedDataFrameworkBaseItemViewModel viewModel in _previousVirtualizationCollection)
			{
				VirtualizationCollection.Insert(0, viewModel);
			}
		}

		private void RemoveLastData()
		{
			CheckForNextSetRetrivalTaskCompletion();
			RemoveDataAtTheBottom();
			RemoveNextVirtualizationCollection();
		}
		/// <summary>
		/// Walks from the end down to the limit index and inserts each item at the front of the
		/// next list, which keeps their order. For example, with 60 items and a limit of 50,
		/// indices 59 down to 50 move and the next list starts with item 50.
		/// </summary>
		private void RemoveDataAtTheBottom()
		{
			for (int index = _virtualizationCollection.Count - 1; index >= _maxMeasurementsToBeInMemory; index--)
			{
				_nextVirtualizationCollection.Insert(0, _virtualizationCollection[index]);
				_virtualizationCollection.RemoveAt(index);
			}
		}
		/// <summary>
		/// Keeps the first _pageSize entries, which follow the window directly, and disposes the
		/// rest from the end.
		/// </summary>
		private void RemoveNextVirtualizationCollection()
		{
			int collectionCount = _nextVirtualizationCollection.Count;
			if (collectionCount > _pageSize)
			{
				int diff = collectionCount - 1;
				for (int i = diff; i >= _pageSize; i--)
				{
					_nextVirtualizationCollection[i].Dispose();
					_nextVirtualizationCollection.RemoveAt(i);
				}
			}
		}
		/// <summary>
		/// Cleared without disposing because its items have just been inserted into the window.
		/// </summary>
		private void PreparePreviousDataSet()
		{
			_previousVirtualizationCollection.Clear();
			_previousDataSetRetrivalTask = _asyncUtilsSingleton.ExecuteAsync(() =>
			{
				var data = _selectedDataFrameworkModel.RetrieveData(DataSelection.Previous);
				PreparePreviousData(data);
			});
		}

		public List<ISelectedDataFrameworkBaseItemViewModel> NextVirtualizationCollection { get { return _nextVirtualizationCollection; } }
		public List<ISelectedDataFrameworkBaseItemViewModel> PreviousVirtualizationCollection { get { return _previousVirtualizationCollection; } }

		public ObservableCollection<ISelectedDataFrameworkBaseItemViewModel> VirtualizationCollection
		{
			get { return _virtualizationCollection; }
		}

		public bool IsLastPage { get; set; }
		public bool IsFirstPage { get; set; }

		/// <summary>
		/// The window limit becomes zero when maxPagesToMaintainInMemory is 1, so any non-empty
		/// window then counts as over the limit.
		/// </summary>
		public SelectedDataFrameworkViewModel(int pageSize, int maxPagesToMaintainInMemory, IList<string> selectedDataIds,ISelectedDataFrameworkModel selectedDataFrameworkModel,IAsyncUtilsSingleton asyncUtilsSingleton)
		{
			_pageSize                    = pageSize;
			_maxPagesToMaintainInMemory  = maxPagesToMaintainInMemory;
			_maxMeasurementsToBeInMemory = _pageSize * (_maxPagesToMaintainInMemory - 1);
			_selectedDataIds             = selectedDataIds;
			_selectedDataFrameworkModel  = selectedDataFrameworkModel;
			_asyncUtilsSingleton         = asyncUtilsSingleton;
		}
		
		public void RetriveData(DataSelection dataSelection)
		{
			switch (dataSelection)
			{
				case DataSelection.Current:
				{
					// Both prefetches must finish before the lists are disposed and cleared, so
					// that no background builder adds into a list during the reset.
					CheckForPreviousSetRetrivalTaskCompletion();
					CheckForNextSetRetrivalTaskCompletion();
					ClearCurrentData();
					// The first page is fetched and built on the calling thread; only the Next
					// prefetch is started in the background.
					var data = _selectedDataFrameworkModel.RetrieveData(DataSelection.Current);
					PrepareCurrentData(data);
					PrepareNextDataSet();
					IsFirstPage = true;
					IsLastPage  = data.Count < _pageSize;
					break;
				}
				case DataSelection.Next:
					// Waits so the prefetched next list is complete before it is moved into the
					// window.
					CheckForNextSetRetrivalTaskCompletion();
					ProcessNextData();
					break;
				case DataSelection.Previous:
					CheckForPreviousSetRetrivalTaskCompletion();
					ProcessPreviousData();
					break;
				// Any other selection does nothing.
				default:
					return;
			}
		}
		public void UpdateSelectedItemData(string id, string name)
		{
			OnUpdateSelectedItemData(id, name);
		}
		/// <summary>
		/// Waits for both background builders before disposing, so no item is added after the lists
		/// are cleared.
		/// </summary>
		public void Dispose()
		{
			CheckForPreviousSetRetrivalTaskCompletion();
			CheckForNextSetRetrivalTaskCompletion();
			ClearCurrentData();
		}
	}
}
