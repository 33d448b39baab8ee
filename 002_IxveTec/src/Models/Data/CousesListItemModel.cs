/*
 * Holds one course-list entry: book and course ids, display text, remote URLs, the local cover
 * path and three state flags. Equals and GetHashCode compare every property except CoverFilePath,
 * so two entries that differ only in that path count as equal and hash alike.
 */
using System.Collections.Generic;

namespace IxveTec.Models.Data
{
    public class CousesListItemModel
    {
        public string BookId { get; set; }
        public string CourseId { get; set; }
        public string Name { get; set; }
        public string Author { get; set; }
        public string Description { get; set; }
        public string CoverUrl { get; set; }
        public string ArchiveUrl { get; set; }
        public string BookStoreUrl { get; set; }
        public string CoverFilePath { get; set; }
        public bool IsInBookStorage { get; set; }
        public bool IsInFavorites { get; set; }
        public bool IsPlannedForDownload { get; set; }


        /// <summary>
        /// Strings are compared ordinally with ==, so two null values match each other but a null
        /// does not match an empty string.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (!(obj is CousesListItemModel)) return false;

            var o = obj as CousesListItemModel;

            return BookId == o.BookId &&
                    CourseId == o.CourseId &&
                    Name == o.Name &&
                    Author == o.Author &&
                    Description == o.Description &&
                    CoverUrl == o.CoverUrl &&
                    ArchiveUrl == o.ArchiveUrl &&
                    BookStoreUrl == o.BookStoreUrl &&
                    IsInBookStorage == o.IsInBookStorage &&
                    IsInFavorites == o.IsInFavorites &&
                    IsPlannedForDownload == o.IsPlannedForDownload;
        }

        /// <summary>
        /// Folds each compared property into a running value by multiplying by a constant and
        /// adding that property's hash, wrapping on overflow in the default unchecked context; null
        /// strings add 0. Changing a compared property changes the hash, so an entry must not be
        /// modified while it is a key in a hash set or dictionary.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = -1620043421;
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(BookId);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(CourseId);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Name);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Author);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Description);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(CoverUrl);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(ArchiveUrl);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(BookStoreUrl);
            hashCode = hashCode * -1521134295 + IsInBookStorage.GetHashCode();
            hashCode = hashCode * -1521134295 + IsInFavorites.GetHashCode();
            hashCode = hashCode * -1521134295 + IsPlannedForDownload.GetHashCode();
            return hashCode;
        }
    }
}
