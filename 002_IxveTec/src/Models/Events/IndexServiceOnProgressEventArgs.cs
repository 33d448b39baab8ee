/*
 * Progress report for indexing one course, for example 3 of 10 files done; the constructor stores
 * the counts as given, without range checks.
 */
namespace IxveTec.Models.Events
{
    public class IndexServiceOnProgressEventArgs
    {
        public int TotalFilesCount { get; set; }

        public int CurrentFilesCount { get; set; }

        public string CourseId { get; set; }

        public IndexServiceOnProgressEventArgs(int total, int current, string courseId)
        {
            TotalFilesCount = total;
            CurrentFilesCount = current;
            CourseId = courseId;
        }
    }
}
