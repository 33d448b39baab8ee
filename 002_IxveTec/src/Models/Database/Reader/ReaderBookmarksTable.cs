/*
 * Maps one SQLite-net row of the Bookmarks table: where a bookmark sits in a book (page path,
 * spine index and vertical scroll), with its course, user, book details, optional comment, kind
 * and creation time.
 */
using IxveTec.Models.Enums;
using SQLite;
using System;

namespace IxveTec.Models.Database.Reader
{
    [Table("Bookmarks")]
    public class ReaderBookmarksTable
    {
        [PrimaryKey, AutoIncrement, Unique]
        public int Id { get; set; }

        public string CourseId { get; set; }

        public string PagePath { get; set; }

        public int SpineIndex { get; set; }

        public string UserId { get; set; }

        public string BookName { get; set; }

        public string BookAuthor { get; set; }

        public string CommentText { get; set; }

        public string PageTitle { get; set; }

        public int VerticalScroll { get; set; }

        public ReaderBookmarkType Type { get; set; }

        public DateTime CreatedOn { get; set; }
    }
}
