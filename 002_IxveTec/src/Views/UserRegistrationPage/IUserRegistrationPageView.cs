/*
 * Registration view that submits a UserRegistrationPageViewSubmitModel, toggles progress and form
 * state, fills the customer id field and completes registration.
 */
using IxveTec.Models.Views.UserRegistrationPage;
using System;

namespace IxveTec.Views.UserRegistrationPage
{
    public interface IUserRegistrationPageView: IBaseNormeviaView
    {
        event Action<UserRegistrationPageViewSubmitModel> OnSubmit;
        void SetProgressVisible(bool value);
        void SetFormEnabled(bool value);
        void SetCustomerIdFieldText(string text);
        void CompleteRegistration();
    }
}
