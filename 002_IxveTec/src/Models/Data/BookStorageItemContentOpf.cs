/*
 * Parses an EPUB OPF package document into flat lists of manifest items and spine references plus
 * the title. The spine order defines reading positions, and BookStorageItem resolves those
 * positions through manifest ids.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace IxveTec.Models.Data
{
    [Obsolete]
    public class BookStorageItemContentOpf
    {
        public string XmlText { get; set; }
        public List<ManifestItem> ManifestItems { get; set; }
        public List<SpineItem> SpineItems { get; set; }
        public string Title { get; set; }
        public class ManifestItem
        {
            public string Id { get; set; }
            public string Href { get; set; }
            public string MediaType { get; set; }
            public string Properties { get; set; }
            public string Title { get; set; }
        }
        public class SpineItem
        {
            public string idref { get; set; }
        }
        public static BookStorageItemContentOpf FromXml(string txt)
        {
            var result = new BookStorageItemContentOpf();
            result.ManifestItems = new List<ManifestItem>();
            result.SpineItems = new List<SpineItem>();
            result.XmlText = txt;
            var doc = new XmlDocument();
            // Clearing the resolver stops the document from fetching external DTDs or entities
            // while loading.
            doc.XmlResolver = null;
            doc.LoadXml(result.XmlText);
            // local-name() matches elements whatever their namespace prefix is. Every child
            // element of manifest becomes an item, and an absent attribute gives an empty string.
            foreach (XmlElement node in doc.SelectNodes("/*[local-name() = 'package']/*[local-name() = 'manifest']/*"))
            {
                // Title is always left empty here, because only the package metadata title is
                // read.
                result.ManifestItems.Add(new ManifestItem()
                {
                    Id = node.GetAttribute("id"),
                    Href = node.GetAttribute("href"),
                    MediaType = node.GetAttribute("media-type"),
                    Properties = node.GetAttribute("properties"),
                    Title= "",
                });
            }
            // List order is kept, so an item's index in SpineItems is its reading position.
            foreach (XmlElement node in doc.SelectNodes("/*[local-name() = 'package']/*[local-name() = 'spine']/*"))
            {
                result.SpineItems.Add(new SpineItem()
                {
                    idref = node.GetAttribute("idref"),
                });
            }
            var metadata = doc.SelectSingleNode("/*[local-name() = 'package']/*[local-name() = 'metadata']");
            // Title is null when the metadata element or its title child is missing.
            result.Title = metadata?.SelectSingleNode("*[local-name() = 'title']")?.InnerText;
            return result;
        }
    }
}
