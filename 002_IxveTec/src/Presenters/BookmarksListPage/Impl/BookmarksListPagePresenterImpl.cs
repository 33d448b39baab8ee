/*
 * Drives the bookmarks list page. Initialize wires the view's events to private handlers. Each
 * show or refresh request resolves a fresh bookmark-loading use case, and its success callback
 * maps the entities into UI items kept in CachedBookmarksList. The click, long-click and back
 * handlers index into that cache, flip each item's IsDeleteButtonVisible flag and report the
 * changed positions back to the view. Clicking an item either opens the reader at that bookmark
 * or, when its delete button shows, asks for confirmation and runs a removal use case that reloads
 * the list when it completes. Initialize must run before Dispose, which detaches the same handlers
 * from View.
 */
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
        /// <summary>
        /// Mapped bookmarks in the order the view shows them, so the int indexes the view raises
        /// are positions in this list. It is created in Initialize and also serves as the lock
        /// object whenever its contents or flags are changed.
        /// </summary>
        private List<UIBookmarksListItem> CachedBookmarksList = null;

        /// <summary>
        /// Returns this so construction and wiring can be chained. The cache is created here, so
        /// the handlers that index it rely on this call having run first.
        /// </summary>
        public IBookmarksListPagePresenter Initialize(IBookmarksListPageView view, IPageNavigation navigation)
        {
            CachedBookmarksList = new List<UIBookmarksListItem>();
            View = view;
            Navigation = navigation;
            View.OnViewHide += OnViewHide;
            View.OnViewShow += OnViewShow;
            View.OnRequestRefresh += OnViewRequestRefresh;
            View.OnBackRequested += OnViewBackRequested;
            View.OnBookmarksListItemClick += OnBookmarksListItemClick;
            View.OnBookmarksListItemLongClick += OnBookmarksListItemLongClick;
            View.OnShowBookmarksListRemoveAction += ShowBookmarksListRemoveAction;
            View.OnCancelBookmarksListActions += OnViewCancelBookmarksListActions;
            return this;
        }

        public BookmarksListPagePresenterImpl(IResolver resolver, ILog log)
        {
            _resolver = resolver;
            Log = log;
        }

        /// <summary>
        /// Disposes whichever use cases exist and then removes each handler added in Initialize.
        /// View is dereferenced without a null check, so Initialize must have been called.
        /// </summary>
        public void Dispose()
        {
            DisposeUseCases();
            View.OnViewHide -= OnViewHide;
            View.OnViewShow -= OnViewShow;
            View.OnRequestRefresh -= OnViewRequestRefresh;
            View.OnBackRequested -= OnViewBackRequested;
            View.OnBookmarksListItemClick -= OnBookmarksListItemClick;
            View.OnBookmarksListItemLongClick -= OnBookmarksListItemLongClick;
            View.OnShowBookmarksListRemoveAction -= ShowBookmarksListRemoveAction;
            View.OnCancelBookmarksListActions -= OnViewCancelBookmarksListActions;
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

        /// <summary>
        /// Copies the entity's display fields and always starts with the delete button hidden. A
        /// null entity yields a null item rather than throwing.
        /// </summary>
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

        /// <summary>
        /// Hides every visible delete button and tells the view which positions changed. For
        /// example, with buttons shown at positions 1 and 3, the view receives [1, 3] and the
        /// method returns true. If none were shown, an empty list is sent and false is returned.
        /// </summary>
        private bool CancelBookmarksListActions()
        {
            List<int> updated = new List<int>();
            lock (CachedBookmarksList) {
                for(int  i = 0; i < CachedBookmarksList.Count; i++)
                {
                    if (CachedBookmarksList[i].IsDeleteButtonVisible)
                    {
                        CachedBookmarksList[i].IsDeleteButtonVisible = false;
                        updated.Add(i);
                    }
                }
            }
            
            View?.NotifyBookmarksListItemsUpdated(updated);
            return updated.Count > 0;
        }
        
        /// <summary>
        /// Disposes any earlier removal use case before resolving a new one. The result callback
        /// ignores its value and the completion callback reloads the whole list, so the removed
        /// bookmark disappears through a fresh fetch rather than a local removal.
        /// </summary>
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
        
        /// <summary>
        /// Clears and refills the existing list instead of assigning a new one, so the object used
        /// as the lock stays the same. The view is handed the cache itself.
        /// </summary>
        private void OnBookmarksListRequestSuccess(List<ReaderBookmarkEntity> list)
        {
            lock (CachedBookmarksList)
            {
                CachedBookmarksList.Clear();
                CachedBookmarksList.AddRange(list.Select(x => MapToUIBookmarksListItem(x)).ToList());
            }
            View?.SetBookmarksListItems(CachedBookmarksList);
        }

        private void OnBookmarksListRequestError(Exception exception)
        {
            // Both the error path and the completion path turn the refresh indicator off.
            View?.SetBookmarksListRefreshing(false);
            HandleErrors(exception);
        }

        private void OnBookmarksListRequestCompleted()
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

        private void OnViewCancelBookmarksListActions()
        {
            CancelBookmarksListActions();
        }

        /// <summary>
        /// Reveals the delete button on every item and reports all positions; a three-item cache
        /// sends [0, 1, 2].
        /// </summary>
        private void ShowBookmarksListRemoveAction()
        {
            List<int> updated = new List<int>();
            lock (CachedBookmarksList)
            {
                for (int i = 0; i < CachedBookmarksList.Count; i++)
                {
                    CachedBookmarksList[i].IsDeleteButtonVisible = true;
                    updated.Add(i);
                }
            }
            View?.NotifyBookmarksListItemsUpdated(updated);
        }

        private void OnBookmarksListItemLongClick(int index)
        {
            // Indexes outside 0..Count-1, such as one left over from an earlier and longer list,
            // are ignored. Only the single item at that index changes.
            if (CachedBookmarksList == null || index < 0 || index > CachedBookmarksList.Count - 1)
            {
                return;
            }

            CachedBookmarksList[index].IsDeleteButtonVisible = true;
            View?.NotifyBookmarksListItemsUpdated(new List<int>() { index });
        }

        /// <summary>
        /// Returns false when the back press was used to hide visible delete buttons, and true when
        /// no delete button was showing.
        /// </summary>
        private bool OnViewBackRequested()
        {
            if (CancelBookmarksListActions())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Turns the refresh indicator on first, then disposes the previous load use case before
        /// resolving a new one. The use case is executed with no input parameter.
        /// </summary>
        private void OnViewRequestRefresh()
        {
            View?.SetBookmarksListRefreshing(true);
            GetAllDefaultBookmarksUseCase?.Dispose();
            GetAllDefaultBookmarksUseCase = _resolver.Get<GetAllDefaultBookmarksUseCase>();
            GetAllDefaultBookmarksUseCase.Execute(null, OnBookmarksListRequestSuccess, OnBookmarksListRequestError, OnBookmarksListRequestCompleted);
        }

        private void OnBookmarksListItemClick(int index)
        {
            // Uses the same bounds check as the long click handler.
            if(CachedBookmarksList == null || index < 0 || index > CachedBookmarksList.Count -1)
            {
                return;
            }

            UIBookmarksListItem item = CachedBookmarksList[index];

            // An item in delete mode is removed only through the dialog's confirm callback; any
            // other item opens the reader at its bookmark.
            if (item.IsDeleteButtonVisible)
            {
                // The lambda captures the item, so the id removed is that of the clicked item even
                // if the cache is reloaded before the user answers.
                View?.ShowBookmarkRemoveAskDialog(Strings.ReaderDialogRemoveBookmark, () => SubmitRemoveBookmark(item.Id));

            } else
            {
                StartReaderFromBookmark(item.Id);
            }
        }
    }
}
