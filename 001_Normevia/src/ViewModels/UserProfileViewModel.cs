/*
 * Backs the user profile screen. The presenter fills the list of info items and toggles progress
 * and form state. The toolbar's primary action raises OnLogOut for the presenter while the form is
 * enabled.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using IxveTec.Presenters.Navigation;
using IxveTec.Presenters.UserProfilePage;
using IxveTec.Views.UserProfilePage;
using IxveTec.Models.Views.UserProfilePage;

using Normevia.Models;

namespace Normevia.ViewModels
{
    public class UserProfileViewModel : BaseViewModel, IUserProfilePageView
    {
        private IUserProfilePagePresenter _presenter;

        private bool _isProgressVisible;
        public bool IsProgressVisible
        {
            get => _isProgressVisible;
            set
            {
                _isProgressVisible = value;
                SetPropertyChanged(nameof(IsProgressVisible));
            }
        }

        private bool _isFormEnabled;
        public bool IsFormEnabled
        {
            get => _isFormEnabled;
            set
            {
                _isFormEnabled = value;
                SetPropertyChanged(nameof(IsFormEnabled));
            }
        }

        public event Action? OnLogOut;

        /// <summary>
        /// The setter raises no change notification, so SetListItems refills this same collection
        /// in place, and the view sees each add through the ObservableCollection.
        /// </summary>
        public ObservableCollection<UserProfileListItemModel> InfoItems { get; protected set; }
        
        public UserProfileViewModel(
            IPageNavigation navigation,
            IUserProfilePagePresenter presenter) : base(navigation)
        {
            _presenter = presenter;
            this.InfoItems = [];
            // Selects the log-out toolbar state, the only case OnToolbarPrimaryAction handles.
            ToolbarActionState = BaseActionToolbarState.logOut;
        }
    
        public override void Initialize()
        {
            _presenter.Initialize(this, _navigation);
        }

        public void SetFormEnabled(bool value)
        {
            this.IsFormEnabled = value;
        }

        public void SetListItems(List<UserProfileListItemModel> data)
        {
            this.InfoItems.Clear();
            data.ForEach(InfoItems.Add);
        }

        public void SetProgressVisible(bool value)
        {
            this.IsProgressVisible = value;
        }

        protected override void OnToolbarPrimaryAction(BaseActionToolbarState state)
        {
            switch (state)
            {
                case BaseActionToolbarState.logOut:
                    // The tap is ignored while the form is disabled.
                    if (!this.IsFormEnabled) return;
                    this.OnLogOut?.Invoke();
                    break;
            }
        }
    }
}
