using System;
using System.Collections.Generic;
using System.Threading;
using IxveTec.Models.Data;
using IxveTec.Providers;
using IxveTec.Utils;
using System.IO;
using System.Linq;
using HtmlAgilityPack;
using IxveTec.Providers.Database;
using IxveTec.Exceptions;

namespace IxveTec.Handlers {
   /// <summary>
   /// Механизим предназначен для взаимодействия с экраном веб-браузера (WebView). Выполняет все функции связанные с 
   /// отображением контента в компоненте WebView и формированием соответствующих данных.
   /// </summary>
   [Obsolete("Механизм устарел и замещен на взаимодействие через репозитории и UseCases")]
   public class ContentReaderHandler : BasicAsyncHandler, IContentReaderHandler {
      private string _currentCourseId = "";
      private string _currentContentPath = "";
      /// <summary>
      /// Index into the spine of the page being shown; -1 means the current path is not a spine
      /// page or no page is set.
      /// </summary>
      private int _currentSpinePosition = -1;
      private int _currentYScroll = 0;
      /// <summary>
      /// Spine index where the last search hit was found; the next search starts relative to it.
      /// </summary>
      private int _currentSearchContentIndex = -1;
      private string _searchText = "";
      /// <summary>
      /// When true, pages paired in SplitPagesMap resolve to their combined page and right-hand
      /// pages are skipped by next-page navigation and by search.
      /// </summary>
      private bool _isSplitScreenModeEnabled = true;
      /// <summary>
      /// Task id to scroll to once the target page has loaded; OnDocumentReadyEvent clears it after
      /// use.
      /// </summary>
      private string _targetDataTestId = "";
      private string _epubId = null;

      private ILog Log;
      private IBookStorage BookStorage;
      private IFileSystemStorage FileSystemStorage;
      private IStatisticsHandler StatisticsHandler;
      private IAccountManager AccountManager;
      private IAppDatabase Database;
      ICourseLicenseProvider LicenseProvider;

      private const string WEB_PATH_PREF = "file:///";

      public const int SPINE_SEARCH_TEXT_MIN_LENGTH = 1;
      public const int BOOK_TRIAL_PERIOD_DAYS = 30;

      /// <summary>
      /// One HTML spine page with the flags and body size read from its file; SpineIndex is the
      /// page's position in the whole spine, so indexes may skip non-HTML entries.
      /// </summary>
      class NavigationMapItem {
         public int SpineIndex;
         public bool IsTask = false;
         public bool IsSupportsSplitScreen = false;
         public string ItemName = "";
         public string ItemFileName = "";
         public string bodyWidth = "";
         public string bodyHeight = "";
      }
      /// <summary>
      /// A pair of split-capable pages shown side by side as one combined page; -1 marks an unset
      /// side.
      /// </summary>
      class SplitPagesMapItem {
         public int leftPageIndex = -1;
         public int rightPageIndex = -1;
         public string leftPageName = "";
         public string rightPageName = "";
      }
      private List<SplitPagesMapItem> SplitPagesMap = null;
      private List<NavigationMapItem> NavigationMap = null;

      public ContentReaderHandler(ILog log, IBookStorage bookStorage, IFileSystemStorage fileSystemStorage, IStatisticsHandler statisticsHandler, 
            IAccountManager accountManager, IAppDatabase appDatabase, ICourseLicenseProvider licenseProvider) {
         Log = log;
         BookStorage = bookStorage;
         FileSystemStorage = fileSystemStorage;
         StatisticsHandler = statisticsHandler;
         AccountManager = accountManager;
         Database = appDatabase;
         LicenseProvider = licenseProvider;
      }
      /// <summary>
      /// Each course is extracted into its own "content-{courseId}" folder inside the temporary
      /// content section.
      /// </summary>
      private string GetContentTempStorageDir(string courseId) {
         string url = FileSystemStorage.GetSectionPath(FileSystemCacheSection.tempContent, string.Format("content-{0}", courseId));
         return url;
      }
      private string GetContentWebPath(string courseId, string fileName) {
         string urlPath = TextFormatHelper.NormalizePathString(Path.Combine(GetContentTempStorageDir(courseId), fileName));
         return string.Format("{0}{1}", WEB_PATH_PREF, urlPath.Replace("\\", "/"));
      }

      /// <summary>
      /// The navigation state is cleared before the lookup, so if the book is not found no previous
      /// course stays current. Once the content is prepared, the course becomes current and the
      /// saved reading position is restored.
      /// </summary>
      public void ExtractContent(string id) {
         LicenseProvider.ValidateCourceActivation(id);
         _currentCourseId = "";
         _currentContentPath = "";
         _currentSpinePosition = -1;
         _currentSearchContentIndex = -1;
         _searchText = "";
         _epubId = null;
         BookStorageItem item = BookStorage.FindItemByCourseId(id);
         if(item == null) {
            throw new Exception(string.Format("Книга с идентификатором {0} не обнаружена!", id));
         }
         DateTime start = DateTime.Now;
         BookStorage.PrepareContent(item);
         double duration = (DateTime.Now - start).TotalSeconds;
         _currentCourseId = id;
         RestoreState();
      }

      /// <summary>
      /// Besides answering the question, a ready book becomes the current course and its saved
      /// position is restored; for a book that is not ready, nothing changes.
      /// </summary>
      public bool IsBookReady(string id) {
         LicenseProvider.ValidateCourceActivation(id);
         if (BookStorage.IsContentReady(id)) {
            _currentCourseId = id;
            _currentSpinePosition = -1;
            _currentSearchContentIndex = -1;
            _searchText = "";
            _epubId = null;
            RestoreState();
            return true;
         }
         return false;
      }

      /// <summary>
      /// Only spine entries whose manifest href ends in ".html" (in any case) are read. The counter
      /// i still advances for the others, so SpineIndex keeps the real spine position.
      /// </summary>
      private List<NavigationMapItem> CreateNavigationMap(string courseId) {
         List<NavigationMapItem> result = new List<NavigationMapItem>();
         string CONTENT_TEMP_DIR = GetContentTempStorageDir(courseId);
         BookStorageItem item = BookStorage.FindItemByCourseId(courseId);
         int i = 0;
         foreach (BookStorageItemContentOpf.SpineItem spine in item.Content.SpineItems) {
            BookStorageItemContentOpf.ManifestItem manifest = item.Content.ManifestItems
               .Where(x => x.Id == spine.idref).FirstOrDefault();

            if (manifest != null && manifest.Href.ToLower().EndsWith(".html")) {
               string fileItemFullPath = TextFormatHelper.NormalizePathString(Path.Combine(CONTENT_TEMP_DIR, manifest.Href));
               string contentText = File.ReadAllText(fileItemFullPath);
               // A page counts as a task page if its lower-cased text contains "istask" anywhere.
               // Split support needs the exact text "IsSupportsSplitMode": true.
               bool isSupportsTasks = contentText.ToLower().IndexOf("istask") > -1;
               bool isSupportsSplitMode = contentText.IndexOf(@"""IsSupportsSplitMode"": true") > -1;
               string bodyWidth = "";
               string bodyHeight = "";
               HtmlDocument doc = new HtmlDocument();
               doc.LoadHtml(contentText);
               // The page size comes from the width and height in the style attribute of
               // html/body; pages without it keep empty sizes and are skipped by InjectScripts.
               if(doc.DocumentNode.ChildNodes["html"] != null) {
                  var body = doc.DocumentNode.ChildNodes["html"].ChildNodes["body"];
                  if(body != null && body.Attributes != null) {
                     var bodyStyle = body.Attributes.Where(x => x.Name.ToLower() == "style").FirstOrDefault();
                     if(bodyStyle != null) {
                        bodyWidth = ContentPageBuilder.GetHtmlAttributeValue(bodyStyle.Value, "width");
                        bodyHeight = ContentPageBuilder.GetHtmlAttributeValue(bodyStyle.Value, "height");
                     }
                  }
               }
               result.Add(new NavigationMapItem {
                  SpineIndex = i,
                  ItemName = manifest.Href,
                  ItemFileName = fileItemFullPath,
                  IsSupportsSplitScreen = isSupportsSplitMode,
                  IsTask = isSupportsTasks,
                  bodyWidth = bodyWidth,
                  bodyHeight = bodyHeight
               });
            }
            i++;
         }
         return result;
      }
      /// <summary>
      /// Pairs consecutive navigation-map entries that both support split screen; a page without
      /// support breaks a pending pair. E.g. flags T,T,T,F,T,T at spine indexes 0 to 5 give pairs
      /// (0,1) and (4,5): index 2 opens a pair, and index 3 drops it.
      /// </summary>
      private List<SplitPagesMapItem> CreateSplitScreenMap(List<NavigationMapItem> navigationMap) {
         List<SplitPagesMapItem> result = new List<SplitPagesMapItem>();
         if (navigationMap != null) {
            int leftPageIndex = -1;
            int rightPageIndex = -1;
            string leftPageName = "";
            string rightPageName = "";
            for (int i = 0; i < navigationMap.Count; i++) {
               var item = navigationMap[i];
               // With no pending left page, a split-capable item opens a new pair; otherwise the
               // else branch may close it.
               if (leftPageIndex == -1 && item.IsSupportsSplitScreen) {
                  leftPageIndex = item.SpineIndex;
                  leftPageName = item.ItemName;
               } else {
                  if (leftPageIndex > -1 && item.IsSupportsSplitScreen) {
                     rightPageIndex = item.SpineIndex;
                     rightPageName = item.ItemName;
                  }
                  if (leftPageIndex > -1 && rightPageIndex > -1) {
                     result.Add(new SplitPagesMapItem {
                        leftPageIndex = leftPageIndex,
                        rightPageIndex = rightPageIndex,
                        leftPageName = leftPageName,
                        rightPageName = rightPageName
                     });
                     leftPageIndex = -1;
                     rightPageIndex = -1;
                  } else if (!item.IsSupportsSplitScreen) {
                     leftPageIndex = -1;
                     rightPageIndex = -1;
                  }
               }
            }
         }
         return result;
      }

      /// <summary>
      /// The combined page "splscr{left}_{right}_.html" is written next to the left page. An
      /// existing file is not rebuilt, so repeated preparation reuses earlier output.
      /// </summary>
      private void BuildSplitScreenPages(List<NavigationMapItem> navigationMap, List<SplitPagesMapItem> splitScreenMap, string courseId) {
         BookStorageItem item = BookStorage.FindItemByCourseId(courseId);
         string CONTENT_TEMP_DIR = GetContentTempStorageDir(courseId);

         for (int i = 0; i < splitScreenMap.Count; i++) {
            var splitPagesItem = splitScreenMap[i];
            string splitPageUrl = Path.Combine(CONTENT_TEMP_DIR, Path.GetDirectoryName(splitPagesItem.leftPageName), 
               string.Format("splscr{0}_{1}_.html", splitPagesItem.leftPageIndex, splitPagesItem.rightPageIndex));
            if (!File.Exists(splitPageUrl)) {
               string leftContentItemFullPath = Path.Combine(CONTENT_TEMP_DIR, splitPagesItem.leftPageName);
               string rightContentItemFullPath = Path.Combine(CONTENT_TEMP_DIR, splitPagesItem.rightPageName);
               string leftPageText = File.ReadAllText(leftContentItemFullPath);
               string rightPageText = File.ReadAllText(rightContentItemFullPath);
               string combined = ContentPageBuilder.CombineHtml(leftPageText, rightPageText);
               File.WriteAllText(splitPageUrl, combined);
            }
         }
      }

      /// <summary>
      /// Rewrites each page that has both a body width and a body height in place, adding the
      /// fit-page script for that size. A failure on one file is logged and the loop goes on with
      /// the rest.
      /// </summary>
      private void InjectScripts(List<NavigationMapItem> navigationMap) {
         foreach (var item in navigationMap.Where(x=>x.bodyHeight.Length> 0 && x.bodyWidth.Length > 0).ToList()) {
            try {
               string contentText = File.ReadAllText(item.ItemFileName);
               contentText = ContentPageBuilder.InjectFitPageScript(contentText, item.bodyHeight, item.bodyWidth);
               File.WriteAllText(item.ItemFileName, contentText);
            } catch (Exception er) {
               Log.Error("InjectScripts", er.Message);
            }
         }
      }


      /// <summary>
      /// The source of the course is chosen in order: bookmark first, then task id, then content
      /// file id. A bookmark that is not found leaves data.CourseId as given. Task and file lookups
      /// throw when no course id is given or the target cannot be resolved.
      /// </summary>
      public void PrepareContent(PrepareContentData data) {
         if (data == null) return;

         if (data.BookmarkId != null && data.BookmarkId.Length > 0) {
            BookmarkCollectionItem bookmark = BookStorage.FindBookmarkByEntryId(data.BookmarkId);
            if (bookmark != null) {
               data.CourseId = bookmark.CourseId;
               SetStateFromBookmark(bookmark);
            }
         } else if (data.TargetDataTestId != null && data.TargetDataTestId.Length > 0) {
            if(data.CourseId == null || data.CourseId.Length == 0) {
               throw new UnableToOpenCourseException();
            }
            if (!SetStateFromDataTestId(data.CourseId, data.TargetDataTestId)) {
               throw new UnableOpenCourseTaskExcaption();
            }
         } else if (data.ContentFileId != null && data.ContentFileId.Length > 0) {
            if(data.CourseId == null || data.CourseId.Length == 0) {
               throw new UnableToOpenCourseException();
            }
            if (!SetStateFromContentFileId(data.CourseId, data.ContentFileId, data.EpubId)) {
               throw new UnableOpenCourseTaskExcaption();
            }
         }

         if (data.CourseId == null || data.CourseId.Length==0) {
            throw new UnableToOpenCourseException();
         }

         // IsBookReady also switches the current course; content that is not ready is extracted
         // first.
         bool contentReady = IsBookReady(data.CourseId);
         if (!contentReady) {
            ExtractContent(data.CourseId);
         }
         NavigationMap = CreateNavigationMap(data.CourseId) ?? new List<NavigationMapItem>();
         SplitPagesMap = CreateSplitScreenMap(NavigationMap) ?? new List<SplitPagesMapItem>();
         // Combined pages and injected scripts are produced only right after extraction, so the
         // files of an already prepared book are not rewritten again.
         if (!contentReady) {
            BuildSplitScreenPages(NavigationMap, SplitPagesMap, data.CourseId);
            InjectScripts(NavigationMap);
         }
         // Restored again now that SplitPagesMap belongs to this book, so the saved page resolves
         // to its combined page when it is part of a pair.
         RestoreState();
      }

      [Obsolete]
      public void PrepareContent(PrepareContentData data, ContentPrepareMode mode) {
         string course_id = data.CourseId;
         string bookmark_id = data.BookmarkId;
         if (mode == ContentPrepareMode.fromBookmark) {
            var bookmark = BookStorage.FindBookmarkByEntryId(bookmark_id);
            if (bookmark != null) {
               course_id = bookmark.CourseId;
               SetStateFromBookmark(bookmark);
            }
         }
         if (mode == ContentPrepareMode.fromDataTestId && !SetStateFromDataTestId(course_id, data.TargetDataTestId)) {
            throw new Exception("Невозможно перейти к выбранному заданию!");
         }
         if (course_id.Length == 0) return;
         bool contentReady = IsBookReady(course_id);
         if (!contentReady) {
            ExtractContent(course_id);
         }
         NavigationMap = CreateNavigationMap(course_id) ?? new List<NavigationMapItem>();
         SplitPagesMap = CreateSplitScreenMap(NavigationMap) ?? new List<SplitPagesMapItem>();
         if (!contentReady) {
            BuildSplitScreenPages(NavigationMap, SplitPagesMap, course_id);
            InjectScripts(NavigationMap);
         }
         RestoreState();
      }
      /// <summary>
      /// Finds the first content-map entry whose TasksInPage lists the id and stores that page as
      /// the book's last page, with scroll 0. RestoreState then opens it, and the id is kept so
      /// OnDocumentReadyEvent can scroll to the task. A new extra record gets the current time as
      /// its first-opened date.
      /// </summary>
      private bool SetStateFromDataTestId(string courseId, string dataTestId) {
         BookStorageItem item = BookStorage.FindItemByCourseId(courseId);
         if (item != null && item.Config != null) {
            if (item.Config.ContentMap == null) return false;
            ConfigContentMapItem contentMapItem = item.Config.ContentMap
               .Where(mapItem=> mapItem.TasksInPage.Exists(taskItem=> taskItem == dataTestId)).FirstOrDefault();
            if (contentMapItem == null) {
               return false;
            }
            BookExtraData extra = BookStorage.GetBookExtra(courseId) ?? new BookExtraData {
               FirstOpenedDate = DateTime.Now,
               CourseId = courseId
            };
            string url = GetSpineItemFullPath(courseId, contentMapItem.SpineIndex);
            if (url.Length == 0) return false;
            extra.LastPage = url;
            extra.VerticallScroll = 0;
            BookStorage.StoreBookExtra(extra);
            this._targetDataTestId = dataTestId;
            return true;
         }
         return false;
      }
      /// <summary>
      /// Resolves the spine index from the content file href and saves it as the last page,
      /// together with the epub id that RestoreState hands to the page model. Returns false when
      /// the config or its content map is missing, the href is not in the spine, or no URL can be
      /// built.
      /// </summary>
      private bool SetStateFromContentFileId(string courseId, string contentFileId, string epubId) {
         BookStorageItem item = BookStorage.FindItemByCourseId(courseId);
         if (item != null && item.Config != null) {
            if (item.Config.ContentMap == null) return false;
            int spineIndex = item.GetSpineIndexByHref(contentFileId);
            if (spineIndex == -1) {
               return false;
            }
            BookExtraData extra = BookStorage.GetBookExtra(courseId) ?? new BookExtraData {
               FirstOpenedDate = DateTime.Now,
               CourseId = courseId
            };
            string url = GetSpineItemFullPath(courseId, spineIndex);
            if (url.Length == 0) return false;
            extra.LastPage = url;
            extra.VerticallScroll = 0;
            extra.EpubId = epubId;
            BookStorage.StoreBookExtra(extra);
            return true;
         }
         return false;
      }
      /// <summary>
      /// Copies the bookmark's page and scroll into the book's extra record, so the later
      /// RestoreState opens the bookmarked place.
      /// </summary>
      private void SetStateFromBookmark(BookmarkCollectionItem bookmark) {
         if (bookmark != null) {
            BookExtraData extra = BookStorage.GetBookExtra(bookmark.CourseId) ?? new BookExtraData {
               FirstOpenedDate = DateTime.Now,
               CourseId = bookmark.CourseId
            };
            extra.LastPage = bookmark.PageUrl;
            extra.VerticallScroll = bookmark.VerticalScroll;
            BookStorage.StoreBookExtra(extra);
         }
      }
      private ContentReaderPageViewDataModel GetPageViewModel() {
         return new ContentReaderPageViewDataModel {
            EpubId = _epubId,
            TargetDataTestId = _targetDataTestId,
            IsSplitScreenMode = _isSplitScreenModeEnabled
         };
      }

      /// <summary>
      /// Returns -1 when the course or its content is unknown. The CurrentSpinePosition setter then
      /// treats every value as out of range.
      /// </summary>
      public int GetSpineItemsCount(string id) {
         BookStorageItem item = BookStorage.FindItemByCourseId(id);
         if (item == null || item.Content == null) return -1;
         return item.Content.SpineItems.Count;
      }

      /// <summary>
      /// Returns "" for an index past the end of the spine or an idref missing from the manifest.
      /// </summary>
      public string GetSpineItemFullPath(string courseId, int index) {
         BookStorageItem item = BookStorage.FindItemByCourseId(courseId);
         if (item == null || item.Content == null || item.Content.SpineItems.Count < index + 1) {
            return "";
         }
         string manifest_id = item.Content.SpineItems[index].idref;
         BookStorageItemContentOpf.ManifestItem m = item.Content.ManifestItems.Find(x => x.Id == manifest_id);
         if(m == null) {
            return "";
         }
         string href = m.Href;
         // In split mode both halves of a pair resolve to the combined page. E.g. index 5 in pair
         // (4,5) with href "Text/p5.html" gives "Text/splscr4_5_.html".
         if (SplitPagesMap != null && _isSplitScreenModeEnabled) {
            SplitPagesMapItem splitmapItem = SplitPagesMap
               .Where(x => x.leftPageIndex == index || x.rightPageIndex == index).FirstOrDefault();
            if (splitmapItem != null) {
               href = Path.Combine(Path.GetDirectoryName(href), string.Format("splscr{0}_{1}_.html", splitmapItem.leftPageIndex, splitmapItem.rightPageIndex));
            }
         }
         string url = GetContentWebPath(courseId, href);
         return url;
      }

      /// <summary>
      /// Unlike GetSpineItemFullPath, this indexes the manifest directly and never substitutes
      /// combined pages.
      /// </summary>
      public string GetContentManifestItemFullPath(string courseId, int index) {
         BookStorageItem item = BookStorage.FindItemByCourseId(courseId);
         if (item == null || item.Content == null || item.Content.ManifestItems.Count < index + 1) {
            return "";
         }
         BookStorageItemContentOpf.ManifestItem manifestItem = item.Content.ManifestItems[index];
         if (manifestItem == null) {
            return "";
         }
         string href = manifestItem.Href;
         string url = GetContentWebPath(courseId, href);
         return url;
      }

      public string GetSpineItemFullPath(int index) {
         return GetSpineItemFullPath(_currentCourseId, index);
      }

      /// <summary>
      /// Maps a URL or path back to a spine index. For a combined page it returns the left index:
      /// "text/splscr4_5_.html" gives the name "splscr4_5_", then "4_5_", and parts[0] is 4. Other
      /// pages are matched by a manifest href that ends the name. Any failure, including no
      /// matching entry, returns -1.
      /// </summary>
      public int GetSpineIndexFromName(string name) {
         try {
            name = ExtractCacheSectionFileName(name).ToLower();
            string fileName = Path.GetFileNameWithoutExtension(name);
            if (fileName.StartsWith("splscr")) {
               fileName = fileName.Replace("splscr", "");
               var parts = fileName.Split('_');
               int lIndex = -1;
               int.TryParse(parts[0], out lIndex);
               return lIndex;
            } else {
               BookStorageItem item = BookStorage.FindItemByCourseId(_currentCourseId);
               var manifestItem = item.Content.ManifestItems
                  .Find(x => {
                     return name.EndsWith(TextFormatHelper.NormalizePathString(x.Href.ToLower()));
                  });
               return item.Content.SpineItems.FindIndex(x => { return x.idref == manifestItem.Id; });
            }
         } catch {
            return -1;
         }
      }

      /// <summary>
      /// Needs an exact match of the relative name against the normalized, lower-cased manifest
      /// href, unlike the suffix match in GetSpineIndexFromName. Returns -1 if nothing matches or
      /// on failure.
      /// </summary>
      public int GetContentOpfManifestIndexFromName(string name) {
         try {
            name = ExtractCacheSectionFileName(name).ToLower();
            BookStorageItem item = BookStorage.FindItemByCourseId(_currentCourseId);
            return item.Content.ManifestItems
               .FindIndex(x => {
                  return TextFormatHelper.NormalizePathString(x.Href.ToLower()) == name;
               });
         } catch {
            return -1;
         }
      }

      private string ExtractCacheSectionFileName(string name) {
         string sectionPath = FileSystemStorage.GetSectionPath(FileSystemCacheSection.tempContent, "").Trim(new char[] { '\\', '/' });
         name = TextFormatHelper.NormalizePathString(
            name.Replace(WEB_PATH_PREF, "")
         );
         name = TextFormatHelper.NormalizePathString(
            name.Trim(new char[] { '\\', '/' })
            .Replace(sectionPath, "").Trim(new char[] { '\\', '/' })
            .Replace(string.Format("content-{0}", _currentCourseId), "").Trim(new char[] { '\\', '/' })
         );
         return name;
      }

      private string GetCurrentBookName() {
         BookStorageItem result = BookStorage.FindItemByCourseId(_currentCourseId);
         if (result != null && result.Config != null && result.Config.Name != null)
            return result.Config.Name;
         return "";
      }

      /// <summary>
      /// Reads the &lt;title&gt; from html/head of the current page file. A missing node or
      /// unreadable file is logged and yields "".
      /// </summary>
      private string GetCurrentPageTitle() {
         try {
            string pageText = File.ReadAllText(_currentContentPath.Replace(WEB_PATH_PREF, ""));
            HtmlDocument doc = new HtmlDocument();
            doc.LoadHtml(pageText);
            return doc.DocumentNode.ChildNodes["html"].ChildNodes["head"].ChildNodes["title"].InnerText;
         } catch (Exception er) {
            Log.Error("GetCurrentPageTitle", er.Message);
            return "";
         }
      }
      private List<DatabaseCollectionItem<BookExtraData>> ExtraData {
         get {
            return Database.GetDataFromCollection<BookExtraData>();
         }
      }

      public Action<string> OnNavigate { get; set; }
      public Action<ContentReaderPageViewDataModel> OnInitializeContentData { get; set; }
      public Action<string> OnScrollToDataTestLink { get; set; }

      public string CurrentCourseId {
         get {
            return this._currentCourseId;
         }
      }
      public int SpineItemsCount {
         get {
            return GetSpineItemsCount(this._currentCourseId);
         }
      }
      public string CurrentContentPath {
         get {
            return this._currentContentPath;
         }
         // Setting the path also recomputes the spine position; pages outside the spine, such as
         // the table of contents, give -1.
         set {
            this._currentContentPath = value;
            this._currentSpinePosition = GetSpineIndexFromName(value);
         }
      }
      public int CurrentSpinePosition {
         get {
            return this._currentSpinePosition;
         }
         // Out-of-range values become -1 and raise no navigation. Any assignment clears the epub
         // id, so it only applies to the page it was restored with.
         set {
            this._epubId = null;
            this._currentSpinePosition = value >= 0 && value < SpineItemsCount ? value : -1;
            if (this.OnNavigate != null && _currentSpinePosition >= 0) {
               this.OnNavigate(GetSpineItemFullPath(_currentSpinePosition));
            }
         }
      }
      public int CurrentVerticalScroll {
         get {
            return this._currentYScroll;
         }
         set { this._currentYScroll = value; }
      }
      public string CurrentBookName {
         get {
            return GetCurrentBookName();
         }
      }
      public string CurrentPageTitle {
         get {
            return GetCurrentPageTitle();
         }
      }
      public string SearchText {
         get {
            return this._searchText;
         }
      }

      public bool IsPageHasBookmark {
         get {
            return IsContentPageHasBookmark();
         }
      }
      public bool IsSplitScreenModeActive {
         get {
            return this._isSplitScreenModeEnabled;
         }
         set {
            this._isSplitScreenModeEnabled = value;
         }
      }
      public bool IsPageSupportsSplitScreenMode {
         get {
            return IsContentPageSupportsSplitScreenMode();
         }
      }
      public int ScreenWidth { get; set; }
      public int ScreenHeight { get; set; }

      /// <summary>
      /// Steps back one spine index, stopping at 0. The setter then navigates, and a right-hand
      /// page of an earlier pair resolves to its combined page.
      /// </summary>
      public void NavigateSpinePrevious() {
         this._currentSpinePosition--;
         int maxIndex = this.SpineItemsCount;
         this.CurrentSpinePosition = this._currentSpinePosition < 0 ? 0 : this._currentSpinePosition;
      }
      /// <summary>
      /// A position landing on the right half of a pair is skipped in split mode, since that half
      /// is shown with its left page. E.g. from 4 in pair (4,5) the position goes to 5, then 6. The
      /// result is capped at the last spine index.
      /// </summary>
      public void NavigateSpineNext() {
         try {
            this._currentSpinePosition++;
            int maxIndex = this.SpineItemsCount;
            SplitPagesMapItem splitmapItem = SplitPagesMap
               .Where(x => x.leftPageIndex == this._currentSpinePosition || x.rightPageIndex == this._currentSpinePosition).FirstOrDefault();
            if(splitmapItem != null && _isSplitScreenModeEnabled && splitmapItem.rightPageIndex == _currentSpinePosition) {
               this._currentSpinePosition++;
            }
            this.CurrentSpinePosition = this._currentSpinePosition >= maxIndex ? maxIndex - 1 : this._currentSpinePosition;
         } catch (Exception er) {
            Log.Error("NavigateSpineNext", er.Message);
         }
      }
      /// <summary>
      /// Opens the page the book item returns for "toc", but only when that file exists on disk.
      /// The spine position is not changed here.
      /// </summary>
      public void NavigateToTableOfContents() {
         try {
            BookStorageItem item = BookStorage.FindItemByCourseId(this._currentCourseId);
            if (item != null) {
               string manifestTocItem = item.GetManifestItemHref("toc");
               if (manifestTocItem.Length > 0) {
                  string htmlUrl = GetContentWebPath(_currentCourseId, manifestTocItem);
                  if(!File.Exists(htmlUrl.Replace(WEB_PATH_PREF, ""))) {
                     return;
                  }
                  if (this.OnNavigate != null) {
                     this.OnNavigate(htmlUrl);
                  }
               }
            }
         } catch (Exception er) {
            Log.Error("NavigateToTableOfContents", er.Message);
         }
      }
      public void NavigateToUrl(string url) {
         try {
            if (url == null || !url.ToLower().StartsWith(WEB_PATH_PREF)) {
               return;
            }
            int index = this.GetSpineIndexFromName(url);
            if (index > -1) {
               this.CurrentSpinePosition = index;
            } else {
               this.CurrentContentPath = url;
               if (this.OnNavigate != null) {
                  this.OnNavigate(url);
               }
            }
         } catch (Exception er) {
            Log.Error("NavigateToUrl", er.Message);
         }
      }
      /// <summary>
      /// Markers are compared trimmed and lower-cased; the first content-map entry listing the
      /// marker wins, and only a non-negative spine index navigates.
      /// </summary>
      public void NavigateToPageMarker(string markerId) {
         try {
            markerId = markerId.Trim().ToLower();
            BookStorageItem item = BookStorage.FindItemByCourseId(this._currentCourseId);
            if (item != null && item.Config != null && item.Config.ContentMap != null) {
               var mapItem = item.Config.ContentMap
                  .Where(mi => (mi.NumberMarkersInPage.Exists(mrk => mrk.ToLower() == markerId))).FirstOrDefault();
               if (mapItem != null && mapItem.SpineIndex >= 0) {
                  this.CurrentSpinePosition = mapItem.SpineIndex;
               }
            }
         } catch (Exception er) {
            Log.Error("NavigateToPageMarker", er.Message);
         }
      }

      /// <summary>
      /// The class id is taken from the first class of the current user, or stays empty. The entry
      /// is dispatched straight away, and any error is logged, not rethrown.
      /// </summary>
      public void SubmitContentTaskResult(string taskId, string result, bool isResultInPercent) {
         try {
            string moodleId = "";
            if (AccountManager.CurrentUser != null && AccountManager.CurrentUser.ClassList != null && AccountManager.CurrentUser.ClassList.Length > 0) {
               var user_class = AccountManager.CurrentUser.ClassList.FirstOrDefault();
               if (user_class != null) {
                  moodleId = user_class.MoodleId;
               }
            }
            StatisticsHandler.AddStatisticsEntry(new Models.Data.Statistics.UserTaskStaticstics {
               Type = Models.Data.Statistics.BaseStatisticsEntry.TYPE_USER_TASK_RESULT,
               TaskId = taskId,
               Result = result,
               Email = this.AccountManager.CurrentUser.Email ?? "",
               Login = this.AccountManager.CurrentUser.UserLogin ?? "",
               UserClassId = moodleId ?? "",
               CourseId = _currentCourseId,
               IsResultInPercent = isResultInPercent
            });
            StatisticsHandler.DispatchStatistics();
         } catch (Exception er) {
            Log.Error("SubmitContentTaskResult", er.Message);
         }
      }
      public void SubmitContentPageViewStatistics(string epubId) {
         try {
            StatisticsHandler.AddStatisticsEntry(new Models.Data.Statistics.CoursePageViewStatistics {
               EpubId = epubId ?? "",
               Email = this.AccountManager.CurrentUser.Email ?? "",
               Login = this.AccountManager.CurrentUser.UserLogin ?? ""
            });
            StatisticsHandler.DispatchStatistics();
         } catch (Exception er) {
            Log.Error("SubmitContentPageViewStatistics", er.Message);
         }
      }

      /// <summary>
      /// Nothing is stored when the course is unknown or no page is current. Without a signed-in
      /// user the bookmark gets an empty user id, and the page title is read from the page file at
      /// this moment.
      /// </summary>
      public void AddBookmark(string comment) {
         try {
            BookStorageItem item = BookStorage.FindItemByCourseId(this._currentCourseId);
            if (item == null) return;
            if (_currentContentPath.Length == 0) return;
            string currentUserId = AccountManager.CurrentUser == null ? "" : AccountManager.CurrentUser.Id;
            this.BookStorage.StoreBookmark(_currentCourseId, new BookmarkCollectionItem {
               CourseId = this._currentCourseId,
               UserId = currentUserId,
               Name = item.Config != null ? item.Config.Name ?? "" : "",
               Author = item.Config != null ? item.Config.Author ?? "" : "",
               PageUrl = _currentContentPath,
               VerticalScroll = _currentYScroll,
               CommentText = comment,
               PageTitle = CurrentPageTitle
            });
         } catch (Exception er) {
            Log.Error("AddBookmark", er.Message);
         }
      }

      /// <summary>
      /// Deletes only the first bookmark of this user whose stored URL equals the current path
      /// exactly.
      /// </summary>
      public void RemoveCurrentBookmark() {
         try {
            string currentUserId = AccountManager.CurrentUser == null ? "" : AccountManager.CurrentUser.Id;
            var bookmarks = BookStorage.GetBookmarksList(this._currentCourseId, currentUserId);
            if (bookmarks != null) {
               var current = bookmarks.Find(x => x.PageUrl == _currentContentPath);
               if (current != null) {
                  BookStorage.DeleteBookmark(current.EntryId);
               }
            }
         } catch (Exception er) {
            Log.Error("RemoveCurrentBookmark", er.Message);
         }
      }

      /// <summary>
      /// Bookmarks are compared by spine index, so a bookmark on either half of the current pair
      /// counts. E.g. at position 4 with pair (4,5), a bookmark on the page at index 5 returns
      /// true.
      /// </summary>
      private bool IsContentPageHasBookmark() {
         string currentUserId = AccountManager.CurrentUser == null ? "" : AccountManager.CurrentUser.Id;
         List<BookmarkCollectionItem> bookmarks = BookStorage.GetBookmarksList(this._currentCourseId, currentUserId);
         if (bookmarks != null) {
            SplitPagesMapItem mapItem = SplitPagesMap.Find(x => x.leftPageIndex == _currentSpinePosition || x.rightPageIndex == _currentSpinePosition);
            return bookmarks.Exists(x => {
               int index = GetSpineIndexFromName(x.PageUrl);
               return index > -1 && (index == _currentSpinePosition || (mapItem != null && (mapItem.leftPageIndex == index || mapItem.rightPageIndex == index)));
            });
         }
         return false;
      }

      private bool IsContentPageSupportsSplitScreenMode() {
         if (this.NavigationMap == null) return false;
         NavigationMapItem mapItem = this.NavigationMap.Find(x=>x.SpineIndex == _currentSpinePosition);
         return mapItem != null && mapItem.IsSupportsSplitScreen;
      }

      /// <summary>
      /// The saved last page is turned back into a spine index, and an unknown page falls back to
      /// index 0. The path is set rather than the position, so no OnNavigate is raised; without a
      /// saved record, the state stays as it is.
      /// </summary>
      public void RestoreState() {
         try {
            BookExtraData extra = BookStorage.GetBookExtra(_currentCourseId);
            if (extra != null) {
               int spineIndex = GetSpineIndexFromName(extra.LastPage ?? "");
               spineIndex = spineIndex == -1 ? 0 : spineIndex;
               this.CurrentContentPath = GetSpineItemFullPath(spineIndex);
               this._currentYScroll = extra.VerticallScroll;
               this._epubId = extra.EpubId;
            }
         } catch (Exception er) {
            Log.Error("RestoreState", er.Message);
         }
      }

      /// <summary>
      /// Nothing is saved without a current course or a valid activation. The first-opened date is
      /// kept once set, and the epub id is cleared so the next restore does not apply it again.
      /// </summary>
      public void SaveState() {
         try {
            if (_currentCourseId.Length == 0) return;
            if (!this.LicenseProvider.IsCourseHasValidActivation(_currentCourseId)) return;
            BookExtraData extra = BookStorage.GetBookExtra(_currentCourseId) ?? new BookExtraData();
            extra.FirstOpenedDate = extra.FirstOpenedDate != null ? extra.FirstOpenedDate.GetValueOrDefault() : DateTime.Now;
            extra.CourseId = _currentCourseId;
            extra.VerticallScroll = _currentYScroll;
            extra.LastPage = _currentContentPath;
            extra.EpubId = null;
            BookStorage.StoreBookExtra(extra);
         } catch (Exception er) {
            Log.Error("SaveState", er.Message);
         }
      }

      public void SetSearchParams(int index, string text) {
         _currentSearchContentIndex = index;
         _searchText = text;
      }
      /// <summary>
      /// Starts the search relative to the page currently shown.
      /// </summary>
      public void SetSearchParams(string text) {
         _currentSearchContentIndex = this._currentSpinePosition;
         _searchText = text;
      }

      /// <summary>
      /// Runs the search as a background task with a cancellation token. A hit sets the current
      /// path, and cancellation is checked again before OnNavigate. Any exception counts as no
      /// result, and OnComplete is called in every case.
      /// </summary>
      public void BeginSearch(Action<bool> OnComplete, TextSearchDirection direction) {
         BeginTask(t => {
            bool result = false;
            try {
               string url = GetNextSearchResult(t, direction);
               if (url.Length > 0) {
                  this.CurrentContentPath = url;
                  t.ThrowIfCancellationRequested();
                  result = true;
                  if (this.OnNavigate != null) {
                     this.OnNavigate(url);
                  }
               }
            } catch (Exception er) {
               result = false;
            }
            if (OnComplete != null) {
               OnComplete(result);
            }
         });
      }

      /// <summary>
      /// The start is offset by direction, and a hit becomes the new reference point. E.g. with
      /// index 3 and forwardFromNext the search starts at 4; a hit at 7 makes the next
      /// forwardFromNext call start at 8.
      /// </summary>
      private string GetNextSearchResult(CancellationToken t, TextSearchDirection direction) {
         int start = this._currentSearchContentIndex;
         switch (direction) {
            case TextSearchDirection.backwardFromPrevious:
               start = this._currentSearchContentIndex - 1;
               break;
            case TextSearchDirection.forwardFromCurrent:
               start = this._currentSearchContentIndex;
               break;
            case TextSearchDirection.forwardFromNext:
            default:
               start = this._currentSearchContentIndex + 1;
               break;
         }
         int index = this.FindTextWithinSpine(this._currentCourseId, start, this._searchText, direction, t);
         if (index > -1) {
            string url = this.GetSpineItemFullPath(this._currentCourseId, index);
            this._currentSearchContentIndex = index;
            return url;
         }
         return "";
      }
      private int FindTextWithinSpine(string courseId, int startIndex, string text, TextSearchDirection direction, CancellationToken token) {
         try {
            if (text.Trim().Length < SPINE_SEARCH_TEXT_MIN_LENGTH) {
               throw new Exception("текст слишком короткий");
            }
            text = text.ToLower().Trim();
            BookStorageItem item = BookStorage.FindItemByCourseId(courseId);
            string CONTENT_TEMP_DIR = GetContentTempStorageDir(courseId);
            // A start outside the spine, e.g. -1 from backwardFromPrevious at index 0, becomes 0.
            startIndex = startIndex < 0 || startIndex >= item.Content.SpineItems.Count ? 0 : startIndex;
            int cusrorIndex = startIndex;
            // Walks the spine in a circle starting at startIndex, checking the start page first,
            // until it comes back to it. E.g. with 5 items, a forward search from 3 checks 3, 4,
            // 0, 1, 2, and a backward search from 1 checks 1, 0, 4, 3, 2.
            do {
               bool isSplitted = false;
               // Right halves of pairs are skipped in split mode, because their URL is the
               // combined page already checked at the left index.
               if (this._isSplitScreenModeEnabled) {
                  isSplitted = SplitPagesMap.Find(x => {
                     return x.rightPageIndex == cusrorIndex;
                  }) != null;
               }
               var localFile = GetSpineItemFullPath(courseId, cusrorIndex).Replace(WEB_PATH_PREF, "");
               if (localFile.Length > 0 && !isSplitted) {
                  string contextText = File.ReadAllText(localFile);
                  HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();
                  doc.LoadHtml(contextText);
                  var body = doc.DocumentNode.Descendants().Where(x => x.Name.ToLower() == "body").FirstOrDefault();
                  // Matches the lower-cased text of the body element against the lower-cased
                  // search text.
                  if (body != null && body.InnerText.ToLower().IndexOf(text) > -1) {
                     return cusrorIndex;
                  }
               }
               token.ThrowIfCancellationRequested();
               if (direction == TextSearchDirection.backwardFromPrevious) {
                  cusrorIndex--;
               } else {
                  cusrorIndex++;
               }
               // Wraps the cursor at both ends: below 0 it goes to the last index, and past the
               // end it goes to 0.
               cusrorIndex = cusrorIndex >= 0 ? cusrorIndex : item.Content.SpineItems.Count <= 0 ? 0 : item.Content.SpineItems.Count - 1;
               cusrorIndex = cusrorIndex < item.Content.SpineItems.Count ? cusrorIndex : 0;
            }
            while (cusrorIndex != startIndex);
         } catch (OperationCanceledException er) {
            Log.Error("FindTextWithinSpine", er.Message);
            return -1;
         } catch (Exception er) {
            Log.Error("FindTextWithinSpine", er.Message);
            return -1;
         }

         return -1;
      }
      /// <summary>
      /// Called with the URL of a page that has finished loading. It syncs the current path and
      /// position, sends the page model, then scrolls to a pending task id once and clears it.
      /// </summary>
      public void OnDocumentReadyEvent(string url) {
         try {
            this.CurrentContentPath = url;

            if (OnInitializeContentData != null) {
               var model = GetPageViewModel();
               OnInitializeContentData(model);
            }

            if (_targetDataTestId.Length > 0) {
               if(OnScrollToDataTestLink != null) {
                  OnScrollToDataTestLink(_targetDataTestId);
               }
               _targetDataTestId = "";
            }
         } catch (Exception er) {
            Log.Error("OnDocumentReadyEvent", er.Message);
         }
      }
   }
}
