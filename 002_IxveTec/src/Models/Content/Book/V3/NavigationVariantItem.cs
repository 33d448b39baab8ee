using Newtonsoft.Json;

namespace IxveTec.Models.Content.Book.V3
{
    public class NavigationVariantItem
    {
        /// <summary>
        /// Уникальный идентификатор элемента контента
        /// </summary>
        [JsonProperty("item")]
        public string ContentItemId { get; set; }

        /// <summary>
        /// Тип варианта поиска
        /// Пример: отображение текста элемента оглавления
        /// </summary>
        [JsonProperty("type")]
        public string VariantType { get; set; }
    }
}
