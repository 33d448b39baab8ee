/*
 * View model for one bookmark row in a list, raising PropertyChanged from each text and visibility
 * setter so a bound view can update. Rows are compared by value: the id plus the four text fields.
 * The delete-button flag is ignored, so showing or hiding it does not change a row's identity.
 */
using System;
using System.ComponentModel;

namespace IxveTec.Models.Presenters.BookmarksList
{
    public class UIBookmarksListItem : INotifyPropertyChanged
    {
        private string _bookName;
        private string _bookAuthor;
        private string _commentText;
        private string _pageTitle;
        private bool _isDeleteButtonVisible;

        /// <summary>
        /// Plain auto-property: changing the id raises no PropertyChanged, unlike the other
        /// properties.
        /// </summary>
        public int Id { get; set; }

        public string BookName 
        { 
            get => _bookName;
            set
            {
                _bookName = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(BookName)));
            }
        }

        public string BookAuthor 
        { 
            get => _bookAuthor;
            set
            {
                _bookAuthor = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(BookAuthor)));
            }
        }

        public string CommentText 
        { 
            get => _commentText;
            set
            {
                _commentText = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CommentText)));
            }
        }

        public string PageTitle 
        { 
            get => _pageTitle;
            set
            {
                _pageTitle = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(PageTitle)));
            }
        }
        
        public bool IsDeleteButtonVisible 
        { 
            get => _isDeleteButtonVisible;
            set
            {
                _isDeleteButtonVisible = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsDeleteButtonVisible)));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// A non-bookmark object becomes null through the as cast and so compares unequal.
        /// </summary>
        public override bool Equals(object obj) => 
            Equals(obj as UIBookmarksListItem);

        /// <summary>
        /// The null check comes first so other's members are never read on null; the string fields
        /// compare by value with ==.
        /// </summary>
        public bool Equals(UIBookmarksListItem other) =>
            other != null &&
                    Id == other.Id && 
                    BookName == other.BookName &&
                   BookAuthor == other.BookAuthor &&
                   CommentText == other.CommentText &&
                   PageTitle == other.PageTitle;

        /// <summary>
        /// Hashes the same five fields Equals uses, so equal rows give equal hashes.
        /// </summary>
        public override int GetHashCode() =>
            HashCode.Combine(Id, BookName, BookAuthor, CommentText, PageTitle);
    }
}
