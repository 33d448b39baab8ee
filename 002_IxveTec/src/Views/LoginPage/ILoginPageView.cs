/*
 * Login form view whose OnSubmit carries two strings; progress and enabled state are set
 * separately.
 */
using System;

namespace IxveTec.Views.LoginPage
{
    public interface ILoginPageView: IBaseNormeviaView
    {
        event Action<string, string> OnSubmit;
        void SetProgressVisible(bool value);
        void SetFormEnabled(bool value);
    }
}
