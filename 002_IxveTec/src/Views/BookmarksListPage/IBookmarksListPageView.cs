using IxveTec.Models.Presenters.BookmarksList;
using System;
using System.Collections.Generic;

namespace IxveTec.Views.BookmarksListPage
{
    public interface IBookmarksListPageView : IBaseNormeviaView
    {
        event Action OnShowBookmarksListRemoveAction;
        event Action OnCancelBookmarksListActions;
        event Action<int> OnBookmarksListItemClick;
        event Action<int> OnBookmarksListItemLongClick;
        event Action OnRequestRefresh;
        event Func<bool> OnBackRequested;

        void SetBookmarksListRefreshing(bool value);
        void SetBookmarksListItems(List<UIBookmarksListItem> items);
        void NotifyBookmarksListItemsUpdated(List<int> indexes);
        /// <summary>
        /// Выдает диалоговое окно с опросом на удаление закладок. В реализации должно быть четко понятно, что
        /// из закладок удаляются указанные в списке
        /// </summary>
        /// <param name="message"></param>
        /// <param name="submit"></param>
        void ShowBookmarkRemoveAskDialog(string message, Action submit);
    }
}
