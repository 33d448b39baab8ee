/*
 * Holds a parsed textbook package and answers lookups over it: content files by id or path, and
 * navigation positions (spine indexes) by file, exercise id or printed page. The constructor
 * validates the config JSON at once. The content list, navigation map and table-of-contents id are
 * built lazily on first use, through abstract factory methods that a subclass supplies. Lookups
 * chain: a spine index resolves to a navigation item, then to one of its page variants, then to a
 * content item by id. Every lookup returns null or -1 when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HtmlAgilityPack;
using Newtonsoft.Json;
using IxveTec;
using IxveTec.Exceptions.Content;
using IxveTec.Models.Content.Book.V3;
using IxveTec.Models.Data.Compression;
using IxveTec.Utils;

namespace IxveTec.Models.Data.Books
{
    public abstract class BaseBookEntry
    {
        protected const string TOC_XHTML = "toc.xhtml";
        public const string PAGE_VARIANT_LANDSCAPE = "landscape";
        public const string PAGE_VARIANT_PORTRAIT = "portrait";

        /// <summary>
        /// Raw config JSON, kept so subclasses can deserialize their own richer model from the same
        /// text after construction.
        /// </summary>
        protected string ConfigJsonTextInstance;

        /// <summary>
        /// Built on first access by GetContentItems, so a subclass may set the state that method
        /// reads in its own constructor, which runs after the base constructor returns.
        /// </summary>
        protected Lazy<List<BookContentItem>> ContentItems { get; }
        protected Lazy<List<BookNavigationMapItem>> NavigationMap { get; }

        public Lazy<string> TableOfContentItemId { get; }

        public Version FormatVersion { get; protected set; }

        public string BookTitle { get; protected set; }
        public string BookAuthor { get; protected set; }
        public string BookDescription { get; protected set; }

        public string CoverFileName { get; protected set; }
        public string CourseId { get; protected set; }

        /// <summary>
        /// Indexed by the integer value of BookContentPageVariantsEnum, so the enum's values must
        /// line up with this array's order.
        /// </summary>
        protected readonly string[] PageVariantIndexes = new string[] { PAGE_VARIANT_PORTRAIT, PAGE_VARIANT_LANDSCAPE };

        protected abstract Version TARGET_VERSION { get; }

        public BaseBookEntry(string configJsonText)
        {
            ConfigJsonTextInstance = configJsonText;

            ContentItems = new Lazy<List<BookContentItem>>(GetContentItems);
            NavigationMap = new Lazy<List<BookNavigationMapItem>>(GetNavigationMapItems);
            TableOfContentItemId = new Lazy<string>(GetTableOfContentItemId);

            // Calls a virtual method from the constructor, so an override runs before the derived
            // constructor body and cannot rely on fields the subclass sets there.
            Initialize();
        }

        protected virtual void Initialize()
        {
            try
            {
                // Any failure here, including malformed JSON, a null result or a rejected version,
                // is rethrown wrapped in BookFormatException.
                var bookConfigModel = JsonConvert.DeserializeObject<BaseBookConfigModel>(ConfigJsonTextInstance);

                if (bookConfigModel == null)
                {
                    throw new Exception();
                }

                var formatVersion = new Version();
                // Version.TryParse needs at least major.minor, so "2" fails while "2.0" passes;
                // against a TARGET_VERSION of 2.0, "1.9" is rejected and "2.1" is accepted.
                var parseIsOk = Version.TryParse(bookConfigModel.FormatVersion, out formatVersion);

                if (parseIsOk == false || formatVersion < TARGET_VERSION)
                {
                    throw new FormatException();
                }

                FormatVersion = formatVersion;

                BookTitle = bookConfigModel.BookTitle;
                BookAuthor = bookConfigModel.BookAuthor;
                BookDescription = bookConfigModel.BookDescription;

                CoverFileName = bookConfigModel.CoverFileName;
                CourseId = bookConfigModel.CourseId;
            }
            catch (Exception ex)
            {
                throw new BookFormatException(ex);
            }
        }

        protected virtual string GetTableOfContentItemId()
        {
            var contentItems = ContentItems.Value;

            if (contentItems == null) return null;

            // Case-insensitive suffix match, so both "toc.xhtml" and "OEBPS\TOC.XHTML" qualify;
            // the first such manifest entry wins.
            return contentItems.Where(x => x.FilePath.ToLower().EndsWith(TOC_XHTML)).Select(x => x.EntryId).FirstOrDefault();
        }

        /// <summary>
        /// With two or more variants, returns the one whose VariantType equals the requested name,
        /// or null if none does; with a single variant, returns it whatever variant was asked for.
        /// </summary>
        protected BookNavigationMapItem.VariantItem FindVariantItemBySpineIndex(int index, BookContentPageVariantsEnum variant = BookContentPageVariantsEnum.portrait)
        {
            var variants = NavigationMap.Value?
                .Where(x => x.SpineIndex == index)
                .Select(x => x.Variants)
                .FirstOrDefault();

            if (variants == null) return null;

            if (variants.Count >= 2)
            {
                return variants.Where(x => x.VariantType == PageVariantIndexes[(int)variant]).FirstOrDefault();
            }

            return variants.FirstOrDefault();
        }

        public virtual int NavigationItemsCount
        {
            get
            {
                var items = NavigationMap.Value;

                if (items == null) return 0;

                return items.Count();
            }
        }

        protected virtual BookNavigationMapItem FindNavigationItemByContentId(string id)
        {
            var navmap = NavigationMap.Value;

            if (navmap == null) return null;

            // Sorting first makes the lowest spine index win when several navigation items point
            // to the same content item.
            return navmap.OrderBy(x => x.SpineIndex).Where(x => x.Variants?.Exists(y => y.ContentItemId == id) ?? false).FirstOrDefault();
        }

        protected virtual List<BookNavigationMapItem> GetLinkedMapItemsOnVariantItem(string variantItemId)
        {
            var navmap = NavigationMap.Value;

            if (navmap == null) return null;

            return navmap.Where(x => x.Variants?.Exists(y => y.ContentItemId == variantItemId) ?? false).ToList();
        }

        public virtual BookContentItem FindItemById(string id)
        {
            var items = ContentItems.Value;

            if (items == null) return null;

            return items.Where(x => x.EntryId == id).FirstOrDefault();
        }

        public virtual BookContentItem FindItemByFilePath(string path)
        {
            path = TextFormatHelper.NormalizePathString(path);

            var items = ContentItems.Value;

            if (items == null) return null;

            // Both sides go through the same normalization, so stored paths and the query are
            // compared in one form.
            return items.Where(x => TextFormatHelper.NormalizePathString(x.FilePath) == path).FirstOrDefault();
        }

        public virtual BookContentItem FindItemBySpineIndex(int index, BookContentPageVariantsEnum variant = BookContentPageVariantsEnum.portrait)
        {
            var item = FindVariantItemBySpineIndex(index, variant);

            if (item == null) return null;

            // Resolves the spine index to a variant, then the variant's content id to the manifest
            // item.
            return FindItemById(item.ContentItemId);
        }

        public virtual int GetSpineIndexFromFilePath(string path)
        {
            var item = FindItemByFilePath(path);

            if (item == null) return -1;

            return FindNavigationItemByContentId(item.EntryId)?.SpineIndex ?? -1;
        }

        public virtual int FindSpineIndexByContentFileName(string fileName)
        {
            // Raw, case-sensitive suffix match on the stored path, unlike the normalized
            // comparison in FindItemByFilePath.
            var item = ContentItems.Value?.Where(x => x.FilePath.EndsWith(fileName)).FirstOrDefault();

            if (item == null) return -1;

            return FindNavigationItemByContentId(item.EntryId)?.SpineIndex ?? -1;
        }

        public virtual List<int> GetLinkedValiantsIndexes(int currentIndex, BookContentPageVariantsEnum variant = BookContentPageVariantsEnum.portrait)
        {
            var variantItem = FindVariantItemBySpineIndex(currentIndex, variant);

            if (variantItem == null) return new List<int>();

            // Collects every navigation item that shows the same content as the variant at
            // currentIndex, including currentIndex itself; content shown at spine 3 and 4 gives
            // [4, 3].
            var linkedItems = GetLinkedMapItemsOnVariantItem(variantItem.ContentItemId);

            return linkedItems?.OrderByDescending(x => x.SpineIndex).Select(x => x.SpineIndex).ToList() ?? new List<int>();
        }

        protected abstract List<BookContentItem> GetContentItems();

        protected abstract List<BookNavigationMapItem> GetNavigationMapItems();

        public abstract int FindSpineIndexByTestId(string id);

        public abstract int FindSpineIndexByPrintedPageNumber(string number);
    }
}
