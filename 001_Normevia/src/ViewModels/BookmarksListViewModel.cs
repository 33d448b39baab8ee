/*
 * Acts as the bindable view for the bookmarks list page. UI commands are turned into events that
 * the presenter handles. The presenter pushes items, refresh state and dialogs back through the
 * IBookmarksListPageView methods. The toolbar's primary button toggles between delete and cancel
 * depending on whether any item currently shows its delete button. Initialize hands this view and
 * the navigation to the presenter, and Dispose disposes the presenter before the base.
 */
using Normevia.Models;
using IxveTec.Presenters.BookmarksListPage;
using Normevia.Resources;
using IxveTec.Views.BookmarksListPage;
using IxveTec.Presenters.Navigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace Normevia.ViewModels
{
	public class BookmarksListViewModel : BaseViewModel, IBookmarksListPageView
	{
		IBookmarksListPagePresenter _presenter;

		public event Action OnShowBookmarksListRemoveAction;
		public event Action OnCancelBookmarksListActions;
		public event Action<int> OnBookmarksListItemClick;
		public event Action<int> OnBookmarksListItemLongClick;
		public event Action OnRequestRefresh;
		public event Func<bool> OnBackRequested;

		public ObservableCollection<IxveTec.Models.Presenters.BookmarksList.UIBookmarksListItem> BookmarksListItems { get; private set; }

		bool _isListRefreshing = false;
		public bool IsListRefreshing { get => _isListRefreshing; set { _isListRefreshing = value; SetPropertyChanged(nameof(IsListRefreshing)); } }

        IxveTec.Models.Presenters.BookmarksList.UIBookmarksListItem _selectedBookmarkItem;
        public IxveTec.Models.Presenters.BookmarksList.UIBookmarksListItem SelectedBookmarkItem { get => _selectedBookmarkItem; set { _selectedBookmarkItem = value; SetPropertyChanged(nameof(SelectedBookmarkItem)); } }

        public ICommand ShowBookmarksListRemoveActionCommand { get; protected set; }
		public ICommand CancelBookmarksListActionsCommand { get; protected set; }
		public ICommand BookmarksListItemClickCommand { get; protected set; }
		public ICommand BookmarksListItemLongClickCommand { get; protected set; }
		public ICommand RequestRefreshCommand { get; protected set; }

		private void UpdateToolbarActions()
		{
			// Example: one item with IsDeleteButtonVisible gives cancel; no such item, or an empty
			// list, gives delete.
			ToolbarActionState = BookmarksListItems.Any(x => x.IsDeleteButtonVisible) ? BaseActionToolbarState.cancel : BaseActionToolbarState.delete;
		}

		/// <summary>
		/// Delete and cancel map to their events; any other state does nothing.
		/// </summary>
		protected override void OnToolbarPrimaryAction(BaseActionToolbarState state)
		{
			switch (state)
			{
				case BaseActionToolbarState.delete: OnShowBookmarksListRemoveAction?.Invoke(); break;
				case BaseActionToolbarState.cancel: OnCancelBookmarksListActions?.Invoke(); break;
			}
		}


		public BookmarksListViewModel(IPageNavigation navigation, IBookmarksListPagePresenter presenter) : base(navigation)
		{
			_presenter = presenter;
			BookmarksListItems = new ObservableCollection<IxveTec.Models.Presenters.BookmarksList.UIBookmarksListItem>();
			ShowBookmarksListRemoveActionCommand = new Microsoft.Maui.Controls.Command(() =>
			{
				OnShowBookmarksListRemoveAction?.Invoke();
			});
			CancelBookmarksListActionsCommand = new Microsoft.Maui.Controls.Command(() =>
			{
				OnCancelBookmarksListActions?.Invoke();
			});
			BookmarksListItemClickCommand = new Microsoft.Maui.Controls.Command(() =>
			{
				// A null or unknown selection gives -1, and nothing is raised.
				var i = BookmarksListItems.IndexOf(SelectedBookmarkItem);
				if (i < 0) return;
				OnBookmarksListItemClick?.Invoke(i);
				// Selection is cleared after the index is reported.
				SelectedBookmarkItem = null;
			});
			BookmarksListItemLongClickCommand = new Microsoft.Maui.Controls.Command((x) =>
			{
				// The long-pressed item arrives as the command parameter; any other parameter type
				// is ignored.
				var item = x as IxveTec.Models.Presenters.BookmarksList.UIBookmarksListItem;
				if (item == null) return;
				var i = BookmarksListItems.IndexOf(item);
				// An item that is not in the collection is reported as index -1.
				OnBookmarksListItemLongClick?.Invoke(i);
			});
			RequestRefreshCommand = new Microsoft.Maui.Controls.Command(() =>
			{
				OnRequestRefresh?.Invoke();
			});
			// The toolbar starts in delete mode before any items arrive.
			ToolbarActionState = BaseActionToolbarState.delete;
		}


		public override void Initialize()
		{
			_presenter.Initialize(this, _navigation);
		}

		/// <summary>
		/// The indexes are ignored; only the toolbar mode is recomputed.
		/// </summary>
		public void NotifyBookmarksListItemsUpdated(List<int> indexes)
		{
			UpdateToolbarActions();
		}
		public void SetBookmarksListItems(List<IxveTec.Models.Presenters.BookmarksList.UIBookmarksListItem> items)
		{
			// Contents are replaced in place, so bindings keep the same collection instance.
			BookmarksListItems.Clear();
			items.ForEach(BookmarksListItems.Add);
			UpdateToolbarActions();
		}
		public void SetBookmarksListRefreshing(bool value)
		{
			IsListRefreshing = value;
		}

		public void ShowBookmarkRemoveAskDialog(string message, Action submit)
		{
			// Shows a removal prompt with Yes and Cancel labels and hands submit to the dialog.
			ShowOverlayDialog(Strings.CommonRemove, message, true, true, Strings.CommonYes, Strings.CommonCancel, submit, null, null);
		}
		
		public override bool OnBackButtonPressed()
		{
			// The base gets the first chance; otherwise back counts as handled only when the
			// OnBackRequested handler returns false, and with no handler it is not handled.
			if (base.OnBackButtonPressed()) return true;
			else return OnBackRequested?.Invoke() == false;
		}

		public override void Dispose()
		{
			_presenter?.Dispose();
			base.Dispose();
		}
	}
}
