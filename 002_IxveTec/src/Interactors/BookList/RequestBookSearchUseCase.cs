/*
 * Searches the book list repository on a background task and flags each result the downloader
 * handler is currently working on. The list is emitted once. A null result from the repository is
 * replaced with an empty list.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using IxveTec.Models.Data;
using IxveTec.Models.Data.Queries;
using IxveTec.Repositories;
using IxveTec.Services.Background;
using IxveTec.Providers;

namespace IxveTec.Interactors.BookList
{

    public class RequestBookSearchUseCase : BaseUseCase<List<CousesListItemModel>, BookListSearchQuery>
    {
        IBookListRepository BookListRepo;
        BookDownloaderBackgroundServiceHandler DownloadHandler;
        ILog Log;

        public RequestBookSearchUseCase(            
            ILog log,
            IBookListRepository bookListRepo,
            BookDownloaderBackgroundServiceHandler downloadHandler)
        {            
            BookListRepo = bookListRepo;
            DownloadHandler = downloadHandler;
            Log = log;
        }

        protected override IObservable<List<CousesListItemModel>> BuildObservable(BookListSearchQuery param)
        {            
            return Observable.Create<List<CousesListItemModel>>(observer => Task.Run(() =>
            {
                try
                {
                    var downloadingList = new List<string>();
                    // Only the single CourseId held by the downloader handler counts, so only
                    // items with that course id are flagged.
                    if (DownloadHandler.CourseId != null) downloadingList.Add(DownloadHandler.CourseId);
                    var result = BookListRepo.Find(param) ?? new List<CousesListItemModel>();
                    result.ForEach(resultItem =>
                    {
                        // Every item is assigned, so items not being downloaded get false even if
                        // they carried true before.
                        resultItem.IsPlannedForDownload = downloadingList.Contains(resultItem.CourseId);
                    });
                    observer.OnNext(result);
                }
                catch (Exception e)
                {
                    // Errors are only logged and OnError is not called, so subscribers see
                    // completion with no list.
                    Log.Error("RequestBookSearchUseCase " + e.Message);                    
                }
                finally
                {
                    observer.OnCompleted();
                }
            }));
        }
    }
}
