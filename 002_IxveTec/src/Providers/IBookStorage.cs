/*
 * Course-keyed book storage that prepares content, checks readiness, stores BookExtraData and
 * manages bookmarks. Bookmark lists take both a course id and a user id, while bookmark lookup and
 * deletion take only an entry id.
 */
using IxveTec.Models.Data;
using System.Collections.Generic;

namespace IxveTec.Providers
{
    public interface IBookStorage
    {
        void PrepareContent(BookStorageItem item);
        BookStorageItem FindItemByCourseId(string id);
        bool IsContentReady(string id);
        BookExtraData GetBookExtra(string courseId);
        void StoreBookExtra(BookExtraData data);
        void StoreBookmark(string courseId, BookmarkCollectionItem item);
        List<BookmarkCollectionItem> GetBookmarksList(string courseId, string userId);
        BookmarkCollectionItem FindBookmarkByEntryId(string entryId);
        void DeleteBookmark(string entryId);
    }
}
