/*
 * A search filter made of condition strings.
 */
using System.Collections.Generic;

namespace IxveTec.Models.Data.Queries
{
    public class BookListSearchFilterItem
    {
        /// <summary>
        /// Set before any constructor body runs, so both constructors append to an empty list.
        /// </summary>
        public List<string> Conditions { get; set; } = new List<string>();

        public BookListSearchFilterItem() { }

        public BookListSearchFilterItem(string singleCondition)
        {
            this.Conditions.Add(singleCondition);
        }

        /// <summary>
        /// A null list throws ArgumentNullException.
        /// </summary>
        public BookListSearchFilterItem(List<string> conditions)
        {
            this.Conditions.AddRange(conditions);
        }
    }
}
