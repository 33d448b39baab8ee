/*
 * View model for one task under a diary row; each setter stores its value and raises
 * PropertyChanged with that property's name, so a bound view refreshes that field alone.
 */
using System.ComponentModel;

namespace IxveTec.Models.Presenters.Diary
{
    /// <summary>
    /// Defines no Equals override, so two tasks compare by reference even when their fields are
    /// identical.
    /// </summary>
    public class UIDiaryTaskItem : INotifyPropertyChanged
    {
        private string _id;
        private string _name;
        private string _mark;
        private string _contentFileId;
        private string _epubId;

        public string Id 
        { 
            get => _id;
            set
            {
                _id = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Id)));
            }
        }

        public string Name 
        { 
            get => _name;
            set
            {
                _name = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Name)));
            }
        }

        public string Mark 
        { 
            get => _mark;
            set
            {
                _mark = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Mark)));
            }
        }

        public string ContentFileId 
        { 
            get => _contentFileId;
            set
            {
                _contentFileId = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ContentFileId)));
            }
        }

        public string EpubId 
        { 
            get => _epubId;
            set
            {
                _epubId = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(EpubId)));
            }
        }

        /// <summary>
        /// Stays null with no subscribers; the setters' null-conditional call then skips raising,
        /// so properties can be set before any view binds.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
