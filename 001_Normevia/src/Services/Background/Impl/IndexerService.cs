/*
 * Android binding of the book indexer: passes the log, the configuration and the storage and cover
 * indexers to the base class, adding nothing.
 */
using IxveTec.Configuration;
using IxveTec.Providers;
using IxveTec.Services.Background;
using IxveTec.Services.Indexers;

namespace Normevia.Services.Background.Impl
{
    public class IndexerService : BookIndexerBackgroundServiceHandler
    {
        public IndexerService(ILog log, IAppConfiguration appConfig, IBookStorageIndexer bookStorageIndexer, IBookCoversIndexer bookCoversIndexer) 
            : base(log, appConfig, bookStorageIndexer, bookCoversIndexer)
        {
        }
    }
}
