/*
 * Immutable description of one manifest entry: its id, its path inside the package, its MIME type
 * and its size in bytes, all fixed at construction.
 */
namespace IxveTec.Models.Data.Books
{
    public class BookContentItem
    {
        public string EntryId { get; private set; }

        public string FilePath { get; private set; }

        public string MimeType { get; private set; }

        public long FileSize { get; private set; }

        public BookContentItem(string entityId, string filePath, string mimeType, long size)
        {
            EntryId = entityId;
            FilePath = filePath;
            MimeType = mimeType;
            FileSize = size;
        }
    }
}
