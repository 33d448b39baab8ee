using System.Collections.Generic;
using System.Xml;

namespace IxveTec.Models.Content.Book.V2
{
    public class ContentOpfModel
    {
        /// <summary>
        /// Полный текст файла content.opf в формате XML
        /// </summary>
        public string XmlText { get; set; }

        /// <summary>
        /// Список элементов содержания контента
        /// Соответствует свойствам XML тегов manifest и item
        /// </summary>
        public List<ManifestItem> ManifestItems { get; set; }

        /// <summary>
        /// Список связанных элементов контента
        /// Соответствует свойствам XML тегов spine и itemref
        /// </summary>
        public List<SpineItem> SpineItems { get; set; }

        /// <summary>
        /// Название книги
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Элемент контента книги
        /// </summary>
        public class ManifestItem
        {
            public string Id { get; set; }

            public string Href { get; set; }

            public string MediaType { get; set; }

            public string Properties { get; set; }

            public string Title { get; set; }
        }

        /// <summary>
        /// Связанный элемент контента
        /// </summary>
        public class SpineItem
        {
            public string idref { get; set; }
        }

        /// <summary>
        /// Парсит текст файла XML
        /// </summary>
        /// <param name="txt">Полный текст XML</param>
        /// <returns><see cref="ContentOpfModel"/></returns>
        public static ContentOpfModel FromXml(string txt)
        {
            var model = new ContentOpfModel();
            model.ManifestItems = new List<ManifestItem>();
            model.SpineItems = new List<SpineItem>();
            model.XmlText = txt;

            var doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(model.XmlText);

            var manifestNodes = doc.SelectNodes("/*[local-name() = 'package']/*[local-name() = 'manifest']/*");
            foreach (XmlElement item in manifestNodes)
            {
                model.ManifestItems.Add(new ManifestItem()
                {
                    Id = item.GetAttribute("id"),
                    Href = item.GetAttribute("href"),
                    MediaType = item.GetAttribute("media-type"),
                    Properties = item.GetAttribute("properties"),
                    Title = ""
                });
            }

            var spineNodes = doc.SelectNodes("/*[local-name() = 'package']/*[local-name() = 'spine']/*");
            foreach (XmlElement item in spineNodes)
            {
                model.SpineItems.Add(new SpineItem()
                {
                    idref = item.GetAttribute("idref"),
                });
            }

            var metadataNode = doc.SelectSingleNode("/*[local-name() = 'package']/*[local-name() = 'metadata']");

            model.Title = metadataNode?.SelectSingleNode("*[local-name() = 'title']")?.InnerText;

            return model;
        }
    }
}
