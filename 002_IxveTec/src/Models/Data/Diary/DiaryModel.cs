/*
 * Holds one user's id, name and diary entries.
 */
using System.Collections.Generic;

namespace IxveTec.Models.Data.Diary
{
    public class DiaryModel
    {
        public string UserId { get; set; }
        public string UserName { get; set; }
        public List<DiaryListItem> DiaryItems { get; set; }

        /// <summary>
        /// The empty strings and list let callers add entries without null checks.
        /// </summary>
        public DiaryModel()
        {
            this.UserName = "";
            this.UserId = "";
            this.DiaryItems = new List<DiaryListItem>();
        }
    }
}
