/*
 * Once the control is loaded, calls SetActionsPerformedForCurrentUser on its view model, but only
 * if a DataContext is set.
 */
using ZenmeRex.Desktop.ViewModels;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace ZenmeRex.Desktop.UserControls
{
	/// <summary>
	/// Interaction logic for CoachmarkTracker.xaml
	/// </summary>
	[SuppressMessage("Minor Code Smell", "S101:Types should be named in camel case", Justification = "Control name should indicate feature")]
	public partial class CoachmarkTracker : UserControl
	{
		public CoachmarkTracker()
		{
			InitializeComponent();
			Loaded += CoachmarkTracker_Loaded;

		}

        private void CoachmarkTracker_Loaded(object sender, RoutedEventArgs e)
        {
			// A null DataContext skips the call. A DataContext of any type other than
			// CoachmarkTrackerViewModel throws InvalidCastException at the cast. Loaded may fire
			// again after the control is re-added, which repeats the call.
			if (DataContext != null)
			{
				((CoachmarkTrackerViewModel)DataContext).SetActionsPerformedForCurrentUser();
			}
		}
    }
}
