// Stand-in for the Fusion framework's ItemsSource: a bindable view over a sequence; Refresh re-reads it.
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Fusion
{
    public class ItemsSource<T> : IEnumerable<T>, INotifyCollectionChanged
    {
        private readonly IEnumerable<T> source;

        public ItemsSource(IEnumerable<T> source)
        {
            this.source = source;
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public void Refresh()
        {
            this.CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public IEnumerator<T> GetEnumerator() => this.source.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();
    }
}
