/*
 * Reports on a background task whether a user is signed in, emitting true when the account manager
 * holds a current user and false otherwise, then completing.
 */
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using IxveTec.Providers;

namespace IxveTec.Interactors.Accounts
{
    class CheckUserAuthenticatedUseCase : BaseUseCase<bool, object>
    {
        IAccountManager AccountManager;

        public CheckUserAuthenticatedUseCase(
            IAccountManager accountManager)
        {
            AccountManager = accountManager;
        }

        protected override IObservable<bool> BuildObservable(object param)
        {
            return Observable.Create<bool>(observer => Task.Run(() =>
            {
                try
                {
                    // Only the presence of CurrentUser is tested; an exception thrown while
                    // reading it goes to OnError instead of a value.
                    observer.OnNext(AccountManager.CurrentUser != null);
                }
                catch (Exception e)
                {
                    observer.OnError(e);
                }
                finally
                {
                    observer.OnCompleted();
                }
            }));
        }
    }
}
