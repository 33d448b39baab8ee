/*
 * View model for one book in a list, pairing fixed book details with state flags a bound view
 * watches. Only the visibility, download-progress, storage, favourite, planned-download and cover
 * properties raise PropertyChanged. ItemType, the ids, name, author and description are plain
 * properties that notify nothing when changed. Equals treats two items as the same book in the
 * same state, comparing identity, text and the storage, favourite and planned flags.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace IxveTec.Models.Presenters.BookList
{
    public class UIListItem : INotifyPropertyChanged
    {
        private bool _isDeleteButtonVisible;
        private bool _isMarkBookButtonVisible;
        private string _downloadingProgressText;
        private bool _isInBookStorage;
        private bool _isInFavorites;
        private bool _isPlannedForDownload;
        private string _coverFilePath;

        /// <summary>
        /// Plain property: set it before the item is shown, since later changes raise no notice.
        /// </summary>
        public int ItemType { get; set; }

        public string BookId { get; set; }

        public string CourseId { get; set; }

        public string Name { get; set; }

        public string Author { get; set; }

        public string Description { get; set; }

        public bool IsDeleteButtonVisible
        {
            get => _isDeleteButtonVisible;
            set
            {
                _isDeleteButtonVisible = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsDeleteButtonVisible)));
            }
        }

        public bool IsMarkBookButtonVisible
        {
            get => _isMarkBookButtonVisible;
            set
            {
                _isMarkBookButtonVisible = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsMarkBookButtonVisible)));
            }
        }

        /// <summary>
        /// Free text shown while downloading; this class sets no format for it.
        /// </summary>
        public string DownloadingProgressText 
        { 
            get => _downloadingProgressText;
            set
            {
                _downloadingProgressText = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(DownloadingProgressText)));
            }
        }

        public bool IsInBookStorage
        {
            get => _isInBookStorage;
            set
            {
                _isInBookStorage = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsInBookStorage)));
            }
        }

        public bool IsInFavorites
        {
            get => _isInFavorites;
            set
            {
                _isInFavorites = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsInFavorites)));
            }
        }

        public bool IsPlannedForDownload
        {
            get => _isPlannedForDownload;
            set
            {
                _isPlannedForDownload = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsPlannedForDownload)));
            }
        }

        /// <summary>
        /// Path to a cover image; changes notify the view like the other state properties.
        /// </summary>
        public string CoverFilePath
        {
            get => _coverFilePath;
            set
            {
                _coverFilePath = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CoverFilePath)));
            }
        }

        /// <summary>
        /// Raised by the state setters on every assignment, including ones that repeat the current
        /// value.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Returns false for null or any other type; otherwise compares the book id, course id,
        /// name, author, description and the three storage flags. Button visibility, progress text,
        /// cover path and item type are not compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is UIListItem))
            {
                return false;
            }

            // The is check above guarantees this cast yields a non-null item.
            var item = obj as UIListItem;
            return BookId == item.BookId &&
                    CourseId == item.CourseId &&
                   Name == item.Name &&
                   Author == item.Author &&
                   Description == item.Description &&
                   IsInBookStorage == item.IsInBookStorage &&
                   IsInFavorites == item.IsInFavorites &&
                   IsPlannedForDownload == item.IsPlannedForDownload;
        }

        /// <summary>
        /// Starts from a fixed seed and, for each field that Equals compares, multiplies the running
        /// value by a fixed factor and adds that field's hash. Strings go through
        /// EqualityComparer&lt;string&gt;.Default, which hashes a null string to 0 instead of
        /// throwing, so items with unset ids or text can still be hashed.
        /// </summary>
        public override int GetHashCode()
        {
            int hashCode = 1596141457;
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(BookId);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(CourseId);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Name);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Author);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Description);
            hashCode = hashCode * -1521134295 + IsInBookStorage.GetHashCode();
            hashCode = hashCode * -1521134295 + IsInFavorites.GetHashCode();
            hashCode = hashCode * -1521134295 + IsPlannedForDownload.GetHashCode();
            return hashCode;
        }
    }
}
