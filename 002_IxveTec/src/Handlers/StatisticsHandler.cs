/*
 * Stores statistics entries in the app database collection and later sends them to the web API.
 * DispatchStatistics sends task results first, then page views, and removes each entry only after
 * its send succeeds. A failed send leaves the entry for the next dispatch, and a lost connection
 * stops the current loop early.
 */
using System;

using IxveTec.Utils;
using IxveTec.Web;
using IxveTec.Models.Data.Statistics;
using IxveTec.Providers;

using IxveTec.Providers.Database;

namespace IxveTec.Handlers
{
    public class StatisticsHandler : IStatisticsHandler
    {
        private ILog Log;
        private IAppDatabase AppDatabase;
        private IWebApiMoodle WebApi;
        private readonly object DispatchLock = new object();

        public StatisticsHandler(ILog log, IAppDatabase appDatabase, IWebApiMoodle webApi)
        {
            Log = log;
            AppDatabase = appDatabase;
            WebApi = webApi;
        }

        public void DispatchStatistics()
        {
            // One dispatch at a time: two at once would both send the entries that neither has removed yet.
            lock (DispatchLock)
            try
            {
                // A send that throws is written to the console and skipped; its entry stays in the
                // collection and the loop moves on to the next one.
                foreach (var item in AppDatabase.GetDataFromCollection<UserTaskStaticstics>())
                {
                    // Availability is checked before every entry; once it is lost this loop stops,
                    // and the page view loop makes its own check.
                    if (WebConnectionHelper.IsMoodleAvailable() == false)
                        break;
                    try
                    {
                        WebApi.DispatchTaskStatistics(item.Data.Result, item.Data.Email, item.Data.TaskId, item.Data.IsResultInPercent, item.Data.UserClassId);
                        // Removal follows the send, so an entry is never dropped before it has
                        // been sent.
                        AppDatabase.RemoveEntryFromCollection(item.Id);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("DispatchStatistics (UserTaskStaticstics) >> Error = {0}", e.Message);
                    }
                }

                foreach (var item in AppDatabase.GetDataFromCollection<CoursePageViewStatistics>())
                {
                    if (WebConnectionHelper.IsMoodleAvailable() == false)
                        break;
                    try
                    {
                        WebApi.DispatchCoursePageViewStatistics(item.Data.Email, item.Data.EpubId);
                        AppDatabase.RemoveEntryFromCollection(item.Id);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("DispatchStatistics (CoursePageViewStatistics) >> Error = {0}", e.Message);
                    }
                }

            }
            catch (Exception e)
            {
                // Only failures outside the per-entry handlers, such as reading a collection,
                // reach here; they are logged and rethrown wrapped.
                Log.Error("DispatchStatistics", e.Message);
                throw new Exception("DispatchStatistics", e);
            }
        }

        /// <summary>
        /// Only stores the entry; nothing is sent until the next DispatchStatistics call.
        /// </summary>
        public void AddStatisticsEntry(BaseStatisticsEntry entry)
        {
            AppDatabase.StoreDataToCollection(entry);
        }
    }
}
