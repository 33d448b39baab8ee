/*
 * Holds the string constants for the reader's navigation command URLs: the controller and command
 * names, the request parameter names and the full path prefixes that OnOverrideRedirect matches.
 * It also builds command URLs from a server endpoint.
 */
using System;

namespace IxveTec.Presenters.Reader
{
    public static class ReaderConsts
    {
        // controllers
        public const string NAVIGATION_CONTROLLER = "__navigation";

        // commands
        public const string INDEX               = "index";
        public const string INDEX_NEXT          = "next";
        public const string INDEX_PREVIOUS      = "previous";

        public const string BOOKMARK            = "bookmark";

        public const string POSITION            = "position";
        public const string POSITION_SAVED      = "saved";

        // request params
        public const string VERTICAL_SCROLL_PARAMETER = "verticalScroll";
        public const string TEST_ID_PARAMETER         = "testId";
        public const string EPUB_ID_PARAMETER         = "epubId";
        public const string SKIP_REDIRECT_HANDLING    = "skipRedirectHandling";

        // paths
        public const string PATH_NAVIGATION_INDEX    = "/__navigation/index/";
        public const string PATH_NAVIGATION_BOOMARK  = "/__navigation/bookmark/";
        public const string PATH_NAVIGATION_POSITION = "/__navigation/position/";

        public static string MakeSpineIndexCommandUrl(string endpoint, int index)
        {
            return string.Format("{0}{1}{2}", endpoint.TrimEnd('/'), PATH_NAVIGATION_INDEX, index);
        }


        public static string MakeSpinePreviousCommandUrl(string endpoint)
        {
            // The literal is PATH_NAVIGATION_INDEX followed by INDEX_PREVIOUS, which is the form
            // OnOverrideRedirect compares against.
            return endpoint.TrimEnd('/') + "/__navigation/index/previous";
        }


        public static string MakeSpineNextCommandUrl(string endpoint)
        {
            // The literal is PATH_NAVIGATION_INDEX followed by INDEX_NEXT.
            return endpoint.TrimEnd('/') + "/__navigation/index/next";
        }
    }
}
