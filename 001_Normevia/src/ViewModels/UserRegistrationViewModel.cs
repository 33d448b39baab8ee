/*
 * Backs the registration form, whose field texts and per-field error texts are bindable
 * properties. On submit, ValidateFields checks the fields locally and shows every failing field's
 * message at once. Only a fully valid form is packed into a submit model and raised through
 * OnSubmit for the presenter. The presenter answers through SetFormEnabled, SetProgressVisible and
 * SetCustomerIdFieldText, and finally CompleteRegistration, whose dialog returns to the previous
 * page. While the form is disabled, back navigation is swallowed.
 */
using System;
using System.Windows.Input;
using IxveTec.Presenters.Navigation;
using IxveTec.Presenters.UserRegistrationPage;
using IxveTec.Models.Views.UserRegistrationPage;
using IxveTec.Views.UserRegistrationPage;
using Normevia.AppSystem;
using Normevia.Resources;
using IxveTec.Utils;

using Microsoft.Maui.Controls;

namespace Normevia.ViewModels
{
    public class UserRegistrationViewModel : BaseViewModel, IUserRegistrationPageView
    {
        private IUserRegistrationPagePresenter _presenter;

        private bool _isProgressVisible;
        public bool IsProgressVisible
        {
            get => _isProgressVisible;
            set
            {
                _isProgressVisible = value;
                SetPropertyChanged(nameof(IsProgressVisible));
            }
        }

        /// <summary>
        /// Filled only by the presenter through SetCustomerIdFieldText; it is not part of the
        /// submit model.
        /// </summary>
        private string _customerIdFieldText;
        public string CustomerIdFieldText 
        { 
            get => _customerIdFieldText;
            set
            {
                _customerIdFieldText = value;
                SetPropertyChanged(nameof(CustomerIdFieldText));
            }}

        private string? _loginText;
        public string LoginText
        {
            get => _loginText;
            set
            {
                _loginText = value;
                SetPropertyChanged(nameof(LoginText));
            }
        }

        private string? _emailText;
        public string EmailText
        {
            get => _emailText;
            set
            {
                _emailText = value;
                SetPropertyChanged(nameof(EmailText));
            }
        }

        private string? _surnameText;
        public string SurnameText
        {
            get => _surnameText;
            set
            {
                _surnameText = value;
                SetPropertyChanged(nameof(SurnameText));
            }
        }

        private string? _userNameText;
        public string UserNameText
        {
            get => _userNameText;
            set
            {
                _userNameText = value;
                SetPropertyChanged(nameof(UserNameText));
            }
        }

        private string? _patronymicText;
        public string PatronymicText
        {
            get => _patronymicText;
            set
            {
                _patronymicText = value;
                SetPropertyChanged(nameof(PatronymicText));
            }
        }

        private string? _passwordText;
        public string PasswordText
        {
            get => _passwordText;
            set
            {
                _passwordText = value;
                SetPropertyChanged(nameof(PasswordText));
            }
        }

        private string? _passwordRepeatText;
        public string? PasswordRepeatText
        {
            get => _passwordRepeatText;
            set
            {
                _passwordRepeatText = value;
                SetPropertyChanged(nameof(PasswordRepeatText));
            }
        }

        /// <summary>
        /// Error texts are reset to null at the start of each validation, so null means the field
        /// passed or has not been checked yet.
        /// </summary>
        private string? _loginFieldErrorText;
        public string? LoginFieldErrorText
        {
            get => _loginFieldErrorText;
            set
            {
                _loginFieldErrorText = value;
                SetPropertyChanged(nameof(LoginFieldErrorText));
            }
        }

        private string? _emailFieldErrorText;
        public string? EmailFieldErrorText
        {
            get => _emailFieldErrorText;
            set
            {
                _emailFieldErrorText = value;
                SetPropertyChanged(nameof(EmailFieldErrorText));
            }
        }

        private string? _surnameFieldErrorText;
        public string? SurnameFieldErrorText
        {
            get => _surnameFieldErrorText;
            set
            {
                _surnameFieldErrorText = value;
                SetPropertyChanged(nameof(SurnameFieldErrorText));
            }
        }

        private string? _userNameFieldErrorText;
        public string? UserNameFieldErrorText
        {
            get => _userNameFieldErrorText;
            set
            {
                _userNameFieldErrorText = value;
                SetPropertyChanged(nameof(UserNameFieldErrorText));
            }
        }

        private string? _patronymicFieldErrorText;
        public string? PatronymicFieldErrorText
        {
            get => _patronymicFieldErrorText;
            set
            {
                _patronymicFieldErrorText = value;
                SetPropertyChanged(nameof(PatronymicFieldErrorText));
            }
        }

        private string? _passwordFieldErrorText;
        public string? PasswordFieldErrorText
        {
            get => _passwordFieldErrorText;
            set
            {
                _passwordFieldErrorText = value;
                SetPropertyChanged(nameof(PasswordFieldErrorText));
            }
        }

        private string? _passwordRepeatFieldErrorText;
        public string? PasswordRepeatFieldErrorText
        {
            get => _passwordRepeatFieldErrorText;
            set
            {
                _passwordRepeatFieldErrorText = value;
                SetPropertyChanged(nameof(PasswordRepeatFieldErrorText));
            }
        }

        public ICommand SubmitCommand { get; private set; }
        public ICommand BackTapCommand { get; private set; }

        /// <summary>
        /// Starts enabled so the form is usable before the presenter changes it;
        /// OnBackButtonPressed reads it.
        /// </summary>
        bool _isFormEnabled = true;
        public bool IsFormEnabled
        {
            get => _isFormEnabled;
            set
            {
                _isFormEnabled = value;
                SetPropertyChanged(nameof(IsFormEnabled));
            }
        }

        public event Action<UserRegistrationPageViewSubmitModel>? OnSubmit;
     
        public UserRegistrationViewModel(IPageNavigation navigation, IUserRegistrationPagePresenter presenter) : base(navigation)
        {
            _presenter = presenter;
            // Nothing is raised when validation fails; the error texts set by ValidateFields are
            // all the user sees.
            SubmitCommand = new Command(() =>
                {
                    if (!ValidateFields())
                    {
                        return;
                    }

                    // Fields are sent as typed and untrimmed, even though the length checks trim
                    // them. The patronymic is passed without any check.
                    UserRegistrationPageViewSubmitModel data = new()
                    {
                        Email = EmailText,
                        Login = LoginText,
                        Password = PasswordText,
                        PasswordRepeat = PasswordRepeatText,
                        Patronymic = PatronymicText,
                        Surname = SurnameText,
                        UserName = UserNameText
                    };

                    OnSubmit?.Invoke(data);
                }
            );
            BackTapCommand = new Command(OnBackTap);
        }

        /// <summary>
        /// Navigates back only when the press is not handled, so while the form is disabled the tap
        /// does nothing.
        /// </summary>
        void OnBackTap()
        {
            if (!this.OnBackButtonPressed())
            {
                _navigation.NavigateBack();
            }
        }

        /// <summary>
        /// Runs every check without stopping at the first failure, so every invalid field gets its
        /// message in one pass. Returns true only when no check failed.
        /// </summary>
        private bool ValidateFields()
        {
            
            // Clears the messages from the previous attempt first. The patronymic error is only
            // ever cleared here, never set.
            EmailFieldErrorText = LoginFieldErrorText = PasswordFieldErrorText = PasswordRepeatFieldErrorText = 
            PatronymicFieldErrorText = SurnameFieldErrorText = UserNameFieldErrorText = null;

            bool isValid = true;
            

            // Email is optional: null or empty passes, and only a non-empty value must satisfy
            // ValidationUtils.IsEmailValid.
            if (!string.IsNullOrEmpty(EmailText) && !ValidationUtils.IsEmailValid(EmailText))
            {
                isValid = false;
                EmailFieldErrorText = Strings.MessageValidationEmail;
            }

            // Requires at least three characters after trimming, with null treated as empty. For
            // example, " ab " trims to "ab", length 2, and fails.
            if ((LoginText ?? "").Trim().Length < AppConst.FormValidation.LOGIN_MIN_LENGTH)
            {
                LoginFieldErrorText = string.Format(Strings.MessageValidationFieldShouldBeLongerThan, AppConst.FormValidation.LOGIN_MIN_LENGTH);
                isValid = false;
            }

            
            // The password follows the same trimmed three-character rule, but the repeat below is
            // compared with the untrimmed text.
            if ((PasswordText ?? "").Trim().Length < AppConst.FormValidation.PASSWORD_MIN_LENGTH)
            {
                PasswordFieldErrorText = string.Format(Strings.MessageValidationFieldShouldBeLongerThan, AppConst.FormValidation.PASSWORD_MIN_LENGTH);
                isValid = false;
            }
            
            // A whitespace-only repeat counts as missing. Otherwise it must equal the password
            // exactly (ordinal and case-sensitive), so "abc " and "abc" differ.
            if (string.IsNullOrWhiteSpace(PasswordRepeatText))
            {
                PasswordRepeatFieldErrorText = Strings.MessageValidationRequiredField;
                isValid = false;
            }
            else if (PasswordRepeatText != PasswordText)
            {
                PasswordRepeatFieldErrorText = Strings.MessageValidationPasswordsDifferent;
                isValid = false;
            }

            // Surname and user name share the same trimmed three-character minimum.
            if ((SurnameText ?? "").Trim().Length < AppConst.FormValidation.SURE_NAME_MIN_LENGTH)
            {
                SurnameFieldErrorText = string.Format(Strings.MessageValidationFieldShouldBeLongerThan, AppConst.FormValidation.SURE_NAME_MIN_LENGTH);
                isValid = false;
            }

            if ((UserNameText ?? "").Trim().Length < AppConst.FormValidation.NAME_MIN_LENGTH)
            {
                UserNameFieldErrorText = string.Format(Strings.MessageValidationFieldShouldBeLongerThan, AppConst.FormValidation.NAME_MIN_LENGTH);
                isValid = false;
            }
            

            return isValid;
        }

        public override void Initialize()
        {
            _presenter.Initialize(this, _navigation);
        }

        public void SetCustomerIdFieldText(string text)
        {
            CustomerIdFieldText = text;
            SetPropertyChanged(nameof(CustomerIdFieldText));
        }

        public void SetFormEnabled(bool value)
        {
            IsFormEnabled = value;
            SetPropertyChanged(nameof(IsFormEnabled));
        }

        public void SetProgressVisible(bool value)
        {
            IsProgressVisible = value;
            SetPropertyChanged(nameof(IsProgressVisible));
        }

        public override void OnAppearing()
        {
            base.OnAppearing();
        }

        /// <summary>
        /// True means handled: a disabled form swallows the back press, and otherwise base decides.
        /// </summary>
        public override bool OnBackButtonPressed()
        {
            return !IsFormEnabled || base.OnBackButtonPressed();
        }

        /// <summary>
        /// Shows a success dialog that a backdrop tap does not close and that has no negative
        /// button; its positive button returns to the previous page.
        /// </summary>
        public void CompleteRegistration()
        {
            this.ShowOverlayDialog(
                Normevia.Resources.Strings.UserRegistrationViewTitle,
                Normevia.Resources.Strings.UserRegistrationSuccessMessage,
                dismissOnTap: false, 
                hasNegative: false, 
                positiveLabel: null, 
                negativeLabel: null, 
                _navigation.NavigateBack, 
                onNegative: null,
                onDismiss: null
             );
        }
    }
}
