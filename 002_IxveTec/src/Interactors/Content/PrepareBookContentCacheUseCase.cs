/*
 * Copies a book's audio and video items out of its password-protected archive into the content
 * file-system cache and reports copy progress. For each subscription, the archive is found by
 * course id and the .mp3 and .mp4 entries not yet cached are selected. Their total size is passed
 * to the cache to prepare space, and each entry is then streamed into the cache in turn. A byte
 * counter fed by the copy callback is stored in UseCaseResult, and a one-second timer, enabled
 * only while a run is active, pushes that snapshot to the current observer. Running out of cache
 * space ends the run with only a log entry; any other failure goes to OnError.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using IxveTec.Configuration;
using IxveTec.Exceptions;
using IxveTec.Exceptions.Storages;
using IxveTec.Models.Data;
using IxveTec.Models.Data.Compression;
using IxveTec.Providers;
using IxveTec.Repositories;
using IxveTec.Services.Compression;
using IxveTec.Storages;
using Timer = System.Timers.Timer;

namespace IxveTec.Interactors.Content;

public class PrepareBookContentCacheUseCase : BaseUseCase<PrepareBookContentCacheUseCase.Result, string>
{
    /// <summary>
    /// Интервал обновления UI (мс).
    /// </summary>
    public const int REFRESH_TIMEOUT = 1000;
    
    /// <summary>
    /// Условное предельное значение объекта файловой системы в байтах, выше которого скачиваем курс в кэш FS.
    /// </summary>
    public const int FS_STORAGE_ITEM_MIN_SIZE = 5242880; // 5 Mb = 5,242,880 bytes
    
    private ILog Log;
    private IAppConfiguration AppConfig;
    private IContentFSCacheStorage ContentFSCache;
    private ICompressionFactory CompressionFactory;
    private IBookFileRepository BookFileRepository;
    
    /// <summary>
    /// The timer emits (-1, -1) until the first copy progress arrives.
    /// </summary>
    private Result UseCaseResult = new(-1, -1); 
    private Timer RefreshTimer;
    private FileSystemStorageItem BookArchiveFileItem;
    /// <summary>
    /// Holds the observer of the latest subscription so the timer thread can push progress to it.
    /// </summary>
    private IObserver<Result> Observer;
    
    public PrepareBookContentCacheUseCase(
        ILog log, 
        IAppConfiguration appConfig,
        IContentFSCacheStorage contentFSCache,
        ICompressionFactory compressionFactory,
        IBookFileRepository bookFileRepository       
    ){
        this.Log = log;
        this.AppConfig = appConfig;
        this.ContentFSCache = contentFSCache;
        this.CompressionFactory = compressionFactory;
        this.BookFileRepository = bookFileRepository;        
        
        // The timer is created disabled; BuildObservable turns it on only for the duration of a
        // run.
        this.RefreshTimer = new Timer(REFRESH_TIMEOUT);
        this.RefreshTimer.Enabled = false;
        this.RefreshTimer.Elapsed += RefreshOnTimer;
    }

    /// <summary>
    /// Runs on a timer thread and emits whatever snapshot was stored last, so consecutive ticks can
    /// repeat the same value.
    /// </summary>
    private void RefreshOnTimer(object? sender,  System.Timers.ElapsedEventArgs e)
    {
        Observer?.OnNext(UseCaseResult);
    }

    private IArchiveReader OpenArchive()
    {
        return CompressionFactory
            .OpenArchive(BookArchiveFileItem.FullName, AppConfig.BookContentPassword);
    }

    /// <summary>
    /// В model должен быть путь к файлу внутри архива.
    /// </summary>
    private bool CacheItemsFilter(
        ArchiveItemModel model,
        List<string> cachedItems
    ){
       // The extension is lower-cased before matching, so a key such as "clip.MP4" qualifies,
       // while any key already in cachedItems is skipped.
       bool caching = CachingFileExtensions.Contains(Path.GetExtension(model.Key).ToLower());
       return caching && !cachedItems.Contains(model.Key);       
    }

    private readonly List<string> CachingFileExtensions = new List<string>()
    {
        ".mp3", 
        ".mp4"
    };
    
    /// <summary>
    /// The token is cancelled when the subscription is disposed, and it is handed on to each stream
    /// copy.
    /// </summary>
    protected override IObservable<Result> BuildObservable(string courseId)
    {
        return Observable.Create<Result>(
            (observer, token) =>
            {
                return Task.Run(async () =>
                {
                    try
                    {
                        Observer = observer;
                        this.RefreshTimer.Enabled = true;
                        BookArchiveFileItem = BookFileRepository.FindById(courseId);
                        // A missing archive reaches the subscriber through OnError as
                        // BookNotFoundException, and the finally block still stops the timer.
                        if (BookArchiveFileItem == null) throw new BookNotFoundException();
                        
                        // Получим список уже кэшированных объектов файлов одного курса.                        
                        var cachedItems = ContentFSCache.GetCourseCachedItemsKeys(courseId);

                        using (var arc = OpenArchive())
                        {
                            // Формируем список расшифровываемых объектов.
                            var itemsToCache = arc.GetItems()
                                .Where(x => CacheItemsFilter(x, cachedItems))
                                .ToList();

                            // Подскажем кэшу, как составить пространство
                            long totalSize = 0;
                            long currentSize = 0;
                            // Example: three pending items of 2, 3 and 5 MB give a totalSize of 10
                            // MB, and the cache is asked to make room for that before any copying
                            // starts.
                            foreach (var item in itemsToCache)
                            {
                                totalSize += item.Size;
                            }
                            
                            await ContentFSCache.PrepareCacheSpaceAsync(totalSize);

                            // В цикле отдельно раскриптуем и положим в хранилище                            
                            foreach (var archItem in itemsToCache)
                            {
                                // Перед копированием проверяем, хватает ли свободного места в кэше.
                                if (ContentFSCache.GetSorageFreeSpace() < archItem.Size)
                                {
                                    // Free space is checked per item, so a run can stop after some
                                    // items have already been copied into the cache.
                                    throw new OutOfStorageSpaceException();
                                }

                                // Вызов асинхронного копирования
                                using (var inpItemStream = arc.OpenItemStream(archItem))
                                {
                                    // Each callback adds its increment to currentSize, which
                                    // accumulates across all items. With a totalSize of 10 MB and
                                    // 1 MB reports, Current climbs 1, 2 … 10 MB whichever item is
                                    // being copied.
                                    await ContentFSCache.CreateItemFromStreamAsync(inpItemStream, courseId, archItem.Key, token,
                                        (progress) =>
                                        {
                                            // Сохраняем прогресс копирования для UI.
                                            UseCaseResult = new Result(totalSize, (currentSize += progress));
                                        });
                                }
                            }
                        }
                        
                    
                    }
                    catch (OutOfStorageSpaceException err) // Это ошибка не для алерта, ее и так отобразит UI
                    {
                        // The error is only logged; the sequence then completes without OnError.
                        Log.Error(GetType().Name + " " + err.Message);
                    }
                    catch (Exception err)
                    {
                        observer.OnError(err);
                    }
                    finally
                    {
                        // Stopping the timer before completion keeps it from pushing values after
                        // the run ends.
                        this.RefreshTimer.Enabled = false;
                        observer.OnCompleted();
                    }
                });
            }
        );
    }

    /// <summary>
    /// Stops the timer, detaches its handler and disposes it before the base cleanup, so it no
    /// longer fires.
    /// </summary>
    public override void Dispose()
    {
        RefreshTimer.Enabled = false;
        RefreshTimer.Elapsed -= RefreshOnTimer;
        RefreshTimer.Dispose();            
        base.Dispose();
    }
    
    /// <summary>
    /// Total and Current are byte counts summed from item sizes and copy progress; both are -1
    /// before any progress is known.
    /// </summary>
    public class Result
    {
        public long Total { get; private set; }
        public long Current { get; private set; }

        public Result(
            long total, 
            long current
        ){
            Total = total;
            Current = current;
        }
    }    

}
