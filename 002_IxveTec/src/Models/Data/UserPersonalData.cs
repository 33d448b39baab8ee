/*
 * Per-user data whose constructor sets UserId to empty and starts an empty briefcase list.
 */
using System.Collections.Generic;

namespace IxveTec.Models.Data
{
    public class UserPersonalData
    {
        public string UserId { get; set; }
        public List<BriefcaseCourseListItem> BriefcaseCourseList { get; set; }
        public UserPersonalData()
        {
            UserId = "";
            BriefcaseCourseList = new List<BriefcaseCourseListItem>();
        }
    }
}
