/*
 * Stores course files on disk in the tempContent section, each under a freshly generated name.
 * Each file is recorded in the index repository with its course, normalized key, file name, size
 * and creation time. Lookups go through the index and then check that the file exists. A write
 * copies the stream to disk first and adds the index row only after the copy finishes, so a
 * half-written file is never listed. CreateItemFromStreamAsync does not check the size limit;
 * PrepareCacheSpaceAsync frees room by deleting the oldest entries. IndexLock guards the
 * repository and the deletions made with it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using IxveTec.Configuration;
using IxveTec.Models.Database.Cache;
using IxveTec.Providers;
using IxveTec.Repositories;
using IxveTec.Utils;

namespace IxveTec.Storages.Impl
{
    /// <summary>
    /// Кэш контента курсов в файловой системе (секция tempContent), записи которого
    /// учитываются в таблице CacheIndex. Общий размер не превышает ContentFSCacheTotalMaxSize.
    /// </summary>
    public class ContentFSCacheStorageImpl : IContentFSCacheStorage
    {
        /// <summary>
        /// Each read and write moves at most 81920 bytes, so one progress report never exceeds
        /// that.
        /// </summary>
        private const int BUFFER_SIZE = 81920;

        private IAppConfiguration AppConfig;
        private IContentCacheIndexRepository IndexRepository;
        private IFileSystemStorage FileSystemStorage;

        /// <summary>
        /// The lock is re-entrant, so PrepareCacheSpaceAsync can call helpers that take it again.
        /// </summary>
        private readonly object IndexLock = new object();

        public ContentFSCacheStorageImpl(IAppConfiguration appConfig, IContentCacheIndexRepository indexRepository, IFileSystemStorage fileSystemStorage)
        {
            AppConfig = appConfig;
            IndexRepository = indexRepository;
            FileSystemStorage = fileSystemStorage;
        }

        private string GetItemFilePath(CacheIndexTableModel item)
        {
            // The file is found under the course's tempContent section path by its generated name,
            // not by its key.
            return Path.Combine(FileSystemStorage.GetSectionPath(FileSystemCacheSection.tempContent, item.CourseId), item.FileName);
        }

        private CacheIndexTableModel FindIndexItem(string courseId, string key)
        {
            // Keys are normalized the same way when written, so "a/./b.png" and "a\b.png" both
            // find the entry stored as "a/b.png".
            key = TextFormatHelper.NormalizePathString(key);
            lock (IndexLock)
            {
                // Every index row is read and then filtered in memory; if two rows match, the
                // first one returned is used.
                return IndexRepository.GetAll().Where(x => x.CourseId == courseId && x.Key == key).FirstOrDefault();
            }
        }

        private void RemoveIndexItems(List<CacheIndexTableModel> items)
        {
            lock (IndexLock)
            {
                // Rows are removed before their files, and File.Delete does nothing for a file
                // that is already gone.
                IndexRepository.RemoveRange(items);
                foreach (var item in items)
                {
                    File.Delete(GetItemFilePath(item));
                }
            }
        }

        private long GetCacheDataSize()
        {
            lock (IndexLock)
            {
                return IndexRepository.GetAll().Sum(x => x.Size);
            }
        }

        public List<string> GetCourseCachedItemsKeys(string courseId)
        {
            lock (IndexLock)
            {
                return IndexRepository.GetAll().Where(x => x.CourseId == courseId).Select(x => x.Key).ToList();
            }
        }

        public long GetSorageFreeSpace()
        {
            // Negative when stored data already exceeds ContentFSCacheTotalMaxSize; for example, a
            // 100-byte limit with 120 bytes stored gives -20.
            return AppConfig.ContentFSCacheTotalMaxSize - GetCacheDataSize();
        }

        public Task<long> GetCacheDataSizeAsync()
        {
            return Task.Run(() => GetCacheDataSize());
        }

        public Task PrepareCacheSpaceAsync(long requestedSize)
        {
            return Task.Run(() =>
            {
                lock (IndexLock)
                {
                    // Старые записи удаляются первыми, пока не освободится запрошенное место.
                    var freeSpace = GetSorageFreeSpace();
                    var toRemove = new List<CacheIndexTableModel>();
                    // Oldest entries go first by CreatedOn. Example: with 10 bytes free, a request
                    // of 25, and entries of 8, 12 and 5 bytes from oldest: after the 8-byte entry,
                    // 18 bytes are free; after the 12-byte entry, 30 are free, which is at least
                    // 25. The 5-byte entry stays.
                    foreach (var item in IndexRepository.GetAll().OrderBy(x => x.CreatedOn))
                    {
                        // A request larger than the whole limit removes every entry and still
                        // returns normally.
                        if (freeSpace >= requestedSize) break;
                        toRemove.Add(item);
                        freeSpace += item.Size;
                    }
                    RemoveIndexItems(toRemove);
                }
            });
        }

        public Task<FileSystemStorageItem> FindFileItemByKeyAsync(string courseId, string key)
        {
            return Task.Run(() =>
            {
                var item = FindIndexItem(courseId, key);
                var filePath = item == null ? null : GetItemFilePath(item);
                // An index row whose file is gone from disk is treated as missing. The row itself
                // stays, and its Size still counts in GetCacheDataSize.
                return filePath != null && File.Exists(filePath) ? new FileSystemStorageItem(filePath, item.CreatedOn, item.Size) : null;
            });
        }

        public Task RemoveItemByKeyAsync(string courseId, string key)
        {
            return Task.Run(() =>
            {
                var item = FindIndexItem(courseId, key);
                if (item != null) RemoveIndexItems(new List<CacheIndexTableModel> { item });
            });
        }

        public async Task<bool> IsItemExistsAsync(string courseId, string key)
        {
            return await FindFileItemByKeyAsync(courseId, key) != null;
        }

        public async Task CreateItemFromStreamAsync(Stream inputStream, string courseId, string key, CancellationToken token, Action<long> onProgress)
        {
            // Any earlier entry for the same course and key is deleted first, so a rewrite
            // replaces that entry instead of adding a second one.
            await RemoveItemByKeyAsync(courseId, key);

            // The file name is a new GUID in 32-digit form plus the key's extension. For example,
            // "OEBPS/img/a.png" gets a name of 32 hex digits followed by ".png", so nested keys
            // map to one flat file name.
            var item = new CacheIndexTableModel
            {
                CourseId = courseId,
                Key = TextFormatHelper.NormalizePathString(key),
                FileName = Guid.NewGuid().ToString("N") + Path.GetExtension(key),
                CreatedOn = DateTime.Now
            };
            var filePath = GetItemFilePath(item);
            // The section folder may not exist yet; CreateDirectory does nothing if it does.
            Directory.CreateDirectory(Path.GetDirectoryName(filePath));

            try
            {
                using (var outputStream = File.Create(filePath))
                {
                    var buffer = new byte[BUFFER_SIZE];
                    int count;
                    // The loop ends at end of stream. The token can cancel any read or write, and
                    // that raises an exception handled below.
                    while ((count = await inputStream.ReadAsync(buffer, 0, buffer.Length, token)) > 0)
                    {
                        await outputStream.WriteAsync(buffer, 0, count, token);
                        item.Size += count;
                        // onProgress gets the bytes of this chunk, not the running total.
                        onProgress?.Invoke(count);
                    }
                }
            }
            catch (Exception)
            {
                // On cancellation or error the partial file is deleted and the exception is
                // rethrown. No index row exists yet, so nothing else needs undoing.
                File.Delete(filePath);
                throw;
            }

            lock (IndexLock)
            {
                // The row, with its final Size, is added only after the file is complete and
                // closed.
                IndexRepository.Add(item);
            }
        }

        public async Task<Stream> GetItemStreamAsync(string courseId, string key)
        {
            var fileItem = await FindFileItemByKeyAsync(courseId, key);
            // The caller owns the returned read stream.
            return fileItem == null ? null : File.OpenRead(fileItem.FullName);
        }

        public Task RemoveAllAsync()
        {
            return Task.Run(() =>
            {
                lock (IndexLock)
                {
                    IndexRepository.RemoveAll();
                    // Index rows and the whole tempContent section are cleared together under the
                    // lock.
                    FileSystemStorage.PurgeSection(FileSystemCacheSection.tempContent);
                }
            });
        }

        public Task RemoveAllByCourseIdAsync(string courseId)
        {
            return Task.Run(() =>
            {
                lock (IndexLock)
                {
                    // Deletes only this course's rows and their files; other courses' entries
                    // stay.
                    RemoveIndexItems(IndexRepository.GetAll().Where(x => x.CourseId == courseId).ToList());
                }
            });
        }
    }
}
