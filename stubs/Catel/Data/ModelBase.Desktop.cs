// Stand-in for Catel's data layer (not served by the registry): property change notification by
// expression, and properties registered with a change handler, which runs when the property's
// value changes.
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace Catel.Data
{
    public partial class AdvancedPropertyChangedEventArgs : PropertyChangedEventArgs
    {
        public AdvancedPropertyChangedEventArgs(string propertyName)
            : base(propertyName)
        {
        }
    }

    public partial class PropertyData
    {
        public EventHandler<AdvancedPropertyChangedEventArgs> PropertyChangedEventHandler { get; set; }
    }

    public partial class ObservableObject
    {
        protected internal void RaisePropertyChanged<TProperty>(Expression<Func<TProperty>> propertyExpression)
        {
            RaisePropertyChanged(((MemberExpression)propertyExpression.Body).Member.Name);
        }
    }

    public abstract partial class ModelBase
    {
        private static readonly ConcurrentDictionary<Type, PropertyData[]> HandledProperties = new ConcurrentDictionary<Type, PropertyData[]>();

        /// <summary>
        /// This stub ignores includeInSerialization, includeInBackup and setParent, while in Catel
        /// a false includeInSerialization keeps the property out of serialization.
        /// </summary>
        public static PropertyData RegisterProperty<TValue>(string name, Type type, TValue defaultValue, EventHandler<AdvancedPropertyChangedEventArgs> propertyChangedEventHandler, bool includeInSerialization = true, bool includeInBackup = true, bool setParent = true)
        {
            return new PropertyData(name, type, defaultValue) { PropertyChangedEventHandler = propertyChangedEventHandler };
        }

        public static PropertyData RegisterProperty(string name, Type type, object defaultValue, EventHandler<AdvancedPropertyChangedEventArgs> propertyChangedEventHandler, bool includeInSerialization = true, bool includeInBackup = true, bool setParent = true)
        {
            return new PropertyData(name, type, defaultValue) { PropertyChangedEventHandler = propertyChangedEventHandler };
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            var handled = HandledProperties.GetOrAdd(GetType(), type => type
                .GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy)
                .Where(f => f.FieldType == typeof(PropertyData))
                .Select(f => (PropertyData)f.GetValue(null))
                .Where(p => p?.PropertyChangedEventHandler != null)
                .ToArray());
            var property = handled.FirstOrDefault(p => p.Name == e.PropertyName);
            if (property != null)
            {
                property.PropertyChangedEventHandler(this, new AdvancedPropertyChangedEventArgs(e.PropertyName));
            }
        }
    }
}
