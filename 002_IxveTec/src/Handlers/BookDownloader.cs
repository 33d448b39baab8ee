/*
 * Downloads one book archive at a time into a temporary storage item named "temp-" plus the book
 * id, resuming from whatever that item already holds. Progress is reported through the
 * OnBeginDownload, OnProgress and OnComplete callbacks. State moves from idle to running in
 * RequestDownload, may switch to terminating in RequestTermination, and returns to idle in
 * OnCompleteEvent. Only a finished download replaces the previous copy, by deleting it and
 * renaming the temporary item to the book id.
 */
using IxveTec.Exceptions;
using IxveTec.Exceptions.Web;
using IxveTec.Models.Data;
using IxveTec.Models.Web;
using IxveTec.Providers;
using IxveTec.Web;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace IxveTec.Handlers
{
    public class BookDownloader : IBookDownloader
    {
        public enum States
        {
            idle,
            running,
            terminating
        }

        private IFileSystemStorage FileSystemStorage;
        private IWebApiMoodle WebApiProvider;
        private ILog Log;
        private IAccountManager AccountManager;
        private IWebDataProvider WebProvider;

        private readonly object StateLock = new object();
        /// <summary>
        /// Set under StateLock but read by the download loop without the lock, before each read.
        /// </summary>
        private bool IsTermitationRequested = false;
        private States State = States.idle;
        private Task CurrentTask;
        private string BookId = "";


        public BookDownloader(ILog log, IFileSystemStorage fileSystemStorage, IWebApiMoodle webApi, IAccountManager accountManager, IWebDataProvider webDataProvider)
        {
            FileSystemStorage = fileSystemStorage;
            WebApiProvider = webApi;
            Log = log;
            AccountManager = accountManager;
            WebProvider = webDataProvider;
        }

        public string CurrentBookId { get => BookId; }
        public States CurrentState { get => State; }

        public Action<string, long, long> OnBeginDownload
        {
            get;
            set;
        }

        public Action<string, long, long> OnProgress
        {
            get;
            set;
        }

        public Action<string, Exception> OnComplete
        {
            get;
            set;
        }


        /// <summary>
        /// Has no effect while idle; otherwise it sets the flag that the download loop checks.
        /// </summary>
        public void RequestTermination()
        {
            lock (StateLock)
            {
                if (State == States.idle)
                {
                    return;
                }
                IsTermitationRequested = true;

                // Если к этому моменту выкачка уже закончилась (в том числе и штатно) - ничего не происходит...
                State = States.terminating;
            }
        }

        /// <summary>
        /// Returns false when a download is already running or terminating, or when the id is
        /// empty. The state is switched to running under the lock before the task starts, so a
        /// concurrent second call is refused.
        /// </summary>
        public bool RequestDownload(string bookId)
        {
            lock (StateLock)
            {
                if ((State != States.idle) || (bookId.Length == 0))
                {
                    return false;
                }
                IsTermitationRequested = false;
                State = States.running;
            }

            DownloadBook(bookId);

            return true; // Успешно запущены
        }


        private void DownloadBook(string bookId)
        {
            BookId = bookId;

            CurrentTask = Task.Factory.StartNew(() =>
            {
                // Serialises the download with any other code that locks the same storage object.
                lock (FileSystemStorage)
                {
                    try
                    {
                        // Цикл чтения и закачки
                        byte[] buffer = new byte[4096];

                        long fileLength;
                        FileSystemStorageItem storageItem = null;

                        var tempBookId = $"temp-{bookId}";

                        if (AccountManager.CurrentUser == null)
                        {
                            throw new UserAuthorizationException();
                        }

                        var course = (AccountManager.CurrentUser.AvailableCoursesList ?? new CousesListItemModel[0])
                            .Where(x => x.CourseId == bookId)
                            .FirstOrDefault();

                        // An existing temporary item is reused so an interrupted download
                        // continues rather than restarting.
                        storageItem = this.FileSystemStorage.FindStorageItemById(tempBookId, FileSystemCacheSection.bookStorage);
                        if (storageItem == null)
                        {
                            storageItem = FileSystemStorage.CreateStorageItem(tempBookId, FileSystemCacheSection.bookStorage);
                        }

                        using (Stream fs = storageItem.OpenFileStream())//загружаем файл в нужную папку
                        {
                            // Appends to the existing data. GetStream receives the same offset and
                            // reports only the remaining length, so the total is remaining plus
                            // present: with 1000 bytes already stored and 4000 remaining, the
                            // start event reports (1000, 5000).
                            fs.Seek(storageItem.Length, SeekOrigin.Begin);
                            using (Stream webFile = WebProvider.GetStream(course.ArchiveUrl, storageItem.Length, out fileLength))
                            {
                                OnBeginDownloadEvent(storageItem.Length, fileLength + storageItem.Length);
                                int readBytes = 0;
                                do
                                {
                                    // Termination is detected only between reads; the thrown
                                    // exception reaches OnComplete, and the partial temporary item
                                    // stays in place for a later resume.
                                    if (IsTermitationRequested)
                                    {
                                        throw new BookDownloadingTerminatedException();
                                    }

                                    readBytes = webFile.Read(buffer, 0, buffer.Length);

                                    // The final read returns 0, writes nothing and ends the loop;
                                    // progress is reported from the file length.
                                    fs.Write(buffer, 0, readBytes);
                                    OnProgressEvent(fs.Length, fileLength + storageItem.Length);
                                }
                                while (readBytes > 0);
                            }
                        }

                        // Прежняя копия книги удаляется только после успешной загрузки новой
                        var oldStorageItem = this.FileSystemStorage.FindStorageItemById(bookId, FileSystemCacheSection.bookStorage);
                        if (oldStorageItem != null)
                        {
                            oldStorageItem.Delete();
                        }

                        // Renamed only after the old copy is deleted, so the book id never refers
                        // to two items.
                        storageItem.Rename(bookId);

                        OnCompleteEvent(null);
                    }
                    catch (Exception ex)
                    {
                        // Reports the failure first, which also resets the state to idle, then
                        // logs it.
                        OnCompleteEvent(ex);
                        Log.Error("BeginDownloadBook", ex.Message);
                    }
                }
            });
        }

        private void OnBeginDownloadEvent(long startPosition, long totalBytes)
        {
            if (OnBeginDownload != null)
            {
                OnBeginDownload(BookId, startPosition, totalBytes);
            }
        }

        private void OnProgressEvent(long currentPosition, long totalBytes)
        {
            if (OnProgress != null)
            {
                OnProgress(BookId, currentPosition, totalBytes);
            }
        }

        /// <summary>
        /// Captures the id, then clears it and sets idle under the lock before invoking the
        /// callback, so the callback can immediately start another download.
        /// </summary>
        private void OnCompleteEvent(Exception e)
        {
            var bookId = BookId;

            lock (StateLock)
            {
                BookId = "";
                State = States.idle;
            }

            if (OnComplete != null)
            {
                OnComplete(bookId, e);
            }
        }
    }
}
