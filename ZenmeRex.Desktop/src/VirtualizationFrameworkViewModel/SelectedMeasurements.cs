using ZenmeRex.ModelEntities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenmeRex.Desktop.VirtualizationFrameworkViewModel
{
	/// <summary>
	/// Singleton class to keep track of selected measurements
	/// </summary>
	public class SelectedMeasurements
	{
		// key/value pairs of measurements
		static readonly Dictionary<string, MeasurementCategory> _selectedItems = new Dictionary<string, MeasurementCategory>();

		// Singleton working instance
		static SelectedMeasurements instance = null;
		private static readonly object padlock = new object();
		private int CONST_FIRST_INDEX = 1;
		private int CONST_ZERO_INDEX;
		private bool _disableUpdates = false;

		#region Singleton Instance
		/// <summary>
		/// Ensures singleton pattern with synchronisation
		/// </summary>
		public static SelectedMeasurements Instance
		{
			get
			{
				lock (padlock)
				{
					if (instance == null)
					{
						instance = new SelectedMeasurements();
					}
					return instance;
				}
			}
		}

		#endregion Singleton Instance

		/// <summary>
		/// Private constructor to hide default constructor
		/// </summary>
		private SelectedMeasurements() { }

		#region Observer/SelectedItmesChanged Mechanism

		public event SelectedMeasurementsChangedEventHandler SelectedMeasurementsChanged;

		#endregion Observer/SelectedItmesChanged Mechanism

		/// <summary>
		/// Returns count of objects
		/// </summary>
		public int Count => _selectedItems.Count();

		/// <summary>
		/// All pairs of selected items
		/// </summary>
		public IEnumerable<KeyValuePair<string, MeasurementCategory>> SelectedPairs => _selectedItems.AsEnumerable();

		/// <summary>
		/// List of selected Measurement Guids
		/// </summary>
		public IList<string> Measurements => _selectedItems.Keys.ToList();

		/// <summary>
		/// Add Measurement to Selected list
		/// </summary>
		/// <param name="key">Measurement Guid</param>
		/// <param name="value">Measurement Object</param>
		public void Add(string key, MeasurementCategory value)
		{
			if (!string.IsNullOrEmpty(key))
			{
				// Assigning by indexer overwrites an existing key instead of throwing, so
				// re-adding a selected measurement keeps a single entry.
				_selectedItems[key] = value;
				if (_disableUpdates == false)
				{
					// The event carries only the added key; while updates are disabled no event is
					// raised and the change is not replayed later unless EnableEventUpdates is
					// called with forceFire.
					SelectedMeasurementsChanged?.Invoke(this, new SelectedMeasurementChangedEventArgs(key));
				}
			}
		}

		/// <summary>
		/// Removes item from selected items
		/// </summary>
		/// <param name="key"></param>
		public void Remove(string key)
		{
			if (!string.IsNullOrEmpty(key))
			{
				// IndexOf follows dictionary enumeration order, so "next" here means the neighbour
				// in that order, not a sorted or display order.
				int index = Measurements.IndexOf(key);
				// CONST_ZERO_INDEX is never assigned and stays 0, so a key that is not present
				// (index -1) is ignored.
				if (index >= CONST_ZERO_INDEX)
				{
					if (_disableUpdates == false)
					{
						// identify next selection after removal
						if (Measurements.Count > 1)
						{
							// The neighbour is read before removal so the list still includes it.
							// Removing the first of [a, b, c] selects b; removing c selects b.
							var nextSelection = index == CONST_ZERO_INDEX ? Measurements[CONST_FIRST_INDEX] : Measurements[--index];
							_selectedItems.Remove(key);
							SelectedMeasurementsChanged?.Invoke(this, new SelectedMeasurementChangedEventArgs(key, nextSelection));
						}
						else
						{
							_selectedItems.Remove(key);
							// A null argument tells listeners the selection is now empty.
							SelectedMeasurementsChanged?.Invoke(this, null);
						}
					}
					else
					{
						_selectedItems.Remove(key);
					}
				}
			}
		}

		/// <summary>
		/// Checks for key
		/// </summary>
		/// <param name="key">Measurement Guid</param>
		/// <returns></returns>
		public bool ContainsKey(string key)
		{
			if (string.IsNullOrEmpty(key))
				return false;

			return _selectedItems.ContainsKey(key);
		}

		/// <summary>
		/// Clears all measurements
		/// </summary>
		public void Clear()
		{
			_selectedItems.Clear();
			if (_disableUpdates == false)
			{
				// Clearing reports null, the same empty-selection signal that Remove sends for the
				// last item.
				SelectedMeasurementsChanged?.Invoke(this, null);
			}
		}

		/// <summary>
		/// Disables event updates
		/// </summary>
		public void DisableEventUpdates()
		{
			this._disableUpdates = true;
		}

		/// <summary>
		/// Enables event updates
		/// </summary>
		public void EnableEventUpdates(bool forceFire)
		{
			// Changes made while disabled are not queued; pass forceFire to announce the current
			// state once.
			this._disableUpdates = false;
			if (forceFire == true)
			{
				// The first key, or null when nothing is selected, is reported as the current
				// selection.
				SelectedMeasurementsChanged?.Invoke(this, (Measurements.Count > 0) ? new SelectedMeasurementChangedEventArgs(Measurements[0]) : null);
			}
		}
	}
}
