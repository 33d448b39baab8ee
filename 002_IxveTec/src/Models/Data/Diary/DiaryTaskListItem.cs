/*
 * One diary task with its id, name, text mark, content file id and EPUB id.
 */
namespace IxveTec.Models.Data.Diary
{
    public class DiaryTaskListItem
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Mark { get; set; }
        public string ContentFileId { get; set; }
        public string EpubId { get; set; }
    }
}
