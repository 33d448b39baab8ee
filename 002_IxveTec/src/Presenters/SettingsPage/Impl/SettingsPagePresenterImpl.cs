/*
 * Runs the settings page: it shows the formatted size of book storage and of temporary caches, and
 * purges the caches on request. Each time the view is shown, sizes are computed on the thread pool
 * and then pushed to the view on the main thread. A cache purge marks the presenter busy, which
 * disables the form and shows progress. When the purge use case completes, the sizes are
 * recomputed and the form is enabled again. Initialize must run before any view event; Dispose
 * unsubscribes the handlers and disposes the purge use case.
 */
using System;
using System.Threading.Tasks;
using IxveTec.Views.SettingsPage;
using IxveTec.Presenters.Navigation;
using IxveTec.Providers;
using IxveTec.Services.Platform;
using IxveTec.Interactors.Settings;
using IxveTec.Utils;

namespace IxveTec.Presenters.SettingsPage.Impl
{
    public class SettingsPagePresenterImpl : ISettingsPagePresenter, IDisposable
    {
        ISettingsPageView? _view;
        IPageNavigation? _navigation;
        IExecutor _executor;

        ILog _log;
        IFileSystemStorage _fsStorage;

        PurgeTempCacheUseCase _purgeUseCase;

        /// <summary>
        /// Drives two view states at once: the form is enabled exactly when this is false, and
        /// progress is visible exactly when it is true.
        /// </summary>
        bool _isBusy;

        string _bookStorageSizeFormatted;
        string _cacheSizeFormatted;


        /// <summary>
        /// Pushes the cached strings and the busy flag to the view on the main thread. The null
        /// check skips the update if Dispose has already cleared the view.
        /// </summary>
        void SetViewState()
        {
            _executor.InvokeInMainThread(() =>
            {
                if (_view == null) { return; }
                _view.SetBookStorageSizeFormatted(_bookStorageSizeFormatted);
                _view.SetCacheSizeFormatted(_cacheSizeFormatted);
                _view.SetFormEnabled(_isBusy == false);
                _view.SetProgressVisible(_isBusy);
            });
        }


        /// <summary>
        /// Only refreshes the two formatted strings; the caller must call SetViewState afterwards
        /// for the view to change. The "cache" figure is the sum of the covers section and the
        /// temp-content section, while book storage is counted on its own.
        /// </summary>
        Task RefreshCachesSize()
        {
            return Task.Run(() =>
            {
                var bookStoragePath = _fsStorage.GetSectionPath(FileSystemCacheSection.bookStorage, "");
                var bookCoversPath = _fsStorage.GetSectionPath(FileSystemCacheSection.bookCovers, "");

                var bookStorageSizeLength = _fsStorage.GetSectionTotalSize(FileSystemCacheSection.bookStorage, "");
                var tempCacheSizeLength = _fsStorage.GetSectionTotalSize(FileSystemCacheSection.bookCovers, "")
                    + _fsStorage.GetSectionTotalSize(FileSystemCacheSection.tempContent, "");

                _bookStorageSizeFormatted = TextFormatHelper.FormatBytesLength(bookStorageSizeLength);
                _cacheSizeFormatted = TextFormatHelper.FormatBytesLength(tempCacheSizeLength);
            });
        }


        public SettingsPagePresenterImpl(
            IExecutor executor,
            ILog log,
            IFileSystemStorage fileSystemStorage,
            PurgeTempCacheUseCase purgeUseCase)
        {
            _executor = executor;
            _log = log;
            _fsStorage = fileSystemStorage;
            _purgeUseCase = purgeUseCase;
        }


        public ISettingsPagePresenter Initialize(ISettingsPageView view, IPageNavigation navigation)
        {
            _view = view;
            _navigation = navigation;

            _view.OnViewHide += OnViewHide;
            _view.OnViewShow += OnViewShow;

            _view.OnSubmitBookStoragePurge += OnSubmitBookStoragePurge;
            _view.OnSubmitCachePurge += OnSubmitCachePurge;

            return this;
        }


        /// <summary>
        /// The busy state is pushed before the purge starts so the form is disabled during it. On
        /// completion, the flag is cleared before sizes are recomputed, so the final SetViewState
        /// both shows the new sizes and re-enables the form.
        /// </summary>
        void OnSubmitCachePurge()
        {
            _isBusy = true;
            _executor.InvokeInMainThread(SetViewState);
            _purgeUseCase.Execute(null,
            onComplete: async () =>
            {
                _isBusy = false;
                await RefreshCachesSize();
                _executor.InvokeInMainThread(() =>
                {
                    SetViewState();
                });
            });
        }


        void OnSubmitBookStoragePurge()
        {

        }


        /// <summary>
        /// Handled through TaskHelper.HandleCompletion rather than awaited, because event handlers
        /// return void.
        /// </summary>
        void OnViewShow()
        {
            TaskHelper.HandleCompletion(Task.Run(async () =>
            {
                await RefreshCachesSize();
                SetViewState();
            }));
        }


        void OnViewHide()
        {

        }


        /// <summary>
        /// Must follow Initialize, because _view is dereferenced here without a null check.
        /// </summary>
        public void Dispose()
        {
            _view.OnViewHide -= OnViewHide;
            _view.OnViewShow -= OnViewShow;

            _view.OnSubmitBookStoragePurge -= OnSubmitBookStoragePurge;
            _view.OnSubmitCachePurge -= OnSubmitCachePurge;

            _view = null;
            _navigation = null;

            _purgeUseCase.Dispose();
        }
    }
}
