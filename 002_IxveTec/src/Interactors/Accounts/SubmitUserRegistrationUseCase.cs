/*
 * Registers a new account by trimming the parameters, checking them and passing them to the
 * account manager, all on a background task. Validation failures and registration errors reach
 * subscribers through OnError. Success emits an empty Result. ValidateParams depends on the
 * trimming step running first, because it reads Length on fields that trimming turns from null
 * into empty strings.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using IxveTec.Exceptions.Common;
using IxveTec.Exceptions.Web;
using IxveTec.Models.Data;
using IxveTec.Providers;
using IxveTec.Resources;

namespace IxveTec.Interactors.Accounts
{
    class SubmitUserRegistrationUseCase : BaseUseCase<SubmitUserRegistrationUseCase.Result, SubmitUserRegistrationUseCase.Params>
    {
        IAccountManager AccountManager;

        public SubmitUserRegistrationUseCase(
            IAccountManager accountManager)
        {
            AccountManager = accountManager;
        }

        /// <summary>
        /// Checks the fields in a fixed order and throws on the first failure, so one problem is
        /// reported at a time; for an empty field the exception carries a list with that field's
        /// localized label. Email and Patronymic may be empty, and CustomerId is not checked.
        /// </summary>
        void ValidateParams(Params param)
        {
            if (param.Login.Length == 0)
            {
                throw new IncorrectOperationParametersException(null, new List<string>() { Strings.RegisterPageUserLogin });
            }
            if (param.Name.Length == 0)
            {
                throw new IncorrectOperationParametersException(null, new List<string>() { Strings.RegisterPageUserName });
            }
            if (param.Surname.Length == 0)
            {
                throw new IncorrectOperationParametersException(null, new List<string>() { Strings.RegisterPageSurname });
            }
            if (param.Password.Length == 0)
            {
                throw new IncorrectOperationParametersException(null, new List<string>() { Strings.RegisterPagePassword });
            }
            // The comparison is made after trimming, so "secret " and "secret" count as equal; a
            // mismatch throws a dedicated exception without a field-label list.
            if (param.PasswordRepeat != param.Password)
            {
                throw new IncorrectOperationDifferentPasswordsException();
            }
        }

        protected override IObservable<Result> BuildObservable(Params param)
        {
            return Observable.Create<Result>(observer => Task.Run(() =>
            {
                try
                {
                    //trim params
                    param.Login = (param.Login ?? "").Trim();
                    // Trimming writes back into the caller's Params object, so the caller sees
                    // trimmed values afterwards; null fields become empty strings.
                    param.Email = (param.Email ?? "").Trim();
                    param.Name = (param.Name ?? "").Trim();
                    param.Surname = (param.Surname ?? "").Trim();
                    param.Patronymic = (param.Patronymic ?? "").Trim();
                    // The password is trimmed too, so leading or trailing spaces typed in it are
                    // dropped before both the repeat check and registration.
                    param.Password = (param.Password ?? "").Trim();
                    param.PasswordRepeat = (param.PasswordRepeat ?? "").Trim();
                    //validate params
                    ValidateParams(param);                  
                    // Reached only after ValidateParams returns; CustomerId is passed as given and
                    // is zero, the int default, if the caller never set it.
                    AccountManager.RegisterUser(
                        param.Login,
                        param.Email,
                        param.Name,
                        param.Surname,
                        param.Patronymic,
                        param.Password,
                        param.CustomerId
                    );
                    observer.OnNext(new Result());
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

        #region models

        /// <summary>
        /// The properties are settable because BuildObservable rewrites the string fields in place.
        /// </summary>
        public class Params
        {
            public string Login { get; set; }
            public string Email { get; set; }
            public string Name { get; set; }
            public string Surname { get; set; }
            public string Patronymic { get; set; }
            public string Password { get; set; }
            public string PasswordRepeat { get; set; }
            public int CustomerId { get; set; }
        }

        public class Result
        {
            public Result()
            {
            }
        }

        #endregion
    }
}
