/*
 * Client for a school web service: each call builds a GET URL, downloads it as a string through
 * the injected IWebDataProvider, and deserializes the JSON with Json.NET. Most calls go to the API
 * endpoint with the secret and an action name, and expect a CommonResponseModel wrapper. Most
 * reads return its Data without looking at Error, while writes and GetUserInfo throw an Exception
 * carrying the server's Error text when it is non-empty. Book archives are streamed from a
 * separate download path, and diary data comes from another script under the host.
 */
using System.Collections.Generic;
using System.Text;

using Newtonsoft.Json;
using IxveTec.Models.Web;

namespace IxveTec.Web
{
    public class MoodleWebApi : IWebApiMoodle
    {
        /// <summary>
        /// Read once at type initialization from the HostUri environment variable, with a fixed
        /// fallback; the URIs below are derived at the same moment, so changing the variable later
        /// has no effect.
        /// </summary>
        public static readonly string HostUri = System.Environment.GetEnvironmentVariable("HostUri") ?? "http://school-portal.example";
        public static readonly string ApiHostUri = $"{HostUri}/local/school/api.php";
        public static readonly string DownloadHostUri = $"{HostUri}/books/arhives";
        /// <summary>
        /// Placed unescaped as the secret parameter of every URL built by FormatGetRequest.
        /// </summary>
        public static readonly string WebApiSecretString = "YOUR_API_SECRET";

        private IWebDataProvider WebDataProvider;

        /// <summary>
        /// Turns each pair into "&amp;key=value", escaping only the value and sending null as
        /// empty; a null dictionary gives an empty string. For example, {id: "a b"} becomes
        /// "&amp;id=a%20b".
        /// </summary>
        private string FormatGetRequestParameters(Dictionary<string, string> parameters)
        {
            StringBuilder StringBuilder = new StringBuilder();

            if (parameters != null)
            {
                foreach (var item in parameters)
                {
                    StringBuilder.Append("&");
                    StringBuilder.Append($"{item.Key}={System.Uri.EscapeDataString(item.Value ?? "")}");
                }
            }

            return StringBuilder.ToString();
        }
        private string FormatGetRequest(string actionName, Dictionary<string, string> parameters)
        {
            string parametersStr = FormatGetRequestParameters(parameters);
            // For example, action "getClasses" with {id: "7"} yields
            // ApiHostUri?secret=…&action=getClasses&id=7. An empty action omits the action
            // parameter but keeps its "&", so the parameters follow as "&&email=…".
            return $"{ApiHostUri}?secret={WebApiSecretString}&{(actionName.Length > 0 ? "action=" : "")}{actionName}{parametersStr}";
        }
        public MoodleWebApi(IWebDataProvider webDataProvider)
        {
            WebDataProvider = webDataProvider;
        }

        public SchoolListItem[] GetSchoolList()
        {
            // Data is returned as is; neither this lookup nor the next four check the response's
            // Error field.
            CommonResponseModel<SchoolListItem[]> response = JsonConvert.DeserializeObject<CommonResponseModel<SchoolListItem[]>>(WebDataProvider.GetString(FormatGetRequest("getSchools", null)));

            return response.Data;
        }

        public ClassListItem[] GetClassList(string schoolId)
        {
            CommonResponseModel<ClassListItem[]> response = JsonConvert.DeserializeObject<CommonResponseModel<ClassListItem[]>>(WebDataProvider.GetString(FormatGetRequest("getClasses", new Dictionary<string, string>() { { "id", schoolId } })));

            return response.Data;
        }

        public TarifListItem[] GetTarifList(string sid)
        {
            CommonResponseModel<TarifListItem[]> response = JsonConvert.DeserializeObject<CommonResponseModel<TarifListItem[]>>(WebDataProvider.GetString(FormatGetRequest("getTarifs", new Dictionary<string, string>() { { "sid", sid } })));

            return response.Data;
        }

        public string[] GetCourseListByTarif(string tarifId)
        {
            CommonResponseModel<string[]> response = JsonConvert.DeserializeObject<CommonResponseModel<string[]>>(WebDataProvider.GetString(FormatGetRequest("getCourses", new Dictionary<string, string>() { { "tid", tarifId } })));

            return response.Data;
        }

        public string[] GetCourseListBuUser(string userEmail)
        {
            CommonResponseModel<string[]> response = JsonConvert.DeserializeObject<CommonResponseModel<string[]>>(WebDataProvider.GetString(FormatGetRequest("getCoursesByUser", new Dictionary<string, string>() { { "email", userEmail } })));

            return response.Data;
        }

        public void AddUserTarif(string userEmail, string tarifId, string classId)
        {
            CommonResponseModel<string[]> response = JsonConvert.DeserializeObject<CommonResponseModel<string[]>>(WebDataProvider.GetString(FormatGetRequest("addUserTarif", new Dictionary<string, string>() { { "email", userEmail }, { "tid", tarifId }, { "cid", classId } })));

            // A non-empty Error becomes an Exception with that text; the returned Data is ignored.
            if((response.Error != null) && (response.Error.Length > 0))
            {
                throw new System.Exception(response.Error);
            }
        }

        public UserInfoItem GetUserInfo(string userEmail, string password)
        {
            CommonResponseModel<UserInfoItem> response = JsonConvert.DeserializeObject<CommonResponseModel<UserInfoItem>>(WebDataProvider.GetString(FormatGetRequest("getUserInfo", new Dictionary<string, string>() { { "email", userEmail }, { "password", password } })));

            if ((response.Error != null) && (response.Error.Length > 0))
            {
                throw new System.Exception(response.Error);
            }

            return response.Data;
        }

        public void RegisterUser(string userEmail, string pass, string classId, string schoolId, string tarifId)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>() { { "email", userEmail } };

            // Each optional value must be non-null because its Length is read, and an empty string
            // leaves that parameter out of the request; UpdateUser follows the same rule.
            if (pass.Length > 0) { parameters.Add("pass", pass); }
            if (classId.Length > 0) { parameters.Add("cid", classId); }
            if (schoolId.Length > 0) { parameters.Add("sid", schoolId); }
            if (tarifId.Length > 0) { parameters.Add("tid", tarifId); }
            

            CommonResponseModel<string[]> response = JsonConvert.DeserializeObject<CommonResponseModel<string[]>>(WebDataProvider.GetString(FormatGetRequest("registerUser", parameters)));

            // Result is checked first and case-insensitively; a result of "error" throws a fixed
            // Russian registration-failure message even if Error also holds text.
            if (response.Result.ToLower() == "error")
            {
                throw new System.Exception("Невозможно выполнить регистрацию!");
            }

            if ((response.Error != null) && (response.Error.Length > 0))
            {
                throw new System.Exception(response.Error);
            }
        }

        public void UpdateUser(string userEmail, string classId, string schoolId, string tarifId)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>() { { "email", userEmail } };

            if (classId.Length > 0) { parameters.Add("cid", classId); }
            if (schoolId.Length > 0) { parameters.Add("sid", schoolId); }
            if (tarifId.Length > 0) { parameters.Add("tid", tarifId); }

            CommonResponseModel<string[]> response = JsonConvert.DeserializeObject<CommonResponseModel<string[]>>(WebDataProvider.GetString(FormatGetRequest("updateUser", parameters)));
            
            if ((response.Error != null) && (response.Error.Length > 0))
            {
                throw new System.Exception(response.Error);
            }
        }

        public System.IO.Stream GetBookDownloadStream(string bookId, long offset, out long totalLength)
        {
            // For example, bookId "42" gives DownloadHostUri/42.zip. The id is inserted unescaped,
            // and offset and totalLength pass straight through to GetStream for resumable
            // downloads.
            string bookUrl = $"{DownloadHostUri}/{bookId}.zip";

            return WebDataProvider.GetStream(bookUrl, offset, out totalLength);
        }

        public DiaryDataResponce GetDiaryData(string userEmail, string classId)
        {
            Dictionary<string, string> queryParameters = new Dictionary<string, string>() { { "email", userEmail }, { "cid", classId } };

            // Uses a script directly under HostUri, without the secret; because the parameter
            // string starts with "&", the query reads "?&email=…&cid=…". The body is deserialized
            // straight into DiaryDataResponce, with no wrapper and no Error check.
            string diaryDataUrl = $"{HostUri}/test1.php?{FormatGetRequestParameters(queryParameters)}";

            return JsonConvert.DeserializeObject<DiaryDataResponce>(WebDataProvider.GetString(diaryDataUrl));
        }

        public void DispatchTaskStatistics(string grade, string email, string testId, bool isResultInPercent, string classId)
        {
            // The grade goes under "percent" when isResultInPercent is true and under "grade"
            // otherwise; for example, true with "80" sends percent=80.
            Dictionary<string, string> queryParameters = new Dictionary<string, string>() { 
                { "email", email }, 
                { "testid", testId },
                { "cid", classId },
                { isResultInPercent ? "percent" : "grade", grade }};

            string DispatchStatisticsRequestUri = FormatGetRequest("", queryParameters);

            CommonResponseModel<string[]> response = JsonConvert.DeserializeObject<CommonResponseModel<string[]>>(WebDataProvider.GetString(DispatchStatisticsRequestUri));

            if ((response.Error != null) && (response.Error.Length > 0))
            {
                throw new System.Exception(response.Error);
            }
        }
        public void DispatchCoursePageViewStatistics(string email, string epubId)
        {
            Dictionary<string, string> queryParameters = new Dictionary<string, string>() {
                { "email", email },
                { "epubid", epubId } };

            string DispatchStatisticsRequestUri = FormatGetRequest("setView", queryParameters);

            // Data here is a single string rather than an array, and only Error is inspected.
            CommonResponseModel<string> response = JsonConvert.DeserializeObject<CommonResponseModel<string>>(WebDataProvider.GetString(DispatchStatisticsRequestUri));

            if ((response.Error != null) && (response.Error.Length > 0))
            {
                throw new System.Exception(response.Error);
            }
        }
    }
}
