/*
 * Backs the settings screen, which shows the sizes of stored books and of the cache and lets the
 * user clear either one. Each purge button first shows a confirmation dialog, and only its
 * confirming button raises the purge event for the presenter. The presenter reports back through
 * the setters for sizes, form state and progress. Initialize gives the presenter this view and the
 * navigation, and Dispose releases the presenter.
 */
using Microsoft.Maui.Controls;
using IxveTec.Presenters.Navigation;
using IxveTec.Presenters.SettingsPage;
using IxveTec.Views.SettingsPage;
using System;
using System.Windows.Input;

using Normevia.Resources;

namespace Normevia.ViewModels
{
    public class SettingsViewModel : BaseViewModel, ISettingsPageView
    {
        private ISettingsPagePresenter _presenter;
        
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

        private string? _bookStorageSizeFormatted;
        public string? BookStorageSizeFormatted
        {
            get => _bookStorageSizeFormatted;
            set
            {
                _bookStorageSizeFormatted = value;
                SetPropertyChanged(nameof(BookStorageSizeFormatted));
            }
        }

        private string? _cacheSizeFormatted;
        public string? CacheSizeFormatted
        {
            get => _cacheSizeFormatted;
            set
            {
                _cacheSizeFormatted = value;
                SetPropertyChanged(nameof(CacheSizeFormatted));
            }
        }

        #region Commands

        public ICommand BookStoragePurgeButtonTap { get; private set; }
        public ICommand CachePurgeButtonTap { get; private set; }

        #endregion

        #region Events

        public event Action? OnSubmitBookStoragePurge;
        public event Action? OnSubmitCachePurge;

        #endregion

        public SettingsViewModel(ISettingsPagePresenter presenter, IPageNavigation navigation)
            : base(navigation)
        {
            _presenter = presenter;

            // A backdrop tap closes the dialog without purging; the stored-book purge event is
            // raised only from the Yes button.
            BookStoragePurgeButtonTap = new Command(() =>
                this.ShowOverlayDialog(
                    Normevia.Resources.Strings.SettingsViewPurgeDialogTitle,
                    Normevia.Resources.Strings.SettingsViewPurgeBooksDialogMessage,
                    dismissOnTap: true,
                    true,
                    positiveLabel: Normevia.Resources.Strings.CommonYes,
                    negativeLabel: null,
                    onPositive: () =>
                        OnSubmitBookStoragePurge?.Invoke()
                    ,
                    onNegative: null,
                    onDismiss: null
                )
            );

            // Same confirmation flow for the cache, raising OnSubmitCachePurge only on Yes.
            CachePurgeButtonTap = new Command(() =>
                this.ShowOverlayDialog(
                    Strings.SettingsViewPurgeDialogTitle,
                    Strings.SettingsViewPurgeCacheDialogMessage,
                    dismissOnTap: true,
                    true,
                    positiveLabel: Normevia.Resources.Strings.CommonYes,
                    negativeLabel: null,
                    onPositive: () =>
                        OnSubmitCachePurge?.Invoke()
                    ,
                    onNegative: null,
                    onDismiss: null
                )
            );
        }

        public override void Initialize()
        {
            _presenter.Initialize(this, _navigation);
        }

        public void SetBookStorageSizeFormatted(string? value)
        {
            this.BookStorageSizeFormatted = value;
        }

        public void SetCacheSizeFormatted(string? value)
        {
            this.CacheSizeFormatted = value;
        }

        public void SetFormEnabled(bool value)
        {
            this.IsFormEnabled = value;
        }

        public void SetProgressVisible(bool value)
        {
            IsProgressVisible = value;
        }

        /// <summary>
        /// Disposes the presenter before base disposal; the null-conditional call tolerates a
        /// missing presenter.
        /// </summary>
        public override void Dispose()
        {
            _presenter?.Dispose();
            base.Dispose();
        }
    }
}
