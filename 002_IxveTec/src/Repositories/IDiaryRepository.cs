/*
 * Diary entries for a user, email and class, either all of them or within a date range whose ends
 * are nullable.
 */
using IxveTec.Models.Data.Diary;
using System;
using System.Collections.Generic;

namespace IxveTec.Repositories
{
    public interface IDiaryRepository
    {
        List<DiaryListItem> GetAll(string userId, string userEmail, string classId);
        List<DiaryListItem> FindByDateRange(string userId, string userEmail, string classId, DateTime? dateFrom, DateTime? dateTo);
    }
}
