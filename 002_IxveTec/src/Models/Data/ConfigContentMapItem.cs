/*
 * One content-map entry from the book configuration, tying a content id to a spine position.
 */
using System.Collections.Generic;

namespace IxveTec.Models.Data
{
    public class ConfigContentMapItem
    {
        public string ContentId { get; set; }
        public int SpineIndex { get; set; }
        public string ContentType { get; set; }
        public List<string> TasksInPage { get; set; }
        public List<string> NumberMarkersInPage { get; set; }
    }
}
