/*
 * Serves one course's files by key and tries three sources in turn: the addition content storage
 * for keys under the addition folder, then the file-system content cache, then the course's opened
 * archive. Initialize must run first; until then Archive is null, so archive lookups give null or
 * 0. Every use of Archive happens under ArchiveLock, so Initialize or Dispose cannot close it in
 * the middle of a read.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using IxveTec.Configuration;
using IxveTec.Exceptions;
using IxveTec.Repositories;
using IxveTec.Services.Compression;

namespace IxveTec.Storages.Impl
{
    /// <summary>
    /// Отдает файлы загруженного курса по ключу (путь адреса без ведущего "/"): ключи папки
    /// дополнений берутся из IBookAdditionContentStorage, затем из архива книги; файлы,
    /// уже записанные в кэш файловой системы, читаются оттуда.
    /// </summary>
    public class BookContentDataStorageImpl : IBookContentDataStorage
    {
        private IAppConfiguration AppConfig;
        private IBookAdditionContentStorage AdditionContentStorage;
        private IBookFileRepository BookFileRepository;
        private ICompressionFactory CompressionFactory;
        private IContentFSCacheStorage ContentFSCache;

        /// <summary>
        /// Set in the same locked step as Archive; the cache lookups pass it as the course.
        /// </summary>
        private string CourseId;
        private IArchiveReader Archive;

        private readonly object ArchiveLock = new object();

        public BookContentDataStorageImpl(
            IAppConfiguration appConfig,
            IBookAdditionContentStorage additionContentStorage,
            IBookFileRepository bookFileRepository,
            ICompressionFactory compressionFactory,
            IContentFSCacheStorage contentFSCache)
        {
            AppConfig = appConfig;
            AdditionContentStorage = additionContentStorage;
            BookFileRepository = bookFileRepository;
            CompressionFactory = compressionFactory;
            ContentFSCache = contentFSCache;
        }

        public void Initialize(string courseId)
        {
            // The lookup happens before the lock, so an unknown course throws
            // BookNotFoundException and leaves the current archive and course in place.
            var bookFile = BookFileRepository.FindById(courseId) ?? throw new BookNotFoundException();

            lock (ArchiveLock)
            {
                // The previous course's archive is closed before the next one is opened, so one
                // instance holds at most one open archive.
                Archive?.Dispose();
                Archive = CompressionFactory.OpenArchive(bookFile, AppConfig.BookContentPassword);
                CourseId = courseId;
            }
        }

        /// <summary>
        /// Ключ внутри папки дополнений без её имени, или null для прочих ключей.
        /// </summary>
        private string GetAdditionKey(string key)
        {
            // Example: with a folder name of "add", the key "add/img/a.png" gives "img/a.png", and
            // "OEBPS/a.html" gives null.
            var prefix = AppConfig.BookAdditionContentDirName + "/";
            return key.StartsWith(prefix) ? key.Substring(prefix.Length) : null;
        }

        private async Task<bool> IsAdditionItemAsync(string key)
        {
            var additionKey = GetAdditionKey(key);
            // A key under the addition folder counts as an addition only if the addition storage
            // has it. Otherwise it falls through to the cache and the archive with its folder
            // prefix still attached.
            return additionKey != null && await AdditionContentStorage.IsItemExistsAsync(additionKey);
        }

        private byte[] ReadArchiveItem(string key)
        {
            lock (ArchiveLock)
            {
                // Null when no archive is open; otherwise whatever ReadItemBytes gives for the
                // key.
                return Archive?.ReadItemBytes(key);
            }
        }

        public async Task<bool> IsItemExistsAsync(string key)
        {
            // The read methods check the sources in the same order, so a key reported here is
            // served from the first source that has it.
            if (await IsAdditionItemAsync(key)) return true;
            if (await ContentFSCache.IsItemExistsAsync(CourseId, key)) return true;
            lock (ArchiveLock)
            {
                return Archive?.FindItemByKey(key) != null;
            }
        }

        public async Task<long> GetItemSizeAsync(string key)
        {
            // GetAdditionKey is called again because IsAdditionItemAsync returns only a flag.
            if (await IsAdditionItemAsync(key)) return await AdditionContentStorage.GetItemSizeAsync(GetAdditionKey(key));
            var fileItem = await ContentFSCache.FindFileItemByKeyAsync(CourseId, key);
            // A cached file's length on disk is used before the archive's recorded size.
            if (fileItem != null) return fileItem.Length;
            lock (ArchiveLock)
            {
                // Returns 0 both when no archive is open and when the key is missing, so a zero
                // size does not tell a missing item from an empty one.
                return Archive?.FindItemByKey(key)?.Size ?? 0;
            }
        }

        public async Task<Stream> GetItemStreamAsync(string key)
        {
            if (await IsAdditionItemAsync(key)) return await AdditionContentStorage.GetItemStreamAsync(GetAdditionKey(key));
            var cachedStream = await ContentFSCache.GetItemStreamAsync(CourseId, key);
            if (cachedStream != null) return cachedStream;
            var data = ReadArchiveItem(key);
            // Archive bytes are wrapped in a MemoryStream. The caller owns, and must dispose,
            // every stream returned here.
            return data == null ? null : new MemoryStream(data);
        }

        public async Task<byte[]> GetItemBytesAsync(string key)
        {
            if (await IsAdditionItemAsync(key)) return await AdditionContentStorage.GetItemBytesAsync(GetAdditionKey(key));
            // using accepts a null stream, so a cache miss needs no separate disposal branch.
            using (var cachedStream = await ContentFSCache.GetItemStreamAsync(CourseId, key))
            {
                if (cachedStream == null) return ReadArchiveItem(key);
                // The cached file is copied fully into memory before the bytes are returned.
                var result = new MemoryStream();
                await cachedStream.CopyToAsync(result);
                return result.ToArray();
            }
        }

        public void Dispose()
        {
            lock (ArchiveLock)
            {
                // Nulling Archive after disposing it makes later reads return null or 0 until
                // Initialize runs again.
                Archive?.Dispose();
                Archive = null;
            }
        }
    }
}
