/*
 * Runs the user registration page. When the view shows, it locks the form and asks a resolved use
 * case for a new customer id. When the user submits, it combines the form data with that id and
 * runs a submit use case. Both use cases report back through callbacks, which pass every view
 * update through the executor's InvokeInMainThread. Use cases are resolved fresh for each run and
 * disposed when the view hides. Initialize must run before any view event, because it is what
 * attaches the handlers.
 */
using System;
using System.Linq;
using IxveTec.Exceptions.Common;
using IxveTec.Interactors.Accounts;
using IxveTec.Models.Views.UserRegistrationPage;
using IxveTec.Presenters.Navigation;
using IxveTec.Resources;
using IxveTec.Services.Platform;
using IxveTec.Services.Utils;
using IxveTec.Views.UserRegistrationPage;

namespace IxveTec.Presenters.UserRegistrationPage.Impl
{
    internal class UserRegistrationPagePresenterImpl : IUserRegistrationPagePresenter
    {
        private IExecutor _executor;
        private IResolver _resolver;
        private IUserRegistrationPageView View;
        private IPageNavigation Navigation;

        private GetNewCustomerIdUseCase GetNewCustomerIdUseCase;
        private SubmitUserRegistrationUseCase SubmitUserRegistrationUseCase;

        /// <summary>
        /// Stays -1 until a customer id arrives. If fetching the id fails, a later submit sends -1
        /// as the CustomerId.
        /// </summary>
        private int CustomerId = -1; 

        public UserRegistrationPagePresenterImpl(IExecutor executor, IResolver resolver) 
        {
            _executor = executor;
            _resolver = resolver;
        }

        /// <summary>
        /// Attaches the three view handlers and returns this so the call can be chained after
        /// construction.
        /// </summary>
        public IUserRegistrationPagePresenter Initialize(IUserRegistrationPageView view, IPageNavigation navigation)
        {
            View = view;
            Navigation = navigation;

            View.OnSubmit += OnViewSubmit;
            View.OnViewHide += OnViewHide;
            View.OnViewShow += OnViewShow;

            return this;
        }

        private void OnViewShow()
        {
            // The form stays disabled, with progress shown, until one of the id callbacks
            // re-enables it.
            View?.SetFormEnabled(false);
            View?.SetProgressVisible(true);

            GetNewCustomerIdUseCase = _resolver.Get<GetNewCustomerIdUseCase>();
            // Passes null parameters because fetching an id takes no input. The completion
            // callback does nothing.
            GetNewCustomerIdUseCase.Execute(null, OnReceiveNewCustomerId, OnReceiveNewCustomerIdError, () => { });
        }

        private void OnViewHide()
        {
            // Null-conditional because either use case may never have been resolved, for example
            // when the page hides before any submit.
            GetNewCustomerIdUseCase?.Dispose(); 
            SubmitUserRegistrationUseCase?.Dispose();
        }

        private void OnViewSubmit(UserRegistrationPageViewSubmitModel obj)
        {
            View?.SetFormEnabled(false);
            View?.SetProgressVisible(true);

            // Disposes the previous submit run before resolving a new one, so only the newest
            // instance is held.
            SubmitUserRegistrationUseCase?.Dispose();
            SubmitUserRegistrationUseCase = _resolver.Get<SubmitUserRegistrationUseCase>();

            SubmitUserRegistrationUseCase.Params par = new SubmitUserRegistrationUseCase.Params
            {
                CustomerId = CustomerId,
                Email = obj.Email,
                Login = obj.Login,
                Name = obj.UserName,
                Patronymic = obj.Patronymic,
                Surname = obj.Surname,
                Password = obj.Password,
                PasswordRepeat = obj.PasswordRepeat
            };

            SubmitUserRegistrationUseCase.Execute(par,
                OnSubmitUserRegistrationUseCaseResult,
                OnSubmitUserRegistrationUseCaseError, () => 
                { });

        }



        private void OnReceiveNewCustomerId(int id)
        {
            // The id is stored inside the main-thread action, next to the view update. For
            // example, id 42 is formatted into the label template and then the form unlocks.
            _executor.InvokeInMainThread(()=> {
                CustomerId = id;
                View?.SetCustomerIdFieldText(string.Format(Strings.RegisterPageCustomerIdLabelTemplate, id));

                View?.SetFormEnabled(true);
                View?.SetProgressVisible(false);
            });
        }

        private void OnReceiveNewCustomerIdError(Exception error)
        {
            // The form is unlocked even on failure, so the page stays usable while CustomerId
            // keeps its previous value.
            _executor.InvokeInMainThread(() => 
            { 
                View?.SetFormEnabled(true);
                View?.SetProgressVisible(false);

                View?.ShowError(Strings.RegisterPageReceivingCustomerIdError);
            });
        }

        private void OnSubmitUserRegistrationUseCaseResult(SubmitUserRegistrationUseCase.Result result)
        {
            // Form state is restored before CompleteRegistration so the view is consistent
            // whatever that call does.
            _executor.InvokeInMainThread(() =>
            {
                View?.SetFormEnabled(true);
                View?.SetProgressVisible(false);

                View?.CompleteRegistration();
            });
        }

        private void OnSubmitUserRegistrationUseCaseError(Exception error)
        {
            _executor.InvokeInMainThread(() =>
            {
                View?.SetFormEnabled(true);
                View?.SetProgressVisible(false);

                // Known validation errors map to localized messages. A missing parameter fills the
                // template with the first parameter name, or an empty name if there is none;
                // mismatched passwords get a fixed text; any other error shows its raw Message.
                if (error is IncorrectOperationParametersException)
                {
                    View?.ShowError(string.Format(Strings.RegisterPageErrorFieldCantBeEmptyTemplate, (error as IncorrectOperationParametersException).Parameters?.FirstOrDefault() ?? ""));
                }
                else if(error is IncorrectOperationDifferentPasswordsException)
                {
                    View?.ShowError(Strings.RegisterPageErrorDifferentPasswords);
                }
                else
                {
                    View?.ShowError(error.Message);
                }
            });
        }

    }
}
