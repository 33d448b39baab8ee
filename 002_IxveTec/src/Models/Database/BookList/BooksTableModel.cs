/*
 * SQLite-net row for the "Books" table with the catalog metadata and local file info for one book.
 * AdditionData is a one-to-many link to BooksAdditionDataTable through its BookEntryId. Because
 * CascadeOperation.All is set, the SQLiteNetExtensions WithChildren operations insert, read and
 * delete those rows together with the book.
 */
using IxveTec.Repositories;
using SQLite;
using SQLiteNetExtensions.Attributes;
using System;
using System.Collections.Generic;

namespace IxveTec.Models.Database.BookList
{
    [Table("Books")]
    public class BooksTableModel
    {

        [PrimaryKey, AutoIncrement, Unique]
        public int Id { get; set; }
        public string BookId { get; set; }
        public string CourseId { get; set; }
        public string Title { get; set; }
        public string Author { get; set; }
        public string Description { get; set; }
        public string CoverUrl { get; set; }
        public string ArchiveUrl { get; set; }
        public string BookStoreUrl { get; set; }
        /// <summary>
        /// Both file fields are nullable or may be empty when no local file is recorded.
        /// </summary>
        public string BookFileName { get; set; }
        public DateTime? BookFileCreatedOn { get; set; }
        public BookIndexRepositoryItemSourceEnum ItemSource { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.All)]
        public List<BooksAdditionDataTable> AdditionData { get; set; }
    }
}
