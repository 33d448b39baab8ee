/*
 * Course entry in a user's briefcase, stamped with the local time at construction.
 */
using System;

namespace IxveTec.Models.Data
{
    public class BriefcaseCourseListItem
    {
        public string CourseId { get; set; }
        public DateTime AddedOn { get; set; }

        public BriefcaseCourseListItem(string courseId)
        {
            CourseId = courseId;
            AddedOn = DateTime.Now;
        }
    }
}
