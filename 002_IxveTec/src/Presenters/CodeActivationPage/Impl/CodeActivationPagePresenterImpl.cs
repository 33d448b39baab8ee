/*
 * Handles the code activation page. A submitted code disables the form, shows progress and runs a
 * freshly resolved activation use case. The use case's result and error callbacks are marshalled
 * to the main thread through the executor. There, progress is hidden and either the success
 * message or the failure message is shown. Hiding the page resets the progress state and disposes
 * the use case.
 */
using System;
using IxveTec.Interactors.Licensing;
using IxveTec.Presenters.Navigation;
using IxveTec.Providers;
using IxveTec.Resources;
using IxveTec.Services.Platform;
using IxveTec.Services.Utils;
using IxveTec.Views.CodeActivationPage;

namespace IxveTec.Presenters.CodeActivationPage.Impl
{
    internal class CodeActivationPagePresenterImpl : ICodeActivationPagePresenter, IDisposable
    {
        private IExecutor _executor = null;
        private IResolver _resolver = null;
        private ILog Log = null;

        private ICodeActivationPageView View = null;
        private IPageNavigation Navigation = null;
        private ActivateCodeUseCase ActivateCodeUseCase = null;

        public CodeActivationPagePresenterImpl(IExecutor executor, IResolver resolver, ILog log)
        {
            _executor = executor;
            _resolver = resolver;
            Log = log;
        }

        /// <summary>
        /// Wires the view events and returns this; it must precede Dispose, which removes the same
        /// handlers.
        /// </summary>
        public ICodeActivationPagePresenter Initialize(ICodeActivationPageView view, IPageNavigation navigation)
        {
            View = view;
            Navigation = navigation;
            View.OnViewHide += OnViewHide;
            View.OnViewShow += OnViewShow;
            View.OnSubmit += OnSubmit;
            return this;
        }

        /// <summary>
        /// Keeps the form and the progress indicator in opposite states: true disables input while
        /// progress shows, and false re-enables it.
        /// </summary>
        private void SetProgressVisible(bool value)
        {
            View?.SetFormEnabled(!value);
            View?.SetProgressVisible(value);
        }

        /// <summary>
        /// Logs the exception text but shows the user the fixed failure string, not the exception
        /// message.
        /// </summary>
        private void HandleErrors(Exception e)
        {
            Log.Error(e?.Message);
            View?.ShowError(Strings.CodeActivationPageFailMessage);
        }

        private void OnSubmit(string code)
        {
            SetProgressVisible(true);
            ActivateCodeUseCase?.Dispose();
            ActivateCodeUseCase = _resolver.Get<ActivateCodeUseCase>();
            // The completion callback is empty because both the result path and the error path
            // already hide the progress.
            ActivateCodeUseCase.Execute(code, OnActivateCodeUseCaseResult, OnActivateCodeUseCaseError, () => { });
        }

        private void OnViewShow()
        {
            
        }

        private void OnViewHide()
        {
            SetProgressVisible(false);
            ActivateCodeUseCase?.Dispose();
        }

        /// <summary>
        /// For the user, a false result looks the same as an error: the failure message is shown,
        /// though nothing is logged.
        /// </summary>
        private void OnActivateCodeUseCaseResult(bool result)
        {
            _executor.InvokeInMainThread(() =>
            {
                SetProgressVisible(false);
                if (result)
                {
                    View?.ShowMessage(Strings.CodeActivationPageTitle, Strings.CodeActivationPageSuccessMessage);
                }
                else
                {
                    View?.ShowError(Strings.CodeActivationPageFailMessage);
                }
            });
        }

        private void OnActivateCodeUseCaseError(Exception exception)
        {
            _executor.InvokeInMainThread(() => {
                SetProgressVisible(false);
                HandleErrors(exception);
            });
        }

        public void Dispose()
        {
            ActivateCodeUseCase?.Dispose();
            View.OnViewHide -= OnViewHide;
            View.OnViewShow -= OnViewShow;
            View.OnSubmit -= OnSubmit;
        }
    }

}
