/*
 * Row of the ObjectCollection table: the entry id as primary key, its type name as collection tag,
 * its insert time and its JSON payload.
 */
using System;
using SQLite;

namespace IxveTec.Providers.Database.Wrappers
{

    [Table("ObjectCollection")]
    public class ObjectCollectionWrapper
    {
        [Unique]
        [PrimaryKey]
        public string Id { get; set; }
        public string CollectionType { get; set; }
        public DateTime CreatedOn { get; set; }
        public string JsonData { get; set; }
    }
}
