/*
 * Course activation on this device with a validity window in days.
 */
using System;

namespace IxveTec.Models.Data
{
    public class DeviceActivatedCourseItem
    {
        public string CourseId { get; set; }
        public DateTime ActivatedOn { get; set; }
        public int ActivationPeriod { get; set; }
        public DeviceActivatedCourseItemTypes Type { get; set; }

        /// <summary>
        /// Valid through the activation time plus the period. Activated 30 days ago with a period
        /// of 30 it is still valid, and a period of 0 expires right away.
        /// </summary>
        public bool IsValid()
        {
            return ActivatedOn.AddDays(ActivationPeriod) >= DateTime.Now;
        }
    }
}
