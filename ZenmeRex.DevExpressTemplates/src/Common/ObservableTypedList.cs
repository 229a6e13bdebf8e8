/*
 * Exposes an observable list to data binding as an ITypedList, so bound controls can get column
 * descriptors even while the list is empty. The constructor takes descriptors from the first item.
 * If they are missing later, they are rebuilt lazily from the first non-null item, and if no such
 * item exists they fall back to ItemType or T.
 */
namespace ZenmeRex.DevExpressTemplates.Common
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Forms;

    [Serializable]
    public class ObservableTypedList<T> : ObservableCollection<T>, ITypedList
    {
        /// <summary>
        /// This field is not serialized, so after deserialization it is null and GetItemProperties
        /// rebuilds it on first use.
        /// </summary>
        [NonSerialized] private PropertyDescriptorCollection propertyDescriptorCollection;

        public ObservableTypedList(IEnumerable<T> collection)
            : base(collection)
        {
            if (Items.Count > 0)
            {
                this.propertyDescriptorCollection = TypeDescriptor.GetProperties(this.Items[0], false);
            }
            else
            {
                this.propertyDescriptorCollection = new PropertyDescriptorCollection(new PropertyDescriptor[] { });
            }
        }

        /// <summary>
        /// Read only when the list holds no non-null item; when ItemType is null, T is used
        /// instead.
        /// </summary>
        public Type ItemType { get; set; }

        private static PropertyDescriptorCollection GetTypeProperties(Type type)
        {
            // TypeDescriptor does not return inherited interface properties for an interface type,
            // so the interface and all its base interfaces are merged, and only the first
            // descriptor for each property name is kept.
            if (type.IsInterface)
                return new PropertyDescriptorCollection(new[] { type }.Concat(type.GetInterfaces()).SelectMany(t => TypeDescriptor.GetProperties(t).Cast<PropertyDescriptor>()).GroupBy(p => p.Name).Select(g => g.First()).ToArray());
            return TypeDescriptor.GetProperties(type);
        }

        #region Implementation of ITypedList

        PropertyDescriptorCollection ITypedList.GetItemProperties(PropertyDescriptor[] listAccessors)
        {
            if (listAccessors == null
                || listAccessors.Length == 0)
            {
                if (this.propertyDescriptorCollection == null || this.propertyDescriptorCollection.Count == 0)
                {
                    var first = this.Items.FirstOrDefault(x => x != null);

                    if (first != null)
                        this.propertyDescriptorCollection = TypeDescriptor.GetProperties(first);
                    else
                        return GetTypeProperties(this.ItemType ?? typeof(T));
                }

                return this.propertyDescriptorCollection;
            }

            var type = listAccessors[0].PropertyType;

            return ListBindingHelper.GetListItemProperties(type, listAccessors);
        }

        string ITypedList.GetListName(PropertyDescriptor[] listAccessors)
        {
            return typeof(T).Name;
        }

        #endregion Implementation of ITypedList
    }
}
