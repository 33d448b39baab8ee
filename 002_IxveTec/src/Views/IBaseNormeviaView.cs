/*
 * Base contract for page views, covering show and hide events, a title, and error or message
 * display.
 */
using System;

namespace IxveTec.Views
{
    public interface IBaseNormeviaView
    {
        event Action OnViewShow;
        event Action OnViewHide;
        string Title { get; }
        void SetTitle(string text);
        void ShowError(string text);
        void ShowMessage(string title, string message);
    }
}
