/*
 * Book entry from the V2 web service: a Guid id, course id, text fields, cover, archive and store
 * URLs, and extra items. Unlike the V1 models, it has no JsonProperty attributes.
 */
using System;
using System.Collections.Generic;

namespace IxveTec.Models.Web.NormeviaWebService.V2.Responses
{
    public class BookItemWebModel
    {
        public Guid BookId { get; set; }

        public string CourseId { get; set; }

        public string Title { get; set; }

        public string Author { get; set; }

        public string Description { get; set; }

        public string CoverUrl { get; set; }

        public string ArchiveUrl { get; set; }

        public string BookStoreUrl { get; set; }

        public List<BookAdditionDataItem> AdditionItems { get; set; }
    }
}
