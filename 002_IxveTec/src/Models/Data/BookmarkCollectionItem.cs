/*
 * Flat record of a user's bookmark in a course book, including the page and the scroll offset
 * within it.
 */
namespace IxveTec.Models.Data
{
    public class BookmarkCollectionItem
    {
        public string EntryId { get; set; }
        public string UserId { get; set; }
        public string CourseId { get; set; }
        public string Name { get; set; }
        public string Author { get; set; }
        public string CommentText { get; set; }
        public string PageTitle { get; set; }
        public string PageUrl { get; set; }
        public int VerticalScroll { get; set; }
    }
}
