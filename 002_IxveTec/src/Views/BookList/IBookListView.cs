using IxveTec.Models.Presenters.BookList;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace IxveTec.Views.BookList
{
    public interface IBookListView: IBaseNormeviaView
    {
        event Action<UIListItem> OnBookListItemClick;
        event Action<UIListItem> OnBookListItemLongClick;
        event Action OnRequestRefresh;
        event Func<bool> OnBackRequested;
        event Action<string> OnQueryTextChanged;
        event Action<string> OnQuerySubmit;
        event Action<UIBookListFilter> OnBookListFilterApply;
        event Action OnShowBookListSetFavoritesAction;
        event Action OnShowBookListRemoveAction;
        event Action OnCancelBookListActions;
        event Action<List<string>> OnCopyBooksToStorageAction;
        bool IsListRefreshing { get; }
        void SetBookListRefreshing(bool value);
        void SetBookListItems(ObservableCollection<UIListItem> items);
        /// <summary>
        /// Выдает диалоговое окно с опросом на удаление книг. В реализации должно быть четко понятно, что
        /// из портфеля удаляются книги, которые в нем есть
        /// </summary>
        /// <param name="message"></param>
        /// <param name="submit"></param>
        void ShowBookRemoveAskDialog(string message, Action submit);
    }
}
