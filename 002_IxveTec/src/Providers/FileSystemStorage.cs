/*
 * Maps cache sections to root directories taken from app configuration and performs file work
 * under them. Every path is built by GetSectionPath from the section root plus a subdirectory.
 * Names written without a dot get the configured default extension, and an existing file is
 * deleted before a new one is created. Lookups scan all files recursively and wrap each one in a
 * FileSystemStorageItem, so every lookup costs a full walk of the directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using IxveTec.Configuration;
using IxveTec.Providers;
using IxveTec.Utils;

namespace IxveTec.Providers
{
    public class FileSystemStorage : IFileSystemStorage
    {
        private IAppConfiguration AppConfiguration;

        public FileSystemStorage(IAppConfiguration appConfiguration)
        {
            this.AppConfiguration = appConfiguration;
        }

        /// <summary>
        /// A section not matched by a case uses the common data path. For example, bookCovers with
        /// "a" gives AppBookCoversStoragePath/a.
        /// </summary>
        public string GetSectionPath(FileSystemCacheSection section, string subDir)
        {
            string sectionDir = "";

            switch (section)
            {
                case FileSystemCacheSection.bookCovers:
                    sectionDir = AppConfiguration.AppBookCoversStoragePath;
                    break;
                case FileSystemCacheSection.bookStorage:
                    sectionDir = AppConfiguration.AppBookStoragePath;
                    break;
                case FileSystemCacheSection.tempContent:
                    sectionDir = AppConfiguration.AppTempContentStoragePath;
                    break;
                default:
                    sectionDir = AppConfiguration.AppCommonDataStoragePath;
                    break;
            }

            return Path.Combine(sectionDir, subDir);
        }

        public long GetSectionTotalSize(FileSystemCacheSection section, string subDir = "")
        {
            return AppConfiguration.GetTotalSpaceByPath(GetSectionPath(section, subDir));
        }

        public long GetSectionFreeSpace(FileSystemCacheSection section, string subDir = "")
        {

            return AppConfiguration.GetFreeSpaceByPath(GetSectionPath(section, subDir));
        }

        public List<FileSystemStorageItem> GetSectionItems(FileSystemCacheSection section, string subDir = "")
        {
            List<FileSystemStorageItem> result = new List<FileSystemStorageItem>();
            string sectionDir = GetSectionPath(section, subDir);
            // A missing directory gives an empty list, not an exception.
            if (!Directory.Exists(sectionDir))
            {
                return result;
            }

            // Includes files in all nested subdirectories.
            String[] sectionFiles = Directory.GetFiles(sectionDir, "*.*", SearchOption.AllDirectories);

            foreach (String file in sectionFiles)
            {
                FileInfo fFinfo = new FileInfo(file);
                result.Add(new FileSystemStorageItem(file, fFinfo.CreationTime, fFinfo.Length));
            }

            return result;
        }

        public void AddSectionEntry(string name, byte[] data, FileSystemCacheSection section)
        {
            // The name may carry a relative folder. For example, "c/12" writes to
            // <section>/c/12.<DefaultFileEntryExt>, while "12.jpg" keeps its own extension.
            string sectionDir = GetSectionPath(section, Path.GetDirectoryName(name));
            if (!Directory.Exists(sectionDir))
            {
                Directory.CreateDirectory(sectionDir);
            }
            name = Path.GetFileName(name);
            // Any dot in the file name counts as an extension, so "a.b" gets no default extension
            // added.
            name = name + (name.IndexOf(".") >= 0 ? "" : "." + AppConfiguration.DefaultFileEntryExt);

            string filePath = Path.Combine(sectionDir, name);

            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }

            using (var localFile = File.Create(filePath))
            {
                localFile.Write(data, 0, data.Length);
            }
        }

        public FileSystemStorageItem CreateStorageItem(string name, FileSystemCacheSection section)
        {
            string sectionDir = GetSectionPath(section, Path.GetDirectoryName(name));
            if (!Directory.Exists(sectionDir))
            {
                Directory.CreateDirectory(sectionDir);
            }
            name = Path.GetFileName(name);
            name = name + (name.IndexOf(".") >= 0 ? "" : "." + AppConfiguration.DefaultFileEntryExt);

            string filePath = Path.Combine(sectionDir, name);

            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }

            // Disposes the returned stream at once, leaving an empty file. The item reports length
            // 0 and the current time, not the file's own timestamps.
            File.Create(filePath).Dispose();

            return new FileSystemStorageItem(filePath, DateTime.Now, 0);
        }

        public FileSystemStorageItem FindStorageItemById(string id, FileSystemCacheSection section, string subDir = "")
        {
            // Compares the name without extension, ignoring case, across all nested files. If two
            // subfolders hold the same name, the first one enumerated is returned.
            return GetSectionItems(section, subDir).Find(x => x.Id.ToLower() == id.ToLower());
        }

        public FileSystemStorageItem FindStorageItemByFullName(string name, FileSystemCacheSection section)
        {
            string sectionDir = GetSectionPath(section, "");
            // Both the searched path and each candidate go through NormalizePathString before
            // comparing, so they match only in the same normalized form.
            string fullName = TextFormatHelper.NormalizePathString(Path.Combine(sectionDir, name));

            return GetSectionItems(section, "").Find(x => TextFormatHelper.NormalizePathString(x.FullName) == fullName);
        }

        public void RemoveSectionSubDir(FileSystemCacheSection section, string subDir)
        {
            // Without this guard, an empty subDir would resolve to the section root and delete it
            // recursively.
            if (subDir.Length == 0)
            {
                return;
            }

            Directory.Delete(GetSectionPath(section, subDir), true);
        }

        public void PurgeSection(FileSystemCacheSection section)
        {
            PurgeSection(section, "");
        }

        /// <summary>
        /// Empties the directory but keeps the directory itself. A missing directory is ignored.
        /// </summary>
        public void PurgeSection(FileSystemCacheSection section, string subDir)
        {
            string sectionDir = GetSectionPath(section, subDir);
            if (!Directory.Exists(sectionDir))
            {
                return;
            }

            foreach (var subDirEntry in Directory.EnumerateDirectories(sectionDir))
            {
                Directory.Delete(subDirEntry, true);
            }
            foreach (var fileEntry in Directory.EnumerateFiles(sectionDir))
            {
                File.Delete(fileEntry);
            }
        }


        public bool IsFileExistsInStorage(string name, FileSystemCacheSection section)
        {
            return File.Exists(TextFormatHelper.NormalizePathString(Path.Combine(GetSectionPath(section, ""), name)));
        }
    }
}
