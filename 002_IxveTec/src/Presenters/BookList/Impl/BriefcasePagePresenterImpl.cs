/*
 * Book list presenter limited to books that are both favorites and stored. Removing an item clears
 * its favorite flag, sends that to the briefcase use case, and drops the row at once on the main
 * thread under the list lock.
 */
#nullable enable
using IxveTec.Configuration;
using IxveTec.Models.Data;
using IxveTec.Models.Presenters.BookList;
using IxveTec.Providers;
using IxveTec.Services.Background;
using IxveTec.Services.Platform;
using IxveTec.Services.Utils;
using System.Collections.Generic;
using System.Linq;

namespace IxveTec.Presenters.BookList.Impl
{
    internal class BriefcasePagePresenterImpl : BookListPresenterImpl, IBriefcasePagePresenter
    {
        public BriefcasePagePresenterImpl(
            IResolver resolver,
            ILog log,
            IExecutor executor,
            IAppConfiguration appConfig,
            BookIndexerBackgroundServiceHandler index,
            BookDownloaderBackgroundServiceHandler downloaderHandler)
            : base(resolver, log, executor, appConfig, index, downloaderHandler) { }

        protected override List<CousesListItemModel> ApplyBooksListPresenterFilter(List<CousesListItemModel> list)
        {
            // A stored book that is not a favorite is left out, and so is a favorite that is not
            // yet stored.
            return list.Where(x => x.IsInFavorites && x.IsInBookStorage).ToList();
        }

        protected override void OnBookListItemRemoveAction(UIListItem item)
        {
            _executor.InvokeInMainThread(() =>
            {
                // Cleared before mapping because MapSetToBriefcaseUseCase sends IsInFavorites as
                // the enabled value.
                item.IsInFavorites = false;
                _setToBriefcaseUseCase!.Execute(MapSetToBriefcaseUseCase(item));

                lock (_cachedBooksListLockObject)
                {
                    _cachedBooksList.Remove(item);
                }
            });
        }

        protected override void OnBookListItemMarkClick(UIListItem item)
        {
        }
    }
}
