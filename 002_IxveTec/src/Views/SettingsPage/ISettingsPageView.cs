/*
 * Settings view that raises purge requests for book storage and cache, shows both sizes as
 * preformatted strings, and toggles progress and form state.
 */
using System;

namespace IxveTec.Views.SettingsPage
{
    public interface ISettingsPageView: IBaseNormeviaView
    {
        event Action OnSubmitBookStoragePurge;
        event Action OnSubmitCachePurge;
        void SetProgressVisible(bool value);
        void SetFormEnabled(bool value);
        void SetBookStorageSizeFormatted(string value);
        void SetCacheSizeFormatted(string value);
    }
}
