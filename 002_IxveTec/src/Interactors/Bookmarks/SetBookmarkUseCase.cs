/*
 * Places a user bookmark on a book page, replacing default bookmarks already on the same spine
 * index of that course. The entity copies the book's author, title and course id, the scroll
 * position, the comment and the page title. It also stamps the user id and local time and leaves
 * PagePath null. GetResultAsync returns true when a bookmark is saved and false when the input is
 * rejected.
 */
using System.Threading.Tasks;
using IxveTec.Models.Data.Bookmarks;
using IxveTec.Models.Data.Books;
using IxveTec.Models.Enums;
using IxveTec.Repositories;

namespace IxveTec.Interactors.Bookmarks
{
    public class SetBookmarkUseCase : BaseBookmarkUseCase<bool, SetBookmarkUseCase.Params>
    {
        public SetBookmarkUseCase(IBookmarksRepository bookmarksRepository) : base(bookmarksRepository)
        {
        }

        #region models

        public class Params
        {
            public BaseBookEntry Book { get; set; }
            public int SpineIndex { get; set; }
            public int VerticalScroll { get; set; }
            public string CommentText { get; set; }
            public string PageTitle { get; set; }
        }

        #endregion        

        async Task<ReaderBookmarkEntity> MakeEntity(Params @params)
        {
            // Book is non-null here because GetResultAsync checks it before calling.
            var result = new ReaderBookmarkEntity
            {
                BookAuthor = @params.Book.BookAuthor,
                BookName = @params.Book.BookTitle,
                CourseId = @params.Book.CourseId,
                UserId = await GetUserIdAsync(),
                CommentText = @params.CommentText,
                VerticalScroll = @params.VerticalScroll,
                SpineIndex = @params.SpineIndex,
                Type = ReaderBookmarkType.defaultBookmark,
                CreatedOn = System.DateTime.Now,
                PagePath = null,
                PageTitle = @params.PageTitle
            };
            return result;
        }

        protected override async Task<bool> GetResultAsync(Params param)
        {
            // A missing book or a negative spine index returns false before anything is removed or
            // stored.
            if (param.Book == null || param.SpineIndex < 0) return false;
            // Removal is limited to this course and spine index, so bookmarks on other pages of
            // the book stay in place.
            await RemoveAllDefaultBookmarksOnPage(param.Book.CourseId, param.SpineIndex);
            var dbEntity = await MakeEntity(param);
            await AddBookmarkAsync(dbEntity);
            return true;
        }
    }
}
