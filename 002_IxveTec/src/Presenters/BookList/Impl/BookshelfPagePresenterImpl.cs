/*
 * Book list presenter that shows every loaded book and handles removal and favorite marking
 * itself. Removal asks for confirmation, runs the remove use case, and then either drops the row
 * or puts in the replacement item the use case returns, under the shared list lock. Marking
 * toggles the item's favorite flag and sends it to the briefcase use case.
 */
#nullable enable
using IxveTec.Configuration;
using IxveTec.Models.Data;
using IxveTec.Models.Presenters.BookList;
using IxveTec.Providers;
using IxveTec.Resources;
using IxveTec.Services.Background;
using IxveTec.Services.Platform;
using IxveTec.Services.Utils;
using IxveTec.Views.BookList;
using System.Collections.Generic;

namespace IxveTec.Presenters.BookList.Impl
{
    internal class BookshelfPagePresenterImpl : BookListPresenterImpl, IBookshelfPagePresenter
    {
        public BookshelfPagePresenterImpl(
            IResolver resolver,
            ILog log,
            IExecutor executor,
            IAppConfiguration appConfig,
            BookIndexerBackgroundServiceHandler index,
            BookDownloaderBackgroundServiceHandler downloaderHandler)
            : base(resolver, log, executor, appConfig, index, downloaderHandler) { }

        /// <summary>
        /// No filtering, so every model from the search use case is shown.
        /// </summary>
        protected override List<CousesListItemModel> ApplyBooksListPresenterFilter(List<CousesListItemModel> list)
        {
            return list;
        }

        protected override void OnBookListItemRemoveAction(UIListItem item)
        {
            _executor.InvokeInMainThread(() =>
            {
                _view?.ShowBookRemoveAskDialog(Strings.BookListRemoveAskDialogMessage, () =>
                {
                    // The callback's model replaces the row, and a null model removes the row.
                    _removeFromBookListUseCase!.Execute(item?.CourseId, substitutive =>
                    {
                        //map model to UIItem
                        var newItem = MapToUIListItem(substitutive);
                        //and update list
                        _executor.InvokeInMainThread(() =>
                        {
                            lock (_cachedBooksListLockObject)
                            {
                                // FindListItemIndex takes the same lock again, which works because
                                // Monitor locks are reentrant.
                                int index = FindListItemIndex(item);
                                // If the list was reloaded after the dialog opened, the old item
                                // is gone and nothing changes.
                                if (index < 0) return;
                                if (newItem == null)
                                    _cachedBooksList.RemoveAt(index);
                                else
                                    _cachedBooksList[index] = newItem;
                            }
                        });
                    });
                });
            });
        }

        protected override void OnBookListItemMarkClick(UIListItem item)
        {
            _executor.InvokeInMainThread(() =>
            {
                // Flipped before mapping, because MapSetToBriefcaseUseCase reads IsInFavorites as
                // the new enabled state.
                item.IsInFavorites = !item.IsInFavorites;
                _setToBriefcaseUseCase!.Execute(MapSetToBriefcaseUseCase(item));
            });
        }
    }
}
