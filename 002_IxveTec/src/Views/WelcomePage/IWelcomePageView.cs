/*
 * Welcome view raising login and registration click events.
 */
using System;

namespace IxveTec.Views.WelcomePage
{
    public interface IWelcomePageView: IBaseNormeviaView
    {
        event Action OnLoginClick;
        event Action OnRegistrationClick;
    }
}
