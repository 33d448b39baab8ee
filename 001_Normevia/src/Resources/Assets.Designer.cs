namespace Normevia.Resources
{
    using System;

    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и пр.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Build.Tasks.StronglyTypedResourceBuilder", "15.1.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Assets {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Assets() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Normevia.Resources.Assets", typeof(Assets).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.String, похожего на ic_book_info.
        /// </summary>
        internal static string IcBookListInfo {
            get {
                return ResourceManager.GetString("IcBookListInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.String, похожего на ic_toolbar_expand.
        /// </summary>
        internal static string IcToolbarExpand {
            get {
                return ResourceManager.GetString("IcToolbarExpand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.String, похожего на Minion-SemiboldIt.
        /// </summary>
        internal static string FontNameBlack {
            get {
                return ResourceManager.GetString("FontNameBlack", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.String, похожего на Minion-SemiboldIt.
        /// </summary>
        internal static string FontNameBold {
            get {
                return ResourceManager.GetString("FontNameBold", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.String, похожего на Minion-LightIt.
        /// </summary>
        internal static string FontNameLight {
            get {
                return ResourceManager.GetString("FontNameLight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.String, похожего на Minion-MediumIt.
        /// </summary>
        internal static string FontNameMedium {
            get {
                return ResourceManager.GetString("FontNameMedium", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.String, похожего на Minion-Regular.
        /// </summary>
        internal static string FontNameRegular {
            get {
                return ResourceManager.GetString("FontNameRegular", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.String, похожего на Minion-MediumIt.
        /// </summary>
        internal static string FontNameThin {
            get {
                return ResourceManager.GetString("FontNameThin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.String, похожего на ic_book_list_delete.
        /// </summary>
        internal static string IcBookListDelete {
            get {
                return ResourceManager.GetString("IcBookListDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.String, похожего на ic_book_list_download.
        /// </summary>
        internal static string IcBookListDownload {
            get {
                return ResourceManager.GetString("IcBookListDownload", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.String, похожего на ic_book_list_download_done.
        /// </summary>
        internal static string IcBookListDownloadDone {
            get {
                return ResourceManager.GetString("IcBookListDownloadDone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.String, похожего на ic_book_list_favorite_empty.
        /// </summary>
        internal static string IcBookListFavoriteEmpty {
            get {
                return ResourceManager.GetString("IcBookListFavoriteEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.String, похожего на ic_book_list_favorite_filled.
        /// </summary>
        internal static string IcBookListFavoriteFilled {
            get {
                return ResourceManager.GetString("IcBookListFavoriteFilled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.String, похожего на ic_book_list_filter.
        /// </summary>
        internal static string IcBookListFilter {
            get {
                return ResourceManager.GetString("IcBookListFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.String, похожего на ic_book_list_noitems.
        /// </summary>
        internal static string IcBookListNoItems {
            get {
                return ResourceManager.GetString("IcBookListNoItems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.String, похожего на ic_book_list_search.
        /// </summary>
        internal static string IcBookListSearch {
            get {
                return ResourceManager.GetString("IcBookListSearch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.String, похожего на ic_bookmarks_list_noitems.
        /// </summary>
        internal static string IcBookmarksListNoItems {
            get {
                return ResourceManager.GetString("IcBookmarksListNoItems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.String, похожего на ic_dlg_close.
        /// </summary>
        internal static string IcDlgClose {
            get {
                return ResourceManager.GetString("IcDlgClose", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.String, похожего на ic_menu_delete.
        /// </summary>
        internal static string IcMenuDelete {
            get {
                return ResourceManager.GetString("IcMenuDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.String, похожего на ic_menu_favorite.
        /// </summary>
        internal static string IcMenuFavorite {
            get {
                return ResourceManager.GetString("IcMenuFavorite", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.String, похожего на ic_menu_filter.
        /// </summary>
        internal static string IcMenuFilter {
            get {
                return ResourceManager.GetString("IcMenuFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.String, похожего на ic_nav_menu_about_app.
        /// </summary>
        internal static string IcNavMenuAboutApp {
            get {
                return ResourceManager.GetString("IcNavMenuAboutApp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.String, похожего на ic_nav_menu_bookmarks.
        /// </summary>
        internal static string IcNavMenuBookmarks {
            get {
                return ResourceManager.GetString("IcNavMenuBookmarks", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.String, похожего на ic_nav_menu_bookshelf.
        /// </summary>
        internal static string IcNavMenuBookShelf {
            get {
                return ResourceManager.GetString("IcNavMenuBookShelf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.String, похожего на ic_nav_menu_briefcase.
        /// </summary>
        internal static string IcNavMenuBriefcase {
            get {
                return ResourceManager.GetString("IcNavMenuBriefcase", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.String, похожего на ic_nav_menu_code_activation.
        /// </summary>
        internal static string IcNavMenuCodeActivation {
            get {
                return ResourceManager.GetString("IcNavMenuCodeActivation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.String, похожего на ic_nav_menu_diary.
        /// </summary>
        internal static string IcNavMenuDiary {
            get {
                return ResourceManager.GetString("IcNavMenuDiary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.String, похожего на ic_nav_menu_settings.
        /// </summary>
        internal static string IcNavMenuSettings {
            get {
                return ResourceManager.GetString("IcNavMenuSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.String, похожего на ic_nav_menu_user_profile.
        /// </summary>
        internal static string IcNavMenuUserProfile {
            get {
                return ResourceManager.GetString("IcNavMenuUserProfile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.String, похожего на ic_reader_menu_firstpage.
        /// </summary>
        internal static string IcReaderMenuFirstPage {
            get {
                return ResourceManager.GetString("IcReaderMenuFirstPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.String, похожего на ic_reader_menu_goto.
        /// </summary>
        internal static string IcReaderMenuGoTo {
            get {
                return ResourceManager.GetString("IcReaderMenuGoTo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.String, похожего на ic_reader_menu_toc.
        /// </summary>
        internal static string IcReaderMenuToc {
            get {
                return ResourceManager.GetString("IcReaderMenuToc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.String, похожего на ic_reader_view_back.
        /// </summary>
        internal static string IcReaderViewBack {
            get {
                return ResourceManager.GetString("IcReaderViewBack", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.String, похожего на ic_reader_view_bookmark_empty.
        /// </summary>
        internal static string IcReaderViewBookmarkEmpty {
            get {
                return ResourceManager.GetString("IcReaderViewBookmarkEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.String, похожего на ic_reader_view_bookmark_filled.
        /// </summary>
        internal static string IcReaderViewBookmarkFilled {
            get {
                return ResourceManager.GetString("IcReaderViewBookmarkFilled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.String, похожего на ic_reader_view_more.
        /// </summary>
        internal static string IcReaderViewMore {
            get {
                return ResourceManager.GetString("IcReaderViewMore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.String, похожего на ic_reader_view_nav_next.
        /// </summary>
        internal static string IcReaderViewNavNext {
            get {
                return ResourceManager.GetString("IcReaderViewNavNext", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.String, похожего на ic_reader_view_nav_previous.
        /// </summary>
        internal static string IcReaderViewNavPrevious {
            get {
                return ResourceManager.GetString("IcReaderViewNavPrevious", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.String, похожего на ic_reader_view_search.
        /// </summary>
        internal static string IcReaderViewSearch {
            get {
                return ResourceManager.GetString("IcReaderViewSearch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.String, похожего на ic_reader_view_search_next.
        /// </summary>
        internal static string IcReaderViewSearchNext {
            get {
                return ResourceManager.GetString("IcReaderViewSearchNext", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.String, похожего на ic_reader_view_search_previous.
        /// </summary>
        internal static string IcReaderViewSearchPrevious {
            get {
                return ResourceManager.GetString("IcReaderViewSearchPrevious", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.String, похожего на ic_settings_delete.
        /// </summary>
        internal static string IcSettingsPurge {
            get {
                return ResourceManager.GetString("IcSettingsPurge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.String, похожего на ic_toolbar_back_apple.
        /// </summary>
        internal static string IcToolbarBackApple {
            get {
                return ResourceManager.GetString("IcToolbarBackApple", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.String, похожего на ic_toolbar_back_default.
        /// </summary>
        internal static string IcToolbarBackDefault {
            get {
                return ResourceManager.GetString("IcToolbarBackDefault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.String, похожего на ic_toolbar_cancel.
        /// </summary>
        internal static string IcToolbarCancel {
            get {
                return ResourceManager.GetString("IcToolbarCancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.String, похожего на ic_toolbar_delete.
        /// </summary>
        internal static string IcToolbarDelete {
            get {
                return ResourceManager.GetString("IcToolbarDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.String, похожего на ic_toolbar_log_out.
        /// </summary>
        internal static string IcToolbarLogOut {
            get {
                return ResourceManager.GetString("IcToolbarLogOut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.String, похожего на ic_vis_off.
        /// </summary>
        internal static string IcVisOff {
            get {
                return ResourceManager.GetString("IcVisOff", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.String, похожего на ic_vis_on.
        /// </summary>
        internal static string IcVisOn {
            get {
                return ResourceManager.GetString("IcVisOn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.String, похожего на im_logo_large.
        /// </summary>
        internal static string ImLogoLarge {
            get {
                return ResourceManager.GetString("ImLogoLarge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.String, похожего на im_person_large.
        /// </summary>
        internal static string ImPersonLarge {
            get {
                return ResourceManager.GetString("ImPersonLarge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.String, похожего на im_receipt_large.
        /// </summary>
        internal static string ImReceiptLarge {
            get {
                return ResourceManager.GetString("ImReceiptLarge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.String, похожего на TXT_ERROR_NOT_FOUND_HTML.
        /// </summary>
        internal static string TXTErrorNotFoundHtml {
            get {
                return ResourceManager.GetString("TXTErrorNotFoundHtml", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.String, похожего на (function () {
        ///
        ///    var paragraphElements = &quot;div, p&quot;;
        ///    var paraCataloged = false;
        ///    var currentParagraph;
        ///    var paraTagIndexes = [];
        ///    [остальная часть строки была усечена]&quot;;.
        /// </summary>
        internal static string TXTNormeviaLoaderJs {
            get {
                return ResourceManager.GetString("TXTNormeviaLoaderJs", resourceCulture);
            }
        }
    }
}
