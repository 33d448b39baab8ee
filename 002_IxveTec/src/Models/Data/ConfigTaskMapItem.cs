/*
 * Maps a content id and spine position to task ids on that page.
 */
using System.Collections.Generic;

namespace IxveTec.Models.Data
{
    public class ConfigTaskMapItem
    {
        public string ContentId { get; set; }
        public int SpineIndex { get; set; }
        public List<string> TasksInPage { get; set; }
    }
}
