/*
 * Binds one list entry from JSON through Newtonsoft.Json attributes, mapping the lowercase keys
 * id, sid, name, timecreated and cnum onto properties, with timecreated read as a 64-bit integer.
 */
namespace IxveTec.Models.Web
{
    using Newtonsoft.Json;

    public class ClassListItem
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("sid")]
        public string Sid { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("timecreated")]
        public long TimeCreated { get; set; }

        [JsonProperty("cnum")]
        public string Cnum { get; set; }
    }
}
