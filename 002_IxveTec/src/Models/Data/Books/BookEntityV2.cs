/*
 * Reads a version 2 package from three inputs: the config JSON, the content.opf text and a listing
 * of archive entries with sizes. Content items come from the OPF manifest, and each is sized by
 * looking up its backslash-separated path in the archive listing. The content map comes from the
 * config, or is built from the OPF spine when the config has none. Joining that map with the
 * content items yields the navigation map, one portrait variant per page. All of these are lazy
 * and chain into each other on first use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxveTec.Models.Content.Book.V2;
using IxveTec.Models.Data.Compression;
using Newtonsoft.Json;
using IxveTec.Utils;

namespace IxveTec.Models.Data.Books
{
    public class BookEntityV2 : BaseBookEntry
    {
        public const string CONTENT_OPF = "content.opf";

        private string ContentOpfText;

        private List<ArchiveItemModel> ArchiveItems;

        private Lazy<BookConfigModel> BookConfig;
        private Lazy<ContentOpfModel> ContentOpf;

        private Lazy<Dictionary<string, long>> ArchiveItemsSize;
        private Lazy<List<BookConfigModel.MapItem>> BookConfigContentMap;

        /// <summary>
        /// Initialize in the base class rejects configs whose format version is below 2.0.
        /// </summary>
        protected override Version TARGET_VERSION => new Version(2, 0);

        int FindSpineIndexByConditionWithConfig(Func<BookConfigModel.MapItem, bool> predicate)
        {
            // Keys each navigation item by its first variant's content id, or an empty string when
            // it has none; when two items share a key, the first (lowest spine index) is kept.
            var variantsMap = NavigationMap.Value.GroupBy(x => x.Variants.FirstOrDefault()?.ContentItemId ?? "").ToDictionary(
                x => x.Key,
                y => y.First()
            );

            // Walks the content map in its own order, not spine order; the first entry that
            // matches and has a manifest item decides, giving -1 when that entry has no navigation
            // item.
            var index = (from bcm in BookConfigContentMap.Value
                         join ci in ContentItems.Value on bcm.ContentId equals ci.EntryId
                         where predicate(bcm)
                         select new { bcm, navItem = variantsMap.TryGetValue(ci.EntryId, out var v) ? v : null })
                                   .FirstOrDefault()?.navItem?.SpineIndex;

            return index ?? -1;
        }
        Dictionary<string, long> BuildArchiveItemsSize()
        {
            // Duplicate archive keys keep the first entry's size; slashes become backslashes to
            // match the paths built in GetContentItems, e.g. "OEBPS/p1.xhtml" becomes
            // "OEBPS\p1.xhtml".
            return ArchiveItems.GroupBy(x => x.Key)
                               .ToDictionary(
                                  x => x.Key.Replace("/", "\\"),
                                  y => y.FirstOrDefault()?.Size ?? 0
                               );
        }
        List<BookConfigModel.MapItem> BuildBookConfigContentMap()
        {
            var configContentMap = BookConfig.Value?.ContentMap ?? new List<BookConfigModel.MapItem>();

            // A non-empty config content map is used as is; only an empty or missing one falls
            // through to the OPF spine.
            if (configContentMap.Count > 0) return configContentMap;

            var opfSpineItems = ContentOpf.Value?.SpineItems ?? new List<ContentOpfModel.SpineItem>();
            var opfManifestItems = ContentOpf.Value?.ManifestItems ?? new List<ContentOpfModel.ManifestItem>();

            int spineItemIndex = 0;
            // The value selector runs once per spine item in order, giving each idref its spine
            // position; a repeated idref makes ToDictionary throw.
            var spineItemsMap = opfSpineItems.ToDictionary(x => x.idref, y => spineItemIndex++);

            configContentMap = opfManifestItems.Select(item =>
            {
                // Manifest items outside the spine get -1, which GetNavigationMapItems drops; with
                // spine [c1, c2] and manifest [css, c1, c2], the indexes are -1, 0, 1.
                int spineIndex = spineItemsMap.TryGetValue(item.Id, out var v) ? v : -1;

                return new BookConfigModel.MapItem
                {
                    SpineIndex = spineIndex,
                    ContentType = "Page",
                    ContentId = item.Id,
                    NumberMarkersInPage = new List<string>(),
                    TasksInPage = new List<string>()
                };
            }).ToList();

            return configContentMap;
        }

        public BookEntityV2(string configJsonText, string contentOpfText, List<ArchiveItemModel> archiveItems)
            : base(configJsonText)
        {
            // The base constructor has already run Initialize and checked the version before these
            // fields are set.
            ContentOpfText = contentOpfText;
            ArchiveItems = archiveItems;

            BookConfig = new Lazy<BookConfigModel>(() => JsonConvert.DeserializeObject<BookConfigModel>(ConfigJsonTextInstance));

            ContentOpf = new Lazy<ContentOpfModel>(() => ContentOpfModel.FromXml(contentOpfText));

            ArchiveItemsSize = new Lazy<Dictionary<string, long>>(BuildArchiveItemsSize);
            BookConfigContentMap = new Lazy<List<BookConfigModel.MapItem>>(BuildBookConfigContentMap);
        }

        protected override List<BookContentItem> GetContentItems()
        {
            var arcItems = ArchiveItemsSize.Value;

            var contentOpf = ContentOpf.Value;

            var items = contentOpf?.ManifestItems?.Select(x =>
            {
                var path = x.Href?.Replace("/", "\\") ?? "";

                // A file missing from the archive listing leaves arcSize at 0.
                arcItems.TryGetValue(path, out var arcSize);

                return new BookContentItem(x.Id ?? "", path, x.MediaType ?? "", arcSize);

            }).ToList();

            return items ?? new List<BookContentItem>();
        }

        public override int FindSpineIndexByPrintedPageNumber(string number)
        {
            return FindSpineIndexByConditionWithConfig(bcm => (bcm.NumberMarkersInPage ?? new List<string>()).Contains(number));
        }

        public override int FindSpineIndexByTestId(string id)
        {
            return FindSpineIndexByConditionWithConfig(bcm => (bcm.TasksInPage ?? new List<string>()).Contains(id));
        }

        protected override List<BookNavigationMapItem> GetNavigationMapItems()
        {
            int index = 0;
            // The projection runs after orderby, so index++ renumbers the kept pages in spine
            // order; config spine indexes 0, 2, 5 become 0, 1, 2, so navigation indexes can differ
            // from the config's.
            var configMapItems = (from bcm in BookConfigContentMap.Value
                                  join ci in ContentItems.Value on bcm.ContentId equals ci.EntryId
                                  where bcm.SpineIndex >= 0
                                  orderby bcm.SpineIndex
                                  select new
                                  {
                                      bcm,
                                      content = new BookNavigationMapItem
                                      {
                                          EntryId = $"navitem-{ci.EntryId}",
                                          SpineIndex = index++,
                                          Variants = new List<BookNavigationMapItem.VariantItem>
                                          {
                                              new BookNavigationMapItem.VariantItem
                                              {
                                                  ContentItemId = ci.EntryId,
                                                  VariantType = PAGE_VARIANT_PORTRAIT
                                              }
                                          }
                                      }
                                  })
                                  .Select(x => x.content)
                                  .ToList();

            return configMapItems;
        }
    }
}
