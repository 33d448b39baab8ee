/*
 * Synchronous calls to the main web service: sign-in returning a token, the user profile,
 * registration, license checks and activation codes, news, customer ids, book covers by Guid or by
 * course id, and the book shelf. Each call blocks its caller until it returns, and the cover
 * methods default to mid quality.
 */
using IxveTec.Models.Data;
using IxveTec.Models.Enums;
using IxveTec.Models.Web;
using IxveTec.Models.Web.NormeviaWebService.V1;
using IxveTec.Models.Web.NormeviaWebService.V2.Responses;
using System;
using System.Collections.Generic;

namespace IxveTec.Web
{
    public interface IWebApi
    {
        AuthorizationToken Login(string login, string password);
        UserProfileResponse GetUser();
        void RegisterUser(string login, string email, string name, string surname, string patronymic, string password, int customerId);
        CheckCourseActivationResponse CheckLicense(string courseId, string deviceId);
        void ActivateLicense(string activationCode);
        void ActivatePackage(string activationCode);
        void ActivateCode(string activationCode);
        AppNewsResponseModel GetAppNews();
        int CreateCustomerId();
        byte[] GetBookCoverImage(Guid bookId, BookCoverQuality quality = BookCoverQuality.mid);
        byte[] GetBookCoverImage(string courseMoodleId, BookCoverQuality quality = BookCoverQuality.mid);
        List<BookItemWebModel> GetBookShelf();
    }
}
