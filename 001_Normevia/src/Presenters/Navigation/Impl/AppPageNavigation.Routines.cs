/*
 * Implements the three navigation operations behind a single busy flag. Each one returns without
 * effect while a request is pending. NavigateTo and SetPageTo also do nothing when the target is
 * already current or is not in their whitelist. A successful push or pop leaves the flag set for
 * the navigation event handlers to clear; a failure clears it and passes the exception on.
 */
using Microsoft.Maui.Controls;
using IxveTec.Presenters.Navigation;
using System;
using System.Threading.Tasks;

namespace Normevia.Presenters.Navigation.Impl;

partial class AppPageNavigation
{
    protected async Task NavigateToAsync(NavigationPagesEnum tag, object args)
    {
        if (_hasPendingRequest || GetCurrentPage() == tag)
        {
            return;
        }

        if (!NavitateToWhiteList.Contains(tag))
        {
            return;
        }

        try
        {
            _hasPendingRequest = true;

            var page = BuildPageFromTag(tag, args);

            if (page != null)
            {
                // The flag stays set after the push, so repeated requests are ignored until
                // OnNavPushed or OnShellNavigated clears it.
                await _appNavigation.PushAsync(page);
            }
            else
            {
                // A tag with no mapped type yields no page, and this is reported as an
                // InvalidOperationException.
                throw new InvalidOperationException();
            }
        }
        catch (Exception)
        {
            _hasPendingRequest = false;
            throw;
        }
    }

    protected Task SetPageToAsync(NavigationPagesEnum tag, object args = null)
    {
        if (_hasPendingRequest || GetCurrentPage() == tag)
        {
            return Task.CompletedTask;
        }

        if (!SetPageToWhiteList.Contains(tag))
        {
            return Task.CompletedTask;
        }

        _hasPendingRequest = true;

        var page = BuildPageFromTag(tag, args);

        if (page == null)
        {
            _hasPendingRequest = false;
            return Task.FromException(new InvalidOperationException());
        }

        try
        {
            // WelcomePage and StartPage are wrapped in a NavigationPage so later pushes have a
            // stack to use. HomePage maps to AppShell, which is set as the root directly.
            switch (tag)
            {
                case NavigationPagesEnum.WelcomePage:
                    // SetAppMainPage returns a task that is already completed or faulted, so
                    // GetResult does not block and rethrows any exception into the catch below.
                    SetAppMainPage(new NavigationPage(page)).GetAwaiter().GetResult();
                    break;

                case NavigationPagesEnum.StartPage:
                    SetAppMainPage(new NavigationPage(page)).GetAwaiter().GetResult();
                    break;

                case NavigationPagesEnum.HomePage:
                    SetAppMainPage(page).GetAwaiter().GetResult();
                    break;

                default:
                    _hasPendingRequest = false;
                    return Task.FromException(new InvalidOperationException());
            }
        }
        catch (Exception ex)
        {
            _hasPendingRequest = false;
            return Task.FromException(ex);
        }

        return Task.CompletedTask;
    }

    protected async Task NavigateBackAsync()
    {
        if (_hasPendingRequest)
        {
            return;
        }

        _hasPendingRequest = true;

        try
        {
            await _appNavigation.PopAsync();
        }
        catch (Exception)
        {
            _hasPendingRequest = false;
            throw;
        }
    }
}
