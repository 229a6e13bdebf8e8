/*
 * Selection-aware view of a text note; selecting any instance raises the shared static
 * OnTextNoteChanged event.
 */
using ZenmeRex.Utils;
using System;

namespace ZenmeRex.ModelEntities.Measurements.Default
{
	public class TextNoteData : ITextNoteData
	{
		#region Custom valiation

		private bool _isSelected;
		#endregion
		public string TextNoteId { get; set; }

		public string Note { get; set; }

		public string CreatedByName { get; set; }

		public DateTime ModifiedDate { get; set; }

		public bool IsSelected
		{
			get
			{
				return _isSelected;
			}
			set
			{
				// Fires only on a false-to-true change, with this as sender and null args; setting
				// true twice or clearing the flag raises nothing.
				if (_isSelected != value)
				{
					_isSelected = value;
					if (value)
					{
						OnTextNoteChanged?.Invoke(this, null);
					}
				}
			}
		}
		public LocalDataStatus DataStatus { get; set; }
		public ZenmeRex.ModelEntities.ObjectStatus ObjectStatus { get; set; }
		public DateTime CreatedDate{ get; set; }
		public static event EventHandler OnTextNoteChanged;
	}
}
