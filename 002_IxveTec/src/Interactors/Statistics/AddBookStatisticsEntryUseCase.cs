/*
 * Builds one statistics record, either a task result or a course page view, and stamps it with the
 * signed-in user's email and login. It then queues the record in the statistics handler and asks
 * the handler to dispatch its queue at once. Callers create parameters only through Param.AsTask
 * or Param.AsPageView, each of which sets the fields for its kind. The work runs on a thread-pool
 * task for each subscription; the sequence completes with no value on success, and with OnError if
 * no user is signed in or any step throws.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using IxveTec.Configuration;
using IxveTec.Exceptions.Web;
using IxveTec.Handlers;
using IxveTec.Models.Data.Statistics;
using IxveTec.Providers;

namespace IxveTec.Interactors.Statistics
{
    /// <summary>
    /// Класс, реализующий добывление записи о статистике в хранение
    /// </summary>
    public class AddBookStatisticsEntryUseCase: BaseUseCase<object, AddBookStatisticsEntryUseCase.Param>
    {

        /// <summary>
        /// Параметры вызова сценария бизнес-логики
        /// </summary>
        public class Param
        {
            public enum StatType{
                task, //Результат решения задания
                pageView //Просмотр страницы электронного курса
            }

            /// <summary>
            /// Тип событий для занесения статистики
            /// </summary>
            public StatType Type {get; private set;}

            /// <summary>
            /// Идентификатор задания. Только для Type==StatType.task
            /// </summary>
            public string TaskId {get; private set;}

            /// <summary>
            /// Результат решения задания. Только для Type==StatType.task
            /// </summary>
            public string Result {get; private set;}

            /// <summary>
            /// Ид курса. Только для Type==StatType.task
            /// </summary>
            public string CourseId {get; private set;}

            /// <summary>
            /// Является ли результат в процентах? Только для Type==StatType.task
            /// </summary>
            public bool IsPercent {get; private set;}

            /// <summary>
            /// Измеряемый просмотр страницы. Только для Type==StatType.pageView
            /// </summary>
            public string EpubId {get; private set;}

            /// <summary>
            /// The constructor is private so that Type always matches the fields filled in by one
            /// of the two factories.
            /// </summary>
            private Param()
            { }

            /// <summary>
            /// Leaves EpubId null; only the task fields are set.
            /// </summary>
            public static Param AsTask(string taskId, string result, string courseId, bool isPercent)
            {
                return new Param
                {
                    Type = StatType.task,
                    TaskId = taskId, 
                    Result = result, 
                    CourseId = courseId,
                    IsPercent = isPercent 
                };
            }
            /// <summary>
            /// Leaves the task fields null and IsPercent false.
            /// </summary>
            public static Param AsPageView(string epubId)
            {
                return new Param
                {
                    Type = StatType.pageView,
                    EpubId = epubId
                };
            }

        }

        private ILog Log;
        private IAppConfiguration AppConfig;        
        private IStatisticsHandler StatisticsHandler;
        private IAccountManager AccountManager;

        public AddBookStatisticsEntryUseCase(
             ILog log, 
             IAppConfiguration appConfig,
             IStatisticsHandler statisticsHandler,
             IAccountManager accountManager
        ){
            this.Log = log;
            this.AppConfig = appConfig;
            this.StatisticsHandler = statisticsHandler;
            this.AccountManager = accountManager;
        }

        /// <summary>
        /// Reads CurrentUser without a null check; BuildObservable verifies the user before
        /// reaching this. A null email becomes an empty string.
        /// </summary>
        private string UserEmail => AccountManager.CurrentUser.Email ?? "";
        
        private string UserLogin => AccountManager.CurrentUser.UserLogin ?? "";

        /// <summary>
        /// Null-safe at every step: no user, no class list or an empty list gives an empty string;
        /// otherwise it returns the first class's MoodleId.
        /// </summary>
        private string UserDefaultClassId => AccountManager.CurrentUser?.ClassList?.FirstOrDefault()?.MoodleId ?? "";

        protected override IObservable<object> BuildObservable(AddBookStatisticsEntryUseCase.Param param)
        {
            return Observable.Create<object>(
                (observer) =>
                {
                    return System.Threading.Tasks.Task.Run(()=>
                    {
                        try
                        {
                            // Проверка авторизации пользователя для отсылки статистики.
                            if (AccountManager.CurrentUser == null) throw new UserAuthorizationException();

                            // Stays null for a Type outside the two cases. In that case nothing is
                            // queued, and the sequence still completes normally.
                            BaseStatisticsEntry entry = null;
                            switch (param.Type) 
                            {
                                case AddBookStatisticsEntryUseCase.Param.StatType.task:
                                    // TaskId and Result fall back to empty strings, while CourseId
                                    // is passed as is and may be null.
                                    entry = new UserTaskStaticstics{
                                        Type = BaseStatisticsEntry.TYPE_USER_TASK_RESULT, //для taskresults
                                        TaskId = param.TaskId ?? "", 
                                        Result = param.Result ?? "", 
                                        UserClassId = UserDefaultClassId,
                                        CourseId = param.CourseId, 
                                        IsResultInPercent = param.IsPercent
                                    };
                                    break;

                                case AddBookStatisticsEntryUseCase.Param.StatType.pageView:
                                    entry = new CoursePageViewStatistics{
                                        EpubId = param.EpubId ?? ""
                                    };
                                    break;
                                    
                            }
                            if (entry!=null )
                            {
                                entry.Email = this.UserEmail;
                                entry.Login = this.UserLogin;
                                // The entry is queued first and the handler's queue is then
                                // processed right away; if either call throws, the sequence ends
                                // with OnError.
                                this.StatisticsHandler.AddStatisticsEntry(entry);
                                this.StatisticsHandler.DispatchStatistics();
                            }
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
}
