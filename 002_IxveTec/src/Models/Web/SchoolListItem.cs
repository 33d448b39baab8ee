/*
 * School entry with lower-case JSON keys; unlike the V1 type, it has no moodleId.
 */
namespace IxveTec.Models.Web
{
    using Newtonsoft.Json;

    public class SchoolListItem
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("timecreated")]
        public long TimeCreated { get; set; }
    }
}
