/*
 * Client for the web service: each public method builds a request URL, calls the injected HTTP
 * provider and turns the JSON reply into a model. URLs join the host, an API version prefix, a sub
 * path and an escaped query string. Authenticated GETs go through MakeGetRequestForText, which
 * reads the stored token from the local database and sends it as the Authorization header. It also
 * remaps a WebException into a typed BasicWebException carrying any server errors. The bookshelf
 * call uses a different envelope and returns null instead of throwing.
 */
using Newtonsoft.Json;
using IxveTec.Exceptions.Web;
using IxveTec.Models.Data;
using IxveTec.Models.Enums;
using IxveTec.Models.Web;
using IxveTec.Models.Web.NormeviaWebService.V1;
using IxveTec.Models.Web.NormeviaWebService.V2.Responses;
using IxveTec.Providers.Database;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace IxveTec.Web
{
    public class NormeviaWebServiceApi : IWebApi
    {
        /// <summary>
        /// This is read once when the type is initialized, so setting the environment variable
        /// later has no effect. Without the variable, a built-in default host is used.
        /// </summary>
        public static readonly string NORMEVIA_HOST_NAME = Environment.GetEnvironmentVariable("NORMEVIA_HOST_NAME") ?? "https://reader-app.example";
        private const string API_V1 = "api/v1";
        private const string API_V2 = "api/app/v2";
        #region Поля и свойства
        #region Провайдер Url
        /// <summary>
        /// Example: GetApiPath('api/v1', 'user/login') yields '{host}/api/v1/user/login'. No
        /// slashes are trimmed, so the parts must not carry their own.
        /// </summary>
        public static string GetApiPath(string apiPath, string subPath) => $"{NormeviaWebServiceApi.NORMEVIA_HOST_NAME}/{apiPath}/{subPath}";
        #endregion
        #region Провайдер для запросов по HTTP(S)
        /// <summary>
        /// Провайдер для запросов по HTTP(S)
        /// </summary>
        private IWebDataProvider WebDataProvider;
        #endregion
        #region Провайдер базы локальных данных
        /// <summary>
        /// Провайдер базы локальных данных
        /// </summary>
        private IAppDatabase DatabaseProvider;
        #endregion
        #endregion
        #region Конструкторы
        /// <summary>
        /// The web provider sends every request, and the database supplies the token for
        /// authenticated GETs.
        /// </summary>
        public NormeviaWebServiceApi(IWebDataProvider webDataProvider, IAppDatabase databaseProvider)
        {
            this.WebDataProvider = webDataProvider;
            this.DatabaseProvider = databaseProvider;
        }
        #endregion
        #region Методы региона Web API
        /// <summary>
        /// Аунтификация пользователя и получение маркера доступа к закрытым функциям Web API 
        /// </summary>
        /// <returns>Модель маркера доступа</returns>
        public AuthorizationToken Login(string login, string password)
        {
            var model = new LoginUserRequest()
            {
                Login = login,
                Password = password
            };
            var jsonRequestString = JsonConvert.SerializeObject(model);
            // FormatGetRequest only builds the URL here; the credentials travel as the JSON body
            // of a POST.
            var requestUri = FormatGetRequest(apiPath: API_V1, subPath: "user/login");
            // The POST goes straight to the provider, so it carries no token and any WebException
            // from it is not remapped.
            var jsonText = WebDataProvider.PostString(requestUri, jsonRequestString);
            var model1 = JsonConvert.DeserializeObject<CommonResponseModel<string>>(jsonText);
            // ThrowIfError runs before Data is read, so the token is built only from a reply
            // without errors.
            model1.ThrowIfError();
            return new AuthorizationToken(model1.Data);
        }
        /// <summary>
        /// Получить данные о текущем пользователе 
        /// </summary>
        /// <returns>Модель данных</returns>
        public UserProfileResponse GetUser()
        {
            // Requires a stored token; without one, MakeGetRequestForText throws
            // UserAuthorizationException before any request is sent.
            var requestUri = FormatGetRequest(apiPath: API_V1, subPath: "user/get");
            var jsonText = MakeGetRequestForText(requestUri);
            var model = JsonConvert.DeserializeObject<CommonResponseModel<UserProfileResponse>>(jsonText);
            model.ThrowIfError();
            return model.Data;
        }
        /// <summary>
        /// Зарегистрировать нового пользователя 
        /// </summary>
        public void RegisterUser(string login, string email, string name, string surname, string patronymic, string password, int customerId)
        {
            var model = new RegisterUserRequest()
            {
                CustomerId = customerId,
                Email = email,
                Login = login,
                Name = name,
                Password = password,
                Patronymic = patronymic,
                Surname = surname
            };

            // Same unauthenticated POST pattern as Login; the reply's Data is unused and only its
            // error state matters.
            var jsonRequestString = JsonConvert.SerializeObject(model);
            var requestUri = FormatGetRequest(apiPath: API_V1, subPath: "user/register");
            var jsonText = WebDataProvider.PostString(requestUri, jsonRequestString);
            var model1 = JsonConvert.DeserializeObject<CommonResponseModel<string>>(jsonText);
            model1.ThrowIfError();
        }
        /// <summary>
        /// Проверить дату действия лицензии на курс 
        /// </summary>
        public CheckCourseActivationResponse CheckLicense(string courseId, string deviceId)
        {
            // Both values are escaped, and a null id is sent as an empty value such as
            // 'courseId='.
            var requestUri = FormatGetRequest(apiPath: API_V1, subPath: "license/check", parameters: new Dictionary<string, string>
            {
                { "courseId", courseId },
                { "deviceId", deviceId }
            });
            var jsonText = MakeGetRequestForText(requestUri);
            var model1 = JsonConvert.DeserializeObject<CommonResponseModel<CheckCourseActivationResponse>>(jsonText);
            model1.ThrowIfError();
            return model1.Data;
        }
        /// <summary>
        /// Активировать лицензию 
        /// </summary>
        [Obsolete]
        public void ActivateLicense(string activationCode)
        {
            var requestUri = FormatGetRequest(apiPath: API_V1, subPath: "license/activate", parameters: new Dictionary<string, string>
            {
                { "code", activationCode }
            });
            var jsonText = MakeGetRequestForText(requestUri);
            var model1 = JsonConvert.DeserializeObject<CommonResponseModel<string>>(jsonText);
            model1.ThrowIfError();
        }
        /// <summary>
        /// Активировать пакет 
        /// </summary>
        [Obsolete]
        public void ActivatePackage(string activationCode)
        {
            var requestUri = FormatGetRequest(apiPath: API_V1, subPath: "package/activate", parameters: new Dictionary<string, string>
            {
                { "code", activationCode }
            });
            var jsonText = MakeGetRequestForText(requestUri);
            var model1 = JsonConvert.DeserializeObject<CommonResponseModel<string>>(jsonText);
            model1.ThrowIfError();
        }
        
        /// <summary>
        /// Authenticated GET with the code as its only parameter; success means only that
        /// ThrowIfError did not throw.
        /// </summary>
        public void ActivateCode(string activationCode)
        {
            var requestUri = FormatGetRequest(apiPath: API_V1, subPath: "user/activate/code", parameters: new Dictionary<string, string>
            {
                { "code", activationCode }
            });
            var jsonText = MakeGetRequestForText(requestUri);
            var model1 = JsonConvert.DeserializeObject<CommonResponseModel<string>>(jsonText);
            model1.ThrowIfError();
        }
        
        public AppNewsResponseModel GetAppNews()
        {
            // Unauthenticated GET whose reply is deserialized directly into the news model, with
            // no envelope and no error check.
            var requestUri = FormatGetRequest(apiPath: API_V1, subPath: "news/get", parameters: null);
            var jsonText = WebDataProvider.GetString(requestUri);
            return JsonConvert.DeserializeObject<AppNewsResponseModel>(jsonText);
        }
        public int CreateCustomerId()
        {
            // Unauthenticated GET; the new id is the envelope's Data after ThrowIfError.
            var requestUri = FormatGetRequest(apiPath: API_V1, subPath: "user/customerId/create", parameters: null);
            var jsonText = WebDataProvider.GetString(requestUri);
            var model = JsonConvert.DeserializeObject<CommonResponseModel<int>>(jsonText);
            model.ThrowIfError();
            return model.Data;
        }
        /// <summary>
        /// Получить изображение обложки внешней книги
        /// </summary>
        /// <param name="bookId">Идентификатор книги</param>
        /// <param name="quality">Качество полученного целевого изображения</param>
        /// <returns>Массив данных</returns>
        public byte[] GetBookCoverImage(Guid bookId, BookCoverQuality quality = BookCoverQuality.mid)
        {
            // Maps the enum to its query value; any value not listed falls back to 'mid'.
            string qualityValue = "";
            switch(quality)
            {
                case BookCoverQuality.max:
                    qualityValue = "max";
                    break;
                case BookCoverQuality.min:
                    qualityValue = "min";
                    break;
                case BookCoverQuality.mid:
                    qualityValue = "mid";
                    break;
                default: qualityValue = "mid"; 
                    break;
            }
            // The Guid is sent in its default hyphenated form as entryId, and the reply is
            // returned as raw bytes without JSON parsing.
            var requestUri = FormatGetRequest(apiPath: API_V1, subPath: "book/cover/get", parameters: new Dictionary<string, string>
            {
                { "entryId", bookId.ToString() },
                { "quality", qualityValue }
            });

            return WebDataProvider.GetData(requestUri);
        }
        /// <summary>
        /// Получить изображение обложки курса книги
        /// </summary>
        /// <param name="courseMoodleId">Идентификатор курса</param>
        /// <param name="quality">Качество полученного целевого изображения</param>
        /// <returns>Массив данных</returns>
        public byte[] GetBookCoverImage(string courseMoodleId, BookCoverQuality quality = BookCoverQuality.mid)
        {
            string qualityValue = "";
            switch (quality)
            {
                case BookCoverQuality.max:
                    qualityValue = "max";
                    break;
                case BookCoverQuality.min:
                    qualityValue = "min";
                    break;
                case BookCoverQuality.mid:
                    qualityValue = "mid";
                    break;
                default:
                    qualityValue = "mid";
                    break;
            }
            // Same as the Guid overload except the identifier is sent as courseId.
            var requestUri = FormatGetRequest(apiPath: API_V1, subPath: "book/cover/get", parameters: new Dictionary<string, string>
            {
                { "courseId", courseMoodleId },
                { "quality", qualityValue }
            });

            return WebDataProvider.GetData(requestUri);
        }
        /// <summary>
        /// Получить перечень ссылок на файлы для закачки пользователем
        /// </summary>
        public List<BookItemWebModel> GetBookShelf()
        {
            // Uses the V2 path and the ControllerCommonJsonResponseModel envelope rather than
            // ThrowIfError.
            var requestUri = FormatGetRequest(apiPath: API_V2, subPath: "bookshelf", parameters: null);
            var model1 = MakeGetRequestForResult<List<BookItemWebModel>>(requestUri);
            // Returns null when the body deserializes to null or carries no Data, so callers must
            // tell null apart from an empty list.
            if (model1 != null && model1.Data != null)
                return model1.Data;
            return null;
        }
        #endregion
        #region Служебные методы
        /// <summary>
        /// Сформировать GET-запрос
        /// </summary>
        /// <param name="apiPath">Адрес контроллера</param>
        /// <param name="subPath">Адрес метода контроллера</param>
        /// <param name="parameters">Параметры запроса в формате KeyValue</param>
        /// <returns>GET запрос</returns>
        private string FormatGetRequest(string apiPath, string subPath, Dictionary<string, string> parameters = null)
        {
            var paramsString = FormatGetRequestParameters(parameters);
            // The '?' is added only when at least one parameter was formatted. For example,
            // user/get with no parameters becomes '{host}/api/v1/user/get'.
            return $"{GetApiPath(apiPath: apiPath, subPath: subPath)}{(paramsString.Length > 0 ? "?" : "")}{paramsString}";
        }
        /// <summary>
        /// Сформировать часть GET-запроса в строковом виде
        /// </summary>
        /// <param name="parameters">Параметры запроса в формате KeyValue</param>
        /// <returns>Строка GET-запроса</returns>
        private string FormatGetRequestParameters(Dictionary<string, string> parameters)
        {
            var builder = new StringBuilder();
            if (parameters != null)
                foreach (var pair in parameters)
                {
                    builder.Append("&");
                    builder.Append($"{pair.Key}={Uri.EscapeDataString(pair.Value ?? "")}");
                }
            // Each pair is prefixed with '&' and the leading one is trimmed afterwards. Values are
            // escaped with Uri.EscapeDataString, so code 'A+B C' yields 'code=A%2BB%20C'. Keys are
            // not escaped, a null value becomes empty, and null parameters give an empty string.
            return builder.ToString().TrimStart(new char[] { '&' });
        }

        /// <summary>
        /// Deserializes into the V2 envelope; used both for normal replies and for JSON error
        /// bodies.
        /// </summary>
        private ControllerCommonJsonResponseModel<T> GetResultFromJson<T>(string jsonText)
        {
            return JsonConvert.DeserializeObject<ControllerCommonJsonResponseModel<T>>(jsonText);
        }

        private ControllerCommonJsonResponseModel<object> GetResponseFromWebException(WebException webException)
        {
            // The error body is parsed only for an HTTP response whose Content-Type starts with
            // the JSON MIME type; otherwise null is returned. GetValues yields null for a missing
            // header, which the next check covers.
            if (webException.Response != null && webException.Response is HttpWebResponse)
            {
                var responses = (HttpWebResponse)webException.Response;
                var contentTypes = responses.Headers.GetValues(WebConsts.HTTP_HEADER_CONTENT_TYPE);

                if (contentTypes != null && contentTypes.Any(x => x.StartsWith(WebConsts.MIME_TYPE_JSON)))
                    using (var stream = new StreamReader(responses.GetResponseStream()))
                        return GetResultFromJson<object>(stream.ReadToEnd());
            }
            return null;
        }

        private BasicWebException RemapWebException(WebException webException)
        {
            List<ControllerCommonJsonErrorItem> serverErrors = null;
            // Fallback for failures with no HTTP response, built from the exception message.
            BasicWebException result = new BasicWebException(webException.Message ?? "");
            // Failures while reading or parsing the error body are ignored, so they do not replace
            // the original failure.
            try
            {
                var errResponse=GetResponseFromWebException(webException);
                if (errResponse != null)
                {
                    serverErrors = errResponse.Errors;
                }
            }
            catch
            {
                serverErrors = null;
            }
            if (webException.Response != null && webException.Response is HttpWebResponse)
            {
                var response = (HttpWebResponse)webException.Response;
                // 401 becomes UserAuthorizationException, 403 UserAccessException and 404 the
                // not-found exception with its default text. Any other status becomes a
                // BasicWebException carrying the status code.
                switch (response.StatusCode)
                {
                    case HttpStatusCode.Unauthorized:
                        result = new UserAuthorizationException();
                        break;
                    case HttpStatusCode.Forbidden:
                        result = new UserAccessException(webException.Message);
                        break;
                    case HttpStatusCode.NotFound:
                        result = new BasicNotFoundWebException(BasicNotFoundWebException.DEFAULT_TEXT, null);
                        break;
                    default:
                        result = new BasicWebException(
                            response.StatusCode,
                            webException.Message ?? "",
                            null
                        );
                        break;
                }
            };
            // Server errors are attached to whichever exception was chosen and stay null when none
            // could be read.
            result.WebServerErrors = serverErrors;
            return result;
        }

        private string MakeGetRequestForText(string request)
        {
            try
            {
                // The token is read from the local database on every call. A missing token throws
                // before any request, and since that is not a WebException it passes out
                // unchanged.
                var token=DatabaseProvider.GetDataModel<AuthorizationToken>();
                if(token == null || token.Token == null)
                {
                    throw new UserAuthorizationException();
                }
                WebHeaderCollection headers = new WebHeaderCollection();
                // The raw token is sent as the Authorization header value with no scheme prefix.
                headers.Add(HttpRequestHeader.Authorization, token.Token);
                return WebDataProvider.GetString(request,headers);
            }
            catch (WebException webException)
            {
                // Only WebException is remapped; other exceptions from the provider propagate as
                // they are.
                throw RemapWebException(webException);
            }
        }
        private ControllerCommonJsonResponseModel<T> MakeGetRequestForResult<T>(string request)
        {
            // All authentication and error remapping happens in MakeGetRequestForText; this only
            // adds the V2 envelope parse.
            var jsonText = MakeGetRequestForText(request);
            return GetResultFromJson<T>(jsonText);
        }
        #endregion
    }
}
