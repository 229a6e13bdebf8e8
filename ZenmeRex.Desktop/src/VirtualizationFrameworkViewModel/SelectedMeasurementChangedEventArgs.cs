/*
 * Carries the old and new measurement detail ids of a selection change and a flag telling whether
 * it is a selection.
 */
using System;

namespace ZenmeRex.Desktop.VirtualizationFrameworkViewModel
{
    public class SelectedMeasurementChangedEventArgs : EventArgs
    {
        public string OldMeasurementDetailID { get; private set; }

        public string NewMeasurementDetailID { get; private set; }

        public bool IsSelected { get; private set; }

        public SelectedMeasurementChangedEventArgs(string oldDetailID, string newDetailID, bool selectedFlag)
            : base()
        {
            OldMeasurementDetailID = oldDetailID;
            NewMeasurementDetailID = newDetailID;
            IsSelected = selectedFlag;
        }

        /// <summary>
        /// Single-id form: reports a selection with an empty old id.
        /// </summary>
        public SelectedMeasurementChangedEventArgs(string newDetailID)
            : this(string.Empty, newDetailID, true)
        {
        }

        /// <summary>
        /// Two-id form: sets IsSelected to false.
        /// </summary>
        public SelectedMeasurementChangedEventArgs(string oldDetailID, string newDetailID)
            : this(oldDetailID, newDetailID, false)
        {
        }
    }
}
