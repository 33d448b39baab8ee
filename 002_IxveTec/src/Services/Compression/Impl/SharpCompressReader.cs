/*
 * Reads entries from a ZIP archive through SharpCompress; the archive is opened once at
 * construction from a stream, a path or a storage item. Entry keys are normalised with
 * TextFormatHelper on both sides of every lookup, so callers may pass paths in another form.
 * Objects the reader opens are pushed on a stack and disposed in reverse order by Dispose.
 */
using System;
using System.Linq;
using System.IO;
using System.Collections.Generic;
using IxveTec.Utils;
using IxveTec.Models.Data.Compression;
using IxveTec.Providers;
using SharpCompress.Archives.Zip;
using SharpCompress.Readers;

namespace IxveTec.Services.Compression.Impl
{
    public class SharpCompressReader : IArchiveReader, IDisposable
    {
        public String Password { private set; get; }

        private Stream InputStream;
        private ZipArchive Arch;
        /// <summary>
        /// Objects this reader disposes: the archive, plus the file stream when the reader opened
        /// the file itself.
        /// </summary>
        private Stack<IDisposable> Disposables;

        private SharpCompressReader(string password)
        {
            Disposables = new Stack<IDisposable>();
            Password = password;
        }

        public SharpCompressReader(Stream stream, string pasword = null) : this(pasword)
        {
            Initialize(stream, pasword);
        }

        public SharpCompressReader(String archivePath, string pasword = null) : this(pasword)
        {
            Initialize(archivePath, pasword);
        }

        public SharpCompressReader(FileSystemStorageItem storageItem, string pasword = null) : this(pasword)
        {
            Initialize(storageItem, pasword);
        }

        private void Initialize(Stream stream, string pasword = null)
        {
            // Guards against a second initialisation of the same reader.
            if (InputStream != null) throw new MethodAccessException();

            InputStream = stream;
            Password = pasword;
            Arch = ZipArchive.Open(stream, new ReaderOptions
            {
                Password = pasword
            });
            // The stream itself is not pushed here; only the path overload adds the stream it
            // opened.
            Disposables.Push(Arch);
        }

        private void Initialize(String archivePath, string pasword = null)
        {
            var newStream = File.Open(archivePath, FileMode.Open, FileAccess.Read, FileShare.Read);
            Initialize(newStream, pasword);
            // Pushed after the archive, so Dispose closes this file stream before the archive.
            Disposables.Push(newStream);
        }

        private void Initialize(FileSystemStorageItem storageItem, string pasword = null)
        {
            // A missing storage item surfaces as FileNotFoundException.
            if (storageItem == null) throw new FileNotFoundException();

            Initialize(storageItem.FullName, pasword);
        }

        private SharpCompress.Archives.Zip.ZipArchiveEntry FindEntry(string key)
        {
            key = TextFormatHelper.NormalizePathString(key);

            // Linear scan over all entries; returns null when nothing matches or no archive is
            // open.
            return Arch?.Entries.Where(x => TextFormatHelper.NormalizePathString(x.Key) == key).FirstOrDefault();
        }

        private ArchiveItemModel Map(ZipArchiveEntry entry)
        {
            if (entry == null)
                return null;

            return new ArchiveItemModel(TextFormatHelper.NormalizePathString(entry.Key), entry.Size);
        }


        public List<ArchiveItemModel> GetItems() => Arch.Entries.Select(x => Map(x)).ToList() ?? new List<ArchiveItemModel>();
        public ArchiveItemModel FindItemByKey(string key) => Map(FindEntry(key));
        /// <summary>
        /// Returns null for an unknown key rather than throwing.
        /// </summary>
        public Stream OpenItemStream(string key) => FindEntry(key)?.OpenEntryStream();
        public byte[] ReadItemBytes(string key)
        {
            var entry = FindEntry(key);

            if (entry == null)
                return null;

            using (var stream = entry.OpenEntryStream())
            {
                var buffer = new byte[entry.Size];
                int offset = 0, read;

                // Read may return fewer bytes than asked, so the loop runs until the buffer is
                // full or the stream ends. For a 10-byte entry read as 6 bytes and then 4, offset
                // goes 0, 6, 10. If the stream ends early, the remaining bytes stay zero.
                while (offset < buffer.Length && (read = stream.Read(buffer, offset, buffer.Length - offset)) > 0)
                    offset += read;

                return buffer;
            }
        }

        public Stream OpenItemStream(ArchiveItemModel itemModel) => OpenItemStream(itemModel.Key);
        public byte[] ReadItemBytes(ArchiveItemModel itemModel) => ReadItemBytes(itemModel.Key);

        public void Dispose()
        {
            // Emptying the stack means that a second Dispose call does nothing.
            while (Disposables.Count > 0)
                Disposables.Pop().Dispose();
        }
    }
}
