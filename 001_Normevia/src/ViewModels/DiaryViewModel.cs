/*
 * Backs the diary page. It shows the diary list the presenter supplies and turns taps on entries
 * or tasks, and applied date filters, into events for the presenter. The toolbar is put in filter
 * mode, but presses of its primary button are not handled here. Initialize hands this view and the
 * navigation to the presenter, and Dispose disposes the presenter before the base.
 */
using Normevia.Models;
using Normevia.Resources;
using IxveTec.Views.DiaryPage;
using IxveTec.Models.Presenters.Diary;
using IxveTec.Presenters.DiaryPage;
using IxveTec.Presenters.Navigation;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace Normevia.ViewModels
{
	public class DiaryViewModel : BaseViewModel, IDiaryPageView
	{
		IDiaryPagePresenter _presenter;
		
		public ObservableCollection<UIDiaryListItem> DiaryListItems { get; private set; }

		public event Action<UIDiaryListItem> OnDiaryItemClicked;
		public event Action<UIDiaryTaskItem> OnDiaryTaskClicked;
		public event Action<DateTime?, DateTime?> OnApplyDateFilter;

		public ICommand DiaryItemClickedCommand { get; protected set; }
		public ICommand DiaryTaskClickedCommand { get; protected set; }
		public ICommand ApplyDateFilterCommand { get; protected set; }

		bool _isListRefreshing = false;
		public bool IsListRefreshing { get => _isListRefreshing; set { _isListRefreshing = value; SetPropertyChanged(nameof(IsListRefreshing)); } }
		

		public DiaryViewModel(IPageNavigation navigation, IDiaryPagePresenter presenter) : base(navigation)
		{
			_presenter = presenter;
			DiaryListItems = new ObservableCollection<UIDiaryListItem>();
			DiaryItemClickedCommand = new Microsoft.Maui.Controls.Command((x) =>
			{
				// A parameter that is not a UIDiaryListItem is passed on as null; tasks below
				// behave the same way.
				OnDiaryItemClicked?.Invoke(x as UIDiaryListItem);
			});
			DiaryTaskClickedCommand = new Microsoft.Maui.Controls.Command((x) =>
			{
				OnDiaryTaskClicked?.Invoke(x as UIDiaryTaskItem);
			});
			ApplyDateFilterCommand = new Microsoft.Maui.Controls.Command((x) =>
			{
				// Expects a Tuple of two nullable dates and ignores anything else; either bound
				// may be null, meaning that side is open.
				var rangePair = x as Tuple<DateTime?, DateTime?>;
				if (rangePair == null) return;
				OnApplyDateFilter?.Invoke(rangePair.Item1, rangePair.Item2);
			});
			// Puts the toolbar into filter mode.
			ToolbarActionState = BaseActionToolbarState.filter;
		}
		protected override void OnToolbarPrimaryAction(BaseActionToolbarState state)
		{
		}

		public override void Initialize()
		{
			_presenter.Initialize(this, _navigation);
		}

		public void SetDiaryListItems(System.Collections.Generic.List<UIDiaryListItem> items)
		{
			// Replaces the contents in place, so bindings keep the same collection.
			DiaryListItems.Clear();
			items.ForEach(DiaryListItems.Add);
		}
		public void SetDiaryRefreshing(bool value)
		{
			IsListRefreshing = value;
		}

		public override void Dispose()
		{
			_presenter?.Dispose();
			base.Dispose();
		}
	}
}
