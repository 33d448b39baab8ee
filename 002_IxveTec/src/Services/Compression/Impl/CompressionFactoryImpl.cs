/*
 * Opens ZIP archives from a stream, a file path or a storage item. Each call returns a new
 * SharpCompressReader that the caller must dispose, and the password is passed on for encrypted
 * entries.
 */
using IxveTec.Providers;
using SharpCompress.Archives;
using SharpCompress.Archives.Zip;
using SharpCompress.Readers;

namespace IxveTec.Services.Compression.Impl
{
    public class CompressionFactoryImpl : ICompressionFactory
    {
        public CompressionFactoryImpl(){}

        public IArchiveReader OpenArchive(global::System.IO.Stream stream, string pasword = null) => new SharpCompressReader(stream, pasword);
        public IArchiveReader OpenArchive(string archivePath, string pasword = null) => new SharpCompressReader(archivePath, pasword);
        public IArchiveReader OpenArchive(FileSystemStorageItem storageItem, string pasword = null) => new SharpCompressReader(storageItem, pasword);
    }
}
