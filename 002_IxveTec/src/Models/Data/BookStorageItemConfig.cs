/*
 * Shape of a book's configuration JSON, filled by Json.NET from the text that BookStorageItem
 * reads out of the archive.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace IxveTec.Models.Data
{
    public class BookStorageItemConfig
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Author { get; set; }
        public string Cover { get; set; }
        public string Version { get; set; }
        /// <summary>
        /// Используется для указания принадлежности книги к определенному курсу
        /// </summary>
        public string CourseId { get; set; }
        public string Type { get; set; }
        /// <summary>
        /// BookStorageItem uses this value as the archive entry name of the OPF package.
        /// </summary>
        public string Index { get; set; }
        public string FormatVersion { get; set; }
        public string CreatedOn { get; set; }
        public List<IxveTec.Models.Data.ConfigContentMapItem> ContentMap { get; set; }
        public IxveTec.Models.Data.ConfigContentLicense License { get; set; }

        /// <summary>
        /// Json.NET matches property names case-insensitively by default. Exceptions from malformed
        /// text propagate to the caller.
        /// </summary>
        public static BookStorageItemConfig FromJson(string text)
        {
            return JsonConvert.DeserializeObject<BookStorageItemConfig>(text);
        }

        public BookStorageItemConfig()
        {

        }
    }
}
