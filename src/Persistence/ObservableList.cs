/*
 * Wraps a List<T> so that every change made through it, and every OnDirty raised by a Saveable
 * element, reaches listeners as one OnAnyChange event. Each insertion path subscribes the new
 * element with Observe, and each removal path unsubscribes it with Unobserve before the change is
 * announced, so only elements currently held are listened to. Refresh covers edits the list cannot
 * detect.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Persistence
{
    /// <summary>
    /// A list that raises OnAnyChange whenever its contents change. Elements that are Saveable are
    /// observed too, so editing one of them also counts as a change of the list.
    /// </summary>
    public class ObservableList<T> : IList<T>
    {
        public event EventHandler OnAnyChange;

        private readonly List<T> items = new List<T>();

        public int Count
        {
            get
            {
                return items.Count;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        public T this[int index]
        {
            get
            {
                return items[index];
            }
            set
            {
                // Reading the old element first means a bad index throws before anything is
                // unsubscribed or replaced.
                Unobserve(items[index]);
                items[index] = value;
                Observe(value);
                Changed();
            }
        }

        public void Add(T item)
        {
            items.Add(item);
            Observe(item);
            Changed();
        }

        /// <summary>
        /// Raises one OnAnyChange for the whole batch, and still raises it when the collection is
        /// empty.
        /// </summary>
        public void AddRange(IEnumerable<T> collection)
        {
            foreach (T item in collection)
            {
                items.Add(item);
                Observe(item);
            }

            Changed();
        }

        public void Insert(int index, T item)
        {
            items.Insert(index, item);
            Observe(item);
            Changed();
        }

        public bool Remove(T item)
        {
            // Only the first equal element is removed; when none is found, nothing is unsubscribed
            // and no event is raised.
            if (!items.Remove(item))
            {
                return false;
            }

            Unobserve(item);
            Changed();
            return true;
        }

        public void RemoveAt(int index)
        {
            Unobserve(items[index]);
            items.RemoveAt(index);
            Changed();
        }

        public void Clear()
        {
            // Every element is unsubscribed before the list empties, and the event fires even when
            // the list was already empty.
            items.ForEach(Unobserve);
            items.Clear();
            Changed();
        }

        public bool Contains(T item)
        {
            return items.Contains(item);
        }

        public int IndexOf(T item)
        {
            return items.IndexOf(item);
        }

        public T Find(Predicate<T> match)
        {
            return items.Find(match);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            items.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Tells listeners that the contents changed in a way the list could not see.
        /// </summary>
        public void Refresh()
        {
            Changed();
        }

        public IEnumerator<T> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return items.GetEnumerator();
        }

        private void Observe(T item)
        {
            // A null or non-Saveable element gives null here and is not observed. A Saveable held
            // twice is subscribed twice, so one OnDirty raises two changes until both copies are
            // removed.
            Saveable saveable = item as Saveable;
            if (saveable != null)
            {
                saveable.OnDirty += Element_OnDirty;
            }
        }

        private void Unobserve(T item)
        {
            Saveable saveable = item as Saveable;
            if (saveable != null)
            {
                saveable.OnDirty -= Element_OnDirty;
            }
        }

        private void Element_OnDirty(object sender, EventArgs e)
        {
            Changed();
        }

        private void Changed()
        {
            // The event is null while nobody listens.
            if (OnAnyChange != null)
            {
                OnAnyChange(this, EventArgs.Empty);
            }
        }
    }
}
