/*
 * Downloads a web catalogue book archive into a temporary file in book storage and renames it to
 * the course id once complete. DownloadBookAsync looks up the course entry, prepares or reuses the
 * temp file, streams the archive through the file downloader with progress, and reports state
 * through callbacks.
 */
using Newtonsoft.Json.Linq;
using IxveTec.Configuration;
using IxveTec.Exceptions;
using IxveTec.Models.Database;
using IxveTec.Models.Database.BookList;
using IxveTec.Models.Enums;
using IxveTec.Providers;
using IxveTec.Repositories;
using IxveTec.Services.Network;
using IxveTec.Utils;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace IxveTec.Services.Background
{
    public sealed class GenericBookDownloader
    {
        private IAppConfiguration _appConfig;
        private IFileSystemStorage _fileSystemStorage;
        private ILog _log;
        private IBookIndexRepository _indexRepo;
        private IFileDownloader _downloader;

        public GenericBookDownloader(IAppConfiguration appConfig, IFileSystemStorage fsStorage, ILog log, IBookIndexRepository indexRepo, IFileDownloader downloader)
        {
            this._appConfig = appConfig;
            this._fileSystemStorage = fsStorage;
            this._log = log;
            this._indexRepo = indexRepo;
            this._downloader = downloader;
        }

        public string GetTempDownloadFileName(string fileId)
        {
            // For example, file id 42 with extension tmp gives ~42.tmp.
            return $"~{fileId}.{_appConfig.DownloadTempFileExt}";
        }

        public BooksTableModel GetCourseEntity(string courseId)
        {
            // Only web service entries are searched; returns null when none has the course id.
            return _indexRepo
                .GetAllByItemSource(BookIndexRepositoryItemSourceEnum.webService)
                .Where(x => x.CourseId == courseId)
                .FirstOrDefault();
        }

        public Task<FileSystemStorageItem> PrepareBookTargetFileAsync(string courseId)
        {
            // Runs on the thread pool; an existing temp file for the course is reused rather than
            // replaced, otherwise a new one is created.
            return Task.Run(() => {
                var filename = GetTempDownloadFileName(courseId);
                var file = _fileSystemStorage.FindStorageItemByFullName(filename, FileSystemCacheSection.bookStorage);
                if (file == null)
                {
                    file = _fileSystemStorage.CreateStorageItem(filename, FileSystemCacheSection.bookStorage);
                }

                return file;
            });
        }

        public async Task DownloadBookAsync(string courseId, CancellationToken token, Action<BookDownloaderStatesEnum> onStateChanged, Action<long, long> onProgress)
        {
            try
            {
                onStateChanged(BookDownloaderStatesEnum.preparing);

                var bookEntity = GetCourseEntity(courseId);
                // Fails before any file is touched when the catalogue has no such course.
                if (bookEntity == null) throw new BookNotFoundException();

                var tempFile = await PrepareBookTargetFileAsync(courseId);
                // new Uri throws on a malformed or relative ArchiveUrl, before any download
                // starts.
                await this._downloader.DownloadFileAsync(token, new Uri(bookEntity.ArchiveUrl), tempFile, onProgress);

                // Renaming happens only after the download completes, so an interrupted download
                // stays under the temp name.
                tempFile.Rename(courseId);
                onStateChanged(BookDownloaderStatesEnum.finished);
            }
            catch(Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Runs after success or failure, so idle is always the last state reported; on
                // failure it fires before the exception reaches the caller.
                onStateChanged(BookDownloaderStatesEnum.idle);
            }
        }
    }
}
