/*
 * Keeps book content in memory as byte arrays keyed by course id and normalized path, capped at
 * the configured total size by evicting the least recently accessed entries. Writers get a
 * write-only MemoryStream whose disposal stores its contents through
 * CreateItemFromMemoryStreamAsync; readers look entries up by course and key. The shared list is
 * guarded by locking on the list itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using IxveTec.Configuration;
using IxveTec.Providers;
using IxveTec.Utils;

namespace IxveTec.Storages.Impl
{
    public class ContentMemoryCacheStorageImpl : IContentMemoryCacheStorage, IDisposable
    {
        IAppConfiguration AppConfig;
        private ILog Log;

        private class CacheItem
        {
            public string CourseId { get; private set; }

            public string Key { get; private set; }
            /// <summary>
            /// Set when an entry is created and when its stream or bytes are read, not by existence
            /// or size checks; eviction removes the oldest values first.
            /// </summary>
            public DateTimeOffset LastAccessed { get; set; }

            public byte[] DataBytes { get; private set; }

            public CacheItem(string courseId, string key, byte[] data)
            {
                CourseId = courseId;
                Key = key;
                LastAccessed = DateTimeOffset.Now;
                DataBytes = data;
            }
        }


        private List<CacheItem> CacheItems = new List<CacheItem>();

        /// <summary>
        /// Collects written bytes and caches them only when disposed; the store is waited on
        /// synchronously, and its errors go to the handler so disposal does not throw.
        /// </summary>
        private class CacheWriterStream : MemoryStream
        {
            private IContentMemoryCacheStorage Cache;
            private string CourseId;
            private string Key;

            private Action<Exception> ErrorHandler;

            public override bool CanRead { get => false; }

            public CacheWriterStream(IContentMemoryCacheStorage cache, string courseId, string key, Action<Exception> errorHandler)
            {
                Cache = cache;
                CourseId = courseId;
                Key = key;
                ErrorHandler = errorHandler;
            }

            protected override void Dispose(bool disposing)
            {
                try
                {
                    Cache.CreateItemFromMemoryStreamAsync(this, CourseId, Key).GetAwaiter().GetResult();
                }
                catch (Exception e)
                {
                    ErrorHandler?.Invoke(e);
                }
                // Base disposal runs after the bytes have been copied out of the stream.
                base.Dispose(disposing);
            }
        }

        public ContentMemoryCacheStorageImpl(IAppConfiguration appConfig, ILog log)
        {
            AppConfig = appConfig;
            Log = log;
        }

        private void ErrorHandler(Exception e)
        {
            Log.Error(this.GetType().Name, e.Message);
        }

        private long GetCacheDataSize()
        {
            var res = 0L;
            lock (CacheItems)
            {
                // Entries with null data count as zero bytes.
                foreach (var x in CacheItems) res += x?.DataBytes?.Length ?? 0;
            }
            return res;
        }

        private CacheItem FindCacheItem(string courseId, string key)
        {
            lock (CacheItems)
            {
                // Keys are normalized both here and when storing, so lookups and stores use the
                // same form of the key.
                key = TextFormatHelper.NormalizePathString(key);
                return CacheItems.Where(x => x.CourseId == courseId && x.Key == key).FirstOrDefault();
            }
        }

        /// <summary>
        /// Frees space only when free space is below the request, removing entries oldest access
        /// first until enough is free; e.g. with a 10 MB cap, 9 MB used and 3 MB requested, 1 MB is
        /// free, so entries are removed until at least 3 MB is free. If the request exceeds the
        /// cap, every entry is removed.
        /// </summary>
        private void PrepareCacheSpace(long requestedSize)
        {
            var cacheDataSize = GetCacheDataSize();
            var remainedSize = AppConfig.ContentMemoryCacheTotalMaxSize - cacheDataSize;
            if (remainedSize < requestedSize)
            {
                lock (CacheItems)
                {
                    // OrderBy buffers the list before yielding, so removing from CacheItems inside
                    // the loop does not break the enumeration.
                    foreach (var x in CacheItems.OrderBy(x => x.LastAccessed))
                    {
                        var itemSize = x.DataBytes?.Length ?? 0;
                        CacheItems.Remove(x);
                        remainedSize += itemSize;
                        if (remainedSize >= requestedSize) break;
                    }
                }
            }
        }

        public Stream CreateItem(string courseId, string key)
        {
            return new CacheWriterStream(this, courseId, key, ErrorHandler);
        }

        public Task CreateItemFromMemoryStreamAsync(MemoryStream inputStream, string courseId, string key)
        {
            return Task.Run(() =>
            {
                // The key is normalized as in FindCacheItem, and ToArray below copies the stream's
                // whole contents regardless of its position, so the cache holds its own array.
                key = TextFormatHelper.NormalizePathString(key);
                // copy buffer
                var data = inputStream.ToArray();
                PrepareCacheSpace(data.Length);
                lock (CacheItems)
                {
                    // find & remove if already exists
                    var existsItem = CacheItems.Where(x => x.CourseId == courseId && x.Key == key).FirstOrDefault();
                    // An existing entry for the same course and key is replaced, never duplicated.
                    if (existsItem != null) CacheItems.Remove(existsItem);
                    // cache entry
                    CacheItems.Add(new CacheItem(courseId, key, data));
                }
            });
        }

        public Task<bool> IsItemExistsAsync(string courseId, string key)
        {
            return Task.Run(() =>
            {
                return FindCacheItem(courseId, key) != null;
            });
        }

        public Task<long> GetItemSizeAsync(string courseId, string key)
        {
            return Task.Run(() =>
            {
                var item = FindCacheItem(courseId, key);
                // Returns -1 for a missing entry and 0 for one with null data.
                return item == null ? -1L : (item.DataBytes?.Length ?? 0);
            });
        }

        public Task<Stream> GetItemStreamAsync(string courseId, string key)
        {
            return Task.Run(() =>
            {
                var item = FindCacheItem(courseId, key);
                if (item == null) return null;
                item.LastAccessed = DateTimeOffset.Now;
                // The stream wraps the cached array without copying it.
                return (Stream)new MemoryStream(item.DataBytes);
            });
        }

        public Task<byte[]> GetItemBytesAsync(string courseId, string key)
        {
            return Task.Run(() =>
            {
                var item = FindCacheItem(courseId, key);
                if (item == null) return null;
                item.LastAccessed = DateTimeOffset.Now;
                // Returns the cached array itself, not a copy.
                return item.DataBytes;
            });
        }

        /// <summary>
        /// Drops every entry; the list stays usable afterwards.
        /// </summary>
        public void Dispose()
        {
            lock (CacheItems)
            {
                CacheItems.Clear();
            }
        }
    }
}
