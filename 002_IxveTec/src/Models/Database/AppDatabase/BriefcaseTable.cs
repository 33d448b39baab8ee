/*
 * SQLite-net row for the "Briefcase" table. Id auto-increments and OwnerProfileId records the
 * profile owning the entry.
 */
using SQLite;

namespace IxveTec.Models.Database.AppDatabase
{
    [Table("Briefcase")]
    public class BriefcaseTable
    {
        [PrimaryKey, AutoIncrement, Unique]
        public int Id { get; set; }
        public string CourseId { get; set; }
        public string BookId { get; set; }
        public string Title { get; set; }
        public string Author { get; set; }
        public string Description { get; set; }
        public string OwnerProfileId { get; set; }
    }
}
