/*
 * Initialize binds the settings view and navigation and returns an ISettingsPagePresenter for
 * chaining; disposable.
 */
using IxveTec.Presenters.Navigation;
using IxveTec.Views.SettingsPage;
using System;

namespace IxveTec.Presenters.SettingsPage
{
    public interface ISettingsPagePresenter : IDisposable
    {
        ISettingsPagePresenter Initialize(ISettingsPageView view, IPageNavigation navigation);
    }
}
