/*
 * Indexes covers for web-service and storage books as cancellable tasks, reporting progress
 * through a callback; each call also takes a forceRefresh flag.
 */
using IxveTec.Models.Events;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace IxveTec.Services.Indexers
{
    public interface IBookCoversIndexer
    {
        Task IndexWebServiceCoversAsync(CancellationToken cancellationToken, Action<IndexServiceOnProgressEventArgs> onProgress, bool forceRefresh);
        Task IndexBookStorageCoversAsync(CancellationToken cancellationToken, Action<IndexServiceOnProgressEventArgs> onProgress, bool forceRefresh);
    }
}
