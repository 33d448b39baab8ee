/*
 * Statistics record for a viewed course page.
 */
namespace IxveTec.Models.Data.Statistics
{
    public class CoursePageViewStatistics : BaseStatisticsEntry
    {
        public string EpubId { get; set; }
    }
}
