/*
 * Callback-style contract for account, school, bookmark, diary and code-activation requests. Each
 * Begin method takes an Action that receives the result or an Exception instead of returning a
 * value. SetBookAvailabilityInBriefcase and CancelTasks take no callback.
 */
using IxveTec.Models.Data;
using IxveTec.Models.Data.Diary;
using IxveTec.Models.Data.Queries;
using System;
using System.Collections.Generic;

namespace IxveTec.Handlers
{
    /// <summary>
    /// Marked obsolete, so any use draws a compiler warning; the message points to repositories and
    /// use cases.
    /// </summary>
    [Obsolete("Механизм устарел и замещен на взаимодействие через репозитории и UseCases")]
    public interface IDataRequestHandler
    {
        void CancelTasks();
        void BeginAuthentification(string login, string pwd, Action<Exception> onComplete);
        void BeginRegisterUser(string login, string email, string name, string surname, string patronymic, string pass, int customerId, Action<Exception> onComplete);
        void BeginUpdateUser(string userEmail, string classId, string schoolId, string tarifId, Action<Exception> onComplete);
        void BeginLogoutUser(Action onComplete);
        void BeginRefreshUserInfo(Action<bool> onComplete);
        void BeginGetSchoolList(Action<SchoolListItemModel[], Exception> onComplete);
        void BeginGetSchoolInfo(string schoolId, Action<ClassListItemModel[], TarifListItemModel[], Exception> onComplete);
        void BeginGetBookmarksList(string courseId, Action<List<BookmarkCollectionItem>> OnComplete);
        void BeginDeleteBookmark(string entryId, Action OnComplete);
        /// <summary>
        /// Сделать указанный курс доступным или недоступным в "портфеле"
        /// </summary>
        /// <param name="courseId"></param>
        /// <param name="isAvailable"></param>
        void SetBookAvailabilityInBriefcase(string courseId, bool isAvailable);
        void BeginGetDiaryData(DateTime? dateFrom, DateTime? dateTo, Action<DiaryModel> OnComplete);
        void BeginActivateCode(string code, Action<Exception> OnComplete);
        /// <summary>
        /// The callback receives an int alongside an Exception; the int has the same type as the
        /// customerId parameter of BeginRegisterUser.
        /// </summary>
        void BeginCreateCustomerId(Action<int, Exception> OnComplete);
    }
}
