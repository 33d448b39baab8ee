/*
 * Entry read from lower-case JSON keys: id, name and sid as strings, datestart and datefinish as
 * 64-bit numbers, maxusers, and active as an integer rather than a boolean.
 */
namespace IxveTec.Models.Web
{
    using Newtonsoft.Json;

    public class TarifListItem
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("sid")]
        public string Sid { get; set; }

        [JsonProperty("datestart")]
        public long DateStart { get; set; }

        [JsonProperty("datefinish")]
        public long DateFinish { get; set; }

        [JsonProperty("maxusers")]
        public int MaxUsers { get; set; }

        [JsonProperty("active")]
        public int Active { get; set; }
    }
}
