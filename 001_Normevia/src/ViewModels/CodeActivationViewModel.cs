/*
 * Backs the code-activation form. The submit command checks that a code was entered, shows an
 * inline error if not, and otherwise raises OnSubmit with the code for the presenter. The
 * presenter controls the form through SetFormEnabled and SetProgressVisible. Initialize hands this
 * view and the navigation to the presenter, and Dispose disposes the presenter before the base.
 */
using IxveTec.Presenters.CodeActivationPage;
using Normevia.Resources;
using IxveTec.Views.CodeActivationPage;
using IxveTec.Presenters.Navigation;
using System;
using System.Windows.Input;

namespace Normevia.ViewModels
{
    public class CodeActivationViewModel : BaseViewModel, ICodeActivationPageView
    {
        ICodeActivationPagePresenter _presenter;

        public event Action<string> OnSubmit;

        bool _isProgressVisible = false;
        bool _isFormEnabled = true;
        string _codeText;
        string _codeFieldErrorText;

        public bool IsProgressVisible { get => _isProgressVisible; set { _isProgressVisible = value; SetPropertyChanged(nameof(IsProgressVisible)); } }
        public bool IsFormEnabled { get => _isFormEnabled; set { _isFormEnabled = value; SetPropertyChanged(nameof(IsFormEnabled)); } }
        public string CodeText { get => _codeText; set { _codeText = value; SetPropertyChanged(nameof(CodeText)); } }
        public string CodeFieldErrorText { get => _codeFieldErrorText; set { _codeFieldErrorText = value; SetPropertyChanged(nameof(CodeFieldErrorText)); } }

        public ICommand SubmitCommand { get; private set; }

        private bool ValidateFields()
        {
            // The old error is cleared first, so it disappears once the input becomes valid.
            CodeFieldErrorText = null;
            var result = true;

            // Null, empty or whitespace-only input such as "   " fails.
            if (string.IsNullOrWhiteSpace(CodeText))
            {
                CodeFieldErrorText = Strings.MessageValidationRequiredField;
                result = false;
            }

            return result;
        }


        public CodeActivationViewModel(IPageNavigation navigation, ICodeActivationPagePresenter presenter) : base(navigation)
        {
            _presenter = presenter;
            SubmitCommand = new Microsoft.Maui.Controls.Command(() =>
            {
                // Invalid input stops here, so OnSubmit never sees an empty code.
                if (!ValidateFields()) return;
                // The text is passed untrimmed, including any surrounding spaces.
                OnSubmit?.Invoke(CodeText);
            });
        }


        /// <summary>
        /// Gives the presenter this view and the navigation.
        /// </summary>
        public override void Initialize()
        {
            _presenter.Initialize(this, _navigation);
        }
        
        /// <summary>
        /// Called by the presenter, typically around a submit, to lock or unlock the bound form.
        /// </summary>
        public void SetFormEnabled(bool value)
        {
            IsFormEnabled = value;
        }
        public void SetProgressVisible(bool value)
        {
            IsProgressVisible = value;
        }

        public override void Dispose()
        {
            _presenter?.Dispose();
            base.Dispose();
        }
    }
}
