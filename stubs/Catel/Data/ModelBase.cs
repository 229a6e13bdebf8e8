// Stand-in for Catel's data layer (not served by the registry): models that keep registered
// property values and raise change events for real.
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Catel.Data
{
    public partial class PropertyData
    {
        /// <summary>
        /// The type argument is dropped in this stub, unlike Catel's PropertyData, which exposes it
        /// as Type.
        /// </summary>
        public PropertyData(string name, Type type, object defaultValue)
        {
            Name = name;
            DefaultValue = defaultValue;
        }

        public string Name { get; }

        public object DefaultValue { get; }
    }

    public partial interface IValidationContext
    {
    }

    public partial class ValidationContext : IValidationContext
    {
    }

    public partial class ObservableObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected internal void RaisePropertyChanged(string propertyName)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            PropertyChanged?.Invoke(this, e);
        }
    }

    public abstract partial class ModelBase : ObservableObject
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public static PropertyData RegisterProperty<TValue>(string name, TValue defaultValue = default(TValue))
        {
            return new PropertyData(name, typeof(TValue), defaultValue);
        }

        public static PropertyData RegisterProperty(string name, Type type, object defaultValue = null)
        {
            return new PropertyData(name, type, defaultValue);
        }

        protected TValue GetValue<TValue>(PropertyData property)
        {
            lock (_values)
            {
                return _values.TryGetValue(property.Name, out var value) ? (TValue)value : (TValue)(property.DefaultValue ?? default(TValue));
            }
        }

        protected void SetValue(PropertyData property, object value)
        {
            lock (_values)
            {
                if (_values.TryGetValue(property.Name, out var old) && Equals(old, value))
                {
                    return;
                }
                _values[property.Name] = value;
            }
            RaisePropertyChanged(property.Name);
        }

        /// <summary>
        /// The body is empty, and nothing in this stub calls it, while Catel calls it after
        /// validating the model.
        /// </summary>
        protected virtual void OnValidated(IValidationContext validationContext)
        {
        }
    }

    public abstract partial class SavableModelBase<T> : ModelBase where T : class
    {
    }
}
