/*
 * Holds one entry in a checkable field tree: a field's name, description and automation id, child
 * entries, and a nullable check flag that notifies bound views whenever it is set.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace ZenmeRex.DevExpressTemplates.Data
{
    public class FieldListInfo : INotifyPropertyChanged
    {
        private bool? _isChecked;

        public FieldListInfo()
        {
            // Children start as an empty list, while VirtualChilds stays null until something
            // assigns it.
            this.SubFieldListInformation = new List<FieldListInfo>();
        }

        public bool? IsChecked
        {
            get { return _isChecked; }
            set
            {
                _isChecked = value;
                // Raised on every set, even when the new value equals the old one.
                this.OnPropertyChanged("IsChecked");
            }
        }

        public string FieldName { get; set; }

        public string FieldDescription { get; set; }

        public string AutomationId { get; set; }

        public IList<string> VirtualChilds { get; set; }

        public List<FieldListInfo> SubFieldListInformation { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
