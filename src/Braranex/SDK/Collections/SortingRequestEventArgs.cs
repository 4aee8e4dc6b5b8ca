using System;
using System.ComponentModel;

namespace Braranex.SDK.Collections
{
    /// <summary>
    /// Raised before a list sorts, with the property and direction asked for.
    /// </summary>
    public class SortingRequestEventArgs : EventArgs
    {
        public SortingRequestEventArgs(PropertyDescriptor property, ListSortDirection direction)
        {
            this.Property = property;
            this.Direction = direction;
        }

        public PropertyDescriptor Property { get; internal set; }
        public ListSortDirection Direction { get; internal set; }
    }
}
