/*
 * Bookmark store in which courses are identified by string ids, while single bookmarks are removed
 * by an int id.
 */
using IxveTec.Models.Data;
using IxveTec.Models.Data.Bookmarks;
using System.Collections.Generic;

namespace IxveTec.Repositories
{
    public interface IBookmarksRepository
    {
        List<ReaderBookmarkEntity> GetAll();
        List<ReaderBookmarkEntity> FindByCourseId(string courseId);
        void Add(ReaderBookmarkEntity item);
        void RemoveById(int id);
        void RemoveAll();
    }
}
