/*
 * Initialize binds the code activation view and navigation and returns an
 * ICodeActivationPagePresenter for chaining; disposable through IDisposable.
 */
using IxveTec.Presenters.Navigation;
using IxveTec.Views.CodeActivationPage;
using System;

namespace IxveTec.Presenters.CodeActivationPage
{
    public interface ICodeActivationPagePresenter : IDisposable
    {
        ICodeActivationPagePresenter Initialize(ICodeActivationPageView view, IPageNavigation navigation);
    }
}
