/*
 * Sets up the app's dependency-injection container. The constructor gets an InjectController and
 * hands it two virtual callbacks that fill a TinyIoC container with configuration, graphics,
 * navigation, platform, storage, tracking and background services, plus the view models.
 * Subclasses change what is registered by overriding those callbacks, and Dispose releases the
 * controller.
 */
using IxveTec;
using IxveTec.Configuration;
using IxveTec.Presenters.Navigation;
using IxveTec.Services.Background;
using IxveTec.Services.Graphics;
using IxveTec.Services.Tracking;
using IxveTec.Storages;
using Normevia.Configuration;
using Normevia.Presenters.Navigation.Impl;
using Normevia.Services.Background.Impl;
using Normevia.Services.Graphics.Impl;
using Normevia.Services.Platform;
using Normevia.Services.Platform.Impl;
using Normevia.Services.Tracking.Impl;
using Normevia.ViewModels;
using System;
using TinyIoC;
using DevicePlatform = Normevia.Services.Platform.Impl.DevicePlatform;

namespace Normevia
{
    public abstract class BaseAppInitializer:IDisposable
    {
        /// <summary>
        /// Controller fetched once in the constructor and kept only so Dispose can release it.
        /// </summary>
        private InjectController InjectController;
        public BaseAppInitializer()
        {
            InjectController = InjectController.GetInstance();
            // The controller decides when each callback runs; this class only supplies them.
            InjectController.Initialize(OnBeforeInitialization, OnAfterInitialization);
        }
        /// <summary>
        /// Overrides that still want the configuration and graphics services should call this base
        /// version.
        /// </summary>
        protected virtual void OnBeforeInitialization(TinyIoCContainer container)
        {
            container.Register<IAppConfiguration, AppConfiguration>();
            container.Register<IGraphicsService, GraphicsService>();
        }
        /// <summary>
        /// Each service here is marked AsSingleton, so the container hands every consumer the same
        /// instance.
        /// </summary>
        protected virtual void OnAfterInitialization(TinyIoCContainer container)
        {
            container.Register<IPageNavigation, AppPageNavigation>().AsSingleton();
            container.Register<IDevicePlatform, DevicePlatform>().AsSingleton();
            // The storage implementation is named with its full namespace here, unlike the other
            // registrations.
            container.Register<IBookAdditionContentStorage, IxveTec.Storages.Impl.XFAdditionContentStorageImpl>().AsSingleton();
            container.Register<ITrackingService, AppCenterTrackingService>().AsSingleton();
            container.Register<BookIndexerBackgroundServiceHandler, IndexerService>().AsSingleton();
            container.Register<BookDownloaderBackgroundServiceHandler, BookDownloaderService>().AsSingleton();
            // The view models are registered as their own concrete types, with no lifetime call,
            // unlike the services above.
            container.Register<StartViewModel>();
            container.Register<WelcomeViewModel>();
            container.Register<LoginViewModel>();
            container.Register<UserRegistrationViewModel>();
            container.Register<ReaderViewModel>();
            container.Register<BriefcaseViewModel>();
            container.Register<BookshelfViewModel>();
            container.Register<BookmarksListViewModel>();
            container.Register<DiaryViewModel>();
            container.Register<CodeActivationViewModel>();
            container.Register<UserProfileViewModel>();
            container.Register<AboutAppViewModel>();
            container.Register<SettingsViewModel>();

        }

        /// <summary>
        /// The null-conditional call makes Dispose do nothing if the controller was never set.
        /// </summary>
        public void Dispose()
        {
            this.InjectController?.Dispose();
        }
    }
}
