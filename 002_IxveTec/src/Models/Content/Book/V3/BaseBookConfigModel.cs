using Newtonsoft.Json;

namespace IxveTec.Models.Content.Book.V3
{
    public class BaseBookConfigModel
    {
        /// <summary>
        /// Версия формата в котором сделана упаковка контента
        /// </summary>
        [JsonProperty("formatVersion")]
        public string FormatVersion { get; set; }

        /// <summary>
        /// Тип упаковки контента
        /// Пример: russlobook
        /// </summary>
        [JsonProperty("type")]
        public string Type { get; set; }

        /// <summary>
        /// Код курса книги
        /// </summary>
        [JsonProperty("courseId")]
        public string CourseId { get; set; }

        /// <summary>
        /// Название книги
        /// </summary>
        [JsonProperty("name")]
        public string BookTitle { get; set; }

        /// <summary>
        /// Автор книги
        /// </summary>
        [JsonProperty("author")]
        public string BookAuthor { get; set; }

        /// <summary>
        /// Описание книги
        /// </summary>
        [JsonProperty("description")]
        public string BookDescription { get; set; }

        /// <summary>
        /// Имя файла обложки книги
        /// </summary>
        [JsonProperty("cover")]
        public string CoverFileName { get; set; }
    }
}
