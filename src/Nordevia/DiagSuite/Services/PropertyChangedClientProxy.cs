using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;

namespace Nordevia.DiagSuite.Services
{
    /// <summary>
    /// Applies the changes a host sends to the client's copies of the watched objects. A path such
    /// as "HardwareTree.Chassis[0].HardwareMonitorChassis.TemperatureLeft" is followed from the
    /// copy stored under its first name; the last member is set, or for a collection its items
    /// are replaced, so that the copy raises its own change notices. A path that no longer leads
    /// anywhere is ignored.
    /// </summary>
    public class PropertyChangedClientProxy
    {
        private readonly Dictionary<string, object> _watchedObjects = new Dictionary<string, object>();
        private readonly object _lock = new object();

        public void AddToWatchedList(string name, object value)
        {
            lock (_lock)
            {
                _watchedObjects[name] = value;
            }
        }

        public void UpdatedProperty(string path, object newValue)
        {
            lock (_lock)
            {
                // "Chassis[0]" is the member Chassis followed by item 0; a step is a member name
                // or an item index.
                var steps = path.Split('.')
                    .SelectMany(segment => segment.Split('['))
                    .Select(step => step.TrimEnd(']'))
                    .ToList();

                if (!_watchedObjects.TryGetValue(steps[0], out var owner))
                {
                    return;
                }

                if (steps.Count == 1)
                {
                    ReplaceItems(owner, newValue);
                    return;
                }

                foreach (var step in steps.Skip(1).Take(steps.Count - 2))
                {
                    owner = owner == null ? null : GetStep(owner, step);
                }

                if (owner != null)
                {
                    SetStep(owner, steps.Last(), newValue);
                }
            }
        }

        private static object GetStep(object owner, string step)
        {
            if (int.TryParse(step, out int index))
            {
                return (owner as IEnumerable)?.Cast<object>().ElementAtOrDefault(index);
            }

            return FindProperty(owner, step)?.GetValue(owner);
        }

        private static void SetStep(object owner, string step, object newValue)
        {
            if (int.TryParse(step, out int index))
            {
                if (owner is IList list && index < list.Count && !ReplaceItems(list[index], newValue))
                {
                    list[index] = newValue;
                }

                return;
            }

            var property = FindProperty(owner, step);
            if (property != null && !ReplaceItems(property.GetValue(owner), newValue))
            {
                property.GetSetMethod(true)?.Invoke(owner, new[] { newValue });
            }
        }

        /// <summary>
        /// Refills an observable collection with the items of a new collection, keeping the
        /// collection the views are bound to; false when either is not such a collection.
        /// </summary>
        private static bool ReplaceItems(object target, object newValue)
        {
            if (!(target is IList list) || !(target is INotifyCollectionChanged) || !(newValue is IEnumerable newItems))
            {
                return false;
            }

            var items = newItems.Cast<object>().ToList();
            list.Clear();
            items.ForEach(item => list.Add(item));
            return true;
        }

        private static PropertyInfo FindProperty(object owner, string name)
        {
            return owner.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(property => property.Name == name && property.GetIndexParameters().Length == 0);
        }
    }
}
