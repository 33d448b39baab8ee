/*
 * Code activation view that raises OnSubmit with a string and toggles progress and form enabled
 * state.
 */
using System;

namespace IxveTec.Views.CodeActivationPage
{
    public interface ICodeActivationPageView: IBaseNormeviaView
    {
        event Action<string> OnSubmit;
        void SetProgressVisible(bool value);
        void SetFormEnabled(bool value);
    }
}
