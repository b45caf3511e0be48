// Stand-in for the maker's ZalnoVex.XrayCommon.MVVM namespace: only the members this library calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Input;

namespace ZalnoVex.XrayCommon.MVVM
{
    /// <summary>
    /// Base class of the view models: raises PropertyChanged for the properties it is told about.
    /// </summary>
    public class ObservableObject : INotifyPropertyChanged
    {
        /// <summary>
        /// Raised when a property of this object changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the named property.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Drops every subscriber of PropertyChanged. Derived classes drop their own subscriptions
        /// and call this base.
        /// </summary>
        public virtual void ClearAllEventHandlers()
        {
            PropertyChanged = null;
        }
    }

    /// <summary>
    /// Command that runs a delegate, optionally guarded by a can-execute predicate.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action m_Execute;
        private readonly Func<bool> m_CanExecute;

        public RelayCommand(Action execute)
            : this(execute, null)
        {
        }

        public RelayCommand(Action execute, Func<bool> canExecute)
        {
            if (execute == null)
            {
                throw new ArgumentNullException(nameof(execute));
            }
            m_Execute = execute;
            m_CanExecute = canExecute;
        }

        /// <summary>
        /// Part of ICommand. No caller changes what its guard answers, so nothing raises it.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return m_CanExecute == null || m_CanExecute();
        }

        public void Execute(object parameter)
        {
            m_Execute();
        }
    }

    /// <summary>
    /// Command that runs a delegate with a typed parameter, optionally guarded by a predicate.
    /// </summary>
    public class RelayCommand<T> : ICommand
    {
        private readonly Action<T> m_Execute;
        private readonly Predicate<T> m_CanExecute;

        public RelayCommand(Action<T> execute)
            : this(execute, null)
        {
        }

        public RelayCommand(Action<T> execute, Predicate<T> canExecute)
        {
            if (execute == null)
            {
                throw new ArgumentNullException(nameof(execute));
            }
            m_Execute = execute;
            m_CanExecute = canExecute;
        }

        /// <summary>
        /// Part of ICommand. No caller changes what its guard answers, so nothing raises it.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return m_CanExecute == null || m_CanExecute(Convert(parameter));
        }

        public void Execute(object parameter)
        {
            m_Execute(Convert(parameter));
        }

        /// <summary>
        /// Turns a binding's parameter into T: null gives default(T), a string is parsed into an
        /// enum or a convertible value type (XAML hands command parameters over as text).
        /// </summary>
        private static T Convert(object parameter)
        {
            if (parameter == null)
            {
                return default(T);
            }
            if (parameter is T)
            {
                return (T)parameter;
            }
            var target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (target.IsEnum)
            {
                return parameter is string
                    ? (T)Enum.Parse(target, (string)parameter, true)
                    : (T)Enum.ToObject(target, parameter);
            }
            return (T)System.Convert.ChangeType(parameter, target, System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Watches the PropertyChanged event of one source and runs the handlers registered for the
    /// property that changed.
    /// </summary>
    public class PropertyObserver<TPropertySource> where TPropertySource : INotifyPropertyChanged
    {
        private readonly TPropertySource m_Source;
        private readonly Dictionary<string, Action<TPropertySource>> m_Handlers =
            new Dictionary<string, Action<TPropertySource>>();

        public PropertyObserver(TPropertySource propertySource)
        {
            if (propertySource == null)
            {
                throw new ArgumentNullException(nameof(propertySource));
            }
            m_Source = propertySource;
            m_Source.PropertyChanged += (sender, e) => OnSourcePropertyChanged(e.PropertyName);
        }

        /// <summary>
        /// Runs the handler, with the source, whenever the source raises the property named by
        /// the expression (or raises a change of all properties).
        /// </summary>
        public PropertyObserver<TPropertySource> RegisterHandler(
            Expression<Func<TPropertySource, object>> expression, Action<TPropertySource> handler)
        {
            if (handler == null)
            {
                throw new ArgumentNullException(nameof(handler));
            }
            string propertyName = GetPropertyName(expression);
            Action<TPropertySource> existing;
            m_Handlers[propertyName] = m_Handlers.TryGetValue(propertyName, out existing) ? existing + handler : handler;
            return this;
        }

        private void OnSourcePropertyChanged(string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName))
            {
                foreach (var handler in new List<Action<TPropertySource>>(m_Handlers.Values))
                {
                    handler(m_Source);
                }
                return;
            }
            Action<TPropertySource> propertyHandler;
            if (m_Handlers.TryGetValue(propertyName, out propertyHandler))
            {
                propertyHandler(m_Source);
            }
        }

        private static string GetPropertyName(Expression<Func<TPropertySource, object>> expression)
        {
            if (expression == null)
            {
                throw new ArgumentNullException(nameof(expression));
            }
            var body = expression.Body;
            var unary = body as UnaryExpression;
            if (unary != null)
            {
                body = unary.Operand;
            }
            var member = body as MemberExpression;
            if (member == null || !(member.Member is PropertyInfo))
            {
                throw new ArgumentException("The expression must name a property of the source.", nameof(expression));
            }
            return member.Member.Name;
        }
    }
}
