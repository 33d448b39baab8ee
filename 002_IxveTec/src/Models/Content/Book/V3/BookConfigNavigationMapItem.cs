using System.Collections.Generic;
using Newtonsoft.Json;

namespace IxveTec.Models.Content.Book.V3
{
    public class BookConfigNavigationMapItem
    {
        /// <summary>
        /// Уникальный идентификатор элемента контента
        /// </summary>
        [JsonProperty("id")]
        public string EntryId { get; set; }

        /// <summary>
        /// Привязка страницы в книге (номер файла spine в контенте книги)
        /// </summary>
        [JsonProperty("index")]
        public int SpineIndex { get; set; }

        /// <summary>
        /// Коллекция вариантов, которые могут быть использованы для навигации по элементу конетна
        /// Используется для поиска контента по различным атрибутам (к примеру, по номеру страницы в учебике)
        /// </summary>
        [JsonProperty("variants")]
        public List<NavigationVariantItem> Variants { get; set; }
    }
}
