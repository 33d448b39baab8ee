/*
 * Clears cached cover images and all cached book content, then starts the book indexer and returns
 * null. The steps run in this order: the cover purge is synchronous, the content cache removal is
 * awaited, and the indexer starts only after both, without forcing a refresh. The parameter is
 * ignored.
 */
using System;
using System.Threading.Tasks;
using IxveTec.Providers;
using IxveTec.Storages;
using IxveTec.Models.Data;
using IxveTec.Services.Background;

namespace IxveTec.Interactors.Settings
{
    /// <summary>
    /// Сценарий бизнес-логики полной отчистки кэша.
    /// </summary>
    public class PurgeTempCacheUseCase : TaskUseCase<object, object>
    {    
        private IFileSystemStorage _fsStorage;
        private IContentFSCacheStorage _cacheStorage;
        private BookIndexerBackgroundServiceHandler _indexer;
     
        public PurgeTempCacheUseCase(
            IFileSystemStorage fsStorage,
            IContentFSCacheStorage cacheStorage,
            BookIndexerBackgroundServiceHandler indexer
        ){
            this._fsStorage = fsStorage;
            this._cacheStorage = cacheStorage;
            this._indexer = indexer;
        }

        protected override async Task<object> RunTaskAsync(object param)
        {        
            // Отчистка кэша обложек.             
            _fsStorage.PurgeSection(FileSystemCacheSection.bookCovers);        
            // Отчистка кэша контента книг.             
            await _cacheStorage.RemoveAllAsync();
            // Запуск обработчика индексации.
            _indexer.Start(forceRefresh: false);           
            return null;      
        }
    }
}
