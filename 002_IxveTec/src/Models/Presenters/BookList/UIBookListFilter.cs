/*
 * Selected filter positions for the book list, stored as list indices; every index starts at 0.
 */
namespace IxveTec.Models.Presenters.BookList
{
    public class UIBookListFilter
    {
        public int EducationLevelIndex { get; set; }

        public int TypeOfPublicationIndex { get; set; }

        public int SubjectIndex { get; set; }

        public int ClassIndex { get; set; }

        public bool IsInFederalList { get; set; }
    }
}
