/*
 * Initialize binds the diary view and navigation and returns an IDiaryPagePresenter for chaining;
 * disposable.
 */
using IxveTec.Presenters.Navigation;
using IxveTec.Views.DiaryPage;
using System;

namespace IxveTec.Presenters.DiaryPage
{
    public interface IDiaryPagePresenter : IDisposable
    {
        IDiaryPagePresenter Initialize(IDiaryPageView view, IPageNavigation navigation);
    }
}
