/*
 * Keeps a bound list sorted in place by one or more property/direction keys held in a comparer. A
 * data-binding sort request updates the comparer's key list, sorts the inner Items, records the
 * last property and direction, and raises a Reset so bound views reload. MultipleOrder decides
 * whether earlier keys survive a new sort request. When the wrapped list implements
 * INotifyListChanged<T>, its generic ListChanged events are re-raised through this class's own
 * ListChanged event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Braranex.SDK.Collections
{
  public partial class BindingSortedList<T> : BindingList<T>, IMultipleOrder, INotifyListChanged<T>
  {
    private bool _multipleOrder;

    private ListSortDirection _sortDirection;

    private PropertyDescriptor _sortProperty;

    bool _isSorted;

    private IBindingComparer<T> _comparer;
    public IBindingComparer<T> Comparer
    {
      get
      {
        return _comparer;
      }
    }

    public BindingSortedList()
      : this(new ObservableList<T>(), null)
    {
    }
    public BindingSortedList(IList<T> list)
      : this(list, null)
    {
    }
    /// <summary>
    /// A null comparer is replaced by a PropertyComparer&lt;T&gt;. The parameterless constructor
    /// wraps an ObservableList&lt;T&gt;, and inner events are forwarded only when the list
    /// implements INotifyListChanged&lt;T&gt;.
    /// </summary>
    public BindingSortedList(IList<T> list, IBindingComparer<T> comparer)
      : base(list)
    {
      _comparer = comparer ?? new PropertyComparer<T>();
      INotifyListChanged<T> notifyingList = list as INotifyListChanged<T>;
      if (notifyingList != null)
        notifyingList.ListChanged += OnInnerListChanged;
    }

    /// <summary>
    /// With MultipleOrder off, the key list is cleared, so only this property sorts. With it on, a
    /// known property keeps its position and only its direction changes, while a new one is
    /// appended after the existing keys.
    /// </summary>
    protected override void ApplySortCore(PropertyDescriptor prop, ListSortDirection direction)
    {
      if (!MultipleOrder)
        _comparer.Properties.Clear();

      PropertyCompareInfo propInfo = _comparer.Properties.Where<PropertyCompareInfo>(i => i.PropertyName == prop.Name).FirstOrDefault();
      if (propInfo == null)
        _comparer.Properties.Add(new PropertyCompareInfo(prop.Name, direction));
      else propInfo.Direction = direction;

      ApplySort(_comparer);

      _sortDirection = direction;
      _sortProperty = prop;

      _isSorted = true;
      // Index -1 with Reset tells bound controls that the whole list changed, because every item
      // may have moved.
      OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
    }

    /// <summary>
    /// Linear scan using object.Equals on each item's property value; returns the first match or
    /// -1, and does not use the sort order.
    /// </summary>
    protected override int FindCore(PropertyDescriptor prop, object key)
    {
      int count = this.Count;
      for (int i = 0; i < count; ++i)
      {
        if (Equals(prop.GetValue(this[i]), key))
          return i;
      }
      return -1;
    }

    /// <summary>
    /// Only the keys and the sorted flag are cleared: items keep their current order, no event is
    /// raised, and SortPropertyCore still returns the last property.
    /// </summary>
    protected override void RemoveSortCore()
    {
      _comparer.Properties.Clear();
      _isSorted = false;

    }

    protected override bool SupportsSortingCore
    {
      get { return true; }
    }

    protected override bool IsSortedCore
    {
      get { return _isSorted; }
    }

    protected override PropertyDescriptor SortPropertyCore
    {
      get { return _sortProperty; }
    }

    protected override ListSortDirection SortDirectionCore
    {
      get { return _sortDirection; }
    }

    /// <summary>
    /// Re-sorts with the current keys but raises no ListChanged event and leaves IsSorted
    /// unchanged.
    /// </summary>
    public void Sort()
    {
      ApplySort(_comparer);
    }

    public void Sort(IComparer<T> comparer)
    {
      ApplySort(comparer);
    }

    /// <summary>
    /// ArrayList.Adapter wraps Items without copying, so its non-generic Sort reorders the inner
    /// list itself; AdapterComparer bridges the generic comparer to the IComparer that the adapter
    /// needs.
    /// </summary>
    private void ApplySort(IComparer<T> comparer)
    {
      ArrayList.Adapter((IList)this.Items).Sort(new AdapterComparer(comparer));
    }

    private class AdapterComparer : IComparer<T>, IComparer
    {
      private readonly IComparer<T> _comparer;

      public AdapterComparer(IComparer<T> comparer)
      {
        _comparer = comparer;
      }

      public int Compare(T x, T y)
      {
        return _comparer.Compare(x, y);
      }

      public int Compare(object o1, object o2)
      {
        return _comparer.Compare((T)o1, (T)o2);
      }

    }

    /// <summary>
    /// Builds the closed generic type at run time and calls its parameterless constructor, so the
    /// result wraps a new ObservableList of that type.
    /// </summary>
    public static IList CreateSortedBindingList(Type type)
    {
      return (IList)Activator.CreateInstance(typeof(BindingSortedList<>).MakeGenericType(type));
    }

    public bool MultipleOrder
    {
      get
      {
        return _multipleOrder;
      }
      set
      {
        _multipleOrder = value;
      }
    }

    #region INotifyListChanged<T> Members

    public event ListChangedEventHandler<T> ListChanged;
    /// <summary>
    /// The inner list's sender is passed on unchanged, so handlers see the wrapped list, not this
    /// instance, as the source.
    /// </summary>
    void OnInnerListChanged(Object s, ListChangedEventArgs<T> e)
    {
      if (this.ListChanged != null)
        this.ListChanged(s, e);

    }
    #endregion


  }

}
