/*
 * Tracks the application's root page and keeps the navigation busy flag in step with it. Before
 * MainPage changes, the handlers on the outgoing NavigationPage or AppShell are detached and its
 * BasePageView pages are disposed. After the change, handlers are attached to the new root and the
 * flag is cleared. Completed pushes, pops and navigations clear _hasPendingRequest, while shell
 * Navigating sets it and calls OnPop on pop-like moves. A root page requested while the window is
 * inactive is stored and applied on activation.
 */
using Microsoft.Maui.Controls;
using Normevia.Views;
using GalteVia.MAUI;
using System;
using System.Threading.Tasks;

namespace Normevia.Presenters.Navigation.Impl;

partial class AppPageNavigation
{
    Application _app => Application.Current;

    INavigation _appNavigation => Application.Current.MainPage.Navigation;

    bool _isWindowActivated => (Application.Current as App).IsWindowActivated;

    /// <summary>
    /// Finds the visible page: the top of a NavigationPage, the shell's current page, or the root
    /// page itself for any other type.
    /// </summary>
    Page CurrentAppPage
    {
        get
        {
            switch (_app.MainPage)
            {
                case NavigationPage nav:
                    return nav.CurrentPage;

                case AppShell shell:
                    return shell.CurrentPage;
            }

            return _app.MainPage;
        }
    }

    void AppPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if (e.PropertyName != "MainPage")
        {
            return;
        }

        switch (_app.MainPage)
        {
            case NavigationPage nav:

                nav.Popped += OnNavPagePoped;
                nav.Pushed += OnNavPushed;
                nav.NavigatedTo += OnNavNavigatedTo;
                break;

            case AppShell shell:

                shell.Navigating += OnShellNavigating;
                shell.Navigated += OnShellNavigated;
                break;
        }

        // Replacing the root ends any pending request. A successful SetPageToAsync relies on this
        // line to reset its flag. When the root swap is deferred, the flag stays set until
        // activation applies the stored page.
        _hasPendingRequest = false;
    }

    void AppPropertyChanging(object sender, PropertyChangingEventArgs e)
    {
        if (e.PropertyName != "MainPage")
        {
            return;
        }

        switch (_app.MainPage)
        {
            case NavigationPage nav:

                nav.Popped -= OnNavPagePoped;
                nav.Pushed -= OnNavPushed;
                nav.NavigatedTo -= OnNavNavigatedTo;

                foreach (var p in nav.Navigation.NavigationStack)
                {
                    if (p is BasePageView view)
                    {
                        view.Dispose();
                    }
                }

                break;

            case AppShell shell:

                shell.Navigating -= OnShellNavigating;
                shell.Navigated -= OnShellNavigated;

                foreach (var p in shell.Navigation.NavigationStack)
                {
                    if (p is BasePageView view)
                    {
                        view.Dispose();
                    }
                }

                if (shell.CurrentPage is BasePageView currentShellView)
                {
                    currentShellView.Dispose();
                }

                break;
        }
    }

    void OnWindowActivated(bool isActivated)
    {
        // Applies the root page that SetAppMainPage stored while the window was inactive; the
        // returned task is not observed.
        if (isActivated && _deferredMainPageRequest != null)
        {
            SetAppMainPage(_deferredMainPageRequest);
        }
    }

    void OnNavPagePoped(object sender, NavigationEventArgs e)
    {
        if (!(sender is NavigationPage))
        {
            return;
        }

        (e.Page as BasePageView)?.OnPop();

        // A completed pop frees navigation for the next request.
        _hasPendingRequest = false;
    }

    void OnShellNavigating(object sender, ShellNavigatingEventArgs e)
    {
        if (!(sender is AppShell shell))
        {
            return;
        }

        var source = e.Source;

        switch (source)
        {
            case ShellNavigationSource.Pop:
            case ShellNavigationSource.PopToRoot:
            case ShellNavigationSource.Remove:

                var location = e.Target.Location?.ToString();

                // A pop-like move with no target location returns early, skipping both OnPop and
                // the flag update.
                if (string.IsNullOrWhiteSpace(location))
                {
                    return;
                }

                (shell.CurrentPage as BasePageView)?.OnPop();
                break;
        }

        // Any other shell navigation, and pop-like moves with a target, mark a request as in
        // progress until OnShellNavigated clears it.
        _hasPendingRequest = true;
    }

    void OnNavPushed(object sender, NavigationEventArgs e)
    {
        _hasPendingRequest = false;
    }

    void OnNavNavigatedTo(object sender, NavigatedToEventArgs e)
    {
        _hasPendingRequest = false;
    }

    void OnShellNavigated(object sender, ShellNavigatedEventArgs e)
    {
        _hasPendingRequest = false;
    }

    /// <summary>
    /// Sets the root page or defers it. A null page is ignored, and an inactive window stores the
    /// page for OnWindowActivated. An exception from the assignment becomes a faulted task. The
    /// finally block clears the stored page after each attempt, so a failed replay is not tried
    /// again.
    /// </summary>
    Task SetAppMainPage(Page page)
    {
        if (page == null)
        {
            return Task.CompletedTask;
        }

        if (!_isWindowActivated)
        {
            _deferredMainPageRequest = page;
            return Task.CompletedTask;
        }

        try
        {
            _app.MainPage = page;
            return Task.CompletedTask;
        }
        catch (Exception ex)
        {
            return Task.FromException(ex);
        }
        finally
        {
            _deferredMainPageRequest = null;
        }
    }
}
