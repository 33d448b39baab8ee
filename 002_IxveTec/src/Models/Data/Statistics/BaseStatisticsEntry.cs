/*
 * Common fields for statistics records. The constant is the Type value used for task results.
 */
using System;

namespace IxveTec.Models.Data.Statistics
{
    public class BaseStatisticsEntry
    {
        public const string TYPE_USER_TASK_RESULT = "taskResult";

        public string Id { get; set; }
        public string Email { get; set; }
        public string Login { get; set; }
        public string Type { get; set; }
        public DateTime CreatedOn { get; set; }
    }
}
