/*
 * Uses the base indexer behaviour unchanged, only passing its dependencies through.
 */
using IxveTec.Configuration;
using IxveTec.Providers;
using IxveTec.Services.Indexers;

namespace IxveTec.Services.Background
{
    public class DefaultBookIndexerServiceHandler : BookIndexerBackgroundServiceHandler
    {
        public DefaultBookIndexerServiceHandler(ILog log, IAppConfiguration appConfig, IBookStorageIndexer bookStorageIndexer, IBookCoversIndexer bookCoversIndexer) : base(log, appConfig, bookStorageIndexer, bookCoversIndexer)
        {
        }
    }
}
