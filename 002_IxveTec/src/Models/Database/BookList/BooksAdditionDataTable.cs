/*
 * Key, tag and value rows in "BooksAdditionData", each linked to a Books row by the BookEntryId
 * foreign key.
 */
using IxveTec.Repositories;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace IxveTec.Models.Database.BookList
{
    [Table("BooksAdditionData")]
    public class BooksAdditionDataTable
    {
        [PrimaryKey, AutoIncrement, Unique]
        public int Id { get; set; }
        [ForeignKey(typeof(BooksTableModel))]
        public int BookEntryId { get; set; }
        public string Key { get; set; }
        public string Tag { get; set; }
        public string Value { get; set; }
    }
}
