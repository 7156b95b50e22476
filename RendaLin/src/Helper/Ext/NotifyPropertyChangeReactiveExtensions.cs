/*
 * Turns INotifyPropertyChanged notifications into Rx sequences. GetPropertyChangedEvents wraps the
 * PropertyChanged event. GetPropertyValues narrows it to one property named by a lambda and emits
 * that property's current value. The Subscribe overloads build that value stream and attach the
 * given callbacks.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reactive;
using System.Reactive.Linq;

namespace RendaLin.Helper.Ext
{
    public static class NotifyPropertyChangeReactiveExtensions
    {
        /// <summary>
        /// Takes the property name from the lambda body, so the body must be a member access such
        /// as x =&gt; x.Name. The first value is read once, at call time, through StartWith. Each
        /// later value is read again from source when a matching event arrives; it is not taken
        /// from the event args. An event whose PropertyName is null or empty never equals the name,
        /// so it is filtered out.
        /// </summary>
        public static IObservable<TValue> GetPropertyValues<TSource, TValue>(this TSource source,Expression<Func<TSource, TValue>> property)
            where TSource : INotifyPropertyChanged
        {
            var memberExpression = property.Body as MemberExpression;

            if (memberExpression == null)
            {
                throw new ArgumentException("property must directly access a property of the source");
            }

            var propertyName = memberExpression.Member.Name;
            // Compiled once here and reused for every emitted value.
            var accessor = property.Compile();

            return source
                .GetPropertyChangedEvents()
                .Where(x => x.EventArgs.PropertyName == propertyName)
                .Select(x => accessor(source))
                .StartWith(accessor(source));
        }

        /// <summary>
        /// Binds to the event by name through reflection. Each subscription adds its own handler,
        /// and disposing the subscription removes that handler.
        /// </summary>
        public static IObservable<EventPattern<PropertyChangedEventArgs>> GetPropertyChangedEvents(this INotifyPropertyChanged source)
        {
            return Observable
                .FromEventPattern<PropertyChangedEventArgs>(
                source,
                "PropertyChanged");
        }

        /// <summary>
        /// These overloads differ only in which error and completion callbacks they pass on. The
        /// event-based sequence never completes by itself, so onCompleted fires only if the source
        /// sequence ends some other way.
        /// </summary>
        public static IDisposable Subscribe
            <TSource, TValue>(this TSource source,
            Expression<Func<TSource, TValue>> property,
            Action<TValue> observer)
            where TSource : INotifyPropertyChanged
        {
            return source.GetPropertyValues(property).Subscribe(observer);
        }

        public static IDisposable Subscribe
            <TSource, TValue>(this TSource source,
            Expression<Func<TSource, TValue>> property,
            Action<TValue> observer,
            Action onCompleted)
            where TSource : INotifyPropertyChanged
        {
            return source.GetPropertyValues(property).Subscribe(observer, onCompleted);
        }

        public static IDisposable Subscribe
            <TSource, TValue>(this TSource source,
            Expression<Func<TSource, TValue>> property,
            Action<TValue> observer,
            Action<Exception> onException)
            where TSource : INotifyPropertyChanged
        {
            return source.GetPropertyValues(property).Subscribe(observer, onException);
        }

        public static IDisposable Subscribe
            <TSource, TValue>(this TSource source,
            Expression<Func<TSource, TValue>> property,
            Action<TValue> observer,
            Action<Exception> onException,
            Action onCompleted)
            where TSource : INotifyPropertyChanged
        {
            return source.GetPropertyValues(property).Subscribe(observer, onException, onCompleted);
        }
    }
}
