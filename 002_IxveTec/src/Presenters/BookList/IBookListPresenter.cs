/*
 * Initialize takes the view and page navigation and returns an IBookListPresenter, so it can be
 * chained onto construction.
 */
using IxveTec.Presenters.Navigation;
using IxveTec.Views.BookList;
using System;

namespace IxveTec.Presenters.BookList
{
    public interface IBookListPresenter : IDisposable
    {
        IBookListPresenter Initialize(IBookListView view, IPageNavigation navigation);
    }
}
