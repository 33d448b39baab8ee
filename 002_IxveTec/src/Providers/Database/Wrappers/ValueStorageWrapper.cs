/*
 * Row of the ValueStorage table: one type-name key mapped to one JSON string.
 */
using SQLite;
namespace IxveTec.Providers.Database.Wrappers
{
    [Table("ValueStorage")]
    public class ValueStorageWrapper
    {
        [Unique]
        [PrimaryKey]
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
