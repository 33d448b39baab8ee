/*
 * Profile view that shows UserProfileListItemModel rows, toggles progress and form state, and
 * raises OnLogOut.
 */
using IxveTec.Models.Views.UserProfilePage;
using System;
using System.Collections.Generic;

namespace IxveTec.Views.UserProfilePage
{
    public interface IUserProfilePageView: IBaseNormeviaView
    {
        void SetProgressVisible(bool value);
        void SetFormEnabled(bool value);
        event Action OnLogOut;
        void SetListItems(List<UserProfileListItemModel> data);
    }
}
