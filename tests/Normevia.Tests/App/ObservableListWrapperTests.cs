/*
 * Checks that a listener rebuilding its own copy from ObservableListWrapper's change events ends
 * up holding each item once. SetData of ["a","b"] must leave ["a","b"], and a later
 * NotifyItemsUpdated for index 1 must not add "b" a second time.
 */
using System.Collections.Specialized;
using Normevia.Models;
using Normevia.Tests.Support;
using Normevia.Views;

namespace Normevia.Tests.App;

[Collection(AppCollection.Name)]
public class ObservableListWrapperTests
{
    [Fact]
    public async Task AListFollowingTheWrappersChangesHoldsEachItemOnceAfterSetDataAndAnUpdate()
    {
        using var app = new AppSession();
        await app.WaitForPage<WelcomeView>();
        var wrapper = new ObservableListWrapper<string>();
        // As a list view does: a reset reads the whole list again, an add inserts the items it names.
        var shown = new List<string>();
        wrapper.CollectionChanged += (_, e) =>
        {
            if (e.Action == NotifyCollectionChangedAction.Reset) shown = wrapper.ToList();
            // A negative NewStartingIndex names no position, so the items are appended at the end.
            if (e.Action == NotifyCollectionChangedAction.Add) shown.InsertRange(e.NewStartingIndex < 0 ? shown.Count : e.NewStartingIndex, e.NewItems.Cast<string>());
        };

        await app.OnMain(() => wrapper.SetData(new List<string> { "a", "b" }));
        Assert.Equal(new[] { "a", "b" }, await app.OnMain(() => shown.ToArray()));

        // An update of index 1 ("b") must reach the listener as something other than an added
        // item, or the copy would become ["a","b","b"].
        await app.OnMain(() => wrapper.NotifyItemsUpdated(new List<int> { 1 }));
        Assert.Equal(new[] { "a", "b" }, await app.OnMain(() => shown.ToArray()));
    }
}
