/*
 * Shared logic for screens that list books. It turns view gestures, search text, filter choices
 * and toolbar taps into events, and offers methods such as SetBookListItems and
 * SetBookListRefreshing for the other side to call back. In Initialize, _presenter is handed this
 * view model and the navigation. Subclasses supply the presenter, the extra context menu entries
 * and their handling. The toolbar switches between expand and cancel depending on whether any list
 * item shows a delete or mark button, tracked through collection and item change events.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Microsoft.Maui.Controls;
using Normevia.Models;
using Normevia.Resources;
using IxveTec.Models.Presenters.BookList;
using IxveTec.Presenters.BookList;
using IxveTec.Presenters.Navigation;
using IxveTec.Views.BookList;

namespace Normevia.ViewModels
{
    public abstract partial class BasicBookListViewModel : BaseViewModel, IBookListView
    {
        /// <summary>
        /// Menu Ids handled directly in OnToolbarPrimaryAction. Entries built by subclasses with
        /// any other Id go to OnContextMenuAction.
        /// </summary>
        protected const int ID_MENU_DELETE_FILES = 0;
        protected const int ID_MENU_FAVORITES = 1;

        public event Action<UIListItem> OnBookListItemClick;
        public event Action<UIListItem> OnBookListItemLongClick;
        public event Action OnRequestRefresh;
        public event Func<bool> OnBackRequested;
        public event Action<string> OnQueryTextChanged;
        public event Action<string> OnQuerySubmit;
        public event Action<UIBookListFilter> OnBookListFilterApply;
        public event Action OnShowBookListSetFavoritesAction;
        public event Action OnShowBookListRemoveAction;
        public event Action OnCancelBookListActions;
        public event Action<List<string>> OnCopyBooksToStorageAction;

        public ICommand QuerySubmitCommand { get; protected set; }
        public ICommand RequestRefreshCommand { get; protected set; }
        public ICommand BookListItemTapCommand { get; protected set; }
        public ICommand BookListItemLongTapCommand { get; protected set; }
        public ICommand FiltersShowCommand { get; protected set; }
        public ICommand FiltersResetCommand { get; protected set; }
        public ICommand FiltersSubmitCommand { get; protected set; }
        public ICommand InfoButtonCommand { get; protected set; }
        public ICommand InfoCloseButtonCommand { get; protected set; }

        public BasicBookListViewModel(IPageNavigation navigation) : base(navigation)
        {
            QuerySubmitCommand = new Command(() => { OnQuerySubmit?.Invoke(QueryText); });
            RequestRefreshCommand = new Command(() => { OnRequestRefresh?.Invoke(); });
            // Acts on the bound SelectedBookItem, not on a command parameter. It does nothing when
            // nothing is selected, and it clears the selection after raising the click.
            BookListItemTapCommand = new Command(() => 
            {
                if (SelectedBookItem == null)
                    return;

                OnBookListItemClick?.Invoke(SelectedBookItem);
                SelectedBookItem = null;
            });

            BookListItemLongTapCommand = new Command((item) => 
            {
                OnBookListItemLongClick?.Invoke(item as UIListItem);
            });

            FiltersShowCommand = new Command(ShowFiltersDialog);
            // Resets all four indices to 0 and the federal list flag to false, then applies at
            // once while the filter panel stays open. Submit, by contrast, applies and then
            // closes.
            FiltersResetCommand = new Command(() => 
            {
                FiltersEducationLevelIndex = FiltersTypeOfPublicationIndex = FiltersSubjectIndex = FiltersClassIndex = 0;
                FiltersIsInFederalList = false;
                ApplyFilters();
            });

            FiltersSubmitCommand = new Command(() => 
            {
                ApplyFilters();
                OverlayDismiss();
            });

            InfoButtonCommand = new Command(ShowDetailsDialog);
            InfoCloseButtonCommand = new Command(OverlayDismiss);

            // Starts as expand; UpdateToolbarActions recomputes it whenever the list or an item
            // changes.
            ToolbarActionState = BaseActionToolbarState.expand;
        }
    }

    public abstract partial class BasicBookListViewModel
    {
        /// <summary>
        /// Left null here and assigned by subclasses. Initialize dereferences it, so it must be set
        /// before Initialize runs; Dispose tolerates null.
        /// </summary>
        protected IBookListPresenter _presenter = null;

        protected bool _isListRefreshing = false;

        protected string _queryText = null;

        protected int _filtersEducationLevelIndex;
        protected int _filtersTypeOfPublicationIndex;
        protected int _filtersSubjectIndex;
        protected int _filtersClassIndex;
        protected bool _filtersIsInFederalList;

        protected ObservableCollection<UIListItem> _bookListItems = new ObservableCollection<UIListItem>();
        protected UIListItem _selectedBookItem;
        protected UIListItem _bookDetailsInfo;

        public bool IsListRefreshing { get => _isListRefreshing; set { _isListRefreshing = value; SetPropertyChanged(); } }
        public ObservableCollection<UIListItem> BookListItems { get => _bookListItems; set { _bookListItems = value; SetPropertyChanged(); } }

        /// <summary>
        /// Raises OnQueryTextChanged on every assignment, including the reset to null in
        /// OnBackButtonPressed.
        /// </summary>
        public string QueryText { get => _queryText; set { _queryText = value; SetPropertyChanged(); OnQueryTextChanged?.Invoke(QueryText); } }

        public int FiltersEducationLevelIndex { get => _filtersEducationLevelIndex; set { _filtersEducationLevelIndex = value; SetPropertyChanged(); } }
        public int FiltersTypeOfPublicationIndex { get => _filtersTypeOfPublicationIndex; set { _filtersTypeOfPublicationIndex = value; SetPropertyChanged(); } }
        public int FiltersSubjectIndex { get => _filtersSubjectIndex; set { _filtersSubjectIndex = value; SetPropertyChanged(); } }
        public int FiltersClassIndex { get => _filtersClassIndex; set { _filtersClassIndex = value; SetPropertyChanged(); } }
        public bool FiltersIsInFederalList { get => _filtersIsInFederalList; set { _filtersIsInFederalList = value; SetPropertyChanged(); } }

        public UIListItem SelectedBookItem { get => _selectedBookItem; set { _selectedBookItem = value; SetPropertyChanged(); } }
        public UIListItem BookDetailsInfo { get => _bookDetailsInfo; set { _bookDetailsInfo = value; SetPropertyChanged(); } }

        public override void Initialize()
        {
            _presenter.Initialize(this, _navigation);
        }

        public void SetBookListRefreshing(bool value)
        {
            IsListRefreshing = value;
        }

        /// <summary>
        /// Handlers are detached from the old collection and its items before the swap, so repeated
        /// calls don't stack subscriptions. items must not be null, because the collection event is
        /// attached right after assignment.
        /// </summary>
        public void SetBookListItems(ObservableCollection<UIListItem> items)
        {
            if(BookListItems != null)
            {
                foreach (var i in BookListItems)
                {
                    i.PropertyChanged -= BookListItemChanged;
                }

                BookListItems.CollectionChanged -= BookListChanged;
            }

            BookListItems = items;
            BookListItems.CollectionChanged += BookListChanged;

            foreach (var i in BookListItems)
            {
                i.PropertyChanged += BookListItemChanged;
            }

            UpdateToolbarActions();
        }

        private void BookListItemChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateToolbarActions();
        }

        private void BookListChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            UpdateToolbarActions();
        }

        protected abstract List<OverlayContextMenuItem> BuildContextMenu(List<OverlayContextMenuItem> menu);
        protected abstract void OnContextMenuAction(OverlayContextMenuItem item);

        protected override void OnToolbarPrimaryAction(BaseActionToolbarState state)
        {
            // expand opens the context menu built by the subclass; the two shared Ids raise their
            // events, and any other entry goes back to the subclass. cancel only raises
            // OnCancelBookListActions.
            switch (state)
            {
                case BaseActionToolbarState.expand:
                    var contextMenus = new List<OverlayContextMenuItem>();
                    // BuildContextMenu receives an empty list and may fill it or return another
                    // list; its return value is what gets shown.
                    contextMenus = BuildContextMenu(contextMenus);

                    ShowOverlayContextMenu(contextMenus, (item) => 
                    {
                        switch (item.Id)
                        {
                            case ID_MENU_DELETE_FILES:
                                OnShowBookListRemoveAction?.Invoke();
                                break;

                            case ID_MENU_FAVORITES:
                                OnShowBookListSetFavoritesAction?.Invoke();
                                break;

                            default:
                                OnContextMenuAction(item);
                                break;
                        }
                    });

                    break;

                case BaseActionToolbarState.cancel:
                    OnCancelBookListActions?.Invoke();
                    break;
            }
        }

        private void UpdateToolbarActions()
        {
            // Any item showing a delete or mark button puts the toolbar in cancel: one such item
            // among ten gives cancel, and none gives expand. A null list also gives expand,
            // because the lifted comparison null > 0 is false.
            var hasItemsForDelete = BookListItems?.Where(x => x.IsDeleteButtonVisible || x.IsMarkBookButtonVisible)?.Count() > 0;
            
            ToolbarActionState = hasItemsForDelete ? BaseActionToolbarState.cancel : BaseActionToolbarState.expand;
        }

        /// <summary>
        /// Follows the base show methods: setting IsOverlayVisible makes CheckOverlayVisible block
        /// other overlays, and makes back or a background tap close the panel through
        /// OverlayDismiss.
        /// </summary>
        private void ShowFiltersDialog()
        {
            if (CheckOverlayVisible())
                return;

            OverlayDialogTapCommand = new Command(OverlayDismiss);
            IsOverlayVisible = true;
            IsBookListFilterVisible = true;
            IsOverlayDismissOnTap = true;
        }

        /// <summary>
        /// The command argument becomes BookDetailsInfo, or null if it is not a UIListItem; the
        /// OverlayDismiss override clears it again.
        /// </summary>
        private void ShowDetailsDialog(object arg)
        {
            if (CheckOverlayVisible())
                return;

            BookDetailsInfo = arg as UIListItem;
            OverlayDialogTapCommand = new Command(OverlayDismiss);
            IsOverlayVisible = true;
            IsBookDetailsVisible = true;
            IsOverlayDismissOnTap = true;
        }

        private void ApplyFilters()
        {
            var filter = new UIBookListFilter()
            {
                ClassIndex = FiltersClassIndex,
                EducationLevelIndex = FiltersEducationLevelIndex,
                IsInFederalList = FiltersIsInFederalList,
                SubjectIndex = FiltersSubjectIndex,
                TypeOfPublicationIndex = FiltersTypeOfPublicationIndex 
            };

            OnBookListFilterApply?.Invoke(filter);
        }

        /// <summary>
        /// Closes on a background tap and shows Yes next to the default Cancel label; only Yes runs
        /// submit.
        /// </summary>
        public void ShowBookRemoveAskDialog(string message, Action submit)
        {
            ShowOverlayDialog(Strings.CommonRemove, message, true, hasNegative:true, Strings.CommonYes, null, onPositive:submit);
        }

        /// <summary>
        /// Clears the details item before the base reset, so every close path drops it.
        /// </summary>
        protected override void OverlayDismiss()
        {
            BookDetailsInfo = null;
            base.OverlayDismiss();
        }

        /// <summary>
        /// The checks run in this order: open overlay, details flag, filter flag, non-empty query,
        /// then OnBackRequested. The show methods here also set IsOverlayVisible, so the details
        /// and filter branches run only when those public flags are set without it. The final line
        /// returns true when the handler returns false, and false when it returns true or there is
        /// no handler.
        /// </summary>
        public override bool OnBackButtonPressed()
        {
            if (base.OnBackButtonPressed())
                return true;

            if (IsBookDetailsVisible)
            {
                IsBookDetailsVisible = false;
                return true;
            }

            if (IsBookListFilterVisible)
            {
                IsBookListFilterVisible = false;
                return true;
            }

            if(!string.IsNullOrWhiteSpace(QueryText))
            {
                QueryText = null;
                return true;
            }

            return OnBackRequested?.Invoke() == false;
        }

        public override void Dispose()
        {
            _presenter?.Dispose();
            base.Dispose();
        }
    }
}
