/*
 * Backs the login form. The submit command validates the login and password and, if both pass,
 * raises OnSubmit with the two values for the presenter. The presenter drives the form through
 * SetFormEnabled and SetProgressVisible. While the form is disabled, back presses count as
 * handled, so the user cannot leave during a pending submit. The back tap goes through the same
 * check before navigating back.
 */
using IxveTec.Presenters.LoginPage;
using Normevia.AppSystem;
using Normevia.Resources;
using IxveTec.Views.LoginPage;
using IxveTec.Presenters.Navigation;
using System;
using System.Windows.Input;

namespace Normevia.ViewModels
{
    public class LoginViewModel : BaseViewModel, ILoginPageView
    {
        ILoginPagePresenter _presenter;

        public event Action<string, string> OnSubmit;

        bool _isFormEnabled = true;
        bool _isProgressVisible = false;
        string _loginText;
        string _passwordText;
        string _loginFieldErrorText;
        string _passwordFieldErrorText;

        public bool IsFormEnabled { get => _isFormEnabled; set { _isFormEnabled = value; SetPropertyChanged(nameof(IsFormEnabled)); } }
        public bool IsProgressVisible { get => _isProgressVisible; set { _isProgressVisible = value; SetPropertyChanged(nameof(IsProgressVisible)); } }
        public string LoginText { get => _loginText; set { _loginText = value; SetPropertyChanged(nameof(LoginText)); } }
        public string PasswordText { get => _passwordText; set { _passwordText = value; SetPropertyChanged(nameof(PasswordText)); } }
        public string LoginFieldErrorText { get => _loginFieldErrorText; set { _loginFieldErrorText = value; SetPropertyChanged(nameof(LoginFieldErrorText)); } }
        public string PasswordFieldErrorText { get => _passwordFieldErrorText; set { _passwordFieldErrorText = value; SetPropertyChanged(nameof(PasswordFieldErrorText)); } }

        public ICommand SubmitCommand { get; private set; }
        public ICommand BackTapCommand { get; private set; }


        public LoginViewModel(IPageNavigation navigation, ILoginPagePresenter presenter) : base(navigation)
        {
            _presenter = presenter;
            SubmitCommand = new Microsoft.Maui.Controls.Command(() =>
            {
                // Both fields are passed as typed, without trimming.
                if (ValidateFields()) OnSubmit?.Invoke(LoginText, PasswordText);
            });
            BackTapCommand = new Microsoft.Maui.Controls.Command(OnBackTap);
        }


        private bool ValidateFields()
        {
            // The chained assignment clears both errors before checking again.
            LoginFieldErrorText = PasswordFieldErrorText = null;

            var result = true;

            // Null counts as empty and spaces are trimmed, so "  ab  " counts as length 2. Both
            // checks always run, so both errors can show at once.
            if ((LoginText ?? "").Trim().Length < AppConst.FormValidation.LOGIN_MIN_LENGTH)
            {
                LoginFieldErrorText = string.Format(Strings.MessageValidationFieldShouldBeLongerThan, AppConst.FormValidation.LOGIN_MIN_LENGTH);
                result = false;
            }
            if (string.IsNullOrWhiteSpace(PasswordText))
            {
                PasswordFieldErrorText = Strings.MessageValidationRequiredField;
                result = false;
            }


            return result;
        }

        private void OnBackTap()
        {
            // Navigates back only when OnBackButtonPressed reports that the press was not handled.
            if (!OnBackButtonPressed())
                _navigation.NavigateBack();
        }

        public override void Initialize()
        {
            _presenter.Initialize(this, _navigation);
        }
        
        public void SetFormEnabled(bool value)
        {
            IsFormEnabled = value;
        }
        public void SetProgressVisible(bool value)
        {
            IsProgressVisible = value;
        }

        public override bool OnBackButtonPressed()
        {
            // While the form is disabled, back is swallowed; otherwise the base decides.
            return IsFormEnabled ? base.OnBackButtonPressed() : true;
        }
    }
}
