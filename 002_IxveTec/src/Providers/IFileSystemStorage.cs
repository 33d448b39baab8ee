/*
 * Disk storage split into three FileSystemCacheSection areas, each of which can be narrowed by a
 * subDir that defaults to the empty string. Callers can query a section's path, total size and
 * free space, add raw byte entries, and look up or create FileSystemStorageItem records. They can
 * also list a section's items and purge either a whole section or one sub-directory.
 */
using System.Collections.Generic;

namespace IxveTec.Providers
{

    /// <summary>
    /// Сведения о секциях, в каких данных хранится информация
    /// </summary>
    public enum FileSystemCacheSection
    {
        bookCovers,
        bookStorage,
        tempContent
    }
    public interface IFileSystemStorage
    {
        string GetSectionPath(FileSystemCacheSection section, string subDir = "");
        long GetSectionTotalSize(FileSystemCacheSection section, string subDir = "");
        long GetSectionFreeSpace(FileSystemCacheSection section, string subDir = "");
        /// <summary>
        /// Like FindStorageItemByFullName, CreateStorageItem and IsFileExistsInStorage, this takes
        /// no subDir, unlike FindStorageItemById.
        /// </summary>
        void AddSectionEntry(string name, byte[] data, FileSystemCacheSection section);
        FileSystemStorageItem FindStorageItemById(string id, FileSystemCacheSection section, string subDir = "");
        FileSystemStorageItem FindStorageItemByFullName(string name, FileSystemCacheSection section);
        FileSystemStorageItem CreateStorageItem(string name, FileSystemCacheSection section);
        List<FileSystemStorageItem> GetSectionItems(FileSystemCacheSection section, string subDir = "");
        void RemoveSectionSubDir(FileSystemCacheSection section, string subDir);
        void PurgeSection(FileSystemCacheSection section);
        void PurgeSection(FileSystemCacheSection section, string subDir);
        bool IsFileExistsInStorage(string name, FileSystemCacheSection section);
    }
}
