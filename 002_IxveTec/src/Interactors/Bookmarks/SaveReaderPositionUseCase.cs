/*
 * Replaces a course's auto-saved reader bookmarks with a new one holding the spine index, scroll
 * offset, user id and current time. The work runs in GetResultAsync, which the bookmark base class
 * calls. The user id lookup and the removal and storage calls are inherited from that base class.
 */
using System.Threading.Tasks;
using IxveTec.Models.Data.Bookmarks;
using IxveTec.Models.Enums;
using IxveTec.Repositories;

namespace IxveTec.Interactors.Bookmarks
{
    public class SaveReaderPositionUseCase : BaseBookmarkUseCase<object, SaveReaderPositionUseCase.Params>
    {
        public SaveReaderPositionUseCase(IBookmarksRepository bookmarksRepository) : base(bookmarksRepository)
        {
        }

        #region models        

        public class Params
        {
            public string CourseId { get; set; }
            public int SpineIndex { get; set; }
            public int VerticalScroll { get; set; }
        }

        #endregion

        async Task<ReaderBookmarkEntity> MakeDbModel(Params param)
        {
            // The type marks this as an automatic bookmark, which the removal step targets on the
            // next save; CreatedOn uses local time from DateTime.Now.
            var result = new ReaderBookmarkEntity
            {
                Type = ReaderBookmarkType.autoSavedBookmark,
                CourseId = param.CourseId,
                SpineIndex = param.SpineIndex,
                VerticalScroll = param.VerticalScroll,
                UserId = await GetUserIdAsync(),
                CreatedOn = System.DateTime.Now
            };
            return result;
        }

        protected override async Task<object> GetResultAsync(Params param)
        {
            // A null course id or a negative spine index makes the call a no-op that returns null;
            // spine index 0 is accepted.
            if (param.CourseId == null || param.SpineIndex < 0) return null;
            // Old auto-saved bookmarks are removed before the new one is added, so the new
            // bookmark survives this call.
            await RemoveAllAutoSavedBookmarks(param.CourseId);
            var dbEntity = await MakeDbModel(param);
            await AddBookmarkAsync(dbEntity);
            return null;
        }
    }
}
