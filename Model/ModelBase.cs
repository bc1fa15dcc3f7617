using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace Model
{
    /// <summary>
    /// Base of the service data contracts and the client models: each member keeps its value in
    /// one store and raises PropertyChanged under its own name.
    /// </summary>
    [DataContract]
    public abstract class ModelBase : INotifyPropertyChanged
    {
        private Dictionary<string, object> _values;

        public event PropertyChangedEventHandler PropertyChanged;

        protected T Get<T>([CallerMemberName] string name = null)
        {
            object value;
            return _values != null && _values.TryGetValue(name, out value) && value != null ? (T)value : default(T);
        }

        protected void Set(object value, [CallerMemberName] string name = null)
        {
            if (_values == null)
            {
                _values = new Dictionary<string, object>();
            }
            _values[name] = value;
            RaisePropertyChanged(name);
        }

        protected void RaisePropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        /// <summary>
        /// A client model of type T holding the same values, for a row the service returned.
        /// </summary>
        public T CopyTo<T>() where T : ModelBase, new()
        {
            var copy = new T();
            if (_values != null)
            {
                copy._values = new Dictionary<string, object>(_values);
            }
            return copy;
        }
    }
}
