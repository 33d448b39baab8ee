/*
 * Maps a CacheIndex table row that links a course and key to the cached file holding it, with its
 * size and creation time.
 */
using SQLite;
using System;

namespace IxveTec.Models.Database.Cache
{
    [Table("CacheIndex")]
    public class CacheIndexTableModel
    {
        [PrimaryKey, AutoIncrement, Unique]
        public int Id { get; set; }

        public string CourseId { get; set; }

        public string Key { get; set; }

        public string FileName { get; set; }

        public long Size { get; set; }

        public DateTime CreatedOn { get; set; }
    }
}
