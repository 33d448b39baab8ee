/*
 * Downloads a URL into a storage item, cancellable by token, reporting progress as two long
 * values.
 */
using IxveTec.Providers;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace IxveTec.Services.Network
{
    public interface IFileDownloader
    {
        Task DownloadFileAsync(CancellationToken token, Uri url, FileSystemStorageItem tempEntry, Action<long, long> onProgress);
    }
}
