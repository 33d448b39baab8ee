/*
 * Indexes books from the web service and from file storage as cancellable tasks with a
 * forceRefresh flag; only the file-storage pass takes a progress callback.
 */
using IxveTec.Models.Data;
using IxveTec.Models.Events;
using IxveTec.Providers;
using IxveTec.Repositories;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace IxveTec.Services.Indexers
{
    public interface IBookStorageIndexer
    {
        Task IndexWebServiceBooksAsync(CancellationToken cancellationToken, bool forceRefresh);
        Task IndexFileStorageBooksAsync(CancellationToken cancellationToken, Action<IndexServiceOnProgressEventArgs> OnProgress, bool forceRefresh);
    }
}
