/*
 * In-memory bookmarks repository in which every method reads or changes one public list seeded
 * with five bookmarks. Adds and removals last as long as the instance does.
 */
using IxveTec.Models.Data.Bookmarks;
using IxveTec.Repositories;

namespace Normevia.Repositories.Mocks
{
    public class BookmarksRepositoryMockImpl : IBookmarksRepository
    {
        /// <summary>
        /// Public and mutable, so callers can also change it directly. Ids 100 to 104 each pair
        /// with a CourseId holding the same number as a string.
        /// </summary>
        public List<ReaderBookmarkEntity> BookmarksList = new List<ReaderBookmarkEntity>
        {
            new ReaderBookmarkEntity
            {
                Id = 100,
                BookAuthor = "Author-1",
                BookName = "Book-1",
                CourseId = "100",
            },
            new ReaderBookmarkEntity
            {
                Id = 101,
                BookAuthor = "Author-2",
                BookName = "Book-2",
                CourseId = "101",
            },
            new ReaderBookmarkEntity
            {
                Id = 102,
                BookAuthor = "Author-3",
                BookName = "Book-3",
                CourseId = "102",
            },
            new ReaderBookmarkEntity
            {
                Id = 103,
                BookAuthor = "Author-4",
                BookName = "Book-4",
                CourseId = "103",
            },
            new ReaderBookmarkEntity
            {
                Id = 104,
                BookAuthor = "Author-5",
                BookName = "Book-5",
                CourseId = "104",
            },
        };

        public void Add(ReaderBookmarkEntity item)
        {
            BookmarksList.Add(item);
        }

        public List<ReaderBookmarkEntity> FindByCourseId(string courseId)
        {
            // Uses an exact string match and builds a new list. For example, "101" returns only
            // the bookmark with Id 101, and an unknown or null courseId returns an empty list.
            return BookmarksList.Where(x => x.CourseId == courseId).ToList();
        }

        public List<ReaderBookmarkEntity> GetAll()
        {
            // Returns the backing list itself, so a caller's edits to it, or a later RemoveAll,
            // show through.
            return BookmarksList;
        }

        public void RemoveAll()
        {
            BookmarksList.Clear();
        }

        public void RemoveById(int id)
        {
            // Removes only the first bookmark with that id. An absent id is ignored rather than
            // treated as an error.
            var dd = BookmarksList.Where(x => x.Id == id).FirstOrDefault();
            if (dd == null)
            {
                return;
            }
            BookmarksList.Remove(dd);
        }
    }
}
