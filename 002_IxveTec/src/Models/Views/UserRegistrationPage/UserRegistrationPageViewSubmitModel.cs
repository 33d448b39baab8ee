/*
 * Holds the raw values typed into the registration form; nothing here checks them or compares the
 * two password entries.
 */
namespace IxveTec.Models.Views.UserRegistrationPage
{
    public class UserRegistrationPageViewSubmitModel
    {
        public string Login { get; set; }

        public string Email { get; set; }

        public string Surname { get; set; }

        public string UserName { get; set; }

        public string Patronymic { get; set; }

        public string Password { get; set; }

        public string PasswordRepeat { get; set; }
    }
}
