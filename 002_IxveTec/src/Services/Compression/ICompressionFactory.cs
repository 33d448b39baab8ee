/*
 * Opens an IArchiveReader from a stream, a file path or a FileSystemStorageItem, each with an
 * optional password that defaults to null.
 */
using IxveTec.Models.Data.Compression;
using IxveTec.Providers;
using IxveTec.Services.Utils;
using System.IO;

namespace IxveTec.Services.Compression
{
    public interface ICompressionFactory
    {
        IArchiveReader OpenArchive(Stream stream, string pasword = null);
        IArchiveReader OpenArchive(string archivePath, string pasword = null);
        IArchiveReader OpenArchive(FileSystemStorageItem storageItem, string pasword = null);
    }
}
