/*
 * Prepares a book for reading. It applies a chosen bookmark's position to the book's stored extra
 * data. It enforces the trial period for books that have not been activated and extracts the
 * content when storage reports it is not ready. PrepareContent is the entry point: it calls
 * IsBookReady, which may throw BookLicenseExpiredException, and falls back to ExtractContent. All
 * persistent state goes through IBookStorage's extra data, which the license check itself updates.
 */
using System;
using System.Linq;
using System.Runtime;


using IxveTec.Configuration;
using IxveTec.Exceptions;
using IxveTec.Exceptions.Common;
using IxveTec.Models.Data;
using IxveTec.Models.Data.Statistics;
using IxveTec.Providers;
using IxveTec.Utils;
using IxveTec.Web;
using IxveTec.Exceptions.Web;
using IxveTec.Providers.Database;

namespace IxveTec.Handlers
{
    public class ContentReaderHandlerV2
    {
        /// <summary>
        /// Number of whole days, counted from FirstOpenedDate, that a book can be opened without
        /// activation.
        /// </summary>
        public const int BOOK_TRIAL_PERIOD_DAYS = 30;

        private ILog Log;
        private IBookStorage BookStorage;
        private IFileSystemStorage FileSystemStorage;
        private IStatisticsHandler StatisticsHandler;
        private IAccountManager AccountManager;
        private IAppDatabase Database;

        /// <summary>
        /// Starts empty and is set only by IsBookReady once the content is ready.
        /// </summary>
        private string _currentCourseId;

        public ContentReaderHandlerV2(ILog log, IBookStorage bookStorage, IFileSystemStorage fileSystemStorage, IStatisticsHandler statisticsHandler, IAccountManager accountManager, IAppDatabase appDatabase)
        {
            Log = log;
            BookStorage = bookStorage;
            FileSystemStorage = fileSystemStorage;
            StatisticsHandler = statisticsHandler;
            AccountManager = accountManager;
            Database = appDatabase;
            _currentCourseId = "";
            CurrentContentPath = "";
        }

        /// <summary>
        /// Reads the book's extra data and may write it back. If there is no extra data the result
        /// is false. Otherwise a book listed among the current user's courses gets ActivationTime
        /// set to now, and a first open gets FirstOpenedDate set to now. An unactivated book
        /// expires once the whole days since its first open reach BOOK_TRIAL_PERIOD_DAYS.
        /// </summary>
        private bool IsBookNeedsActivation(string courseId)
        {
            var extraData = BookStorage.GetBookExtra(courseId);

            if (extraData != null)
            {
                if (AccountManager.CurrentUser != null && AccountManager.CurrentUser.AvailableCoursesList != null)
                {
                    // Activation is stamped only once; a book already activated keeps its original
                    // time even if the user no longer lists it.
                    if (!extraData.ActivationTime.HasValue && AccountManager.CurrentUser.AvailableCoursesList.ToList().Exists(x => x.CourseId == courseId))
                    {
                        extraData.ActivationTime = DateTime.Now;
                        BookStorage.StoreBookExtra(extraData);
                    }
                }

                if (!extraData.FirstOpenedDate.HasValue)
                {
                    extraData.FirstOpenedDate = DateTime.Now;
                    // Each change is stored immediately, so the first-open date is kept even when
                    // the check later throws.
                    BookStorage.StoreBookExtra(extraData);   
                }

                if (!extraData.ActivationTime.HasValue)
                {
                    // TimeSpan.Days counts whole days: a book first opened 30 days and 1 hour ago
                    // gives 30 and expires, while one opened 29 days and 23 hours ago gives 29 and
                    // does not.
                    if ((DateTime.Now - extraData.FirstOpenedDate.Value).Days >= BOOK_TRIAL_PERIOD_DAYS)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public bool IsBookReady(string id)
        {
            // The license is checked before readiness, so an expired book is refused even when its
            // content is already extracted.
            if (IsBookNeedsActivation(id))
                throw new BookLicenseExpiredException();

            if (BookStorage.IsContentReady(id))
            {
                _currentCourseId = id;
                RestoreState();
                return true;
            }

            return false;
        }
        /// <summary>
        /// Repeats the license check, looks up the storage item and has storage prepare its
        /// content; an unknown id throws a plain Exception whose Russian message includes the id.
        /// </summary>
        private void ExtractContent(string id)
        {
            if (IsBookNeedsActivation(id))
                throw new BookLicenseExpiredException();

            var storageItem = BookStorage.FindItemByCourseId(id);
            if (storageItem == null)
            {
                throw new Exception(String.Format("Книга с идентификатором {0} не обнаружена!", id));
            }

            BookStorage.PrepareContent(storageItem);
            RestoreState();
        }

        /// <summary>
        /// Overwrites the book's saved last page and vertical scroll with the bookmark's, so the
        /// book reopens at the bookmark; nothing happens if either the bookmark or the extra data
        /// is missing.
        /// </summary>
        private void SetStateFromBookmark(BookmarkCollectionItem bookmark)
        {
            if (bookmark != null)
            {
                var extraData = BookStorage.GetBookExtra(bookmark.CourseId);
                if (extraData != null)
                {
                    extraData.LastPage = bookmark.PageUrl;
                    extraData.VerticallScroll = bookmark.VerticalScroll;
                    BookStorage.StoreBookExtra(extraData);
                }
            }
        }

        /// <summary>
        /// A bookmark found by bookmarkEntryId replaces courseId, so the bookmark's book is the one
        /// prepared. With no bookmark and an empty courseId nothing is prepared, and a null
        /// courseId throws at .Length.
        /// </summary>
        public void PrepareContent(string courseId, string bookmarkEntryId)
        {
            var bookmark = BookStorage.FindBookmarkByEntryId(bookmarkEntryId);
            if (bookmark != null)
            {
                courseId = bookmark.CourseId;
                SetStateFromBookmark(bookmark);
            }

            if (courseId.Length == 0)
                return;

            // IsBookReady throws for expired books; when the content is not ready it is extracted
            // here.
            if (!IsBookReady(courseId))
            {
                ExtractContent(courseId);
            }
        }

        public void RestoreState()
        {
            var extraData = BookStorage.GetBookExtra(_currentCourseId);
        }

        public Action<string> OnNavigate
        {
            get;
            set;
        }

        public int SpineItemsCount
        {
            get
            {
                return 2;
            }
        }

        public String CurrentContentPath { get; set; }

        public int CurrentSpinePosition { get; set; }

        public String CurrentBookName => "";

        public String CurrentPageTitle => "";

        public int CurrentVerticalScroll { get; set; }

        public void NavigateSpinePrevious()
        {
        }

        public void NavigateSpineNext()
        {
        }

        public void NavigateToUrl(String url)
        {
        }

        public void NavigateToTableOfContents()
        {
        }
        public void SubmitContentTaskResult(String taskId, String result)
        {

        }

        public void AddBookmark(String comment)
        {

        }

        public void RemoveCurrentBookmark()
        {

        }

        public void SaveState()
        {

        }
        public string SearchText => "";
        public bool IsPageHasBookmark => false;

        public void SetSearchParams(int index, string text)
        {

        }

        public void BeginSearch(Action<bool> OnComplete, TextSearchDirection direction)
        {

        }

        public void CancelTasks()
        {

        }
    }
}
