/*
 * Initialize binds the bookmarks view and navigation and returns an IBookmarksListPagePresenter
 * for chaining; Dispose comes from IDisposable.
 */
using IxveTec.Presenters.Navigation;
using IxveTec.Views.BookmarksListPage;
using System;

namespace IxveTec.Presenters.BookmarksListPage
{
    public interface IBookmarksListPagePresenter : IDisposable
    {
        IBookmarksListPagePresenter Initialize(IBookmarksListPageView view, IPageNavigation navigation);
    }
}
