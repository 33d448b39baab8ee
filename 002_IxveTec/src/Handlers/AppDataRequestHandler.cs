/*
 * Wraps account, school, bookmark, diary and code-activation calls in callback-style operations,
 * each started through BeginTask so the work runs on a background task tied to a cancellation
 * token. Results and errors reach the caller only through the supplied callback, which is invoked
 * from that background task, not from the caller's thread. Most operations check the token after
 * the blocking call; when a cancellation has been requested by then, the
 * OperationCanceledException is swallowed and the callback is never invoked, even though the
 * remote call already took effect. The diary operation also stores what it fetches in the
 * database, falls back to that stored copy when fetching or storing fails, and then filters the
 * items before returning them.
 */
using IxveTec.Models.Data;
using IxveTec.Models.Data.Diary;
using IxveTec.Models.Web;
using IxveTec.Providers;
using IxveTec.Providers.Database;
using IxveTec.Utils;
using IxveTec.Web;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxveTec.Handlers
{
    [Obsolete("Механизм устарел и замещен на взаимодействие через репозитории и UseCases")]
    public class AppDataRequestHandler : BasicAsyncHandler, IDataRequestHandler
    {
        private ILog Log;
        private IAppDatabase DatabaseProvider;
        private IWebApiMoodle WebApiProvider;
        private IWebApi NormeviaWebServiceProvider;
        private IAccountManager AccountManager;
        private IWebDataProvider WebDataProvider;
        private IFileSystemStorage FileSystemStorage;
        private IBookDownloader BookDownloader;
        private IBookStorage BookStorage;

        public AppDataRequestHandler(
            ILog log,
            IAppDatabase appDatabase,
            IWebApiMoodle webApi,
            IAccountManager accountManager,
            IWebDataProvider webDataProvider,
            IFileSystemStorage fileSystemStorage,
            IBookDownloader bookDownloader,
            IBookStorage bookStorage,
            IWebApi normeviaWebServiceProvider)
        {
            Log = log;
            this.DatabaseProvider = appDatabase;
            this.WebApiProvider = webApi;
            this.AccountManager = accountManager;
            this.WebDataProvider = webDataProvider;
            this.FileSystemStorage = fileSystemStorage;
            this.BookDownloader = bookDownloader;
            this.BookStorage = bookStorage;
            this.NormeviaWebServiceProvider = normeviaWebServiceProvider;
        }

        /// <summary>
        /// Passes null to onComplete on success and the thrown exception on failure; if tasks are
        /// cancelled after AuthentificateUser returns, the token check throws and the callback is
        /// skipped.
        /// </summary>
        public void BeginAuthentification(string login, string pwd, Action<Exception> onComplete)
        {
            this.BeginTask(t =>
            {
                try
                {
                    this.AccountManager.AuthentificateUser(login, pwd);
                    // Checked only after the blocking call, so cancellation cannot interrupt the
                    // request itself, only suppress the callback.
                    t.ThrowIfCancellationRequested();

                    onComplete?.Invoke(null);
                }
                catch (OperationCanceledException) { }
                catch (Exception ex)
                {
                    onComplete?.Invoke(ex);
                }
            });
        }

        /// <summary>
        /// Same success/exception callback contract as BeginAuthentification, with the registration
        /// fields forwarded unchanged to the account manager.
        /// </summary>
        public void BeginRegisterUser(string login, string email, string name, string surname, string patronymic, string pass, int customerId, Action<Exception> onComplete)
        {
            this.BeginTask(t =>
            {
                try
                {
                    this.AccountManager.RegisterUser(login, email, name, surname, patronymic, pass, customerId);
                    t.ThrowIfCancellationRequested();

                    onComplete?.Invoke(null);
                }
                catch (OperationCanceledException) { }
                catch (Exception ex)
                {
                    onComplete?.Invoke(ex);
                }
            });
        }

        /// <summary>
        /// Forwards the class, school and tariff ids to the account manager; the callback receives
        /// null or the exception.
        /// </summary>
        public void BeginUpdateUser(string userEmail, string classId, string schoolId, string tarifId, Action<Exception> onComplete)
        {
            this.BeginTask(t =>
            {
                try
                {
                    this.AccountManager.UpdateUser(userEmail, classId, schoolId, tarifId);
                    t.ThrowIfCancellationRequested();

                    onComplete?.Invoke(null);
                }
                catch (OperationCanceledException) { }
                catch (Exception ex)
                {
                    onComplete?.Invoke(ex);
                }
            });
        }

        /// <summary>
        /// Clears the current user; there is no cancellation check here, and the callback takes no
        /// arguments, so it is invoked the same way whether or not clearing succeeded.
        /// </summary>
        public void BeginLogoutUser(Action onComplete)
        {
            this.BeginTask(t =>
            {
                try
                {
                    this.AccountManager.CurrentUser = null;
                    onComplete?.Invoke();
                }
                catch (OperationCanceledException) { }
                catch (Exception)
                {
                    onComplete?.Invoke();
                }
            });
        }

        /// <summary>
        /// Reports the boolean returned by RefreshUserInfo; any exception is turned into false, so
        /// callers cannot tell a failed refresh from a thrown error.
        /// </summary>
        public void BeginRefreshUserInfo(Action<bool> onComplete)
        {
            this.BeginTask(t =>
            {
                try
                {
                    var success = this.AccountManager.RefreshUserInfo();

                    onComplete?.Invoke(success);
                }
                catch (OperationCanceledException) { }
                catch (Exception)
                {
                    onComplete?.Invoke(false);
                }
            });
        }

        /// <summary>
        /// Converts each web school item with SchoolListItemModel.CreateFromWebModel; on failure
        /// the callback gets a null array plus the exception.
        /// </summary>
        public void BeginGetSchoolList(Action<SchoolListItemModel[], Exception> onComplete)
        {
            this.BeginTask(t =>
            {
                try
                {
                    var res = WebApiProvider.GetSchoolList()
                        .Select(item => SchoolListItemModel.CreateFromWebModel(item))
                        .ToArray();
                    t.ThrowIfCancellationRequested();

                    onComplete?.Invoke(res, null);
                }
                catch (OperationCanceledException) { }
                catch (Exception ex)
                {
                    onComplete?.Invoke(null, ex);
                }
            });
        }

        /// <summary>
        /// Makes two sequential requests for the same school; if either one fails, both lists are
        /// passed as null together with the exception.
        /// </summary>
        public void BeginGetSchoolInfo(string schoolId, Action<ClassListItemModel[], TarifListItemModel[], Exception> onComplete)
        {
            this.BeginTask(t =>
            {
                try
                {
                    var classList = WebApiProvider.GetClassList(schoolId)
                        .Select(item => ClassListItemModel.CreateFromWebModel(item))
                        .ToArray();

                    var tarifList = WebApiProvider.GetTarifList(schoolId)
                        .Select(item => TarifListItemModel.CreateFromWebModel(item))
                        .ToArray();

                    t.ThrowIfCancellationRequested();

                    onComplete?.Invoke(classList, tarifList, null);
                }
                catch (OperationCanceledException) { }
                catch (Exception ex)
                {
                    onComplete?.Invoke(null, null, ex);
                }
            });
        }

        public void BeginGetBookmarksList(string courseId, Action<List<BookmarkCollectionItem>> OnComplete)
        {
            this.BeginTask(t =>
            {
                try
                {
                    // With no signed-in user an empty string is used as the user id instead of
                    // failing.
                    var userId = this.AccountManager.CurrentUser == null ? "" : this.AccountManager.CurrentUser.Id;
                    var res = this.BookStorage.GetBookmarksList(courseId, userId);
                    t.ThrowIfCancellationRequested();

                    OnComplete?.Invoke(res);
                }
                catch (OperationCanceledException) { }
                catch (Exception ex)
                {
                    // Errors are only logged; the callback then receives null, which is the only
                    // failure signal for callers.
                    Log.Error("BeginGetBookmarksList", ex.Message);
                    OnComplete?.Invoke(null);
                }
            });
        }

        /// <summary>
        /// The callback is invoked after both success and failure; a failed deletion is visible
        /// only in the log.
        /// </summary>
        public void BeginDeleteBookmark(string entryId, Action OnComplete)
        {
            this.BeginTask(t =>
            {
                try
                {
                    this.BookStorage.DeleteBookmark(entryId);
                    t.ThrowIfCancellationRequested();

                    OnComplete?.Invoke();
                }
                catch (OperationCanceledException) { }
                catch (Exception ex)
                {
                    Log.Error("BeginDeleteBookmark", ex.Message);
                    OnComplete?.Invoke();
                }
            });
        }

        /// <summary>
        /// Runs synchronously on the caller's thread, unlike the Begin methods. An available course
        /// is appended when absent or has its AddedOn timestamp refreshed when present; an
        /// unavailable course is removed if found. The result is assigned back to UserPersonalData
        /// in every branch, including when nothing changed.
        /// </summary>
        public void SetBookAvailabilityInBriefcase(string courseId, bool isAvailable)
        {
            var userPersonalData = this.AccountManager.UserPersonalData ?? new UserPersonalData();

            var idx = userPersonalData.BriefcaseCourseList.FindIndex(x => x.CourseId == courseId);

            if (isAvailable)
            {
                if (idx < 0)
                {
                    userPersonalData.BriefcaseCourseList.Add(new BriefcaseCourseListItem(courseId));
                }
                else
                {
                    userPersonalData.BriefcaseCourseList[idx].AddedOn = DateTime.Now;
                }
            }
            else if (idx >= 0)
            {
                userPersonalData.BriefcaseCourseList.RemoveAt(idx);
            }

            this.AccountManager.UserPersonalData = userPersonalData;
        }

        public void BeginGetDiaryData(DateTime? dateFrom, DateTime? dateTo, Action<DiaryModel> OnComplete)
        {
            this.BeginTask(t =>
            {
                try
                {
                    DiaryModel result = null;
                    var user = AccountManager.CurrentUser;
                    // Needs a signed-in user with at least one class; otherwise the thrown
                    // exception is logged by the outer catch and the callback receives null.
                    if ((user == null) || (user.ClassList == null) || (user.ClassList.Length == 0))
                    {
                        throw new Exception("Невозможно получить данные пользователя");
                    }

                    // Start of the school year: before September the year is decremented, so in
                    // March this gives 1 September of the previous year, while from September
                    // onward it gives 1 September of the current year.
                    var beginDate = new DateTime(DateTime.Now.Year - (DateTime.Now.Month < 9 ? 1 : 0), 9, 1);
                    dateFrom = dateFrom ?? DateTimeHelper.GetBeginingOfWeek();
                    dateTo = dateTo ?? DateTimeHelper.GetEndOfWeek();

                    // Read before the web request so its Id can be passed when storing the new
                    // result and its data can serve as the fallback.
                    var unparsedData = DatabaseProvider.GetDataFromCollection<DiaryModel>()
                        .Where(x => x.Data.UserId == user.Id)
                        .FirstOrDefault();

                    try
                    {
                        result = new DiaryModel();
                        result.UserId = AccountManager.CurrentUser.Id;

                        // Only the first class is used; its MoodleId becomes null when that entry
                        // is null.
                        var classId = user.ClassList.FirstOrDefault()?.MoodleId;
                        var response = WebApiProvider.GetDiaryData(user.Email, classId);
                        // Each element of response.Data is one day, and day i is dated beginDate
                        // plus i days. Every day first gets a marker item carrying only the date
                        // at midnight and no CourseId, followed by one item per lesson.
                        for (int i = 0; i < response.Data.Count; i++)
                        {
                            var dayList = response.Data[i];
                            result.DiaryItems.Add(new DiaryListItem() { Date = beginDate });

                            for (int j = 0; j < dayList.Length; j++)
                            {
                                var lesson = dayList[j];

                                var taskList = new List<DiaryTaskListItem>();
                                if (lesson.Doms != null)
                                {
                                    foreach (var task in lesson.Doms)
                                    {
                                        if (task == null)
                                        {
                                            continue;
                                        }

                                        // Normalised so the Length checks in the Name formatting
                                        // below cannot hit null.
                                        task.QuizName = task.QuizName ?? "";

                                        // Mark gets a percent sign unless the grade is null, blank
                                        // or "0": "85" becomes "85%", while "0" stays "0". Name
                                        // adds the quiz name in brackets only when it is
                                        // non-empty, for example "Essay (Quiz 1)".
                                        taskList.Add(new DiaryTaskListItem()
                                        {
                                            Id = task.TestId,
                                            Mark = $"{task.Grade}{((task.Grade == null) || (task.Grade.Trim().Length == 0) || (task.Grade.Trim() == "0") ? "" : "%")}",
                                            Name = $"{task.Name} {(task.QuizName.Length > 0 ? "(" : "")}{task.QuizName}{(task.QuizName.Length > 0 ? ")" : "")}",
                                            ContentFileId = UriHelper.GetContentPathFromOEBPSUrl(task.FileUrl) ?? "",
                                            EpubId = UriHelper.GetParameter(task.Url, "eid") ?? ""
                                        });
                                    }
                                }

                                // Lessons on a day are timestamped by position, with hour 10 + j:
                                // with beginDate on 1 September, day i = 3 and lesson j = 2 give 4
                                // September at 12:00.
                                result.DiaryItems.Add(new DiaryListItem()
                                {
                                    Date = new DateTime(beginDate.Year, beginDate.Month, beginDate.Day, j + 10, 0, 0),
                                    SubjectName = lesson.DisciplineName,
                                    LessonMark = $"{lesson.Mark}",
                                    Comment = lesson.Comment,
                                    CourseId = lesson.CourseId,
                                    TaskList = taskList
                                });
                            }

                            // Advanced once per day entry, even when the day has no lessons, so
                            // later days keep their calendar position.
                            beginDate = beginDate.AddDays(1);
                        }

                        result.UserName = $"{AccountManager.CurrentUser.Surname} {AccountManager.CurrentUser.UserName}";

                        // If any step of this inner block throws, including the store, the freshly
                        // built result is discarded in favour of the cached copy, which is null
                        // when nothing was cached.
                        DatabaseProvider.StoreDataToCollection(unparsedData?.Id, result);
                    }
                    catch (Exception ex)
                    {
                        Log.Error("BeginGetDiaryData", ex.Message);
                        result = unparsedData?.Data;
                    }

                    // удаление заданий
                    if (result != null)
                    {
                        // удаление курсов, у которых нет курса id
                        for (int i = 0; i < result.DiaryItems.Count; i++)
                        {
                            // After every removal, i is reset to -1 so the scan restarts from the
                            // beginning of the list.
                            var item = result.DiaryItems[i];
                            // Removes items whose CourseId is "false", compared after trimming and
                            // ignoring case.
                            if ((item.CourseId != null) && (item.CourseId.ToLower().Trim() == "false"))
                            {
                                result.DiaryItems.RemoveAt(i);
                                i = -1;
                            }
                        }

                        // удаление дубликатов заданий (которые без id курса)
                        for (int i = 0; i < result.DiaryItems.Count - 1; i++)
                        {
                            // When two adjacent items both lack a CourseId, the earlier one is
                            // dropped. A day without lessons therefore loses its marker to the
                            // next day's marker: [Mon marker, Tue marker, lesson] becomes [Tue
                            // marker, lesson].
                            if ((result.DiaryItems[i].CourseId == null) && (result.DiaryItems[i + 1].CourseId == null))
                            {
                                result.DiaryItems.RemoveAt(i);
                                i = -1;
                            }
                        }

                        // удаление задний, не попавших в выбранный диапазон недели
                        for (int i = 0; i < result.DiaryItems.Count; i++)
                        {
                            // Keeps items whose date lies inclusively between dateFrom and dateTo;
                            // markers sit at midnight and lessons at 10:00 or later on the same
                            // day.
                            if ((result.DiaryItems[i].Date >= dateFrom) && (result.DiaryItems[i].Date <= dateTo))
                            {
                                continue;
                            }

                            result.DiaryItems.RemoveAt(i);
                            i = -1;
                        }
                    }

                    // The callback receives the filtered diary, or null when neither fresh nor
                    // cached data was available.
                    OnComplete?.Invoke(result);
                }
                catch (OperationCanceledException) { }
                catch (Exception ex)
                {
                    Log.Error("BeginGetDiaryData", ex.Message);
                    OnComplete?.Invoke(null);
                }
            });
        }

        /// <summary>
        /// The activation error is both logged and passed to the callback; null signals success.
        /// </summary>
        public void BeginActivateCode(string code, Action<Exception> OnComplete)
        {
            this.BeginTask(t =>
            {
                try
                {
                    NormeviaWebServiceProvider.ActivateCode(code);

                    t.ThrowIfCancellationRequested();
                    OnComplete?.Invoke(null);
                }
                catch (OperationCanceledException) { }
                catch (Exception ex)
                {
                    Log.Error("BeginActivateCode", ex.Message);
                    OnComplete?.Invoke(ex);
                }
            });
        }

        /// <summary>
        /// On failure the callback receives -1 as the id together with the exception.
        /// </summary>
        public void BeginCreateCustomerId(Action<int, Exception> OnComplete)
        {
            this.BeginTask(t =>
            {
                try
                {
                    var res = NormeviaWebServiceProvider.CreateCustomerId();

                    t.ThrowIfCancellationRequested();
                    OnComplete?.Invoke(res, null);
                }
                catch (OperationCanceledException) { }
                catch (Exception ex)
                {
                    Log.Error("BeginCreateCustomerId", ex.Message);
                    OnComplete?.Invoke(-1, ex);
                }
            });
        }
    }
}
