namespace Normevia.Resources {
    /// <summary>
    ///   Класс ресурсов со строгой типизацией для поиска локализованных строк и пр.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Build.Tasks.StronglyTypedResourceBuilder", "15.1.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Normevia.Resources.Strings", typeof(Strings).Assembly);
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
        
        internal static string AboutAppViewBuildLabel {
            get {
                return ResourceManager.GetString("AboutAppViewBuildLabel", resourceCulture);
            }
        }
        
        internal static string AboutAppViewVersionLabel {
            get {
                return ResourceManager.GetString("AboutAppViewVersionLabel", resourceCulture);
            }
        }
        
        internal static string BaseDialogTitleError {
            get {
                return ResourceManager.GetString("BaseDialogTitleError", resourceCulture);
            }
        }
        
        internal static string BasicBookListActionMenuAddFavorites {
            get {
                return ResourceManager.GetString("BasicBookListActionMenuAddFavorites", resourceCulture);
            }
        }
        
        internal static string BasicBookListActionMenuDeleteFiles {
            get {
                return ResourceManager.GetString("BasicBookListActionMenuDeleteFiles", resourceCulture);
            }
        }
        
        internal static string BasicBookListActionMenuRemoveFavorites {
            get {
                return ResourceManager.GetString("BasicBookListActionMenuRemoveFavorites", resourceCulture);
            }
        }
        
        internal static string BasicBookListFiltersReset {
            get {
                return ResourceManager.GetString("BasicBookListFiltersReset", resourceCulture);
            }
        }
        
        internal static string BasicBookListFiltersSubmit {
            get {
                return ResourceManager.GetString("BasicBookListFiltersSubmit", resourceCulture);
            }
        }
        
        internal static string BasicBookListFiltersTitle {
            get {
                return ResourceManager.GetString("BasicBookListFiltersTitle", resourceCulture);
            }
        }
        
        internal static string BasicBookListNoItemsPlaceholder {
            get {
                return ResourceManager.GetString("BasicBookListNoItemsPlaceholder", resourceCulture);
            }
        }
        
        internal static string BasicBookListSearchPlaceholder {
            get {
                return ResourceManager.GetString("BasicBookListSearchPlaceholder", resourceCulture);
            }
        }
        
        internal static string BookmarksListViewNoItemsPlaceholder {
            get {
                return ResourceManager.GetString("BookmarksListViewNoItemsPlaceholder", resourceCulture);
            }
        }
        
        internal static string CodeActivationViewCodePlaceholder {
            get {
                return ResourceManager.GetString("CodeActivationViewCodePlaceholder", resourceCulture);
            }
        }
        
        internal static string CodeActivationViewSubmit {
            get {
                return ResourceManager.GetString("CodeActivationViewSubmit", resourceCulture);
            }
        }
        
        internal static string CommonAppTitleShort {
            get {
                return ResourceManager.GetString("CommonAppTitleShort", resourceCulture);
            }
        }
        
        internal static string CommonCancel {
            get {
                return ResourceManager.GetString("CommonCancel", resourceCulture);
            }
        }
        
        internal static string CommonExpand {
            get {
                return ResourceManager.GetString("CommonExpand", resourceCulture);
            }
        }
        
        internal static string CommonFilter {
            get {
                return ResourceManager.GetString("CommonFilter", resourceCulture);
            }
        }
        
        internal static string CommonLoading {
            get {
                return ResourceManager.GetString("CommonLoading", resourceCulture);
            }
        }
        
        internal static string CommonLogOut {
            get {
                return ResourceManager.GetString("CommonLogOut", resourceCulture);
            }
        }
        
        internal static string CommonLoremIpsum {
            get {
                return ResourceManager.GetString("CommonLoremIpsum", resourceCulture);
            }
        }
        
        internal static string CommonOk {
            get {
                return ResourceManager.GetString("CommonOk", resourceCulture);
            }
        }
        
        internal static string CommonPurge {
            get {
                return ResourceManager.GetString("CommonPurge", resourceCulture);
            }
        }
        
        internal static string CommonRemove {
            get {
                return ResourceManager.GetString("CommonRemove", resourceCulture);
            }
        }
        
        internal static string CommonYes {
            get {
                return ResourceManager.GetString("CommonYes", resourceCulture);
            }
        }
        
        internal static string ErrorBookDownloadCommon {
            get {
                return ResourceManager.GetString("ErrorBookDownloadCommon", resourceCulture);
            }
        }
        
        internal static string ErrorBookDownloadOutOfMemory {
            get {
                return ResourceManager.GetString("ErrorBookDownloadOutOfMemory", resourceCulture);
            }
        }
        
        internal static string ErrorBookDownloadServiceDeactivated {
            get {
                return ResourceManager.GetString("ErrorBookDownloadServiceDeactivated", resourceCulture);
            }
        }
        
        internal static string LoginViewLoginPlaceholder {
            get {
                return ResourceManager.GetString("LoginViewLoginPlaceholder", resourceCulture);
            }
        }
        
        internal static string LoginViewPasswordPlaceholder {
            get {
                return ResourceManager.GetString("LoginViewPasswordPlaceholder", resourceCulture);
            }
        }
        
        internal static string LoginViewSubmitButton {
            get {
                return ResourceManager.GetString("LoginViewSubmitButton", resourceCulture);
            }
        }
        
        internal static string LoginViewTitle {
            get {
                return ResourceManager.GetString("LoginViewTitle", resourceCulture);
            }
        }
        
        internal static string MessageDownloadTitle {
            get {
                return ResourceManager.GetString("MessageDownloadTitle", resourceCulture);
            }
        }
        
        internal static string MessageValidationEmail {
            get {
                return ResourceManager.GetString("MessageValidationEmail", resourceCulture);
            }
        }
        
        internal static string MessageValidationFieldShouldBeLongerThan {
            get {
                return ResourceManager.GetString("MessageValidationFieldShouldBeLongerThan", resourceCulture);
            }
        }
        
        internal static string MessageValidationNonRequiredField {
            get {
                return ResourceManager.GetString("MessageValidationNonRequiredField", resourceCulture);
            }
        }
        
        internal static string MessageValidationPasswordsDifferent {
            get {
                return ResourceManager.GetString("MessageValidationPasswordsDifferent", resourceCulture);
            }
        }
        
        internal static string MessageValidationRequiredField {
            get {
                return ResourceManager.GetString("MessageValidationRequiredField", resourceCulture);
            }
        }
        
        internal static string NavMenuAboutAppTitle {
            get {
                return ResourceManager.GetString("NavMenuAboutAppTitle", resourceCulture);
            }
        }
        
        internal static string NavMenuBookmarksListTitle {
            get {
                return ResourceManager.GetString("NavMenuBookmarksListTitle", resourceCulture);
            }
        }
        
        internal static string NavMenuBookshelfTitle {
            get {
                return ResourceManager.GetString("NavMenuBookshelfTitle", resourceCulture);
            }
        }
        
        internal static string NavMenuBriefcaseTitle {
            get {
                return ResourceManager.GetString("NavMenuBriefcaseTitle", resourceCulture);
            }
        }
        
        internal static string NavMenuCodeActivationTitle {
            get {
                return ResourceManager.GetString("NavMenuCodeActivationTitle", resourceCulture);
            }
        }
        
        internal static string NavMenuDiaryTitle {
            get {
                return ResourceManager.GetString("NavMenuDiaryTitle", resourceCulture);
            }
        }
        
        internal static string NavMenuSettingsTitle {
            get {
                return ResourceManager.GetString("NavMenuSettingsTitle", resourceCulture);
            }
        }
        
        internal static string NavMenuTitle {
            get {
                return ResourceManager.GetString("NavMenuTitle", resourceCulture);
            }
        }
        
        internal static string NavMenuUserProfileTitle {
            get {
                return ResourceManager.GetString("NavMenuUserProfileTitle", resourceCulture);
            }
        }
        
        internal static string ReaderViewAddBookmarkPlaceholder {
            get {
                return ResourceManager.GetString("ReaderViewAddBookmarkPlaceholder", resourceCulture);
            }
        }
        
        internal static string ReaderViewAddBookmarkTitle {
            get {
                return ResourceManager.GetString("ReaderViewAddBookmarkTitle", resourceCulture);
            }
        }
        
        internal static string ReaderViewBuy {
            get {
                return ResourceManager.GetString("ReaderViewBuy", resourceCulture);
            }
        }
        
        internal static string ReaderViewContentPrepareProgress {
            get {
                return ResourceManager.GetString("ReaderViewContentPrepareProgress", resourceCulture);
            }
        }
        
        internal static string ReaderViewMenuNavigateToHome {
            get {
                return ResourceManager.GetString("ReaderViewMenuNavigateToHome", resourceCulture);
            }
        }
        
        internal static string ReaderViewMenuNavigateToPageMarker {
            get {
                return ResourceManager.GetString("ReaderViewMenuNavigateToPageMarker", resourceCulture);
            }
        }
        
        internal static string ReaderViewMenuNavigateToPageMarkerPlaceholder {
            get {
                return ResourceManager.GetString("ReaderViewMenuNavigateToPageMarkerPlaceholder", resourceCulture);
            }
        }
        
        internal static string ReaderViewMenuNavigateToTOC {
            get {
                return ResourceManager.GetString("ReaderViewMenuNavigateToTOC", resourceCulture);
            }
        }
        
        internal static string ReaderViewSearchTextPlaceholder {
            get {
                return ResourceManager.GetString("ReaderViewSearchTextPlaceholder", resourceCulture);
            }
        }
        
        internal static string SettingsViewBooksStorageSizeLabel {
            get {
                return ResourceManager.GetString("SettingsViewBooksStorageSizeLabel", resourceCulture);
            }
        }
        
        internal static string SettingsViewCachesSizeLabel {
            get {
                return ResourceManager.GetString("SettingsViewCachesSizeLabel", resourceCulture);
            }
        }
        
        internal static string SettingsViewPurgeBooksDialogMessage {
            get {
                return ResourceManager.GetString("SettingsViewPurgeBooksDialogMessage", resourceCulture);
            }
        }
        
        internal static string SettingsViewPurgeCacheDialogMessage {
            get {
                return ResourceManager.GetString("SettingsViewPurgeCacheDialogMessage", resourceCulture);
            }
        }
        
        internal static string SettingsViewPurgeDialogTitle {
            get {
                return ResourceManager.GetString("SettingsViewPurgeDialogTitle", resourceCulture);
            }
        }
        
        internal static string UserRegistrationSuccessMessage {
            get {
                return ResourceManager.GetString("UserRegistrationSuccessMessage", resourceCulture);
            }
        }
        
        internal static string UserRegistrationViewEmailPlaceholder {
            get {
                return ResourceManager.GetString("UserRegistrationViewEmailPlaceholder", resourceCulture);
            }
        }
        
        internal static string UserRegistrationViewLoginPlaceholder {
            get {
                return ResourceManager.GetString("UserRegistrationViewLoginPlaceholder", resourceCulture);
            }
        }
        
        internal static string UserRegistrationViewPasswordPlaceholder {
            get {
                return ResourceManager.GetString("UserRegistrationViewPasswordPlaceholder", resourceCulture);
            }
        }
        
        internal static string UserRegistrationViewPasswordRepeatPlaceholder {
            get {
                return ResourceManager.GetString("UserRegistrationViewPasswordRepeatPlaceholder", resourceCulture);
            }
        }
        
        internal static string UserRegistrationViewPatronymicPlaceholder {
            get {
                return ResourceManager.GetString("UserRegistrationViewPatronymicPlaceholder", resourceCulture);
            }
        }
        
        internal static string UserRegistrationViewSubmitButton {
            get {
                return ResourceManager.GetString("UserRegistrationViewSubmitButton", resourceCulture);
            }
        }
        
        internal static string UserRegistrationViewSurnamePlaceholder {
            get {
                return ResourceManager.GetString("UserRegistrationViewSurnamePlaceholder", resourceCulture);
            }
        }
        
        internal static string UserRegistrationViewTitle {
            get {
                return ResourceManager.GetString("UserRegistrationViewTitle", resourceCulture);
            }
        }
        
        internal static string UserRegistrationViewUserNamePlaceholder {
            get {
                return ResourceManager.GetString("UserRegistrationViewUserNamePlaceholder", resourceCulture);
            }
        }
        
        internal static string WelcomeViewButtonLogIn {
            get {
                return ResourceManager.GetString("WelcomeViewButtonLogIn", resourceCulture);
            }
        }
        
        internal static string WelcomeViewButtonRegistration {
            get {
                return ResourceManager.GetString("WelcomeViewButtonRegistration", resourceCulture);
            }
        }
        
        internal static string WelcomeViewTitle {
            get {
                return ResourceManager.GetString("WelcomeViewTitle", resourceCulture);
            }
        }
    }
}
