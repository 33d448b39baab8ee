/*
 * Bookshelf view of the shared book list: it adds delete-files and add-to-favorites entries to the
 * context menu and stores the bookshelf presenter in the base class's _presenter field.
 */
using Normevia.Models;
using IxveTec.Presenters.BookList;
using Normevia.Resources;
using IxveTec.Presenters.Navigation;
using System.Collections.Generic;

namespace Normevia.ViewModels
{
	public class BookshelfViewModel : BasicBookListViewModel
	{
		/// <summary>
		/// Appends to the list passed in and returns that same list.
		/// </summary>
		protected override List<OverlayContextMenuItem> BuildContextMenu(List<OverlayContextMenuItem> menu)
		{
			menu.Add(new OverlayContextMenuItem() { Id = ID_MENU_DELETE_FILES, Icon = Assets.IcMenuDelete, Label = Strings.BasicBookListActionMenuDeleteFiles});
			menu.Add(new OverlayContextMenuItem() { Id = ID_MENU_FAVORITES, Icon = Assets.IcMenuFavorite, Label = Strings.BasicBookListActionMenuAddFavorites });
			return menu;
		}

		protected override void OnContextMenuAction(OverlayContextMenuItem item)
		{
		}

		public BookshelfViewModel(IPageNavigation navigation, IBookshelfPagePresenter presenter) : base(navigation)
		{
			_presenter = presenter;
		}
	}
}
