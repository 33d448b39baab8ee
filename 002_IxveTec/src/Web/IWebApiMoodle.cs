/*
 * Synchronous calls to the second service: school, class and Tarif lists, course lists, user
 * registration, update and info, diary data, and statistics reports. Each call blocks its caller
 * until it returns.
 */
using IxveTec.Models.Web;

namespace IxveTec.Web
{
    public interface IWebApiMoodle
    {
        SchoolListItem[] GetSchoolList();
        ClassListItem[] GetClassList(string schoolId);
        TarifListItem[] GetTarifList(string sid);
        string[] GetCourseListByTarif(string tarifId);
        string[] GetCourseListBuUser(string userEmail);
        void AddUserTarif(string userEmail, string tarifId, string classId);
        UserInfoItem GetUserInfo(string userEmail, string password);
        void RegisterUser(string userEmail, string pass, string classId, string schoolId, string tarifId);
        void UpdateUser(string userEmail, string classId, string schoolId, string tarifId);
        /// <summary>
        /// Returns a stream that starts at the given offset and reports a total length through the
        /// out parameter.
        /// </summary>
        System.IO.Stream GetBookDownloadStream(string bookId, long offset, out long totalLength);
        DiaryDataResponce GetDiaryData(string userEmail, string classId);
        void DispatchTaskStatistics(string grade, string email, string testId, bool isResultInPercent, string classId);
        void DispatchCoursePageViewStatistics(string email, string epubId);
    }
}
