/*
 * Builds a user's diary list from the Moodle diary data and caches the built model in the app
 * database per user. When the fetch or conversion fails, it falls back to that cached copy. Each
 * row of the web data is treated as one day counted from the start of the school year, and yields
 * a day-marker item with no course id followed by one item per lesson. FindByDateRange reuses
 * GetAll and trims the list to a date window, by default the current week.
 */
using IxveTec.Exceptions.Web;
using IxveTec.Models.Data.Diary;
using IxveTec.Models.Web;
using IxveTec.Providers;
using IxveTec.Providers.Database;
using IxveTec.Utils;
using IxveTec.Web;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxveTec.Repositories.Impl
{
    internal class DiaryRepositoryImpl : IDiaryRepository
    {
        private ILog Log;
        private IWebApiMoodle MoodleApi;
        private IAppDatabase AppDatabase;

        public DiaryRepositoryImpl (ILog log, IWebApiMoodle moodleApi, IAppDatabase appDatabase)
        {
            Log = log;
            MoodleApi = moodleApi;
            AppDatabase = appDatabase;
        }

        public List<DiaryListItem> GetAll(string userId, string userEmail, string classId)
        {
            DiaryModel model_db = null;
            try
            {
                // School-year start: September 1 of this year from September on, and of the
                // previous year before that. For example, a call in March gives September 1 of
                // last year. Each outer row then moves it forward by one day.
                DateTime weekBegin = new DateTime(DateTime.Now.Year - (DateTime.Now.Month < 9 ? 1 : 0), 9, 1);

                var localData = AppDatabase.GetDataFromCollection<DiaryModel>().Where(x => x.Data.UserId == userId).FirstOrDefault();

                try
                {
                    // A fresh model is built on every call. The cached entry is only read here,
                    // and it is replaced after a successful fetch.
                    model_db = new DiaryModel();
                    model_db.UserId = userId;
                    var data = MoodleApi.GetDiaryData(userEmail, classId);
                    for (int i = 0; i < data.Data.Count; i++)
                    {
                        var item = data.Data[i];
                        // Day marker with no CourseId and a midnight time; the cleanup below
                        // relies on it.
                        model_db.DiaryItems.Add(new DiaryListItem { Date = weekBegin });
                        for (int j = 0; j < item.Length; j++)
                        {
                            var subitem = item[j];

                            List<DiaryTaskListItem> taskList = new List<DiaryTaskListItem>();
                            if (subitem.Doms != null)
                            {
                                for (int k = 0; k < subitem.Doms.Length; k++)
                                {
                                    var domsItem = subitem.Doms[k];
                                    if (domsItem != null)
                                    {
                                        domsItem.QuizName = domsItem.QuizName ?? "";
                                        // A grade of 85 gives the Mark 85%, while a null, blank or
                                        // 0 grade gets no percent sign. Name becomes Name (Quiz),
                                        // or the name followed by a space when the quiz name is
                                        // empty.
                                        taskList.Add(new DiaryTaskListItem
                                        {
                                            Id = domsItem.TestId,
                                            Mark = string.Format("{0}{1}", domsItem.Grade,
                                            domsItem.Grade == null || domsItem.Grade.Trim().Length == 0 || (domsItem.Grade.Trim() == "0") ? "" : "%"),
                                            Name = string.Format("{0} {2}{1}{3}", domsItem.Name, domsItem.QuizName,
                                            domsItem.QuizName.Length > 0 ? "(" : "",
                                            domsItem.QuizName.Length > 0 ? ")" : ""),
                                            ContentFileId = UriHelper.GetContentPathFromOEBPSUrl(domsItem.FileUrl) ?? "",
                                            EpubId = UriHelper.GetParameter(domsItem.Url, "eid") ?? ""
                                        });
                                    }
                                }
                            }

                            // Lesson j of the day is stamped at hour j + 10, so the first lesson
                            // falls at 10:00, after its day marker at 00:00.
                            model_db.DiaryItems.Add(new DiaryListItem
                            {
                                Date = new DateTime(weekBegin.Year, weekBegin.Month, weekBegin.Day, j + 10, 0, 0),
                                SubjectName = subitem.DisciplineName,
                                LessonMark = $"{subitem.Mark}",
                                Comment = subitem.Comment,
                                CourseId = subitem.CourseId,
                                TaskList = taskList
                            });
                        }
                        weekBegin = weekBegin.AddDays(1);
                    }
                    AppDatabase.StoreDataToCollection(localData?.Id, model_db);
                }
                catch (Exception ex)
                {
                    Log.Error(GetType().Name, ex.Message);
                    // On failure the last cached model is used, or null when the user has none,
                    // which makes GetAll return null.
                    model_db = localData?.Data;
                }

                if (model_db != null)
                {
                    //clear duplicates
                    for (int i = 0; i < model_db.DiaryItems.Count; i++)
                    {
                        // Entries whose CourseId reads false, ignoring case and surrounding
                        // spaces, are removed. Setting i to -1 restarts the scan from the start
                        // after each removal.
                        var item = model_db.DiaryItems[i];
                        if (item.CourseId != null && item.CourseId.ToLower().Trim() == "false")
                        {
                            model_db.DiaryItems.RemoveAt(i);
                            i = -1;
                        }
                    }

                    for (int i = 0; i < model_db.DiaryItems.Count - 1; i++)
                    {
                        // When two adjacent items both lack a CourseId, such as a day marker
                        // directly followed by the next day's marker, the first one is removed and
                        // the scan restarts.
                        if (model_db.DiaryItems[i].CourseId == null && model_db.DiaryItems[i + 1].CourseId == null)
                        {
                            model_db.DiaryItems.RemoveAt(i);
                            i = -1;
                        }
                    }
                }
                
                return model_db?.DiaryItems;
            }
            catch(Exception ex)
            {
                Log.Error(GetType().Name, ex.Message);
                throw ex;
            }
        }

        public List<DiaryListItem> FindByDateRange(string userId, string userEmail, string classId, DateTime? dateFrom, DateTime? dateTo)
        {
            // Missing bounds default to the start and end of the current week, taken from
            // DateTimeHelper.
            dateFrom = dateFrom ?? DateTimeHelper.GetBeginingOfWeek();
            dateTo = dateTo ?? DateTimeHelper.GetEndOfWeek();
             
            var model = GetAll(userId, userEmail, classId);
            
            if (model == null)
            {
                return null;
            }

            for (int i = 0; i < model.Count; i++)
            {
                // Items outside the inclusive window are removed from the list that GetAll
                // returned, and the scan restarts after each removal.
                if ((dateFrom != null && model[i].Date < dateFrom) || (dateTo != null && model[i].Date > dateTo))
                {
                    model.RemoveAt(i);
                    i = -1;
                }
            }
            return model;
        }
    }
}
