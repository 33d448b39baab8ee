/*
 * Reads entries of an opened archive as a stream or a whole byte array, addressed by key or by an
 * ArchiveItemModel from GetItems; dispose after use.
 */
using IxveTec.Models.Data.Compression;
using System;
using System.Collections.Generic;
using System.IO;

namespace IxveTec.Services.Compression
{
    public interface IArchiveReader : IDisposable
    {
        string Password { get; }
        List<ArchiveItemModel> GetItems();
        ArchiveItemModel FindItemByKey(string key);
        Stream OpenItemStream(string key);
        byte[] ReadItemBytes(string key);
        Stream OpenItemStream(ArchiveItemModel itemModel);
        byte[] ReadItemBytes(ArchiveItemModel itemModel);
    }
}
