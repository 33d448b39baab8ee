/*
 * Diary view that raises clicks on diary items and tasks, plus a date filter with nullable bounds.
 * It accepts the item list and a refreshing flag.
 */
using IxveTec.Models.Presenters.Diary;
using System;
using System.Collections.Generic;

namespace IxveTec.Views.DiaryPage
{
    public interface IDiaryPageView : IBaseNormeviaView
    {
        event Action<UIDiaryListItem> OnDiaryItemClicked;
        event Action<UIDiaryTaskItem> OnDiaryTaskClicked;
        event Action<DateTime?, DateTime?> OnApplyDateFilter;
        void SetDiaryRefreshing(bool value);
        void SetDiaryListItems(List<UIDiaryListItem> items);
    }
}
