/*
 * School entry from the V1 web service JSON with camel-case keys; TimeCreated is read as a 64-bit
 * number.
 */
using Newtonsoft.Json;

namespace IxveTec.Models.Web.NormeviaWebService.V1
{
    public class SchoolListItem
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("moodleId")]
        public string MoodleId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("timeCreated")]
        public long TimeCreated { get; set; }
    }
}
