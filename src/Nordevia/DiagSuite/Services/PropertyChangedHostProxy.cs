using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace Nordevia.DiagSuite.Services
{
    /// <summary>
    /// Watches the objects a hosted service hands out. Every object in their graphs that raises
    /// PropertyChanged or CollectionChanged is followed, and each change is raised again with its
    /// path from the stored object's name and the new value: a property's value, or for a
    /// collection the collection itself. Paths are worked out when the change happens, so an item
    /// that moves in its collection is named by its new index.
    /// </summary>
    public class PropertyChangedHostProxy
    {
        public event EventHandler<RemotePropertyChangedEventArgs> PropertyChanged;

        public void AddToWatchList(string name, object value)
        {
            Watch(() => name, value, new ObjectIDGenerator());
        }

        private void Watch(Func<string> path, object value, ObjectIDGenerator visited)
        {
            if (value == null || value is string || value.GetType().IsValueType)
            {
                return;
            }

            visited.GetId(value, out bool isFirstVisit);
            if (!isFirstVisit)
            {
                return;
            }

            if (value is INotifyCollectionChanged collection)
            {
                collection.CollectionChanged += (sender, e) => OnCollectionChanged(path, (IEnumerable)sender, e);
            }
            else if (value is INotifyPropertyChanged notifier)
            {
                notifier.PropertyChanged += (sender, e) => OnPropertyChanged(path, sender, e.PropertyName);
            }

            if (value is IEnumerable items)
            {
                foreach (var item in items)
                {
                    WatchItem(path, items, item, visited);
                }

                return;
            }

            // Framework objects (bitmaps, versions...) hold nothing to follow.
            if (value.GetType().Namespace?.StartsWith("System") == true)
            {
                return;
            }

            foreach (var property in value.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.CanRead && property.GetIndexParameters().Length == 0 &&
                    !property.PropertyType.IsValueType && property.PropertyType != typeof(string))
                {
                    Watch(() => $"{path()}.{property.Name}", ReadProperty(property, value), visited);
                }
            }
        }

        private void WatchItem(Func<string> path, IEnumerable items, object item, ObjectIDGenerator visited)
        {
            Watch(() => $"{path()}[{items.Cast<object>().TakeWhile(other => !ReferenceEquals(other, item)).Count()}]", item, visited);
        }

        private void OnPropertyChanged(Func<string> path, object sender, string propertyName)
        {
            var property = sender.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(other => other.Name == propertyName && other.CanRead && other.GetIndexParameters().Length == 0);
            if (property == null)
            {
                return;
            }

            var newValue = ReadProperty(property, sender);
            Func<string> propertyPath = () => $"{path()}.{propertyName}";
            Watch(propertyPath, newValue, new ObjectIDGenerator());

            PropertyChanged?.Invoke(this, new RemotePropertyChangedEventArgs(propertyPath(), newValue));
        }

        private void OnCollectionChanged(Func<string> path, IEnumerable items, NotifyCollectionChangedEventArgs e)
        {
            var visited = new ObjectIDGenerator();
            foreach (var item in e.NewItems ?? new object[0])
            {
                WatchItem(path, items, item, visited);
            }

            PropertyChanged?.Invoke(this, new RemotePropertyChangedEventArgs(path(), items));
        }

        /// <summary>
        /// A getter that throws has nothing to watch.
        /// </summary>
        private static object ReadProperty(PropertyInfo property, object owner)
        {
            try
            {
                return property.GetValue(owner);
            }
            catch (TargetInvocationException)
            {
                return null;
            }
        }
    }
}
