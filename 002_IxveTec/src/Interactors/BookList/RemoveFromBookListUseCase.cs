/*
 * Removes a course's local book copy and returns the course's list item built from its web-service
 * index entry. It finds the course's index entries and deletes the book file. It then drops the
 * file-system index entry and the course's cached content. Finally it passes the web-service entry
 * to the mapper with false.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.IO;
using IxveTec.Models.Data;
using IxveTec.Mappers.Common;
using IxveTec.Storages;
using IxveTec.Repositories;
using IxveTec.Providers;
using IxveTec.Web;


namespace IxveTec.Interactors.BookList
{
    public class RemoveFromBookListUseCase : BaseUseCase<CousesListItemModel, string>
    {
        ILog Log;
        IBookIndexRepository BookIndex;
        IBookFileRepository BookFileRepository;
        IContentFSCacheStorage FsCacheStorage;

        public RemoveFromBookListUseCase(
            ILog log,
            IBookIndexRepository bookIndex,
            IBookFileRepository bookFileRepository,         
            IContentFSCacheStorage fsCacheStorage)
        {
            Log = log;
            BookIndex = bookIndex;
            BookFileRepository = bookFileRepository;
            FsCacheStorage = fsCacheStorage;            
        }

        protected override IObservable<CousesListItemModel> BuildObservable(string courseId)
        {
            return Observable.Create<CousesListItemModel>(observer =>
            {
                // An async lambda inside Task.Run lets the cache removal be awaited off the
                // subscribing thread.
                return Task.Run(async () =>
            {
                try
                {
                    var entries = BookIndex.GetAll();
                    // All index entries are loaded and filtered in memory, and only the first
                    // entry from each source is used below.
                    var entriesForCourse = entries.Where(x => x.CourseId == courseId).ToList();
                    var fileEntry = entriesForCourse.Where(x => x.ItemSource == BookIndexRepositoryItemSourceEnum.fileSystem).FirstOrDefault();
                    var serviceEntry = entriesForCourse.Where(x => x.ItemSource == BookIndexRepositoryItemSourceEnum.webService).FirstOrDefault();
                    // in some cases have no file entry in memory, but there is a file on disk
                    if (fileEntry == null || fileEntry.BookFileName != null)
                    {
                        // Removal runs when there is no file-system entry or when that entry names
                        // a file; an entry with a null BookFileName skips the file, index and
                        // cache steps entirely.
                        try
                        {
                            // file remove
                            var fileObject = BookFileRepository.FindById(courseId);
                            // A course with no file gives null and nothing is deleted; errors from
                            // finding or deleting are logged and do not stop the index and cache
                            // removal below.
                            fileObject?.Delete();
                        }
                        catch (Exception e)
                        {
                            Log.Error(e.Message);
                        }
                        // index remove
                        if (fileEntry != null) BookIndex.RemoveById(fileEntry.Id);
                        // Cached content for the course is removed even when no index entry
                        // existed, and an exception here goes to OnError.
                        await FsCacheStorage.RemoveAllByCourseIdAsync(courseId);                        
                    }                                       
                    // serviceEntry is null when the course has no web-service entry, and it is
                    // still passed to the mapper.
                    observer.OnNext(CousesListItemModelMapper.Map(serviceEntry, false));
                }
                catch (Exception e)
                {
                    observer.OnError(e);
                }
                finally
                {
                    observer.OnCompleted();
                }
            });
            });
        }

    }
}
