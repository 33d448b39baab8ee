/*
 * View model for one diary row, a lesson with its tasks, that tells a bound view about each change
 * through PropertyChanged. Every setter stores the value and raises the event, even when the value
 * is the same. Equality and hashing use the same six scalar fields, so two rows match whatever
 * their task lists hold.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace IxveTec.Models.Presenters.Diary
{
    public class UIDiaryListItem : INotifyPropertyChanged
    {
        private int _itemType;
        private string _courseId;
        private string _dateFormatted;
        private string _subjectName;
        private string _comment;
        private string _lessonMark;
        /// <summary>
        /// Starts as an empty list, so TaskList is never null until a caller assigns null.
        /// </summary>
        private List<UIDiaryTaskItem> _taskList = new List<UIDiaryTaskItem>();

        public int ItemType 
        { 
            get => _itemType;
            set
            {
                _itemType = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ItemType)));
            }
        }

        public string CourseId
        {
            get => _courseId;
            set
            {
                _courseId = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CourseId)));
            }
        }

        public string DateFormatted 
        { 
            get => _dateFormatted;
            set
            {
                _dateFormatted = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(DateFormatted)));
            }
        }

        public string SubjectName 
        { 
            get => _subjectName;
            set
            {
                _subjectName = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SubjectName)));
            }
        }

        /// <summary>
        /// Only replacing the whole list raises PropertyChanged; adding or removing tasks in the
        /// current list sends no notice.
        /// </summary>
        public List<UIDiaryTaskItem> TaskList 
        { 
            get => _taskList;
            set
            {
                _taskList = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(TaskList)));
            }
        }

        public string Comment 
        { 
            get => _comment;
            set
            {
                _comment = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Comment)));
            }
        }

        public string LessonMark 
        { 
            get => _lessonMark;
            set
            {
                _lessonMark = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(LessonMark)));
            }
        }

        /// <summary>
        /// Null until a view subscribes; the null-conditional calls let the setters run without
        /// listeners.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Compares type, course, date, subject, comment and mark by value; the task list is left
        /// out, so rows with different tasks still count as equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is UIDiaryListItem item &&
                   ItemType == item.ItemType &&
                   CourseId == item.CourseId &&
                   DateFormatted == item.DateFormatted &&
                   SubjectName == item.SubjectName &&
                   Comment == item.Comment &&
                   LessonMark == item.LessonMark;
        }

        /// <summary>
        /// Combines exactly the fields Equals compares, so equal rows always give equal hashes.
        /// </summary>
        public override int GetHashCode() =>
            HashCode.Combine(ItemType, CourseId, DateFormatted, SubjectName, Comment, LessonMark);
    }
}
