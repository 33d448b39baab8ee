/*
 * Fields for opening content. -1 matches the not-found index from BookStorageItem's spine lookups.
 */
namespace IxveTec.Models.Data
{
    public class PrepareContentData
    {
        public string CourseId = "";
        public string BookmarkId = "";
        public int SpineIndex = -1;
        public string TargetDataTestId = "";
        public string ContentFileId = "";
        public string EpubId = "";
    }
}
