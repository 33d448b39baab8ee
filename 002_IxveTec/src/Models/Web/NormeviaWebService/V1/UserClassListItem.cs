/*
 * Class entry from the V1 web service JSON: id, moodleId, schoolId and name as strings, and
 * TimeCreated read as a 64-bit number.
 */
using Newtonsoft.Json;

namespace IxveTec.Models.Web.NormeviaWebService.V1
{
    public class UserClassListItem
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("moodleId")]
        public string MoodleId { get; set; }

        [JsonProperty("schoolId")]
        public string SchoolId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("timeCreated")]
        public long TimeCreated { get; set; }
    }
}
