/*
 * Gives bookmark use cases shared async wrappers over the bookmark repository, plus the filtering
 * and removal steps they build on. Each repository call is pushed onto a thread-pool task.
 * GetBookmarksAsync narrows a course's bookmarks to the current user id and one bookmark type,
 * newest first, and the spine-index and removal helpers are layered on top of it. Subclasses
 * supply only GetResultAsync, which BuildObservable runs once per subscription and turns into a
 * single value or an error.
 */
using System;
using System.Threading.Tasks;
using IxveTec.Configuration;
using IxveTec.Repositories;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Linq;
using IxveTec.Models.Data.Bookmarks;
using IxveTec.Models.Enums;

namespace IxveTec.Interactors.Bookmarks;

public abstract class BaseBookmarkUseCase<TResult, TParams> : BaseUseCase<TResult, TParams>
{
    protected IBookmarksRepository Bookmarks;

    protected abstract Task<TResult> GetResultAsync(TParams param);

    public BaseBookmarkUseCase(IBookmarksRepository bookmarksRepository)
    {
        this.Bookmarks = bookmarksRepository;
    }

    /// <summary>
    /// Returns an already completed task holding null, so the UserId filters below keep only
    /// bookmarks whose UserId is null.
    /// </summary>
    protected Task<string> GetUserIdAsync()
    {
        return Task.FromResult<string>(null);
    }

    protected Task<List<ReaderBookmarkEntity>> GetAllAsync()
    {
        return Task.Run(() =>
        {
            return Bookmarks.GetAll();
        });
    }

    protected Task<List<ReaderBookmarkEntity>> FindByCourseIdAsync(string courseId)
    {
        return Task.Run(() =>
        {
            return Bookmarks.FindByCourseId(courseId);
        });
    }

    protected Task RemoveByIdAsync(int id)
    {
        return Task.Run(() =>
        {
            Bookmarks.RemoveById(id);
        });
    }

    protected Task AddBookmarkAsync(ReaderBookmarkEntity bookmark)
    {
        return Task.Run(() =>
        {
            Bookmarks.Add(bookmark);
        });
    }

    protected async Task<List<ReaderBookmarkEntity>> GetBookmarksAsync(string courseId, ReaderBookmarkType bookmarkType)
    {
        var userId = await GetUserIdAsync();

        var bookmarkList = await FindByCourseIdAsync(courseId);
        // Sorting by CreatedOn descending puts the most recent bookmark first, so FirstOrDefault
        // on this list yields the latest one.
        return bookmarkList
            .Where(x => x.UserId == userId && x.Type == bookmarkType)
            .OrderByDescending(x => x.CreatedOn)
            .ToList();
    }

    protected async Task<List<ReaderBookmarkEntity>> GetBookmarksBySpineIndexAsync(string courseId, int index, ReaderBookmarkType bookmarkType)
    {
        var bookmarkList = await GetBookmarksAsync(courseId, bookmarkType);
        return bookmarkList
            .Where(x => x.SpineIndex == index)
            .ToList();
    }

    /// <summary>
    /// Removes one bookmark at a time and awaits each removal before starting the next, so
    /// repository calls never overlap. An exception stops the loop and leaves the later items in
    /// place.
    /// </summary>
    protected async Task RemoveBookmarksAsync(List<ReaderBookmarkEntity> bookmarks)
    {
        foreach (var bookmark in bookmarks)
        {
            await RemoveByIdAsync(bookmark.Id);
        }
    }
    
    /// <summary>
    /// Deletes only the default bookmarks on the given spine index of the course; auto-saved
    /// bookmarks on that page are kept.
    /// </summary>
    public async Task RemoveAllDefaultBookmarksOnPage(string courseId, int index)
    {
        var itemsToDelete = await GetBookmarksBySpineIndexAsync(courseId, index, ReaderBookmarkType.defaultBookmark);
        await RemoveBookmarksAsync(itemsToDelete);
    }

    /// <summary>
    /// Deletes every auto-saved bookmark of the course, whatever page it points to.
    /// </summary>
    public async Task RemoveAllAutoSavedBookmarks(string courseId)
    {
        var itemsToDelete = await GetBookmarksAsync(courseId, ReaderBookmarkType.autoSavedBookmark);
        await RemoveBookmarksAsync(itemsToDelete);
    }

    /// <summary>
    /// Each subscription runs GetResultAsync anew. Its value is pushed as one OnNext, and an
    /// exception goes to OnError instead.
    /// </summary>
    protected override IObservable<TResult> BuildObservable(TParams param)
    {
        return Observable.Create<TResult>(
            async (observer) =>
            {
                try
                {
                    observer.OnNext(await GetResultAsync(param));
                }
                catch (Exception err)
                {
                    observer.OnError(err);
                }
                finally
                {
                    // Runs after both the success path and the error path, so the sequence is
                    // closed either way.
                    observer.OnCompleted();
                }
            }
        );
    }
}
