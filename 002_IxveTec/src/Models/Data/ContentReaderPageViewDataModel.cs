/*
 * Reader page state, serialized under explicit camelCase JSON names.
 */
using Newtonsoft.Json;

namespace IxveTec.Models.Data
{
    public class ContentReaderPageViewDataModel
    {
        [JsonProperty("epubId")]
        public string EpubId { get; set; }
        [JsonProperty("targetDataTestId")]
        public string TargetDataTestId { get; set; }
        [JsonProperty("isSplitScreenMode")]
        public bool IsSplitScreenMode { get; set; }
    }
}
