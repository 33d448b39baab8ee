/*
 * Describes how the reader should open a book: a start mode plus only the fields that mode needs.
 * Instances come from one factory per mode or from FromJson, because the constructor and setters
 * are private. Fields that a mode does not use stay null or 0.
 */
using Newtonsoft.Json.Linq;

namespace IxveTec.Models.Data.Reader
{
    public class ReaderStartParams
    {
        /// <summary>
        /// FromJson reads the mode as a number (openDefault is 0 through fromContentFileName at 3),
        /// so reordering these members changes the meaning of stored JSON.
        /// </summary>
        public enum Mode
        {
            openDefault,
            fromBookmark,
            fromTestId,
            fromContentFileName
        }

        public Mode StartMode { get; private set; }
        public string CourseId { get; private set; }
        public int BookmarkId { get; private set; }
        public string TestId { get; private set; }
        public string EpubId { get; private set; }
        public string FileName { get; private set; }

        private ReaderStartParams() { }

        public static ReaderStartParams OpenDefault(string courseId)
        {
            return new ReaderStartParams()
            {
                StartMode = Mode.openDefault,
                CourseId = courseId
            };
        }

        public static ReaderStartParams FromBookmark(int bookmarkId)
        {
            return new ReaderStartParams()
            {
                StartMode = Mode.fromBookmark,
                BookmarkId = bookmarkId
            };
        }

        public static ReaderStartParams FromTestId(string courseId, string testId)
        {
            return new ReaderStartParams()
            {
                StartMode = Mode.fromTestId,
                CourseId = courseId,
                TestId = testId
            };
        }

        public static ReaderStartParams FromContentFileName(string courseId, string contentFileName, string epubId)
        {
            return new ReaderStartParams()
            {
                StartMode = Mode.fromContentFileName,
                CourseId = courseId,
                FileName = contentFileName,
                EpubId = epubId
            };
        }

        /// <summary>
        /// Returns null for null input, and invalid JSON makes JObject.Parse throw. Each of the six
        /// keys, named like the properties, must be present or the read throws. The number is cast
        /// to Mode without a check, so a value outside 0 to 3 gives an undefined mode.
        /// </summary>
        public static ReaderStartParams FromJson(string json)
        {
            if (json == null) return null;

            var j = JObject.Parse(json);

            return new ReaderStartParams()
            {
                StartMode = (Mode)j.GetValue("StartMode").Value<int>(),
                BookmarkId = j.GetValue("BookmarkId").Value<int>(),
                CourseId = j.GetValue("CourseId").Value<string>(),
                EpubId = j.GetValue("EpubId").Value<string>(),
                FileName = j.GetValue("FileName").Value<string>(),
                TestId = j.GetValue("TestId").Value<string>()
            };
        }
    }
}
