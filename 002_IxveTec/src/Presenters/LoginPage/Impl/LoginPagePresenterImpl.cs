/*
 * Runs the login form. Each time the page shows, a new authentication use case is resolved and the
 * form is reset to enabled with no progress. Submitting credentials disables the form, shows
 * progress and executes that use case. All three callbacks move to the main thread through the
 * executor. Success replaces the current page with the home page. The error path and the
 * completion path re-enable the form, and the error path also shows the exception message.
 */
using System;
using IxveTec.Interactors.Accounts;
using IxveTec.Presenters.Navigation;
using IxveTec.Services.Platform;
using IxveTec.Services.Utils;
using IxveTec.Views.LoginPage;

namespace IxveTec.Presenters.LoginPage.Impl
{
    internal class LoginPagePresenterImpl : ILoginPagePresenter
    {
        private IResolver _resolver = null;
        private IExecutor _executor = null;

        private ILoginPageView View = null;
        private IPageNavigation Navigation = null;
        private AuthenticateUserUseCase AuthenticateUserUseCase = null;

        public LoginPagePresenterImpl(IResolver resolver, IExecutor executor)
        {
            this._resolver = resolver;
            this._executor = executor;
        }

        public ILoginPagePresenter Initialize(ILoginPageView loginPageView, IPageNavigation navigation)
        {
            View = loginPageView;
            Navigation = navigation;
            View.OnSubmit += OnViewSubmit;
            View.OnViewHide += OnViewHide;
            View.OnViewShow += OnViewShow;
            return this;
        }

        private void OnViewShow()
        {
            // The use case is resolved here rather than in Initialize, so after a hide disposes
            // it, the next show gets a new instance; until the first show, the null-conditional
            // Execute makes a submit do nothing.
            AuthenticateUserUseCase = _resolver.Get<AuthenticateUserUseCase>();
            View?.SetProgressVisible(false);
            View?.SetFormEnabled(true);
        }

        private void OnViewHide()
        {
            AuthenticateUserUseCase?.Dispose();
        }

        private void OnViewSubmit(string login, string password)
        {    
            // Progress is shown and the form is disabled before the use case starts, so no second
            // submit can be entered while waiting.
            View?.SetProgressVisible(true);
            View?.SetFormEnabled(false);
            AuthenticateUserUseCase?.Execute(
                new AuthenticateUserUseCase.Params(login, password),
                OnAuthenticateUserUseCaseResult,
                OnAuthenticateUserUseCaseError,
                OnAuthenticateUserUseCaseComplete);
        }

        private void OnAuthenticateUserUseCaseResult(AuthenticateUserUseCase.Result result)
        {
            // The result's contents are not read; any success leads to the home page with no
            // navigation parameters.
            _executor.InvokeInMainThread(() => {
                Navigation?.SetPageTo(NavigationPagesEnum.HomePage, null);
            });
        }

        private void OnAuthenticateUserUseCaseError(Exception error)
        {
            _executor.InvokeInMainThread(() => {
                View?.SetProgressVisible(false);
                View?.SetFormEnabled(true);
                View?.ShowError(error.Message);
            });
        }

        private void OnAuthenticateUserUseCaseComplete()
        {
            _executor.InvokeInMainThread(() => {
                View?.SetProgressVisible(false);
                View?.SetFormEnabled(true);
            });
        }
    }
}
