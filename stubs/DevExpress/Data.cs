// Stand-in for DevExpress WinForms (DevExpress.Data): RealTimeSource, which hands a list whose
// items change on a worker thread to a grid on the UI thread.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace DevExpress.Data
{
    public enum ColumnSortOrder { None, Ascending, Descending }

    /// <summary>
    /// Binding source for a list changed from other threads: the grid reads a copy kept on the UI
    /// thread, and every collection or property change of the list is posted there.
    /// </summary>
    public class RealTimeSource : Component, IListSource
    {
        private readonly RealTimeList view;
        private object dataSource;

        public RealTimeSource()
        {
            view = new RealTimeList(this);
        }

        /// <summary>The list to show (a collection or a BindingSource).</summary>
        public object DataSource
        {
            get { return dataSource; }
            set { dataSource = value; view.Attach(value); }
        }

        /// <summary>Names of the item properties the grid may show, separated by ';' (empty: all).</summary>
        public string DisplayableProperties { get; set; }

        public bool UseWeakEventHandler { get; set; }

        bool IListSource.ContainsListCollection => false;

        IList IListSource.GetList() => view;

        /// <summary>UI-thread copy of the source list.</summary>
        private sealed class RealTimeList : BindingList<object>, ITypedList
        {
            private readonly RealTimeSource owner;
            private readonly List<INotifyPropertyChanged> watched = new List<INotifyPropertyChanged>();
            private SynchronizationContext context = SynchronizationContext.Current;
            private object source;
            private PropertyDescriptorCollection properties = new PropertyDescriptorCollection(null);

            public RealTimeList(RealTimeSource owner)
            {
                this.owner = owner;
                AllowNew = false;
                AllowEdit = false;
                AllowRemove = false;
            }

            public void Attach(object newSource)
            {
                context = SynchronizationContext.Current ?? context;
                if (source is INotifyCollectionChanged oldCollection) oldCollection.CollectionChanged -= SourceCollectionChanged;
                if (source is IBindingList oldBindingList) oldBindingList.ListChanged -= SourceListChanged;
                source = newSource;
                if (source is INotifyCollectionChanged collection) collection.CollectionChanged += SourceCollectionChanged;
                if (source is IBindingList bindingList) bindingList.ListChanged += SourceListChanged;
                properties = GetProperties(source);
                Post(Resync);
            }

            private PropertyDescriptorCollection GetProperties(object list)
            {
                if (list == null) return new PropertyDescriptorCollection(null);
                var all = ListBindingHelper.GetListItemProperties(list);
                var names = (owner.DisplayableProperties ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                if (names.Length == 0) return all;
                return new PropertyDescriptorCollection(all.Cast<PropertyDescriptor>().Where(p => names.Contains(p.Name)).ToArray());
            }

            private void SourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Post(Resync);

            private void SourceListChanged(object sender, ListChangedEventArgs e) => Post(Resync);

            private void ItemPropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                Post(() =>
                {
                    var index = IndexOf(sender);
                    if (index >= 0) ResetItem(index);
                });
            }

            private void Post(Action action)
            {
                if (context == null || SynchronizationContext.Current == context) action();
                else context.Post(state => action(), null);
            }

            /// <summary>Copies the source's items (under a lock on the source, as its writers take).</summary>
            private void Resync()
            {
                watched.ForEach(item => item.PropertyChanged -= ItemPropertyChanged);
                watched.Clear();
                RaiseListChangedEvents = false;
                Clear();
                var items = source as IEnumerable;
                if (items != null)
                {
                    lock (source)
                    {
                        foreach (var item in items) Add(item);
                    }
                }
                foreach (var item in this.OfType<INotifyPropertyChanged>())
                {
                    item.PropertyChanged += ItemPropertyChanged;
                    watched.Add(item);
                }
                RaiseListChangedEvents = true;
                OnListChanged(new ListChangedEventArgs(ListChangedType.PropertyDescriptorChanged, -1));
                ResetBindings();
            }

            PropertyDescriptorCollection ITypedList.GetItemProperties(PropertyDescriptor[] listAccessors) => properties;

            string ITypedList.GetListName(PropertyDescriptor[] listAccessors) => string.Empty;
        }
    }
}
