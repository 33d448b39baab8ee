using Newtonsoft.Json;

namespace IxveTec.Models.Content.Book.V3
{
    public class BookConfigContentItem
    {
        /// <summary>
        /// Уникальный идентификатор элемента контента
        /// </summary>
        [JsonProperty("id")]
        public string EntryId { get; set; }

        /// <summary>
        /// Путь до элемента контента внутри файла
        /// </summary>
        [JsonProperty("path")]
        public string FilePath { get; set; }

        /// <summary>
        /// Тип файла элемента контента
        /// </summary>
        [JsonProperty("mime")]
        public string MimeType { get; set; }

        /// <summary>
        /// Свойства элемента контента
        /// </summary>
        [JsonProperty("props", NullValueHandling = NullValueHandling.Ignore)]
        public ConfigContentItemProperties Properties { get; set; }
    }
}
