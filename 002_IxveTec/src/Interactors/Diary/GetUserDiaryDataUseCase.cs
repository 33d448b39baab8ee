/*
 * Loads the signed-in user's diary entries for an optional date range, on a thread-pool task for
 * each subscription. The current user must exist and belong to at least one class. The user's id
 * and email, and the MoodleId of the first class in ClassList, are passed with the two dates to
 * the diary repository, and its list is emitted once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using IxveTec.Exceptions.Accounts;
using IxveTec.Models.Data.Diary;
using IxveTec.Providers;
using IxveTec.Repositories;

namespace IxveTec.Interactors.Diary;

internal class GetUserDiaryDataUseCase : BaseUseCase<List<DiaryListItem>, GetUserDiaryDataUseCase.Params>
{	
    public class Params
    {
        public DateTime? DateFrom {get; set;}
        public DateTime? DateTo {get; set;}
    }

    private IDiaryRepository DiaryRepo;
    private IAccountManager AccountManager;

    public GetUserDiaryDataUseCase(
        IDiaryRepository diaryRepo,
        IAccountManager accountManager
	)
    {
        this.DiaryRepo = diaryRepo;
        this.AccountManager = accountManager;
    }

    protected override IObservable<List<DiaryListItem>> BuildObservable(Params param)
    {
        return Observable.Create<List<DiaryListItem>>(
            (observer) =>
            {
                return System.Threading.Tasks.Task.Run(()=>
                {
                    try
                    {
                        var currentUser = AccountManager.CurrentUser;
                        // A missing user, a null class list or an empty class list all produce
                        // UserNotFoundException through OnError.
                        if (currentUser == null || currentUser.ClassList == null || currentUser.ClassList.Length == 0) throw new UserNotFoundException();

                        string usrEmail = currentUser.Email;
                        var currentClassMoodleId = currentUser.ClassList.FirstOrDefault()?.MoodleId;
                        // DateFrom and DateTo are passed through as given, nulls included, so any
                        // handling of open bounds is left to the repository.
                        observer.OnNext(DiaryRepo.FindByDateRange(currentUser.Id, usrEmail, currentClassMoodleId, param.DateFrom, param.DateTo));
                    }
                    catch (Exception err)
                    {
			            observer.OnError(err);
			        }
			        finally
			        {
			            observer.OnCompleted();
			        } 
                });
            }
        );
    }
}
