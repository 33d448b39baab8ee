/*
 * Reads a version 3.0 book config from JSON and gives its content items and navigation map in the
 * shared book entry form, plus lookups from a task id or printed page number to a spine index. The
 * JSON is deserialized once, on first use, through a Lazy wrapper. Each query treats a missing
 * config, list or property as empty and answers with an empty list or -1.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using HtmlAgilityPack;
using Newtonsoft.Json;
using IxveTec.Models.Content.Book.V2;
using IxveTec.Models.Content.Book.V3;
using IxveTec.Models.Enums;
using IxveTec.Providers;
using IxveTec.Resources;
using V2ConfigModel = IxveTec.Models.Content.Book.V2.BookConfigModel;
using V3ConfigModel = IxveTec.Models.Content.Book.V3.BookConfigModel;
using V3ConfigContentItem = IxveTec.Models.Content.Book.V3.BookConfigContentItem;
using V3NavigationMapItem = IxveTec.Models.Content.Book.V3.BookConfigNavigationMapItem;
using V3NavigationVariant = IxveTec.Models.Content.Book.V3.NavigationVariantItem;

namespace IxveTec.Models.Data.Books
{
    public class BookEntityV3 : BaseBookEntry
    {
        protected override Version TARGET_VERSION { get; } = new Version(3, 0);

        /// <summary>
        /// Deserialized on the first read of Value, so malformed JSON fails at the first query, not
        /// in the constructor.
        /// </summary>
        private Lazy<V3ConfigModel> BookConfig;

        public BookEntityV3(string configJsonText) : base(configJsonText)
        {
            BookConfig = new Lazy<V3ConfigModel>(GetBookConfig);
        }

        private V3ConfigModel GetBookConfig()
        {
            return JsonConvert.DeserializeObject<V3ConfigModel>(ConfigJsonTextInstance);
        }

        protected override List<BookContentItem> GetContentItems()
        {
            // A null config or content list gives an empty list, not null.
            return BookConfig.Value?
                .ContentItems?
                .Select(x => new BookContentItem(x.EntryId, x.FilePath, x.MimeType, 0))
                .ToList()
                ?? new List<BookContentItem>();
        }

        protected override List<BookNavigationMapItem> GetNavigationMapItems()
        {
            // Null variants of an entry become an empty list, and a null map gives an empty list.
            return BookConfig.Value?.NavigationMap?.Select(cni => new BookNavigationMapItem()
            {
                EntryId = cni.EntryId,
                SpineIndex = cni.SpineIndex,
                Variants = cni.Variants?.Select(vci => new BookNavigationMapItem.VariantItem()
                {
                    ContentItemId = vci.ContentItemId,
                    VariantType = vci.VariantType
                }).ToList() ?? new List<BookNavigationMapItem.VariantItem>()
            })
            .ToList() ?? new List<BookNavigationMapItem>();
        }

        public override int FindSpineIndexByTestId(string id)
        {
            // The first content item whose task list contains id wins; items with no properties or
            // task list are skipped.
            var item = BookConfig.Value?.ContentItems?.Where(x => x?.Properties?.BookTaskIdList?.Contains(id) ?? false).FirstOrDefault();
            if (item == null) return -1;
            // A task found in item "p5" whose navigation entry has index 4 returns 4; -1 if either
            // lookup finds nothing.
            return FindNavigationItemByContentId(item.EntryId)?.SpineIndex ?? -1;
        }

        public override int FindSpineIndexByPrintedPageNumber(string number)
        {
            // Same search as for tasks but over printed page numbers, so a number listed on
            // several items maps to the first one.
            var item = BookConfig.Value?.ContentItems?.Where(x => x?.Properties?.BookPrintedPageNumbers?.Contains(number) ?? false).FirstOrDefault();
            if (item == null) return -1;
            return FindNavigationItemByContentId(item.EntryId)?.SpineIndex ?? -1;
        }
    }

    public class BookNavigationMapItem
    {
        public string EntryId { get; set; }
        public int SpineIndex { get; set; }
        public List<VariantItem> Variants { get; set; }

        public class VariantItem
        {
            public string ContentItemId { get; set; }

            public string VariantType { get; set; }
        }
    }
}
