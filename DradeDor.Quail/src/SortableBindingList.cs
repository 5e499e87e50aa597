/*
 * A BindingList that a DataGridView can sort: sorting by a column orders the items by that
 * column's property value, ascending or descending, and tells the bound grid to reload. AddRange
 * adds several items in order.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace DradeDor.Quail
{
    public class SortableBindingList<T> : BindingList<T>
    {
        bool isSorted;
        PropertyDescriptor sortProperty;
        ListSortDirection sortDirection;

        public void AddRange(IEnumerable<T> items)
        {
            foreach (T item in items)
                Add(item);
        }

        protected override bool SupportsSortingCore
        {
            get { return true; }
        }

        protected override bool IsSortedCore
        {
            get { return isSorted; }
        }

        protected override PropertyDescriptor SortPropertyCore
        {
            get { return sortProperty; }
        }

        protected override ListSortDirection SortDirectionCore
        {
            get { return sortDirection; }
        }

        protected override void ApplySortCore(PropertyDescriptor prop, ListSortDirection direction)
        {
            // The items keep their relative order only as far as List.Sort keeps it; equal values
            // may change places.
            ((List<T>)Items).Sort(delegate(T x, T y)
            {
                int result = Comparer.Default.Compare(prop.GetValue(x), prop.GetValue(y));
                return direction == ListSortDirection.Ascending ? result : -result;
            });
            sortProperty = prop;
            sortDirection = direction;
            isSorted = true;
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        protected override void RemoveSortCore()
        {
            isSorted = false;
            sortProperty = null;
        }
    }
}
