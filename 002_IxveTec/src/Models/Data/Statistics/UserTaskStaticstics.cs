/*
 * Task-result statistics. IsResultInPercent tells how the Result string should be read.
 */
namespace IxveTec.Models.Data.Statistics
{
    public class UserTaskStaticstics : BaseStatisticsEntry
    {
        public string TaskId { get; set; }
        public string Result { get; set; }
        public string CourseId { get; set; }
        public string UserClassId { get; set; }
        public bool IsResultInPercent { get; set; }
    }
}
