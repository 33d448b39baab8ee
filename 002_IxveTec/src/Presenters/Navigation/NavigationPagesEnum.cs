/*
 * Tags for the navigable pages; None comes first, so it has value zero and is what a default
 * NavigationPagesEnum holds.
 */
namespace IxveTec.Presenters.Navigation
{
    public enum NavigationPagesEnum
    {
        None,
        HomePage,
        StartPage,
        WelcomePage,
        LoginPage,
        UserRegistrationPage,
        UserProfilePage,
        BookshelfPage,
        BriefcasePage,
        DiaryPage,
        BookmarksListPage,
        CodeActivationPage,
        AboutNormeviaPage,
        ReaderPage,
        SettingsPage,
        BugReportPage,
    }
}
