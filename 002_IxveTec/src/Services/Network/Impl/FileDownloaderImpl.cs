/*
 * Downloads a URL into a storage item, resuming after the bytes already in the file, and reports
 * progress as bytes written against the expected total.
 */
using IxveTec.Configuration;
using IxveTec.Providers;
using IxveTec.Web;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace IxveTec.Services.Network.Impl
{
    internal class FileDownloaderImpl : IFileDownloader
    {
        public const int BUFFER_SIZE = 4096;

        IAppConfiguration AppConfig;
        IFileSystemStorage FileSystemStorage;
        IWebDataProvider WebProvider;

        public FileDownloaderImpl(IAppConfiguration appConfig, IFileSystemStorage fsStorage, IWebDataProvider web)
        {
            AppConfig = appConfig;
            FileSystemStorage = fsStorage;
            WebProvider = web;
        }

        public Task DownloadFileAsync(CancellationToken token, Uri url, FileSystemStorageItem tempEntry, Action<long, long> onProgress)
        {
            return Task.Run(() =>
            {
                var buffer = new byte[BUFFER_SIZE];
                long netSize = 0;

                using (var outStream = tempEntry.OpenFileStream())
                {
                    // Appending at the current file length lets an interrupted download continue
                    // instead of starting over.
                    outStream.Seek(tempEntry.Length, SeekOrigin.Begin);
                    // Data is requested from that same offset, and netSize is added to the
                    // existing length to form the total; e.g. 1000 bytes on disk and 4000 reported
                    // gives a total of 5000, so the first report is (1000, 5000).
                    using (var inStream = WebProvider.GetStream(url.ToString(), tempEntry.Length, out netSize))
                    {
                        onProgress?.Invoke(tempEntry.Length, netSize + tempEntry.Length);
                        int bytesRead = 0;
                        do
                        {
                            // Cancellation is checked before each read and throws, leaving the
                            // bytes written so far in the file for a later resume.
                            if (token.IsCancellationRequested)
                            {
                                throw new BookDownloadingTerminatedException();
                            }
                            bytesRead = inStream.Read(buffer, 0, buffer.Length);
                            outStream.Write(buffer, 0, bytesRead);
                            // The last pass reads 0 bytes, writes nothing and reports the final
                            // length once more.
                            onProgress?.Invoke(outStream.Length, netSize + tempEntry.Length);
                        }
                        while (bytesRead > 0);
                    }
                }
            });
        }
    }
}
