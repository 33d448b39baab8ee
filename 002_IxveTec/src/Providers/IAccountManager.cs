/*
 * Holds the current user and personal data as settable properties and offers synchronous
 * authentication, registration, update and refresh calls. RefreshUserInfo reports its outcome as a
 * bool.
 */
using IxveTec.Models.Data;
using System;

namespace IxveTec.Providers {

    /// <summary>
    /// Marked obsolete, so each use draws a compiler warning.
    /// </summary>
    [Obsolete("Механизм устарел и должен быть переработан в репозиторий")]
    public interface IAccountManager
    {
        UserModel CurrentUser { get; set; }
        UserPersonalData UserPersonalData { get; set; }

        void AuthentificateUser(string login, string pwd);
        void RegisterUser(string login, string email, string name, string surname, string patronymic, string password, int customerId);
        void UpdateUser(string userEmail, string classId, string schoolId, string tarifId);
        bool RefreshUserInfo();
    }
}
