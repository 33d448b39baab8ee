/*
 * Signs a user in on a background task by passing the login and password to the account manager,
 * and reports the outcome as an observable. BuildObservable emits one empty Result when the
 * account manager call returns. It emits an error instead when the login is blank or the call
 * throws.
 */
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using IxveTec.Exceptions.Common;
using IxveTec.Exceptions.Web;
using IxveTec.Models.Data;
using IxveTec.Providers;
using IxveTec.Resources;

namespace IxveTec.Interactors.Accounts
{
    public class AuthenticateUserUseCase : BaseUseCase<AuthenticateUserUseCase.Result, AuthenticateUserUseCase.Params>
    {
        IAccountManager AccountManager;

        public AuthenticateUserUseCase(
            IAccountManager accountManager)
        {
            AccountManager = accountManager;
        }

        protected override IObservable<Result> BuildObservable(Params param)
        {
            return Observable.Create<Result>(observer => Task.Run(() =>
            {
                try
                {
                    // A null, empty or whitespace-only login such as "  " is rejected before the
                    // account manager is called; the password gets no such check here.
                    if (param.Login == null || param.Login.Trim().Length == 0)
                    {
                        throw new IncorrectOperationParametersException("Логин не может быть пустым");
                    }
                    AccountManager.AuthentificateUser(param.Login, param.Password);
                    observer.OnNext(new Result());
                }
                catch (Exception e)
                {
                    observer.OnError(e);
                }
                finally
                {
                    // OnCompleted runs in finally even after OnError; the observer that
                    // Observable.Create hands in ignores notifications after the first terminal
                    // one, so subscribers see either OnNext then completion or a single error.
                    observer.OnCompleted();
                }
            }));
        }

        #region models

        public class Params
        {
            public String Login { get; private set; }
            public String Password { get; private set; }

            public Params(string login, string password)
            {
                Login = login;
                Password = password;
            }
        }

        public class Result
        {

        }

        #endregion

    }

}
