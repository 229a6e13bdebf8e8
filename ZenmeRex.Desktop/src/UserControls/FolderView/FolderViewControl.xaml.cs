/*
 * Hosts a Jam.Shell address bar, tree and file list linked through one connector, and passes the
 * list's selection to a view model through dependency properties and commands. When the user opens
 * items in the list, the selection is copied into SelectedFilePath. A single existing file then
 * goes to EditMeasurement, and a multi-selection opened with a non-default open verb goes to
 * BulkEditMeasurement. Setting RootFolder rebuilds the tree's roots. A view model implementing
 * ICommunicateView can ask for the selection to be refreshed, and LoadedCommand runs after the
 * first render that follows Loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Jam.Shell;
using Jam.Shell.WPF.Controls.Winforms;
using System.Windows.Controls;
using ZenmeRex.Services.Measurements;
using Catel.IoC;
using System.Windows.Input;
using ZenmeRex.Desktop.ViewModels.FolderView.Interface;
using ZenmeRex.Services;
using ZenmeRex.Utils;

namespace ZenmeRex.Desktop.UserControls.FolderView
{
    /// <summary>
    /// Interakční logika pro FolderViewControl.xaml
    /// </summary>
    public partial class FolderViewControl: UserControl
    {
        #region fields
        private ShellControlConnector _shellControlConnector;
        /// <summary>
        /// Static and shared by all instances. Each constructor overwrites it, so RootFolderUpdate
        /// acts on the tree of the most recently created control.
        /// </summary>
        private static ShellTreeView _shellTree;
        private ICommunicateView _communicateView;
        private readonly IMeasurementService _measurementService;

        #endregion

        #region Dependency Properties
        /// <summary>
        /// RootFolderUpdate is passed as the validate-value callback. It therefore runs on every
        /// value being validated, including the null default at registration, before any tree
        /// exists.
        /// </summary>
        public static readonly DependencyProperty RootFolderProperty =
            DependencyProperty.Register(nameof(RootFolder), typeof(string), typeof(FolderViewControl), new PropertyMetadata(null),
                RootFolderUpdate);

        public static readonly DependencyProperty EditMeasurementProperty =
            DependencyProperty.Register(nameof(EditMeasurement), typeof(ICommand), typeof(FolderViewControl), new PropertyMetadata(null));

        public static readonly DependencyProperty SelectedFilePathProperty =
            DependencyProperty.Register(nameof(SelectedFilePath), typeof(IList<string>), typeof(FolderViewControl), new PropertyMetadata(null));

        public static readonly DependencyProperty BulkEditMeasurementProperty =
            DependencyProperty.Register(nameof(BulkEditMeasurement), typeof(ICommand), typeof(FolderViewControl), new PropertyMetadata(null));

        public static readonly DependencyProperty LoadedCommandProperty =
            DependencyProperty.Register(nameof(LoadedCommand), typeof(ICommand), typeof(FolderViewControl), new PropertyMetadata(null));
        #endregion

        #region Properties
        public string RootFolder
        {
            get => (string)GetValue(RootFolderProperty);
            set => SetValue(RootFolderProperty, value);
        }

        public ICommand EditMeasurement
        {
            get => (ICommand)GetValue(EditMeasurementProperty);
            set => SetValue(EditMeasurementProperty, value);
        }

        public IList<string> SelectedFilePath
        {
            get => (IList<string>)GetValue(SelectedFilePathProperty);
            set => SetValue(SelectedFilePathProperty, value);
        }

        public ICommand BulkEditMeasurement
        {
            get => (ICommand)GetValue(BulkEditMeasurementProperty);
            set => SetValue(BulkEditMeasurementProperty, value);
        }

        public ICommand LoadedCommand
        {
            get => (ICommand)GetValue(LoadedCommandProperty);
            set => SetValue(LoadedCommandProperty, value);
        }
        #endregion

        private static bool RootFolderUpdate(object value)
        {
            // The null check avoids touching _shellTree for the default value. Any value is
            // accepted because the method always returns true.
            if (value != null)
            {
                // Resets the tree so the given folder is the first root and is selected, then
                // appends the drives as a second root.
                _shellTree.Control.ClearRoots();
                _shellTree.Control.AddRoot(value.ToString());
                _shellTree.SelectedPath = value.ToString();
                // add root REAL UGLY
                _shellTree.Control.AddRoot(ShellFolder.Drives);
            }

            return true;
        }

        public FolderViewControl()
        {
            InitializeComponent();

            // One connector is shared by the three shell controls so they act on the same
            // location.
            _shellControlConnector = new ShellControlConnector();

            ShellAddressBar.ShellControlConnector = _shellControlConnector;
            ShellTree.ShellControlConnector = _shellControlConnector;
            ShellList.ShellControlConnector = _shellControlConnector;

            ShellList.Control.AllowColumnReorder = true;
            ShellList.Control.FullRowSelect = true;

            _shellTree = ShellTree;

            _measurementService = ServiceLocator.Default.ResolveType<IMeasurementService>();

            DataContextChanged += DataContextChangedHandler;
        }

        private void ShellList_BeforeShellCommand(object sender, BeforeShellCommandEventArgs e)
        {
            // Only default and open verbs are intercepted; any other verb goes to the shell
            // untouched.
            if (e.Verb.IsDefault() || e.Verb.IsOpen())
            {
                // Refreshes SelectedFilePath from the list before deciding, so the check below
                // sees the current selection.
                ViewModel_UpdateFileSelection(sender, e);
                // Covers both zero and several items. Example: with three files opened through a
                // non-default open verb, BulkEditMeasurement runs if CanExecute allows it. The
                // default verb does nothing. The shell action is cancelled in both cases.
                if (SelectedFilePath.Count != 1)
                {
                    if (!e.Verb.IsDefault())
                    {
                        if (BulkEditMeasurement?.CanExecute(null) == true)
                        {
                            BulkEditMeasurement.Execute(null);
                        }
                    }
                    e.Cancel = true;
                    return;
                }

                var filePath = SelectedFilePath.First();
                // If this check fails, e.Cancel stays unset and the shell performs the verb
                // itself.
                if (FileUtilInstance.Instance.FileExists(filePath))
                {
                    EditMeasurement?.Execute(filePath);
                    e.Cancel = true;
                }
            }
        }

        private void ViewModel_UpdateFileSelection(object sender, EventArgs e)
        {
            // Assigns a new list each time rather than mutating the old one.
            SelectedFilePath = ShellList.SelectedItemIdLists.Select(x => x.Path).ToList();
        }

        private void DataContextChangedHandler(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A data context that is not an ICommunicateView leaves the field null, so no refresh
            // requests are received.
            _communicateView = e.NewValue as ICommunicateView;
            if (_communicateView != null)
            {
                _communicateView.UpdateFileSelection += ViewModel_UpdateFileSelection;
            }
        }

        private void FolderView_Loaded(object sender, RoutedEventArgs e)
        {
            if (_communicateView != null)
            {
                // Removing before adding keeps exactly one subscription, even though
                // DataContextChanged already subscribed and Loaded can fire again after Unloaded.
                _communicateView.UpdateFileSelection -= ViewModel_UpdateFileSelection;
                _communicateView.UpdateFileSelection += ViewModel_UpdateFileSelection;
            }

            // Defers LoadedCommand until the hosting presentation source has rendered its content.
            var source = PresentationSource.FromVisual((Visual)sender);
            if (source != null)
                source.ContentRendered += FolderView_ContentRendered;
        }

        private void FolderView_ContentRendered(object sender, EventArgs e)
        {
            // Receives the PresentationSource as the parameter. The handler then unsubscribes
            // itself, so it runs once per Loaded.
            LoadedCommand.Execute(sender);
            ((PresentationSource)sender).ContentRendered -= FolderView_ContentRendered;
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Detaches so the view model no longer calls into this control after it leaves the
            // visual tree.
            if (_communicateView != null)
            {
                _communicateView.UpdateFileSelection -= ViewModel_UpdateFileSelection;
            }
        }
    }
}
