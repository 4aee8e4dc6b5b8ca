/*
 * Describes one paged, ordered items request: a skip count, a take count and an ordered array of
 * property/direction pairs, all fixed when the object is constructed.
 */
using System.ComponentModel;

namespace Braranex.SDK.Collections
{
  public class ItemsRequestInfos
  {
    private int _skip;

    public int Skip
    {
      get
      {
        return _skip;
      }
    }

    private int _take;

    public int Take
    {
      get
      {
        return _take;
      }
    }

    private OrderListInfo[] _orderInfos;

    public OrderListInfo[] OrderInfos
    {
      get
      {
        return _orderInfos;
      }
    }

    /// <summary>
    /// Skip and take are stored unchecked; a null order array becomes an empty one, so OrderInfos
    /// is never null.
    /// </summary>
    public ItemsRequestInfos(int skip, int take, OrderListInfo[] orderInfos)
    {
      _skip = skip;
      _take = take;

      if (orderInfos == null)
      {
        this._orderInfos = new OrderListInfo[0];
      }
      else
      {
        _orderInfos = orderInfos;
      }

    }
  }

  public class OrderListInfo
  {
    public PropertyDescriptor Property
    {
      get;
      set;
    }

    public ListSortDirection Direction
    {
      get;
      set;
    }

    /// <summary>
    /// Both values can still be changed through the public setters after construction.
    /// </summary>
    public OrderListInfo(PropertyDescriptor property, ListSortDirection direction)
    {
      Property = property;
      Direction = direction;
    }

  }

}
