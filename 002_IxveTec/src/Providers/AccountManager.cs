/*
 * Keeps the signed-in user's session in the local app database. It signs in against the web
 * service and stores the returned token, the login and password, and a user model built from the
 * web user. It can later sign in again from the stored login. The current user is a single stored
 * model, and personal data sit in a collection keyed by that user's id, so the personal-data
 * accessors yield nothing until a user is stored.
 */
using IxveTec.Exceptions.Web;
using IxveTec.Models.Data;
using IxveTec.Models.Web;
using IxveTec.Providers.Database;
using IxveTec.Web;
using System;
using System.Linq;

namespace IxveTec.Providers
{
    public class AccountManager : IAccountManager
    {
        private IAppDatabase DatabaseProvider;
        private IWebApiMoodle MoodleWebApiProvider;
        private IWebApi NormeviaWebService;

        public AccountManager(IAppDatabase appDatabase, IWebApiMoodle moodleWebApi, IWebApi normeviaWebService)
        {
            this.DatabaseProvider = appDatabase;
            this.MoodleWebApiProvider = moodleWebApi;
            this.NormeviaWebService = normeviaWebService;
        }

        /// <summary>
        /// Reads and writes the single stored UserModel. Assigning null removes it rather than
        /// storing an empty model, which also makes UserPersonalData return null and ignore writes.
        /// </summary>
        public UserModel CurrentUser
        {
            get { return this.DatabaseProvider.GetDataModel<UserModel>(); }
            set
            {
                if (value != null)
                {
                    this.DatabaseProvider.StoreDataModel(value);
                }
                else
                {
                    this.DatabaseProvider.RemoveDataModel<UserModel>();
                }
            }
        }

        public UserPersonalData UserPersonalData
        {
            get
            {
                if (CurrentUser == null) return null;
                return GetUserPersonalData(CurrentUser.Id);
            }
            set
            {
                // The value's UserId is overwritten with the current user's id, so personal data
                // are filed under whoever is signed in, whatever id the caller set.
                if (CurrentUser == null || value == null) return ;
                value.UserId = CurrentUser.Id;
                SetUserPersonalData(value);
            }
        }

        private UserPersonalData GetUserPersonalData(string userId)
        {
            return DatabaseProvider.GetDataFromCollection<UserPersonalData>().Where(item => item.Data.UserId == userId).Select(item => item.Data).FirstOrDefault();
        }

        /// <summary>
        /// Upserts by UserId. If the collection already has an entry for that user, its collection
        /// id is reused; otherwise null is passed as the id.
        /// </summary>
        private void SetUserPersonalData(UserPersonalData data)
        {
            if (data == null) return;
            string id = null;
            var localData = DatabaseProvider.GetDataFromCollection<UserPersonalData>().Where(item => item.Data.UserId == data.UserId).FirstOrDefault();
            if(localData != null)
            {
                id = localData.Id;
            }
            DatabaseProvider.StoreDataToCollection(id, data);
        }



        /// <summary>
        /// The order decides what is left behind. If Login throws, nothing is stored. If GetUser or
        /// the model conversion throws, the token and credentials are already stored while the user
        /// model keeps its previous value.
        /// </summary>
        public void AuthentificateUser(string login, string pwd)
        {
            var authToken = this.NormeviaWebService.Login(login, pwd);
            this.DatabaseProvider.StoreDataModel(authToken);
            this.DatabaseProvider.StoreDataModel(new Credentials(login, pwd));

            var webUser = this.NormeviaWebService.GetUser();
            var newUser = UserModel.CreateFromWebModel(webUser);
            this.DatabaseProvider.StoreDataModel(newUser);
        }
        public void RegisterUser(string login, string email, string name, string surname, string patronymic, string password, int customerId)
        {
            this.NormeviaWebService.RegisterUser(login, email, name, surname, patronymic, password, customerId);
        }

        public void UpdateUser(string userEmail, string classId, string schoolId, string tarifId)
        {
            throw new Exception("Метод не поддерживается!");
        }

        /// <summary>
        /// Runs the whole sign-in again with the stored credentials. A missing credential record
        /// and any failure during sign-in are both reported as false instead of thrown.
        /// </summary>
        public bool RefreshUserInfo()
        {
            try
            {
                var credentials = this.DatabaseProvider.GetDataModel<Credentials>();

                if (credentials == null)
                {
                    throw new UserAuthorizationException();
                }

                this.AuthentificateUser(credentials.Login, credentials.Password);
                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }

    }
}
