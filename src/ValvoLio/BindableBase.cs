/*
 * Base for the view models: raises PropertyChanged for a property named by a lambda such as
 * () => Value, through PropertySupport.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace ValvoLio
{
    public abstract class BindableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(PropertySupport.ExtractPropertyName(propertyExpression)));
        }
    }
}
