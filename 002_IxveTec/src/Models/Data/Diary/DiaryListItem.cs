/*
 * One diary entry: a course lesson on a given date with its subject, tasks, comment and a mark
 * held as text.
 */
using System;
using System.Collections.Generic;

namespace IxveTec.Models.Data.Diary
{
    public class DiaryListItem
    {
        public string CourseId { get; set; }
        public DateTime Date { get; set; }
        public string SubjectName { get; set; }
        public List<DiaryTaskListItem> TaskList { get; set; }
        public string Comment { get; set; }
        public string LessonMark { get; set; }
    }
}
