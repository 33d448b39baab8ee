/*
 * Wraps one book archive on the file system and lazily reads two text entries from it: the
 * configuration JSON, whose entry name comes from the app configuration, and the OPF package,
 * whose entry name is the config's Index. Each text is read once and cached, then parsed into
 * Config and Content on first access, so Content can only load after Config does. The spine
 * lookups map manifest hrefs or ids to positions in the reading order and return -1 when the
 * package or a match is missing.
 */
using Newtonsoft.Json;
using IxveTec.Configuration;
using IxveTec.Providers;
using IxveTec.Services.Compression;
using IxveTec.Utils;
using System;
using System.IO;
using System.Linq;

namespace IxveTec.Models.Data
{
    public class BookStorageItem
    {
        [JsonIgnore]
        private string _configJsonText;
        [JsonIgnore]
        private string _contentOpfText;
        [JsonIgnore]
        private IxveTec.Models.Data.BookStorageItemConfig _config;
        [JsonIgnore]
        private IxveTec.Models.Data.BookStorageItemContentOpf _content;

        [JsonIgnore]
        private ICompressionFactory CompressionFactory;
        [JsonIgnore]
        private IAppConfiguration AppConfig;


        /// <summary>
        /// Only a non-null result is cached, so a failed archive read leaves the field null and the
        /// next access opens the archive again. This property and ContentOpfText lack JsonIgnore,
        /// so Json.NET reads them when it serializes the object.
        /// </summary>
        public string ConfigJsonText { get { return _configJsonText = _configJsonText ?? GetTextItem(AppConfig.BookConfigurationFileName); } }
        /// <summary>
        /// If Config is null this getter throws; the Content getter catches that and returns null.
        /// </summary>
        public string ContentOpfText { get { return _contentOpfText = _contentOpfText ?? GetTextItem(string.Format(Config.Index)); } }
        /// <summary>
        /// Any exception while parsing yields null and leaves the cache empty, so later reads retry
        /// the parse.
        /// </summary>
        [JsonIgnore]
        public BookStorageItemConfig Config { get {
                try
                {
                    if (_config == null)
                    {
                        _config = BookStorageItemConfig.FromJson(ConfigJsonText);
                    }
                    return _config;
                }
                catch (Exception)
                {
                    return null;
                } } }
        [JsonIgnore]
        public BookStorageItemContentOpf Content { get {
                try
                {
                    if (_content == null)
                    {
                        _content = BookStorageItemContentOpf.FromXml(ContentOpfText);
                    }
                    return _content;
                }catch (Exception)
                {
                    return null;
                } } }

        public long ArchiveLength { get; private set; }
        public FileSystemStorageItem FileSystemItem { get; private set; }

        /// <summary>
        /// Lowercases and normalizes both the given path and each manifest href, then returns where
        /// that item's id sits in the spine. For example, href "Text/ch2.xhtml" with id "c2" and
        /// spine c1, c2 gives 1.
        /// </summary>
        public int GetSpineIndexByHref(string itemName)
        {
            if (Content == null || Content.SpineItems == null || Content.ManifestItems == null) return -1;
            var manifestItem = Content.ManifestItems.Find(x => TextFormatHelper.NormalizePathString(x.Href.ToLower()) == TextFormatHelper.NormalizePathString(itemName.ToLower()));
            if(manifestItem == null)
            {
                return -1;
            }
            else
            {
                // The spine idref must equal the manifest id exactly, and FindIndex gives -1 when
                // the item is not in the reading order.
                return Content.SpineItems.FindIndex(x=> x.idref == manifestItem.Id);
            }
        }

        public int GetSpineIndexByItemId(string itemId)
        {
            if (Content == null || Content.SpineItems == null || Content.ManifestItems == null) return -1;
            // Ids get the same lowercase and path normalization as hrefs, so the match ignores
            // case.
            var manifestItem = Content.ManifestItems.Find(x => TextFormatHelper.NormalizePathString(x.Id.ToLower()) == TextFormatHelper.NormalizePathString(itemId.ToLower()));
            if (manifestItem == null)
            {
                return -1;
            }
            else
            {
                return Content.SpineItems.FindIndex(x => x.idref == manifestItem.Id);
            }
        }

        /// <summary>
        /// Unlike the spine lookups, this compares ids case-insensitively without path
        /// normalization. It returns an empty string, not null, when nothing matches or when either
        /// list is null.
        /// </summary>
        public string GetManifestItemHref(string manifestItemId)
        {
            if (Content == null || Content.SpineItems == null || Content.ManifestItems == null) return "";
            var manifestItem = Content.ManifestItems.Find(x => x.Id.ToLower() == manifestItemId.ToLower());
            if (manifestItem == null)
            {
                return "";
            }
            else
            {
                return manifestItem.Href;
            }
        }

        /// <summary>
        /// Opens the archive with the configured book password on each call and reads the named
        /// entry as text. Any exception from opening or reading gives null.
        /// </summary>
        private string GetTextItem(string key)
        {
            try
            {
                using (var archive = CompressionFactory.OpenArchive(FileSystemItem, AppConfig.BookContentPassword))
                using (var reader = new StreamReader(archive.OpenItemStream(key)))
                {
                    return reader.ReadToEnd();
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Only stores its dependencies; the archive is not touched until a text property is read.
        /// </summary>
        public BookStorageItem(long archiveLength, FileSystemStorageItem fileSystemItem, ICompressionFactory compressionFactory, IAppConfiguration appConfiguration)
        {
            ArchiveLength = archiveLength;
            FileSystemItem = fileSystemItem;
            CompressionFactory = compressionFactory;
            AppConfig = appConfiguration;
        }
    }
}
