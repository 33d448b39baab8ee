/*
 * Loads diary entries for the current date filter and shows them as UI items. Showing the page or
 * applying a filter triggers a refresh. Each refresh resolves a new diary use case with the stored
 * DateFrom and DateTo values. The use case's callbacks are posted to the main thread, where the
 * results replace CachedItems and are pushed to the view. Clicking a task looks up the diary entry
 * that owns it in CachedItems and opens the reader either at a test or at a content file,
 * depending on which identifiers the task carries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxveTec.Interactors.Diary;
using IxveTec.Models.Data.Diary;
using IxveTec.Models.Data.Reader;
using IxveTec.Models.Presenters.Diary;
using IxveTec.Presenters.Navigation;
using IxveTec.Providers;
using IxveTec.Services.Platform;
using IxveTec.Services.Utils;
using IxveTec.Utils;
using IxveTec.Views.DiaryPage;

namespace IxveTec.Presenters.DiaryPage.Impl
{
    internal class DiaryPagePresenterImpl : IDiaryPagePresenter, IDisposable
    {
        private IResolver _resolver = null;
        private ILog Log = null;
        private IExecutor Executor = null;

        private IDiaryPageView View = null;
        private IPageNavigation Navigation = null;
        private GetUserDiaryDataUseCase GetUserDiaryDataUseCase = null;

        /// <summary>
        /// Filter bounds kept between refreshes, so a later show re-sends the last applied filter;
        /// both start as null and are passed as-is with each load.
        /// </summary>
        private DateTime? DateFrom = null;
        private DateTime? DateTo = null;
        /// <summary>
        /// Starts empty, so a task click before the first load finds no matching entry.
        /// </summary>
        private List<UIDiaryListItem> CachedItems = new List<UIDiaryListItem>();

        public DiaryPagePresenterImpl(IResolver resolver, ILog log, IExecutor executor)
        {
            _resolver = resolver;
            Log = log;
            Executor = executor;
        }

        /// <summary>
        /// Removes the handlers added in Initialize; View must already be set.
        /// </summary>
        public void Dispose()
        {
            View.OnViewHide -= OnViewHide;
            View.OnViewShow -= OnViewShow;
            View.OnDiaryItemClicked -= OnViewDiaryItemClicked;
            View.OnDiaryTaskClicked -= OnViewDiaryTaskClicked;
            View.OnApplyDateFilter -= OnViewApplyDateFilter;
        }

        public IDiaryPagePresenter Initialize(IDiaryPageView view, IPageNavigation navigation)
        {
            View = view;
            Navigation = navigation;
            View.OnViewHide += OnViewHide;
            View.OnViewShow += OnViewShow;
            View.OnDiaryItemClicked += OnViewDiaryItemClicked;
            View.OnDiaryTaskClicked += OnViewDiaryTaskClicked;
            View.OnApplyDateFilter += OnViewApplyDateFilter;
            return this;
        }

        private void HandleErrors(Exception e)
        {
            // Logs the exception message and shows the same text to the user.
            Log.Error(e?.Message);
            View?.ShowError(e?.Message);
        }

        /// <summary>
        /// Copies the identifiers that later decide how the reader starts; a null task maps to
        /// null.
        /// </summary>
        private UIDiaryTaskItem MapToUIDiaryTaskItem(DiaryTaskListItem model)
        {
            if (model != null)
            {
                return new UIDiaryTaskItem
                {
                    Id = model.Id,
                    Mark = model.Mark,
                    Name = model.Name,
                    ContentFileId = model.ContentFileId,
                    EpubId = model.EpubId,
                };
            }
            else
            {
                return null;
            }
        }


        /// <summary>
        /// Normalises the display text. A missing comment, subject or mark becomes an empty string,
        /// and a mark of "0" is blanked too, so "0" and null display alike while "5" stays "5".
        /// ItemType is 1 only when both CourseId and SubjectName are present, and 0 otherwise. A
        /// null task list becomes an empty one.
        /// </summary>
        private UIDiaryListItem MapToUIDiaryListItem(DiaryListItem model)
        {
            string formattedLessonMark = model.LessonMark ?? "";
            formattedLessonMark = formattedLessonMark == "0" ? "" : formattedLessonMark;
            if (model != null)
            {
                return new UIDiaryListItem
                {
                    Comment = model.Comment ?? "",
                    CourseId = model.CourseId,
                    DateFormatted = TextFormatHelper.FormatDateString(model.Date, TextFormatHelper.DateFormat.diary),
                    LessonMark = formattedLessonMark,
                    ItemType = ( model.CourseId != null && model.SubjectName != null ? 1 : 0 ),
                    SubjectName = model.SubjectName ?? "",
                    TaskList = (model.TaskList ?? new List<DiaryTaskListItem>()).Select(x => MapToUIDiaryTaskItem(x)).ToList(),
                };
            }
            else
            {
                return null;
            }
        }

        private void OnGetUserDiaryDataUseCaseResult(List<DiaryListItem> result)
        {
            Executor.InvokeInMainThread(() =>
            {
                // Mapping and cache replacement run inside the main-thread callback before the
                // view is updated; the refresh indicator is cleared by the completion callback,
                // not here.
                CachedItems = result?.Select(x => MapToUIDiaryListItem(x)).ToList();
                View?.SetDiaryListItems(CachedItems);
            });
        }

        private void OnGetUserDiaryDataUseCaseError(Exception exception)
        {
            Executor.InvokeInMainThread(() =>
            {
                View?.SetDiaryRefreshing(false);
                HandleErrors(exception);
            });
        }

        private void OnGetUserDiaryDataUseCaseComplete()
        {
            Executor.InvokeInMainThread(() =>
            {
                View?.SetDiaryRefreshing(false);
            });
        }

        private void OnViewApplyDateFilter(DateTime? dateFrom, DateTime? dateTo)
        {
            // Stores the bounds before refreshing, so this refresh and later ones use them.
            DateFrom = dateFrom;
            DateTo = dateTo;
            OnViewRequestRefresh();
        }

        private void OnViewRequestRefresh()
        {
            View?.SetDiaryRefreshing(true);
            // Parameters are built from the current filter before the previous use case is
            // disposed and a new one is resolved and executed.
            GetUserDiaryDataUseCase.Params @params = new GetUserDiaryDataUseCase.Params
            {
                DateFrom = DateFrom,
                DateTo = DateTo
            };
            GetUserDiaryDataUseCase?.Dispose();
            GetUserDiaryDataUseCase = _resolver.Get<GetUserDiaryDataUseCase>();
            GetUserDiaryDataUseCase.Execute(@params, OnGetUserDiaryDataUseCaseResult, OnGetUserDiaryDataUseCaseError, OnGetUserDiaryDataUseCaseComplete);
        }

        private void OnViewShow()
        {
            OnViewRequestRefresh();
        }

        private void OnViewHide()
        {
            GetUserDiaryDataUseCase?.Dispose();
        }

        private void OnViewDiaryTaskClicked(UIDiaryTaskItem task)
        {
            if (task == null)
            {
                return;
            }
            // Picks the first cached entry that has a course and whose task list holds a task
            // equal to the clicked one, because the start parameters need that entry's CourseId.
            UIDiaryListItem item = CachedItems.Where(x => x.CourseId != null && x.TaskList?.Exists(y => y.Equals(task)) == true).FirstOrDefault();
            if (item == null)
            {
                return;
            }
            ReaderStartParams readerStartParams = null;
            // A task with an Id opens as a test. Otherwise it needs both ContentFileId and EpubId
            // to open content, and with neither the click does nothing.
            if (task.Id != null)
            {
                readerStartParams = ReaderStartParams.FromTestId(item.CourseId, task.Id);
            }
            else if (task.ContentFileId != null && task.EpubId != null)
            {
                readerStartParams = ReaderStartParams.FromContentFileName(item.CourseId, task.ContentFileId, task.EpubId);
            }

            if (readerStartParams == null)
            {
                return;
            }
            Navigation.NavigateTo(NavigationPagesEnum.ReaderPage, readerStartParams);
        }

        private void OnViewDiaryItemClicked(UIDiaryListItem item)
        {
            
        }
    }
}
