/*
 * A read-only list for data binding that loads its items lazily, in pages of fixed size, through
 * two delegates given to the constructor: one returns the total count and one returns a page of
 * items. Count is fetched once and kept in _count. Reading an index works out which page holds it,
 * fetches that page the first time it is touched and keeps it in _pages. ApplySort raises
 * SortingRequest and records the property in an order list that goes with each later page request;
 * it then drops the cached count and pages and raises a ListChanged Reset so bound controls read
 * everything again. Members that add, insert, remove, clear, search or copy items throw
 * NotSupportedException.
 */
#region Imports

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;

#endregion

namespace Braranex.SDK.Collections
{
    /// <summary>
    /// Contain a page cachig of data
    /// </summary>
    /// <typeparam name="T">Tipo del singolo record</typeparam>
    public class DataPagedList<T> : IList<T>, IList, IBindingList, IMultipleOrder, IRaiseItemChangedEvents, ISortingNotify
    {
        /// <summary>
        /// When true, ApplySortCore keeps earlier sort keys in _orderlist and adds or updates the
        /// new one, so pages are requested with several keys; when false each sort replaces the
        /// whole list.
        /// </summary>
        private bool _multipleOrder;
        /// <summary>
        /// Property of the last ApplySort call, reported by SortProperty and set back to null by
        /// RemoveSort.
        /// </summary>
        private PropertyDescriptor _sortingProperty;
        /// <summary>
        /// Either delegate may be null: FetchCount then returns 0, and FetchPage returns null,
        /// which LoadPage turns into an empty page.
        /// </summary>
        private Func<int> _doCountDelegate;
        private Func<ItemsRequestInfos, IList<T>> _fetchDataDelegate;
        private int _pageSize;
        /// <summary>
        /// Sort keys in the order they were first applied; FetchPage sends a copy with each page
        /// request, and IsSorted is true whenever the list is not empty.
        /// </summary>
        private List<OrderListInfo> _orderlist = new List<OrderListInfo>();
        private ListSortDirection _sortingDirection = ListSortDirection.Descending;
        /// <summary>
        /// -1 means the count is not known yet, so Count calls LoadCount. Sorting and RemoveSort
        /// put it back to -1.
        /// </summary>
        private int _count = -1;
        /// <summary>
        /// Loaded pages keyed by page number. A key is present from the moment its page is
        /// requested, so each page is fetched at most once until a sort or RemoveSort clears the
        /// cache.
        /// </summary>
        private readonly Dictionary<int, IList<T>> _pages = new Dictionary<int, IList<T>>();

        #region IEnumerable<T> Members

        /// <summary>
        /// Goes through Count and the indexer, so a full loop fetches every page in order, one
        /// request per PageSize items.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            for (int i = 0; i < this.Count; i++)
            {
                yield return this[i];
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion

        #region ICollection<T> Members

        void ICollection<T>.Add(T item)
        {
            throw new NotSupportedException();
        }

        int IList.Add(object value)
        {
            throw new NotSupportedException();
        }

        bool IList.Contains(object value)
        {
            throw new NotSupportedException();
        }

        bool ICollection<T>.Contains(T item)
        {
            throw new NotSupportedException();
        }

        void IList.Clear()
        {
            throw new NotSupportedException();
        }

        void ICollection<T>.Clear()
        {
            throw new NotSupportedException();
        }

        int IList.IndexOf(object value)
        {
            throw new NotSupportedException();
        }

        int IList<T>.IndexOf(T item)
        {
            throw new NotSupportedException();
        }

        void IList<T>.Insert(int index, T item)
        {
            throw new NotSupportedException();
        }

        void IList.Insert(int index, object value)
        {
            throw new NotSupportedException();
        }

        void IList.RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        void IList<T>.RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        void IList.Remove(object value)
        {
            throw new NotSupportedException();
        }

        bool ICollection<T>.Remove(T item)
        {
            throw new NotSupportedException();
        }

        void ICollection<T>.CopyTo(T[] array, int arrayIndex)
        {
            throw new NotSupportedException();
        }

        void ICollection.CopyTo(Array array, int index)
        {
            throw new NotSupportedException();
        }

        public object SyncRoot
        {
            get { return this; }
        }

        public bool IsSynchronized
        {
            get { return false; }
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        public bool IsFixedSize
        {
            get { return false; }
        }

        object IList.this[int index]
        {
            get { return this[index]; }
            set
            {
                // The check comes before the cast, so a value of the wrong type raises
                // ArgumentException rather than InvalidCastException.
                if (!IsCompatibleObject(value))
                {
                    throw new ArgumentException(string.Format("Cannot use element of type {0} with a collection of type {1}", value.GetType(), typeof(DataPagedList<T>)));
                }

                this[index] = (T)value;
            }
        }

        #endregion

        #region IBindingList Members

        public virtual void AddIndex(PropertyDescriptor property)
        {
            throw new NotSupportedException();
        }

        public virtual object AddNew()
        {
            throw new NotSupportedException();
        }

        public virtual bool AllowEdit
        {
            get { return false; }
        }

        public virtual bool AllowNew
        {
            get { return false; }
        }

        public virtual bool AllowRemove
        {
            get { return false; }
        }

        /// <summary>
        /// Forwards to the virtual ApplySortCore so that subclasses can change how a sort is
        /// applied.
        /// </summary>
        public void ApplySort(PropertyDescriptor property, ListSortDirection direction)
        {
            ApplySortCore(property, direction);
        }

        public int Find(PropertyDescriptor property, object key)
        {
            throw new NotSupportedException();
        }

        public virtual bool IsSorted
        {
            get { return this._orderlist.Count > 0; }
        }

        public event ListChangedEventHandler ListChanged;

        public void RemoveIndex(PropertyDescriptor property)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Drops every sort key and the cached count and pages, so the next read fetches the count
        /// and pages again with no order; the Reset event tells bound controls to re-read.
        /// </summary>
        public virtual void RemoveSort()
        {
            this._sortingDirection = ListSortDirection.Ascending;
            this._sortingProperty = null;

            this._count = -1;

            this._pages.Clear();
            this._orderlist.Clear();

            if (this.ListChanged != null) this.ListChanged(this, new ListChangedEventArgs(ListChangedType.Reset, 0));
        }

        public virtual ListSortDirection SortDirection
        {
            get { return this._sortingDirection; }
        }

        public virtual PropertyDescriptor SortProperty
        {
            get { return this._sortingProperty; }
        }

        public virtual bool SupportsChangeNotification
        {
            get { return true; }
        }

        public virtual bool SupportsSearching
        {
            get { return false; }
        }

        public virtual bool SupportsSorting
        {
            get { return true; }
        }

        #endregion

        #region IMultipleOrder Members

        public bool MultipleOrder
        {
            get { return _multipleOrder; }
            set { _multipleOrder = value; }
        }

        #endregion

        #region IRaiseItemChangedEvents Members

        public bool RaisesItemChangedEvents
        {
            get { return false; }
        }

        #endregion

        #region ISortingNotify Members

        /// <summary>
        /// ApplySortCore raises this after it clears the cache and before it records the sort key;
        /// the key it stores is taken from the event args' Property.
        /// </summary>
        public event EventHandler<SortingRequestEventArgs> SortingRequest;

        #endregion

        #region Code

        /// <summary>
        /// pageSize must be positive: the indexer divides by it, so 0 throws DivideByZeroException.
        /// Nothing is fetched here; the count and the pages load on first access.
        /// </summary>
        public DataPagedList(int pageSize, Func<int> doCountDelegate, Func<ItemsRequestInfos, IList<T>> fetchDataDelegate)
        {
            _pageSize = pageSize;
            _doCountDelegate = doCountDelegate;
            _fetchDataDelegate = fetchDataDelegate;
        }

        /// <summary>
        /// Identify the number of contents of the collection
        /// </summary>
        public virtual int Count
        {
            get
            {
                // Loaded once; later reads return the cached value until a sort resets it to -1.
                if (_count == -1)
                {
                    LoadCount();
                }

                return _count;
            }
            // Subclasses may set the count directly; setting -1 makes the next read fetch it
            // again.
            protected set
            {
                _count = value;
            }
        }

        public T this[int index]
        {
            get
            {
                // Example: with PageSize 50, index 123 is item 23 of page 2.
                int page = index / PageSize;
                int indexPage = index % PageSize;
                // The page is fetched only if it is not cached yet. If the fetched page holds
                // fewer than indexPage + 1 items, the list access below throws
                // ArgumentOutOfRangeException.
                RequestPage(page);

                if (_pages[page] == null)
                    return default(T);

                return _pages[page][indexPage];
            }
            // The setter writes only into the cached page, not to the data source, and it does not
            // load the page: setting an index whose page was never read throws
            // KeyNotFoundException. A later sort discards the written value.
            set
            {
                if (!IsCompatibleObject(value))
                {
                    throw new ArgumentException(string.Format("Cannot use element of type {0} with a collection of type {1}", value.GetType(), typeof(DataPagedList<T>)));
                }

                int page = index / PageSize;
                int indexPage = index % PageSize;

                this._pages[page][indexPage] = value;
            }
        }

        /// <summary>
        /// Dimensione della Pagina dei dati
        /// </summary>
        public int PageSize
        {
            get { return _pageSize; }
        }

        /// <summary>
        /// Store a loaded page in place of its placeholder
        /// </summary>
        protected void PopulatePage(int pageIndex, IList<T> page)
        {
            // Replaces only a page that RequestPage has already reserved; a page index that is not
            // in the cache is ignored.
            if (this._pages.ContainsKey(pageIndex))
            {
                this._pages[pageIndex] = page;
            }
        }

        protected void RequestPage(int pageIndex)
        {
            if (!_pages.ContainsKey(pageIndex))
            {
                // The key is added before the fetch, so a read of the same page made while the
                // fetch is running does not fetch it again; PopulatePage then replaces the
                // placeholder.
                _pages.Add(pageIndex, new List<T>()); // Empty placeholder
                LoadPage(pageIndex);
            }
        }

        /// <summary>
        /// Get the page holding the given index
        /// </summary>
        private int GetPage(int index)
        {
            // Gives the same result as index / PageSize for non-negative indexes: with PageSize
            // 50, index 123 gives 2.
            return (int)Math.Floor((double)index / PageSize);
        }

        /// <summary>
        /// Verify if the page it's full :)
        /// </summary>
        private bool PageIsFull(int page)
        {
            // Throws KeyNotFoundException if the page was never requested.
            return this._pages[page].Count >= this.PageSize;
        }

        /// <summary>
        /// Uses the current number of cached pages as the new key, so it relies on the keys being 0
        /// to n-1: with pages {0, 2} it would try key 2 again, and Dictionary.Add throws
        /// ArgumentException.
        /// </summary>
        private int AppendNewPage()
        {
            this._pages.Add(this._pages.Count, new List<T>());
            return this._pages.Count - 1;
        }

        /// <summary>
        /// Recover the number of items of the collection
        /// </summary>
        protected void LoadCount()
        {
            this._count = this.FetchCount();
        }

        /// <summary>
        /// Recover a page has a index from db or other source
        /// </summary>
        protected virtual void LoadPage(int pageIndex)
        {
            var tempPage = this.FetchPage(pageIndex);

            // Avoid null return
            if (tempPage == null)
            {
                Trace.WriteLine(string.Format("Fatch page '{0}' is null", pageIndex.ToString()));
                tempPage = new List<T>();
            }

            // An empty page is stored too, so that page is not fetched again until the cache is
            // cleared.
            this.PopulatePage(pageIndex, tempPage);
        }

        /// <summary>
        /// Fetch the items of a page
        /// </summary>
        protected virtual IList<T> FetchPage(int pageIndex)
        {
            if (_fetchDataDelegate != null)
            {
                // The request carries the index of the first item (pageIndex × PageSize), the page
                // size and a snapshot of the sort keys; page 2 with PageSize 50 asks for 50 items
                // starting at 100.
                return _fetchDataDelegate(new ItemsRequestInfos(pageIndex * this.PageSize, this.PageSize, this._orderlist.ToArray()));
            }

            return null;
        }

        /// <summary>
        /// Request a total count of rows from a data caching.
        /// </summary>
        protected virtual int FetchCount()
        {
            if (_doCountDelegate != null)
            {
                return _doCountDelegate();
            }

            // With no count delegate the list reports no items.
            return 0;
        }

        protected static bool IsCompatibleObject(object value)
        {
            // The following is equivalent to
            //   return ((value is T) || (value == null && default(T) == null));
            if (value is T) return true;
            // Null passes only when T is not a value type.
            if (value == null && !typeof(T).IsValueType) return true;
            return false;
        }

        /// <summary>
        /// Example with MultipleOrder true: sorting by A ascending, then by B descending, then by A
        /// descending leaves the keys [A desc, B desc]; a property already in the list keeps its
        /// place and only its direction changes.
        /// </summary>
        protected virtual void ApplySortCore(PropertyDescriptor property, ListSortDirection direction)
        {
            this._count = -1;
            this._pages.Clear();
            if (!this._multipleOrder) this._orderlist.Clear();

            var args = new SortingRequestEventArgs(property, direction);
            // Handlers run after the cache is emptied and before the key is recorded; the key is
            // matched by the name of args.Property.
            if (this.SortingRequest != null) this.SortingRequest(this, args);

            // SortProperty and SortDirection report the arguments of this call.
            this._sortingDirection = direction;
            this._sortingProperty = property;

            var info = this._orderlist.FirstOrDefault(i => i.Property.Name == args.Property.Name);
            if (info == null)
            {
                this._orderlist.Add(new OrderListInfo(args.Property, direction));
            }
            else
            {
                info.Direction = direction;
            }

            // Reset makes bound controls read Count and the items again, which fetches the count
            // and the pages with the new order.
            if (this.ListChanged != null) this.ListChanged(this, new ListChangedEventArgs(ListChangedType.Reset, 0));
        }

        #endregion
    }
}
