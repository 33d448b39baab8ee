/*
 * Briefcase view of the shared book list: it offers a single context-menu entry and stores the
 * briefcase presenter in the base _presenter field.
 */
using Normevia.Models;
using IxveTec.Presenters.BookList;
using Normevia.Resources;
using IxveTec.Presenters.Navigation;
using System.Collections.Generic;

namespace Normevia.ViewModels
{
	public class BriefcaseViewModel : BasicBookListViewModel
	{
		protected override List<OverlayContextMenuItem> BuildContextMenu(List<OverlayContextMenuItem> menu)
		{
			// Uses the ID_MENU_DELETE_FILES id with a remove-from-favorites label, so selecting it
			// yields the same id as the bookshelf delete-files entry.
			menu.Add(new OverlayContextMenuItem() { Id = ID_MENU_DELETE_FILES, Icon = Assets.IcMenuDelete, Label = Strings.BasicBookListActionMenuRemoveFavorites });
			return menu;
		}

		protected override void OnContextMenuAction(OverlayContextMenuItem item)
		{
		}

		public BriefcaseViewModel(IPageNavigation navigation, IBriefcasePagePresenter presenter) : base(navigation)
		{
			_presenter = presenter;
		}
	}
}
