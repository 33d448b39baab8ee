using System.Collections.Generic;
using Newtonsoft.Json;

namespace IxveTec.Models.Content.Book.V3
{
    public class ConfigContentItemProperties
    {
        /// <summary>
        /// Номер страницы учебника, который присутствует на данной страницы
        /// </summary>
        [JsonProperty("pages", NullValueHandling = NullValueHandling.Ignore)]
        public List<string> BookPrintedPageNumbers { get; set; }

        /// <summary>
        /// Коллекция заданий, которые присутствуют на данной странице
        /// </summary>
        [JsonProperty("tasks", NullValueHandling = NullValueHandling.Ignore)]
        public List<string> BookTaskIdList { get; set; }

        /// <summary>
        /// Размер страницы книги
        /// Ширина / Высота (в пикселях)
        /// </summary>
        [JsonProperty("size", NullValueHandling = NullValueHandling.Ignore)]
        public int[] BookPageSize { get; set; }

        /// <summary>
        /// Признак того, является страница с этим контентом интерактивной?
        /// </summary>
        [JsonProperty("isTask", NullValueHandling = NullValueHandling.Ignore)]
        public bool? IsInteractiveTaskPage { get; set; }
    }
}
