/*
 * Runs the user profile page: it loads the profile list when the page is shown and logs the user
 * out on request. While the page is loading or logging out, the form is disabled and progress is
 * shown. Use-case callbacks reach the view only through Executor.InvokeInMainThread, and
 * null-conditional calls skip updates when the view or navigation is absent. Logout ends on the
 * start page whether it succeeds or fails. Hiding the page disposes whichever use cases exist.
 */
using System;
using System.Collections.Generic;
using IxveTec.Views.UserProfilePage;
using IxveTec.Presenters.Navigation;
using IxveTec.Interactors.Accounts;
using IxveTec.Services.Utils;
using IxveTec.Models.Views.UserProfilePage;
using IxveTec.Resources;
using IxveTec.Services.Platform;

namespace IxveTec.Presenters.UserProfilePage.Impl
{
    internal class UserProfilePagePresenterImpl : IUserProfilePagePresenter
    {
        IResolver _resolver;

        IUserProfilePageView View;
        IPageNavigation Navigation;

        GetCurrentUserProfileInfoUseCase GetCurrentUserProfileInfoUseCase;
        LogOutUserUseCase LogOutUserUseCase;

        IExecutor Executor;

        public UserProfilePagePresenterImpl(IResolver resolver, IExecutor executor)
        {
            _resolver = resolver;
            Executor = executor;
        }

        public IUserProfilePagePresenter Initialize(IUserProfilePageView view, IPageNavigation navigation)
        {
            View = view;
            Navigation = navigation;

            View.OnViewHide += OnViewHide;
            View.OnViewShow += OnViewShow;
            View.OnLogOut += OnViewLogOut;

            return this;
        }


        /// <summary>
        /// Any earlier logout use case is disposed before a new one is resolved, so repeated
        /// requests do not leave a previous instance live. Success and error both lead to
        /// OnLogOutUserUseCaseFinished.
        /// </summary>
        void OnViewLogOut()
        {
            View?.SetFormEnabled(false);
            View?.SetProgressVisible(true);

            LogOutUserUseCase?.Dispose();
            LogOutUserUseCase = _resolver.Get<LogOutUserUseCase>();
            LogOutUserUseCase.Execute(null,
                onNext: (r) => OnLogOutUserUseCaseFinished(),
                onError: (e) => OnLogOutUserUseCaseFinished(),
                onComplete: () => { });
        }

        /// <summary>
        /// The form stays disabled until the completion callback re-enables it.
        /// </summary>
        void OnViewShow()
        {
            View?.SetFormEnabled(false);
            View?.SetProgressVisible(true);

            GetCurrentUserProfileInfoUseCase = _resolver.Get<GetCurrentUserProfileInfoUseCase>();
            GetCurrentUserProfileInfoUseCase.Execute(null,
                onNext: OnGetCurrentUserProfileInfoUseCaseResult,
                onError: OnGetCurrentUserProfileInfoUseCaseError,
                onComplete: OnGetCurrentUserProfileInfoUseCaseComplete);
        }

        void OnViewHide()
        {
            GetCurrentUserProfileInfoUseCase?.Dispose();
            LogOutUserUseCase?.Dispose();
        }


        /// <summary>
        /// A null list is shown as an empty list.
        /// </summary>
        void OnGetCurrentUserProfileInfoUseCaseResult(List<UserProfileListItemModel> data)
        {
            Executor.InvokeInMainThread(() =>
            {
                View?.SetListItems(data ?? new List<UserProfileListItemModel>());
            });
        }

        /// <summary>
        /// After an error, the form stays disabled unless the use case also calls its completion
        /// callback.
        /// </summary>
        void OnGetCurrentUserProfileInfoUseCaseError(Exception error)
        {
            Executor.InvokeInMainThread(() =>
            {
                View?.ShowError(Strings.UserProfileReceiveError);
            });
        }

        void OnGetCurrentUserProfileInfoUseCaseComplete()
        {
            Executor.InvokeInMainThread(() =>
            {
                View?.SetFormEnabled(true);
                View?.SetProgressVisible(false);
            });
        }

        /// <summary>
        /// Navigation goes to StartPage, whose presenter checks authentication again.
        /// </summary>
        void OnLogOutUserUseCaseFinished()
        {
            Executor.InvokeInMainThread(() =>
            {
                Navigation?.SetPageTo(NavigationPagesEnum.StartPage, null);
            });
        }
    }
}
