/*
 * SQLite table of string values stored under unique string keys.
 */
using SQLite;

namespace IxveTec.Models.Database
{
    [Table("ValuesTable")]
    public class ValuesTable
    {
        [PrimaryKey]
        public string Key { get; set; }

        public string Value { get; set; }
    }
}
