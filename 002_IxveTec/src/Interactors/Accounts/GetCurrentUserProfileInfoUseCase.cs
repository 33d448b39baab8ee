/*
 * Builds the rows of a user profile view from the account manager's current user on a background
 * task and emits them as one list. Each row pairs a fixed key, a localized label from Strings and
 * the value as text. Any missing value becomes an empty string. When no user is signed in, the
 * list is emitted empty rather than as an error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using IxveTec.Providers;
using IxveTec.Resources;
using IxveTec.Models.Data;
using IxveTec.Models.Views.UserProfilePage;


namespace IxveTec.Interactors.Accounts
{
    class GetCurrentUserProfileInfoUseCase : BaseUseCase<List<UserProfileListItemModel>, object>
    {
        IAccountManager AccountManager;

        public GetCurrentUserProfileInfoUseCase(
            IAccountManager accountManager)
        {
            AccountManager = accountManager;
        }

        protected override IObservable<List<UserProfileListItemModel>> BuildObservable(object param)
        {
            return Observable.Create<List<UserProfileListItemModel>>(observer => Task.Run(() =>
            {
                try
                {
                    var result = new List<UserProfileListItemModel>();
                    if (AccountManager.CurrentUser != null) {
                        // Only the first school in SchoolList is used; a null or empty list leaves
                        // school null, and the school row then shows an empty value.
                        var school = AccountManager.CurrentUser.SchoolList?.FirstOrDefault();
                        // The class is the first one whose SchoolId matches the chosen school's
                        // Id; with no school the Id falls back to an empty string, so only a class
                        // whose SchoolId is empty can match.
                        var schoolClass = AccountManager.CurrentUser.ClassList?.Where(x => x.SchoolId == (school?.Id ?? "")).FirstOrDefault();
                        // Rows are added in a fixed order, customer id first and class last, and
                        // the emitted list keeps that order; a null CustomerId gives an empty
                        // value instead of text from ToString.
                        result.Add(new UserProfileListItemModel(
                            "customerId",
                            Strings.CommonCustomerId,
                            AccountManager.CurrentUser.CustomerId?.ToString() ?? ""
                        ));
                        result.Add(new UserProfileListItemModel(
                            "login",
                            Strings.UserProfileLogin,
                            AccountManager.CurrentUser.UserLogin ?? ""
                        ));
                        result.Add(new UserProfileListItemModel(
                            "email",
                            Strings.UserProfileEmail,
                            AccountManager.CurrentUser.Email ?? ""
                        ));
                        result.Add(new UserProfileListItemModel(
                            "surname",
                            Strings.UserProfileSurname,
                            AccountManager.CurrentUser.Surname ?? ""
                        ));
                        result.Add(new UserProfileListItemModel(
                            "name",
                            Strings.UserProfileName,
                            AccountManager.CurrentUser.UserName ?? ""
                        ));
                        result.Add(new UserProfileListItemModel(
                            "patronymic",
                            Strings.UserProfilePatronymic,
                            AccountManager.CurrentUser.Patronymic ?? ""
                        ));
                        result.Add(new UserProfileListItemModel(
                            "school",
                            Strings.UserProfileSchool,
                            school?.Name ?? ""
                        ));
                        result.Add(new UserProfileListItemModel(
                            "schoolClass",
                            Strings.UserProfileSchoolClass,
                            schoolClass?.Name ?? ""
                        ));                    
                    }
                    // The list is emitted even when empty, so unless building it throws,
                    // subscribers get exactly one list before completion.
                    observer.OnNext(result);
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
