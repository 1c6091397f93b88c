namespace Nordevia.DiagSuite.Utilities {
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Threading;

    /// <summary>
    /// An ObservableCollection that worker threads may change. A change notice goes to a WPF
    /// subscriber (a collection view) on that subscriber's own dispatcher; any other subscriber gets
    /// it on the changing thread, so code without WPF never touches a dispatcher.
    /// </summary>
    [Serializable]
    public class MTObservableCollection<T> : ObservableCollection<T> {
        public MTObservableCollection() {
        }

        public MTObservableCollection(IEnumerable<T> collection) : base(collection) {
        }

        [field: NonSerialized]
        public override event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Removes every item that matches, one change notice per item; returns how many went.
        /// </summary>
        public int RemoveAll(Predicate<T> match) {
            int removed = 0;
            for (int index = Count - 1; index >= 0; index--) {
                if (match(this[index])) {
                    RemoveAt(index);
                    removed++;
                }
            }

            return removed;
        }

        /// <summary>
        /// Orders the items by the key, largest first (equal keys keep their order), with one reset
        /// notice.
        /// </summary>
        public void SortDescending<TKey>(Func<T, TKey> keySelector) {
            CheckReentrancy();
            List<T> sorted = Items.OrderByDescending(keySelector).ToList();
            Items.Clear();
            sorted.ForEach(Items.Add);

            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e) {
            NotifyCollectionChangedEventHandler handlers = CollectionChanged;
            if (handlers == null) {
                return;
            }

            using (BlockReentrancy()) {
                foreach (NotifyCollectionChangedEventHandler handler in handlers.GetInvocationList()) {
                    DispatcherObject dispatcherObject = handler.Target as DispatcherObject;
                    if (dispatcherObject != null && !dispatcherObject.CheckAccess()) {
                        dispatcherObject.Dispatcher.Invoke(DispatcherPriority.DataBind, handler, this, e);
                    } else {
                        handler(this, e);
                    }
                }
            }
        }
    }
}
