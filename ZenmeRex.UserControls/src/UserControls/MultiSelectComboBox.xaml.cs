/*
 * Shows a drop-down of check boxes built from the keys of the ItemsSource dictionary, with a
 * localized view-all entry placed first, and publishes the checked keys with their ItemsSource
 * values through SelectedItems. Setting ItemsSource rebuilds the node list with nothing checked.
 * Setting SelectedItems checks the matching nodes. A click on a check box adjusts either the
 * view-all entry or all the other entries, then writes a fresh dictionary back to SelectedItems.
 * SelectNodes works only on the nodes that exist at that moment, so SelectedItems must be set
 * after ItemsSource for its keys to be checked.
 */
using ZenmeRex.Language;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ZenmeRex.UserControls.UserControls
{
    /// <summary>
    /// Interaction logic for MultiSelectComboBox.xaml
    /// </summary>
    public partial class MultiSelectComboBox : UserControl
    {
        /// <summary>
        /// Backing list for the drop-down; whenever it is non-empty, index 0 holds the view-all
        /// node, and the click handler relies on that position.
        /// </summary>
        private ObservableCollection<Node> _nodeList;
        /// <summary>
        /// Localized title of the view-all node; the click handler recognises that box by comparing
        /// the sender's Content with this string, and the entry is skipped when counting or
        /// publishing selections.
        /// </summary>
        private string _viewAll = LanguageLookup.GetString("VIEW_ALL");

        public MultiSelectComboBox()
        {
            InitializeComponent();
            _nodeList = new ObservableCollection<Node>();
        }

        #region ItemsSource dependency property

        /// <summary>
        /// Every change, including replacing it with another dictionary, rebuilds the nodes through
        /// DisplayInControl.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(Dictionary<string, object>), typeof(MultiSelectComboBox), new FrameworkPropertyMetadata(null, OnItemsSourceChanged));

        public Dictionary<string, object> ItemsSource
        {
            get { return (Dictionary<string, object>)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }
        #endregion

        #region SelectedItems dependency property

        /// <summary>
        /// Every change runs SelectNodes, including the assignment made by SetSelectedItems itself,
        /// which then re-checks nodes that are already checked.
        /// </summary>
        public static readonly DependencyProperty SelectedItemsProperty = DependencyProperty.Register("SelectedItems", typeof(Dictionary<string, object>), typeof(MultiSelectComboBox), new FrameworkPropertyMetadata(null, OnSelectedItemsChanged));

        public Dictionary<string, object> SelectedItems
        {
            get { return (Dictionary<string, object>)GetValue(SelectedItemsProperty); }
            set { SetValue(SelectedItemsProperty, value); }
        }
        #endregion

        #region Text dependency property

        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(MultiSelectComboBox), new UIPropertyMetadata(string.Empty));

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
        #endregion

        #region DefaultText dependency property

        public static readonly DependencyProperty DefaultTextProperty = DependencyProperty.Register("DefaultText", typeof(string), typeof(MultiSelectComboBox), new UIPropertyMetadata(string.Empty));

        public string DefaultText
        {
            get { return (string)GetValue(DefaultTextProperty); }
            set { SetValue(DefaultTextProperty, value); }
        }
        #endregion 

        /// <summary>
        /// Method called whenever the dependency property 'ItemsSource' is initialized or changed.
        /// </summary>
        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as MultiSelectComboBox).DisplayInControl();
        }

        /// <summary>
        /// Method called whenever the dependency property 'SelectedItems' is initialized or changed.
        /// </summary>
        private static void OnSelectedItemsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as MultiSelectComboBox).SelectNodes();
        }

        /// <summary>
        /// Keeps the view-all node consistent with the others, then republishes the selection.
        /// Example: ItemsSource {A, B, C} gives nodes [view-all, A, B, C]; with A and B checked,
        /// checking C makes count 3, which equals 4 - 1, so view-all becomes checked, while
        /// unchecking any entry clears it.
        /// </summary>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            if ((string)((CheckBox)sender).Content == _viewAll)
            {
                // The view-all node's current state decides the direction: checked selects every
                // other node, unchecked clears every node.
                if (_nodeList[0].IsSelected)
                {
                    foreach (Node node in _nodeList.Where(x => x.IsSelected == false))
                    {
                        node.IsSelected = true;
                    }
                }
                else
                {
                    foreach (Node node in _nodeList.Where(x => x.IsSelected == true))
                    {
                        node.IsSelected = false;
                    }
                }
            }
            else
            {
                // Counts the checked real entries; when this equals every node except view-all,
                // all entries are checked.
                int count = 0;
                foreach (Node node in _nodeList)
                {
                    if (node.IsSelected && node.Title != _viewAll)
                        count++;
                }
                if (count == _nodeList.Count - 1)
                {
                    _nodeList.FirstOrDefault(i => i.Title == _viewAll).IsSelected = true;
                }
                else
                {
                    _nodeList.FirstOrDefault(i => i.Title == _viewAll).IsSelected = false;
                }
            }

            SetSelectedItems();
        }

        /// <summary>
        /// Only ever sets IsSelected to true, so nodes whose titles are absent from SelectedItems
        /// keep their current state, and keys with no matching node are ignored.
        /// </summary>
        private void SelectNodes()
        {
            if (SelectedItems != null)
            {
                foreach (var keyValue in SelectedItems)
                {
                    var node = _nodeList.FirstOrDefault(i => i.Title == keyValue.Key);
                    if (node != null)
                        node.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Clears the current dictionary in place, then assigns a new one holding each checked real
        /// entry's title and its value from ItemsSource. Because the property receives a new
        /// reference, its change callback runs. Titles come from ItemsSource keys, so each lookup
        /// finds its entry.
        /// </summary>
        private void SetSelectedItems()
        {
            if (SelectedItems == null)
            {
                SelectedItems = new Dictionary<string, object>();
            }

            SelectedItems.Clear();

            Dictionary<string, object> dict = new Dictionary<string, object>();
            foreach (var node in _nodeList)
            {
                if (node.IsSelected && node.Title != _viewAll && ItemsSource.Count > 0)
                {
                    dict.Add(node.Title, ItemsSource[node.Title]);
                }
            }

            SelectedItems = dict;
        }

        /// <summary>
        /// With a null or empty ItemsSource the list is left empty and the combo's ItemsSource is
        /// not reassigned; otherwise every node starts unchecked, so earlier selections are not
        /// carried over.
        /// </summary>
        private void DisplayInControl()
        {
            _nodeList.Clear();

            if (ItemsSource != null && ItemsSource.Count > 0)
            {
                _nodeList.Add(new Node(_viewAll));
                foreach (var keyValue in ItemsSource)
                {
                    Node node = new Node(keyValue.Key);
                    _nodeList.Add(node);
                }

                MultiSelectCombo.ItemsSource = _nodeList;
            }
        }
    }

    /// <summary>
    /// One drop-down entry holding a title and a check state; each setter raises PropertyChanged on
    /// every assignment, even when the value is unchanged.
    /// </summary>
    public class Node : System.ComponentModel.INotifyPropertyChanged
    {
        private string _title;
        private bool _isSelected;

        public Node(string title)
        {
            Title = title;
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public string Title
        {
            get { return _title; }

            set
            {
                _title = value;
                NotifyPropertyChanged("Title");
            }
        }

        public bool IsSelected
        {
            get { return _isSelected; }

            set
            {
                _isSelected = value;
                NotifyPropertyChanged("IsSelected");
            }
        }

        protected void NotifyPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
