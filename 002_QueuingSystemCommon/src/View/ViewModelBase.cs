/*
 * Stores property values in a dictionary keyed by the name taken from a lambda such as () =>
 * Title; GetValue returns default(T) for a name that was never set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;

namespace QueuingSystem.Common.View
{
    /// <summary>
    /// 视图模型基类：属性值按属性名保存，赋值时通知 PropertyChanged
    /// </summary>
    [Serializable]
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        private static string NameOf<T>(Expression<Func<T>> property)
        {
            // Only a member-access lambda works, and any other body throws InvalidCastException
            // here.
            return ((MemberExpression)property.Body).Member.Name;
        }

        protected T GetValue<T>(Expression<Func<T>> property)
        {
            object value;
            return _values.TryGetValue(NameOf(property), out value) ? (T)value : default(T);
        }

        protected void SetValue<T>(Expression<Func<T>> property, T value)
        {
            string name = NameOf(property);
            _values[name] = value;
            // Raised on every set, even when the value is unchanged.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
