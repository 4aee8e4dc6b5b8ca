/*
 * Exercises the SDK collection types through their public and data-binding interfaces: a sortable
 * binding list with its property comparer, a two-part hash key, an observable list that reports
 * each change, and a paged list that fetches rows through callbacks. Each test builds its own list
 * and subscribes to its change events before acting. It then checks both the resulting order or
 * contents and the events raised, so the event counts depend on that subscription order.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Braranex.SDK.Collections;
using Xunit;

namespace ExpoExcel.Tests.Sdk
{
    public class CollectionsTests
    {
        /// <summary>
        /// Row has one text, one int and one nullable int column. The DisplayName on Age makes its
        /// display name differ from its property name, which the re-sort check below relies on.
        /// </summary>
        public class Row { public string Name { get; set; } [DisplayName("Anni")] public int Age { get; set; } public int? Rank { get; set; } }

        /// <summary>
        /// Looks the descriptor up by property name in the type's descriptor collection, the same
        /// kind of descriptor a bound grid passes to ApplySort and Find.
        /// </summary>
        static PropertyDescriptor Prop(string name) => TypeDescriptor.GetProperties(typeof(Row))[name];

        [Fact]
        public void BindingSortedListSortsByOneOrSeveralProperties()
        {
            var list = new BindingSortedList<Row>();
            var changes = new List<ListChangedAction>();
            list.ListChanged += (s, e) => changes.Add(e.Action);
            // Two of the three rows share Age 20, so a sort on Age alone leaves a tie for a later
            // Name sort to break.
            foreach (var r in new[] { ("b", 30), ("a", 20), ("c", 20) })
                list.Add(new Row { Name = r.Item1, Age = r.Item2 });
            Assert.Equal(3, changes.Count(a => a == ListChangedAction.Add));

            // ApplySort, IsSorted, SortProperty and Find are reached through the IBindingList
            // interface, as a bound control would call them.
            IBindingList bindable = list;
            int resets = 0;
            bindable.ListChanged += (s, e) => resets += e.ListChangedType == ListChangedType.Reset ? 1 : 0;
            // Age ascending puts "a" and "c" (20) before "b" (30); only the ages are checked,
            // because the order inside the tie is not fixed yet.
            bindable.ApplySort(Prop("Age"), ListSortDirection.Ascending);
            Assert.Equal(new[] { 20, 20, 30 }, list.Select(r => r.Age).ToArray());
            // A bound control is told that the order changed, and by what
            Assert.Equal(1, resets);
            Assert.True(bindable.IsSorted);
            Assert.Equal("Age", bindable.SortProperty.Name);

            // With MultipleOrder a later sort only breaks the ties of the earlier ones; without it, it replaces them
            list.MultipleOrder = true;
            // Traced: the Age ascending order gives 20, 20, 30; Name descending then breaks the 20
            // tie as "c" before "a", while "b" stays last, giving "cab".
            bindable.ApplySort(Prop("Name"), ListSortDirection.Descending);
            Assert.Equal("cab", string.Concat(list.Select(r => r.Name)));
            list.MultipleOrder = false;
            // Without MultipleOrder only Name decides, giving "c", "b", "a". Find therefore
            // returns index 2 for "a", and -1 for Rank 1 because every Rank here is null.
            bindable.ApplySort(Prop("Name"), ListSortDirection.Descending);
            Assert.Equal("cba", string.Concat(list.Select(r => r.Name)));
            Assert.Equal(2, bindable.Find(Prop("Name"), "a"));
            Assert.Equal(-1, bindable.Find(Prop("Rank"), 1));

            // Sorting again on a column already in the order turns it round, also when its display name differs
            bindable.ApplySort(Prop("Age"), ListSortDirection.Ascending);
            list.MultipleOrder = true;
            bindable.ApplySort(Prop("Name"), ListSortDirection.Ascending);
            // Age ascending replaced the order and Name ascending was added as the tie-break. Age
            // is already in the order, so this call turns it to descending: "b" (30) comes first,
            // then the 20s by name, "a" and then "c".
            bindable.ApplySort(Prop("Age"), ListSortDirection.Descending);
            Assert.Equal("bac", string.Concat(list.Select(r => r.Name)));

            // An empty nullable value sorts before the others
            var byRank = new PropertyComparer<Row>(new List<PropertyCompareInfo> { new PropertyCompareInfo("Rank", ListSortDirection.Ascending) });
            Assert.True(byRank.Compare(new Row(), new Row { Rank = 1 }) < 0);
        }

        [Fact]
        public void HashDoubleKeyTellsApartPairsWhoseHashesCollide()
        {
            // The two keys are picked so that their hash codes are equal, which the next line
            // asserts. The dictionary keeps both entries only if equality also compares the parts,
            // and a new key with the first key's values finds "first".
            var first = new HashDoubleKey<int>(16653, 0);
            var second = new HashDoubleKey<int>(55451, 0);
            Assert.Equal(first.GetHashCode(), second.GetHashCode());
            var map = new Dictionary<HashDoubleKey<int>, string> { [first] = "first", [second] = "second" };
            Assert.Equal("first", map[new HashDoubleKey<int>(16653, 0)]);
        }

        [Fact]
        public void ObservableListReportsEachChangeWithItsItemsAndIndexes()
        {
            // The collection initializer adds "a" and "b" before the handler is attached, so those
            // adds are not recorded.
            var list = new ObservableList<string> { "a", "b" };
            var events = new List<ListChangedEventArgs<string>>();
            list.ListChanged += (s, e) => events.Add(e);

            // Traced: Insert gives x,a,b; the indexer replaces "a" at 1, giving x,A,b; the failed
            // Remove raises no event; "b" is removed from index 2; Clear reports one Reset. That
            // makes four events in all.
            list.Insert(0, "x");
            list[1] = "A";
            Assert.False(list.Remove("missing"));
            list.Remove("b");
            list.Clear();

            Assert.Equal(new[] { ListChangedAction.Add, ListChangedAction.Replace, ListChangedAction.Remove, ListChangedAction.Reset }, events.Select(e => e.Action).ToArray());
            Assert.Equal(("x", 0), (events[0].NewItems.Single(), events[0].NewItemsIndex));
            Assert.Equal(("A", "a", 1), (events[1].NewItems.Single(), events[1].OldItems.Single(), events[1].OldItemsIndex));
            Assert.Equal(("b", 2), (events[2].OldItems.Single(), events[2].OldItemsIndex));
        }

        [Fact]
        public void DataPagedListFetchesEachPageOnceAndRefetchesAfterSorting()
        {
            var data = Enumerable.Range(0, 5).Select(i => new Row { Name = "r" + i, Age = i }).ToList();
            var requests = new List<ItemsRequestInfos>();
            int counts = 0;
            // The page size is 2. The first callback gives the total count and the second returns
            // the rows for a Skip/Take request.
            var paged = new DataPagedList<Row>(2, () => { counts++; return data.Count; },
                r => { requests.Add(r); return data.Skip(r.Skip).Take(r.Take).ToList(); });
            var resets = 0;
            paged.ListChanged += (s, e) => resets += e.ListChangedType == ListChangedType.Reset ? 1 : 0;

            // Reading all five rows fetches pages at Skip 0, 2 and 4. Reading paged[3] afterwards
            // is served from the page already fetched at Skip 2, and the count is asked for only
            // once.
            Assert.Equal(new[] { "r0", "r1", "r2", "r3", "r4" }, paged.Select(r => r.Name));
            Assert.Equal("r3", paged[3].Name);
            Assert.Equal(1, counts);
            Assert.Equal(new[] { 0, 2, 4 }, requests.Select(r => r.Skip));

            SortingRequestEventArgs asked = null;
            paged.SortingRequest += (s, e) => asked = e;
            // Sorting is handed out through SortingRequest with the chosen property, raises one
            // Reset and marks the list sorted.
            paged.ApplySort(Prop("Age"), ListSortDirection.Descending);
            Assert.Equal("Age", asked.Property.Name);
            Assert.Equal(1, resets);
            Assert.True(paged.IsSorted);

            // After the sort the earlier pages are not reused. Reading index 0 sends a fourth
            // request, and it carries the sort direction in OrderInfos.
            var unused = paged[0];
            Assert.Equal(4, requests.Count);
            Assert.Equal(ListSortDirection.Descending, requests.Last().OrderInfos.Single().Direction);
        }
    }
}
