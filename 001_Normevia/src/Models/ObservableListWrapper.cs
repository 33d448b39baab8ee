/*
 * Wraps a List<T> as an enumerable that raises collection-change notifications. Every notification
 * is posted to the main thread, so bound views update on the UI thread, after the call that raised
 * it has returned.
 */
using System.Collections;
using System.Collections.Specialized;
using Microsoft.Maui.ApplicationModel;

namespace Normevia.Models;

public class ObservableListWrapper<T> : IEnumerable<T>, INotifyCollectionChanged where T : class
{
    private List<T> DataList;

    public event NotifyCollectionChangedEventHandler? CollectionChanged;

    public ObservableListWrapper()
    {
        DataList = new List<T>();
    }

    public void SetData(List<T> data)
    {
        // The caller's list is held as is, not copied, and null becomes an empty list.
        DataList = data ?? new List<T>();
        MainThread.BeginInvokeOnMainThread(() =>
        {
            // A reset makes the view read the whole new list.
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        });
    }

    public void NotifyItemsUpdated(List<int> indexes)
    {
        MainThread.BeginInvokeOnMainThread(() =>
        {
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        });
    }

    public void NotifyItemRemoved(int index, T oldItem)
    {
        // Only raises the notification, and the list itself is not changed here. The event carries
        // the old item but no index.
        var args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, oldItem);
        MainThread.BeginInvokeOnMainThread(() =>
        {
            CollectionChanged?.Invoke(this, args);
        });
    }

    public int FindItemIndex(T item)
    {
        // Returns -1 when the item is not in the list.
        return DataList.IndexOf(item);
    }

    public IEnumerator<T> GetEnumerator()
    {
        return DataList.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return DataList.GetEnumerator();
    }

    public T FindByIndex(int index)
    {
        // Throws ArgumentOutOfRangeException for an index outside the list.
        return DataList[index];
    }
}
