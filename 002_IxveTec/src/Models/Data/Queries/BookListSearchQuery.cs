/*
 * Merges free text and filters into one flat filter list.
 */
using System.Collections.Generic;

namespace IxveTec.Models.Data.Queries
{
    public class BookListSearchQuery
    {
        public string TextQuery { get; set; }
        public List<BookListSearchFilterItem> Filters { get; set; }

        public BookListSearchQuery() { }

        /// <summary>
        /// Example: two filters plus the text "math" give three items, with the text last as a
        /// one-condition filter; null Filters and blank text give an empty list.
        /// </summary>
        public List<BookListSearchFilterItem> Build()
        {
            List<BookListSearchFilterItem> list = new List<BookListSearchFilterItem>();

            if (this.Filters != null)
                list.AddRange(this.Filters);

            if (!string.IsNullOrWhiteSpace(this.TextQuery))
                list.Add(new BookListSearchFilterItem(this.TextQuery));

            return list;
        }
    }
}
