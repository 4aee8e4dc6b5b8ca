/*
 * Wraps a List<T> and raises ListChanged after each mutation, describing it with
 * ListChangedEventArgs<T>. The non-generic IList members cast their arguments and forward to the
 * generic ones. Each mutating member edits the inner list first and then calls
 * RaiseListChangedEvent with the action and the affected index. Handlers therefore run
 * synchronously and see the list already changed. Read-only members delegate directly to the inner
 * list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Braranex.SDK.Collections
{
    [Serializable]
    [System.ComponentModel.TypeDescriptionProvider(typeof(IList))]
    public class ObservableList<T> : IList<T>, IList, INotifyListChanged<T>
    {
        public event ListChangedEventHandler<T> ListChanged;
        
        /// <summary>
        /// Backing store. The collection constructor replaces it with a copy, so later changes to
        /// the source collection are not seen here.
        /// </summary>
        private List<T> _internallist = new List<T>();

        public ObservableList() {}
        /// <summary>
        /// innerCollection must not be null; its items are copied in enumeration order.
        /// </summary>
        public ObservableList(ICollection<T> innerCollection)
        {
            _internallist = innerCollection.ToList();
        }

        #region IList<T> Members
        public int IndexOf(T item)
        {
            return _internallist.IndexOf(item);
        }

        public void Insert(int index, T item)
        {
            _internallist.Insert(index, item);
            // The reported index is the insertion position, where the new item now sits.
            RaiseListChangedEvent(ListChangedAction.Add, item, index);
        }

        public void RemoveAt(int index)
        {
            // The item is read before removal so the event can report it. An out-of-range index
            // throws before anything changes.
            var item = _internallist[index];
            _internallist.RemoveAt(index);
            RaiseListChangedEvent(ListChangedAction.Remove, item, index);
        }

        public T this[int index]
        {
            get { return _internallist[index]; }
            set
            {
                var olditem = _internallist[index];
                _internallist[index] = value;
                // Replace reports the same index for both the old item and the new one.
                RaiseListChangedEvent(ListChangedAction.Replace, value, index, olditem, index);
            }
        }
        #endregion
        #region ICollection<T> Members

        public void Add(T item)
        {
            _internallist.Add(item);
            // The appended item is last, so its index is Count - 1 after the add.
            RaiseListChangedEvent(ListChangedAction.Add, item, _internallist.Count - 1);
        }

        public void Clear()
        {
            _internallist.Clear();
            // Reset carries no items or indexes; handlers must re-read the whole list.
            RaiseListChangedEvent(ListChangedAction.Reset);
        }

        public bool Contains(T item)
        {
            return _internallist.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            _internallist.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return _internallist.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(T item)
        {
            // The index is captured before removal because it can no longer be found afterwards.
            // IndexOf and Remove both target the first equal item, so the index matches the item
            // removed. No event is raised when the item was absent.
            var itemIndex = _internallist.IndexOf(item);
            var res = _internallist.Remove(item);
            if (res)
                RaiseListChangedEvent(ListChangedAction.Remove, item, itemIndex);
            return res;
        }
        #endregion
        #region IEnumerable<T> Members
        /// <summary>
        /// Enumerates the inner list directly, so changing the list during enumeration throws as
        /// List&lt;T&gt; does.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            return _internallist.GetEnumerator();
        }
        #endregion
        #region IEnumerable Members
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _internallist.GetEnumerator();
        }
        #endregion

        /// <summary>
        /// Builds the arguments by action: Add fills only the new side, Remove only the old side,
        /// Replace both, and Reset neither. Unused properties stay null or 0.
        /// </summary>
        private void RaiseListChangedEvent(ListChangedAction action, T item = default(T), int baseindex = 0, T oldItem = default(T), int oldIndex = 0)
        {
            var e = new ListChangedEventArgs<T>();
            e.Action = action;

            switch (action)
            {
                case ListChangedAction.Add:
                    e.NewItems = new T[] { item };
                    e.NewItemsIndex = baseindex;
                    break;
                case ListChangedAction.Remove:
                    e.OldItems = new T[] { item };
                    e.OldItemsIndex = baseindex;
                    break;
                case ListChangedAction.Replace:
                    e.NewItems = new T[] { item };
                    e.NewItemsIndex = baseindex;
                    e.OldItems = new T[] { oldItem };
                    e.OldItemsIndex = oldIndex;
                    break;
                case ListChangedAction.Reset:
                    // do nothing
                    break;
            }

            RaiseListChangedEvent(e);
        }
        private void RaiseListChangedEvent(ListChangedEventArgs<T> e)
        {
            if (ListChanged != null)
                ListChanged(this, e);
        }

        #region IList Members
        /// <summary>
        /// The cast throws InvalidCastException for values that are not a T, and a null fails when
        /// T is a value type.
        /// </summary>
        int IList.Add(object value)
        {
            this.Add((T)value);
            // Returns the index of the appended item, the same index reported in the Add event.
            return _internallist.Count - 1;
        }

        void IList.Clear()
        {
            this.Clear();
        }

        bool IList.Contains(object value)
        {
            return this.Contains((T)value);
        }

        int IList.IndexOf(object value)
        {
            return this.IndexOf((T)value);
        }

        void IList.Insert(int index, object value)
        {
            this.Insert(index, (T)value);
        }

        bool IList.IsFixedSize
        {
            get { return ((IList)_internallist).IsFixedSize; }
        }

        bool IList.IsReadOnly
        {
            get { return ((IList)_internallist).IsReadOnly; }
        }

        void IList.Remove(object value)
        {
            this.Remove((T)value);
        }

        void IList.RemoveAt(int index)
        {
            this.RemoveAt(index);
        }

        object IList.this[int index]
        {
            get { return this[index]; }
            set { this[index]=(T)value; }
        }
        #endregion
        #region ICollection Members
        /// <summary>
        /// Copies straight from the inner list and raises no event.
        /// </summary>
        void ICollection.CopyTo(Array array, int index)
        {
            ((ICollection)_internallist).CopyTo(array, index);
        }

        int ICollection.Count
        {
            get { return this.Count; }
        }

        bool ICollection.IsSynchronized
        {
            get { return ((ICollection)_internallist).IsSynchronized; }
        }

        object ICollection.SyncRoot
        {
            get { return ((ICollection)_internallist).SyncRoot; }
        }
        #endregion
    }
}
