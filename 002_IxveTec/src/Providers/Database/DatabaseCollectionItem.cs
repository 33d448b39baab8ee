/*
 * Holds one deserialized collection entry with its row Id and insert time, as returned by
 * GetDataFromCollection.
 */
using System;
namespace IxveTec.Providers.Database
{
    public class DatabaseCollectionItem<T>
    {
        public string Id { get; set; }
        public DateTime CreatedOn { get; set; }
        public T Data { get; set; }
    }
}
