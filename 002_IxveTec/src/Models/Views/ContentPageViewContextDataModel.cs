/*
 * Carries a content page's view state as JSON, with each property written only when it is set.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace IxveTec.Models.Views
{
    public class ContentPageViewContextDataModel
    {
        [JsonProperty("testId", NullValueHandling = NullValueHandling.Ignore)]
        public string TestId { get; set; }

        [JsonProperty("epubId", NullValueHandling = NullValueHandling.Ignore)]
        public string EpubId { get; set; }

        [JsonProperty("printedPageNumber", NullValueHandling = NullValueHandling.Ignore)]
        public string PrintedPageNumber { get; set; }

        /// <summary>
        /// Nullable so an unset scroll is left out of the JSON instead of being sent as 0; with
        /// only EpubId set, the output is just {"epubId":...}.
        /// </summary>
        [JsonProperty("verticalScroll", NullValueHandling = NullValueHandling.Ignore)]
        public int? VerticalScroll { get; set; }

        [JsonProperty("searchText", NullValueHandling = NullValueHandling.Ignore)]
        public string SearchText { get; set; }
    }
}
