using System;
using System.Collections.Generic;
using System.Linq;
using IxveTec.Interactors.Bookmarks;
using IxveTec.Models.Data.Bookmarks;
using IxveTec.Models.Data.Reader;
using IxveTec.Models.Presenters.BookmarksList;
using IxveTec.Presenters.Navigation;
using IxveTec.Providers;
using IxveTec.Resources;
using IxveTec.Services.Utils;
using IxveTec.Views.BookmarksListPage;

namespace IxveTec.Presenters.BookmarksListPage.Impl
{
    internal class BookmarksListPagePresenterImpl : IBookmarksListPagePresenter, IDisposable
    {
        
        private IResolver _resolver = null;
        private ILog Log = null;

        private IBookmarksListPageView View = null;
        private IPageNavigation Navigation = null;
        private GetAllDefaultBookmarksUseCase GetAllDefaultBookmarksUseCase = null;
        private RemoveBookmarkByIdUseCase RemoveBookmarkByIdUseCase = null;
        private List<UIBookmarksListItem> CachedBooksList = null;

        public IBookmarksListPagePresenter Initialize(IBookmarksListPageView view, IPageNavigation navigation)
        {
            CachedBooksList = new List<UIBookmarksListItem>();
            View = view;
            Navigation = navigation;
            View.OnViewHide += OnViewHide;
            View.OnViewShow += OnViewShow;
            View.OnRequestRefresh += OnViewRequestRefresh;
            View.OnBackRequested += OnViewBackRequested;
            View.OnBookmarksListItemClick += OnBookmarksListItemClick;
            View.OnBookmarksListItemLongClick += OnBookmarksListItemLongClick;
            View.OnShowBookmarksListRemoveAction += ShowBookListRemoveAction;
            View.OnCancelBookmarksListActions += OnViewCancelBookListActions;
            return this;
        }

        public BookmarksListPagePresenterImpl(IResolver resolver, ILog log)
        {
            _resolver = resolver;
            Log = log;
        }

        public void Dispose()
        {
            DisposeUseCases();
            View.OnViewHide -= OnViewHide;
            View.OnViewShow -= OnViewShow;
            View.OnRequestRefresh -= OnViewRequestRefresh;
            View.OnBackRequested -= OnViewBackRequested;
            View.OnBookmarksListItemClick -= OnBookmarksListItemClick;
            View.OnBookmarksListItemLongClick -= OnBookmarksListItemLongClick;
            View.OnShowBookmarksListRemoveAction -= ShowBookListRemoveAction;
            View.OnCancelBookmarksListActions -= OnViewCancelBookListActions;
        }

        private void DisposeUseCases()
        {
            RemoveBookmarkByIdUseCase?.Dispose();
            GetAllDefaultBookmarksUseCase?.Dispose();
        }

        private void HandleErrors(Exception e)
        {
            Log.Error(e?.Message);
        }

        private UIBookmarksListItem MapToUIBookmarksListItem(ReaderBookmarkEntity model)
        {
            if (model != null)
            {
                return new UIBookmarksListItem
                {
                    Id = model.Id,
                    BookAuthor = model.BookAuthor,
                    BookName = model.BookName,
                    CommentText = model.CommentText,
                    PageTitle = model.PageTitle,
                    IsDeleteButtonVisible = false,
                };
            }
            return null;
        }

        private bool CancelBookListActions()
        {
            List<int> updated = new List<int>();
            lock (CachedBooksList) {
                for(int  i = 0; i < CachedBooksList.Count; i++)
                {
                    if (CachedBooksList[i].IsDeleteButtonVisible)
                    {
                        CachedBooksList[i].IsDeleteButtonVisible = false;
                        updated.Add(i);
                    }
                }
            }
            
            View?.NotifyBookmarksListItemsUpdated(updated);
            return updated.Count > 0;
        }
        
        private void SubmitRemoveBookmark(int bookmarkId)
        {
            RemoveBookmarkByIdUseCase?.Dispose();
            RemoveBookmarkByIdUseCase = _resolver.Get<RemoveBookmarkByIdUseCase>();
            RemoveBookmarkByIdUseCase.Execute(bookmarkId, (object o) => { }, HandleErrors, () => { OnViewRequestRefresh(); });
        }

        private void StartReaderFromBookmark(int bookmarkId)
        {
            ReaderStartParams readerStartParams = ReaderStartParams.FromBookmark(bookmarkId);
            Navigation.NavigateTo(NavigationPagesEnum.ReaderPage, readerStartParams);
        }
        
        private void OnBooksListRequestSuccess(List<ReaderBookmarkEntity> list)
        {
            lock (CachedBooksList)
            {
                CachedBooksList.Clear();
                CachedBooksList.AddRange(list.Select(x => MapToUIBookmarksListItem(x)).ToList());
            }
            View?.SetBookmarksListItems(CachedBooksList);
        }

        private void OnBooksListRequestError(Exception exception)
        {
            View?.SetBookmarksListRefreshing(false);
            HandleErrors(exception);
        }

        private void OnBooksListRequestCompleted()
        {
            View?.SetBookmarksListRefreshing(false);
        }

        private void OnViewShow()
        {
            OnViewRequestRefresh();
        }

        private void OnViewHide()
        {
            DisposeUseCases();
        }

        private void OnViewCancelBookListActions()
        {
            CancelBookListActions();
        }

        private void ShowBookListRemoveAction()
        {
            List<int> updated = new List<int>();
            lock (CachedBooksList)
            {
                for (int i = 0; i < CachedBooksList.Count; i++)
                {
                    CachedBooksList[i].IsDeleteButtonVisible = true;
                    updated.Add(i);
                }
            }
            View?.NotifyBookmarksListItemsUpdated(updated);
        }

        private void OnBookmarksListItemLongClick(int index)
        {
            if (CachedBooksList == null || index < 0 || index > CachedBooksList.Count - 1)
            {
                return;
            }

            CachedBooksList[index].IsDeleteButtonVisible = true;
            View?.NotifyBookmarksListItemsUpdated(new List<int>() { index });
        }

        private bool OnViewBackRequested()
        {
            if (CancelBookListActions())
            {
                return false;
            }
            return true;
        }

        private void OnViewRequestRefresh()
        {
            View?.SetBookmarksListRefreshing(true);
            GetAllDefaultBookmarksUseCase?.Dispose();
            GetAllDefaultBookmarksUseCase = _resolver.Get<GetAllDefaultBookmarksUseCase>();
            GetAllDefaultBookmarksUseCase.Execute(null, OnBooksListRequestSuccess, OnBooksListRequestError, OnBooksListRequestCompleted);
        }

        private void OnBookmarksListItemClick(int index)
        {
            if(CachedBooksList == null || index < 0 || index > CachedBooksList.Count -1)
            {
                return;
            }

            UIBookmarksListItem item = CachedBooksList[index];

            if (item.IsDeleteButtonVisible)
            {
                View?.ShowBookmarkRemoveAskDialog(Strings.ReaderDialogRemoveBookmark, () => SubmitRemoveBookmark(item.Id));

            } else
            {
                StartReaderFromBookmark(item.Id);
            }
        }
    }
}
