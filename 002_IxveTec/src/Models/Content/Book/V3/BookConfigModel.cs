using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace IxveTec.Models.Content.Book.V3
{
    public class BookConfigModel : BaseBookConfigModel
    {
        /* Отображение модели конфигурационного файла на v3.0 */

        /// <summary>
        /// Версия книги
        /// </summary>
        [JsonProperty("version")]
        public string BookVersion { get; set; }

        /// <summary>
        /// Дата создания книги
        /// </summary>
        [JsonProperty("createdOn")]
        public DateTimeOffset CreatedOn { get; set; }

        /// <summary>
        /// Уникальный идентификатор экземпляра книги
        /// </summary>
        [JsonProperty("instance")]
        public Guid FileInstanceId { get; set; }

        /// <summary>
        /// Уникальный идентификатор элемента контента,
        /// который является обложкой книги
        /// </summary>
        [JsonProperty("coverItemId")]
        public Guid? CoverContentItemId { get; set; }

        /// <summary>
        /// Коллекция файлов из которых состоит упакованная книга
        /// 
        /// Второе название файлов в книге - элементы конетента.
        /// Потому, что файл содержит в себе не только разметку книги (xhtml)
        /// </summary>
        [JsonProperty("content")]
        public List<BookConfigContentItem> ContentItems { get; set; }

        /// <summary>
        /// Коллекция элементов оглавления книги
        /// </summary>
        [JsonProperty("navigation")]
        public List<BookConfigNavigationMapItem> NavigationMap { get; set; }
    }
}
