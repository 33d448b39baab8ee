/*
 * In-memory diary repository that answers every query with one fixed list of three diary entries.
 * The user, email, class and date arguments have no effect on the result.
 */
using IxveTec.Models.Data.Diary;
using IxveTec.Repositories;

namespace Normevia.Repositories.Mocks
{
    public class DiaryRepositoryMock : IDiaryRepository
    {
        /// <summary>
        /// The entries differ only by comment, course id ("100", "200", "300") and lesson mark ("1"
        /// to "3"). All three share subject "Name-1" and the same two tasks, with ids "0" and "1"
        /// and mark "5".
        /// </summary>
        public List<DiaryListItem> Items = new List<DiaryListItem>()
        {
            new DiaryListItem()
            {
                // Each entry's Date comes from DateTime.Now when the repository instance is
                // constructed, so all three carry roughly that moment rather than the time of a
                // query.
                Comment = "Comment-1",
                CourseId = "100",
                LessonMark = "1",
                SubjectName = "Name-1",
                Date = DateTime.Now,
                TaskList = new List<DiaryTaskListItem>()
                {
                    new DiaryTaskListItem()
                    {
                        Id = "0",
                        Mark = "5",
                        Name = "Task-1"
                    },
                    new DiaryTaskListItem()
                    {
                        Id = "1",
                        Mark = "5",
                        Name = "Task-2"
                    }
                }
            },
            new DiaryListItem()
            {
                Comment = "Comment-2",
                CourseId = "200",
                LessonMark = "2",
                SubjectName = "Name-1",
                Date = DateTime.Now,
                TaskList = new List<DiaryTaskListItem>()
                {
                    new DiaryTaskListItem()
                    {
                        Id = "0",
                        Mark = "5",
                        Name = "Task-1"
                    },
                    new DiaryTaskListItem()
                    {
                        Id = "1",
                        Mark = "5",
                        Name = "Task-2"
                    }
                }
            },
            new DiaryListItem()
            {
                Comment = "Comment-3",
                CourseId = "300",
                LessonMark = "3",
                SubjectName = "Name-1",
                Date = DateTime.Now,
                TaskList = new List<DiaryTaskListItem>()
                {
                    new DiaryTaskListItem()
                    {
                        Id = "0",
                        Mark = "5",
                        Name = "Task-1"
                    },
                    new DiaryTaskListItem()
                    {
                        Id = "1",
                        Mark = "5",
                        Name = "Task-2"
                    }
                }
            }
        };
        /// <summary>
        /// No date filtering takes place: null bounds, or bounds that exclude today, still return
        /// all three entries.
        /// </summary>
        public List<DiaryListItem> FindByDateRange(string userId, string userEmail, string classId, DateTime? dateFrom, DateTime? dateTo)
        {
            // Returns the shared field itself, so a caller who changes this list also changes what
            // both methods return afterwards.
            return Items;
        }

        public List<DiaryListItem> GetAll(string userId, string userEmail, string classId)
        {
            return Items;
        }
    }
}
