/*
 * Decides which page follows the start page. Each time the page is shown, it resolves fresh use
 * cases, starts a statistics dispatch and checks whether the user is authenticated. A true result
 * routes to HomePage and false routes to WelcomePage. A failed check is logged and treated as not
 * authenticated. Hiding the page disposes both use cases.
 */
using System;
using IxveTec.Views.StartPage;
using IxveTec.Presenters.Navigation;
using IxveTec.Services.Utils;
using IxveTec.Interactors.Accounts;
using IxveTec.Interactors.Statistics;
using IxveTec.Providers;

namespace IxveTec.Presenters.StartPage.Impl
{
    internal class StartPagePresenterImpl : IStartPagePresenter
    {
        IResolver _resolver;
        IStartPageView View;
        IPageNavigation Navigation;

        ILog Log;

        CheckUserAuthenticatedUseCase CheckUserAuthenticatedUseCase;
        DispatchStatisticsUseCase DispatchStatisticsUseCase;

        public StartPagePresenterImpl(IResolver resolver, ILog log)
        {
            _resolver = resolver;
            Log = log;
        }

        public IStartPagePresenter Initialize(IStartPageView view, IPageNavigation navigation)
        {
            View = view;
            Navigation = navigation;

            View.OnViewShow += OnViewShow;
            View.OnViewHide += OnViewHide;

            return this;
        }

        void OnViewHide()
        {
            CheckUserAuthenticatedUseCase?.Dispose();
            DispatchStatisticsUseCase?.Dispose();
        }

        /// <summary>
        /// New instances are resolved on every show, because OnViewHide disposes the previous ones.
        /// </summary>
        void OnViewShow()
        {
            CheckUserAuthenticatedUseCase = _resolver.Get<CheckUserAuthenticatedUseCase>();
            DispatchStatisticsUseCase = _resolver.Get<DispatchStatisticsUseCase>();

            // Only onNext and onError affect navigation; completion is ignored.
            CheckUserAuthenticatedUseCase.Execute(null,
                onNext: OnCheckUserAuthenticatedUseCaseResult,
                onError: OnCheckUserAuthenticatedUseCaseError,
                onComplete: () => { });
            DispatchStatisticsUseCase.Execute(null);
        }

        void OnCheckUserAuthenticatedUseCaseResult(bool isAuthenticated)
        {
            if (isAuthenticated)
            {
                Navigation.SetPageTo(NavigationPagesEnum.HomePage, null);
            }
            else
            {
                Navigation.SetPageTo(NavigationPagesEnum.WelcomePage, null);
            }
        }

        /// <summary>
        /// Any failure of the check ends on WelcomePage, the same path as an unauthenticated user.
        /// </summary>
        void OnCheckUserAuthenticatedUseCaseError(Exception error)
        {
            Log.Error($"{GetType().Name} {error.Message}");
            OnCheckUserAuthenticatedUseCaseResult(false);
        }
    }
}
