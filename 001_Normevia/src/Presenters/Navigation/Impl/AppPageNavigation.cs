/*
 * Implements IPageNavigation by mapping NavigationPagesEnum tags to page types and building pages
 * through reflection. The public methods queue the async routines on the main thread and pass
 * their tasks to HandleCompletion, so callers neither wait nor receive exceptions directly. The
 * constructor subscribes to the application's MainPage change events and to window activation; the
 * handlers use these to track the root page and to apply deferred requests.
 */
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Newtonsoft.Json;
using Normevia.Views;
using IxveTec.Presenters.Navigation;
using IxveTec.Providers;
using System;
using System.Collections.Generic;
using System.Linq;

using IxveTec.Utils;
using GalteVia.MAUI;

namespace Normevia.Presenters.Navigation.Impl;

public partial class AppPageNavigation : IPageNavigation
{
    ILog _log;

    /// <summary>
    /// Holds a root page requested while the window was inactive. A later request replaces it, and
    /// it is cleared once an attempt to apply it is made.
    /// </summary>
    private Page _deferredMainPageRequest;

    /// <summary>
    /// True while a navigation is in flight. The routines and shell Navigating set it; navigation
    /// events, root changes and failures clear it.
    /// </summary>
    private bool _hasPendingRequest;

    /// <summary>
    /// Type-to-tag pairs, searched linearly in both directions. Each type and each tag appears only
    /// once, so both lookups are one-to-one.
    /// </summary>
    readonly List<Tuple<Type, NavigationPagesEnum>> PageTagsMap = new List<Tuple<Type, NavigationPagesEnum>> {
        new Tuple<Type, NavigationPagesEnum>(typeof(AboutAppView), NavigationPagesEnum.AboutNormeviaPage),
        new Tuple<Type, NavigationPagesEnum>(typeof(BookmarksListView), NavigationPagesEnum.BookmarksListPage),
        new Tuple<Type, NavigationPagesEnum>(typeof(BookshelfView), NavigationPagesEnum.BookshelfPage),
        new Tuple<Type, NavigationPagesEnum>(typeof(BriefcaseView), NavigationPagesEnum.BriefcasePage),
        new Tuple<Type, NavigationPagesEnum>(typeof(CodeActivationView), NavigationPagesEnum.CodeActivationPage),
        new Tuple<Type, NavigationPagesEnum>(typeof(DiaryView), NavigationPagesEnum.DiaryPage),
        new Tuple<Type, NavigationPagesEnum>(typeof(LoginView), NavigationPagesEnum.LoginPage),
        new Tuple<Type, NavigationPagesEnum>(typeof(ReaderView), NavigationPagesEnum.ReaderPage),
        new Tuple<Type, NavigationPagesEnum>(typeof(StartView), NavigationPagesEnum.StartPage),
        new Tuple<Type, NavigationPagesEnum>(typeof(UserProfileView), NavigationPagesEnum.UserProfilePage),
        new Tuple<Type, NavigationPagesEnum>(typeof(UserRegistrationView), NavigationPagesEnum.UserRegistrationPage),
        new Tuple<Type, NavigationPagesEnum>(typeof(WelcomeView), NavigationPagesEnum.WelcomePage),
        new Tuple<Type, NavigationPagesEnum>(typeof(AppShell), NavigationPagesEnum.HomePage),
        new Tuple<Type, NavigationPagesEnum>(typeof(SettingsView), NavigationPagesEnum.SettingsPage),
    };

    /// <summary>
    /// Only these tags may be pushed onto the navigation stack.
    /// </summary>
    readonly HashSet<NavigationPagesEnum> NavitateToWhiteList = new HashSet<NavigationPagesEnum>{
        NavigationPagesEnum.LoginPage, NavigationPagesEnum.UserRegistrationPage, NavigationPagesEnum.ReaderPage
    };

    /// <summary>
    /// Only these tags may replace the root page.
    /// </summary>
    readonly HashSet<NavigationPagesEnum> SetPageToWhiteList = new HashSet<NavigationPagesEnum>{
        NavigationPagesEnum.WelcomePage, NavigationPagesEnum.StartPage, NavigationPagesEnum.HomePage
    };

    public AppPageNavigation(ILog log)
    {
        _log = log;

        Application.Current.PropertyChanging += AppPropertyChanging;
        Application.Current.PropertyChanged += AppPropertyChanged;

        (Application.Current as App).OnWindowActivated += OnWindowActivated;
    }

    public NavigationPagesEnum GetCurrentPage()
    {
        return FindTagByPage(CurrentAppPage);
    }

    public void NavigateBack()
    {
        MainThread.BeginInvokeOnMainThread(() => NavigateBackAsync().HandleCompletion());
    }

    public void NavigateTo(NavigationPagesEnum tag, object args = null)
    {
        MainThread.BeginInvokeOnMainThread(() => NavigateToAsync(tag, args).HandleCompletion());
    }

    public void SetPageTo(NavigationPagesEnum tag, object args = null)
    {
        MainThread.BeginInvokeOnMainThread(() => SetPageToAsync(tag, args).HandleCompletion());
    }

    public NavigationPagesEnum FindTagByPage(Page page)
    {
        // A null or unmapped page yields NavigationPagesEnum.None. The runtime type must match
        // exactly, so a subclass of a mapped view is not recognized.
        return PageTagsMap.Where(x => x.Item1 == page?.GetType()).Select(x => x.Item2).FirstOrDefault(NavigationPagesEnum.None);
    }

    public Type FindPageByTag(NavigationPagesEnum tag)
    {
        // Returns null for tags with no entry, such as None.
        return PageTagsMap.Where(x => x.Item2 == tag).Select(x => x.Item1).FirstOrDefault();
    }

    public Page BuildPageFromTag(NavigationPagesEnum tag, object args)
    {
        // Arguments reach the page as a JSON string; for example, new { Id = 5 } becomes {"Id":5}.
        // With no arguments, the constructor receives null.
        var parameterJson = args == null ? null : JsonConvert.SerializeObject(args);
        var pageType = FindPageByTag(tag);

        if (pageType == null)
        {
            return null;
        }

        // The page type needs a public constructor that takes this single string argument;
        // otherwise Activator throws.
        return Activator.CreateInstance(pageType, parameterJson) as Page;
    }
}
