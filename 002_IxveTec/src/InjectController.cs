/*
 * Registers the application's interfaces and their implementations in the shared TinyIoC
 * container, and later disposes the long-lived ones. A single InjectController is obtained through
 * GetInstance. Initialize writes into TinyIoCContainer.Current, and Dispose resolves from that
 * same container, so Dispose only finds what Initialize or its callbacks registered. Optional
 * callbacks let the caller act on the container before registration, after it (even on failure),
 * and on an exception. Most registrations keep TinyIoC's default shared lifetime, while content
 * storage, content servers, text search and page presenters are created anew on each resolve.
 */
using System;

using TinyIoC;
using IxveTec.Repositories;
using IxveTec.Repositories.Impl;
using IxveTec.Providers;
using IxveTec.Handlers;
using IxveTec.Services.Background;
using IxveTec.Services.Books;
using IxveTec.Services.Server;
using IxveTec.Services.Server.Impl.EmbedIO;
using IxveTec.Services.Books.Impl;
using IxveTec.Services.Events;
using IxveTec.Services.Events.Impl;
using IxveTec.Presenters.StartPage;
using IxveTec.Presenters.StartPage.Impl;
using IxveTec.Services.Compression;
using IxveTec.Services.Compression.Impl;
using IxveTec.Presenters.Reader;
using IxveTec.Presenters.Reader.Impl;
using IxveTec.Services.Platform;
using IxveTec.Services.Indexers;
using IxveTec.Services.Indexers.Impl;
using IxveTec.Database.Impl;
using IxveTec.Database;
using IxveTec.Web;
using IxveTec.Services.Network;
using IxveTec.Services.Network.Impl;
using IxveTec.Providers.Database;
using IxveTec.Presenters.LoginPage;
using IxveTec.Presenters.LoginPage.Impl;
using IxveTec.Presenters.UserRegistrationPage;
using IxveTec.Presenters.UserRegistrationPage.Impl;
using IxveTec.Presenters.UserProfilePage;
using IxveTec.Presenters.UserProfilePage.Impl;
using IxveTec.Presenters.BookList;
using IxveTec.Presenters.BookList.Impl;
using IxveTec.Services.Tracking;
using IxveTec.Services.Tracking.Impl;
using IxveTec.Presenters.WelcomePage;
using IxveTec.Presenters.WelcomePage.Impl;
using IxveTec.Presenters.BookmarksListPage;
using IxveTec.Presenters.BookmarksListPage.Impl;
using IxveTec.Presenters.DiaryPage;
using IxveTec.Presenters.DiaryPage.Impl;
using IxveTec.Services.System;
using IxveTec.Services.System.Impl;
using IxveTec.Services.Utils;
using IxveTec.Storages;
using IxveTec.Storages.Impl;
using IxveTec.Presenters.CodeActivationPage;
using IxveTec.Presenters.CodeActivationPage.Impl;
using IxveTec.Presenters.SettingsPage;
using IxveTec.Presenters.SettingsPage.Impl;

namespace IxveTec
{
    /// <summary>
    /// Класс инициализирует отображения таблицы контейнера  dependency injection. 
    /// </summary>
    public class InjectController : IDisposable
    {
        /// <summary>
        /// Kept for the rest of the process once GetInstance creates it; the constructor is
        /// private, so GetInstance is the only way to obtain a controller.
        /// </summary>
        private static InjectController instance;
        
        /// <summary>
        /// Конструктор
        /// </summary>
        private InjectController()
        {
        }
        /// <summary>
        /// Инициализация Контейнера
        /// </summary>
        /// <param name="OnBeforeInitialization">вызывается перед инициализацией</param>
        /// <param name="OnAfterInitialization">Вызывается после инициализации</param>
        /// <param name="OnInitializationError">Вызывается при ошибке инициализации</param>
        public void Initialize(Action<TinyIoCContainer> OnBeforeInitialization, Action<TinyIoCContainer> OnAfterInitialization, Action<Exception> OnInitializationError)
        {
            // Declared outside the try so the finally block can pass it to OnAfterInitialization;
            // it is still null there if reading Current throws.
            TinyIoCContainer container = null;
            try
            {
                // Current is the process-wide static container, so every registration below is
                // global and visible to later Resolve calls anywhere.
                container = TinyIoCContainer.Current;

                // Runs before any registration, so the caller can register extra types or inspect
                // the container first; a registration made here for one of the interfaces below is
                // replaced by the later Register call.
                OnBeforeInitialization?.Invoke(container);

                // Interface-to-type registrations with no lifetime call use TinyIoC's default: one
                // shared instance, created on first resolve, with its constructor parameters
                // filled from the container.
                container.Register<ILog, MemoryLog>();

                container.Register<ISessionValuesRepository, SessionValuesRepositoryImpl>();

                // Lets classes take an IResolver constructor parameter and resolve further types
                // through it.
                container.Register<IResolver, TinyIoCResolver>();

                container.Register<ITrackingService, DefaultTrackingService>();
                // The order of these calls does not matter for dependencies, because TinyIoC looks
                // up constructor parameters at resolve time, not at registration.
                container.Register<IAppDatabaseProvider, AppDatabaseSqliteProvider>();     
                container.Register<IAppBookStorageIndexDatabaseProvider, AppBookStorageIndexDatabaseSqliteProvider>();
                container.Register<IContentCacheIndexDatabaseProvider, ContentCacheIndexDatabaseSqliteProvider>();

                // MoodleWebApi, registered below, receives this provider through its constructor.
                container.Register<IWebDataProvider, GenericWebDataProvider>();

                container.Register<ICompressionFactory, CompressionFactoryImpl>();
                container.Register<IBookIndexRepository, BookIndexDatabaseRepository>();
                container.Register<IContentCacheIndexRepository, ContentCacheIndexDatabaseRepository>();


                container.Register<IBookListRepository, BookListRepositoryImpl>();
                container.Register<IBriefcaseRepository, BriefcaseDatabaseRepository>();
                container.Register<IBookmarksRepository, BookmarksDatabaseRepositoryImpl>();

                container.Register<IWebApi, NormeviaWebServiceApi>();
                container.Register<IWebApiMoodle, MoodleWebApi>();
                container.Register<IAppDatabase, SqliteAppDatabase>();
                container.Register<IAccountManager, AccountManager>();
                container.Register<IDataRequestHandler, AppDataRequestHandler>();

                container.Register<IDiaryRepository, DiaryRepositoryImpl>();
                container.Register<IFileSystemStorage, FileSystemStorage>();
                container.Register<IContentMemoryCacheStorage, ContentMemoryCacheStorageImpl>();
                container.Register<IContentFSCacheStorage, ContentFSCacheStorageImpl>();

                container.Register<IBookFileRepository, BookFileRepositoryImpl>();

                container.Register<IContentProviderResolver, ContentProviderResolver>();

                container.Register<IBookLoaderFactory, BookLoaderFactoryImpl>();

                container.Register<IBookDownloader, BookDownloader>();

                container.Register<IBookStorage, BookStorage>();              
                container.Register<ICourseLicenseProvider, CourseLicenseProvider>();
                container.Register<IContentReaderHandler, ContentReaderHandler>();
                container.Register<IStatisticsHandler, StatisticsHandler>();

                container.Register<IBookStorageIndexer, BookStorageIndexer>();
                container.Register<IBookCoversIndexer, BookCoversIndexer>();
                container.Register<IFileDownloader, FileDownloaderImpl>();

                // AsMultiInstance gives every Resolve, and every constructor that depends on this
                // interface, a new object instead of a shared one; the same holds for the content
                // server and text search lines that follow.
                container.Register<IBookContentDataStorage, BookContentDataStorageImpl>().AsMultiInstance();

                container.Register<IContentServer, BaseEmbedIOContentServer>().AsMultiInstance();  

                
                container.Register<IBookTextSearchService, BookTextSearchServiceImpl>().AsMultiInstance();

                // Explicitly singleton, so all resolvers share one aggregator. The two background
                // handlers registered next are singletons too, which lets Dispose reach the same
                // instances that were running.
                container.Register<IMessagesAggregator, MessagesAggregatorImpl>().AsSingleton();

                //background service for book downloader task
                container.Register<BookDownloaderBackgroundServiceHandler, DefaultBookDownloaderServiceHandler>().AsSingleton();
           
                //background service for book indexer task
                container.Register<BookIndexerBackgroundServiceHandler, DefaultBookIndexerServiceHandler>().AsSingleton();


                // presenters
                container.Register<IStartPagePresenter, StartPagePresenterImpl>().AsMultiInstance();
                // Presenters are multi-instance, so every page that resolves one gets a fresh
                // presenter with no state left from an earlier page.
                container.Register<IWelcomePagePresenter, WelcomePagePresenterImpl>().AsMultiInstance();
                container.Register<IContentReaderPresenter, ContentReaderPresenterImpl>().AsMultiInstance();
                container.Register<ILoginPagePresenter, LoginPagePresenterImpl>().AsMultiInstance();
                container.Register<IUserRegistrationPagePresenter, UserRegistrationPagePresenterImpl>().AsMultiInstance();
                container.Register<IUserProfilePagePresenter, UserProfilePagePresenterImpl>().AsMultiInstance();
                container.Register<IBookshelfPagePresenter, BookshelfPagePresenterImpl>().AsMultiInstance();
                container.Register<IBriefcasePagePresenter, BriefcasePagePresenterImpl>().AsMultiInstance();
                container.Register<IBookmarksListPagePresenter, BookmarksListPagePresenterImpl>().AsMultiInstance();
                container.Register<IDiaryPagePresenter, DiaryPagePresenterImpl>().AsMultiInstance();
                container.Register<ICodeActivationPagePresenter, CodeActivationPagePresenterImpl>().AsMultiInstance();
                container.Register<ISettingsPagePresenter, SettingsPagePresenterImpl>().AsMultiInstance();
            }
            catch (Exception ex)
            {
                // The error callback runs first, then the exception is rethrown unchanged to the
                // caller.
                OnInitializationError?.Invoke(ex);
                throw;
            }
            finally
            {
                // Runs on success and on failure alike, after the error callback; on failure the
                // container may be only partly filled, or null if reading Current threw.
                OnAfterInitialization?.Invoke(container);
            }
        }
        /// <summary>
        /// Инициализация контейнера с действиями до и после инициализации
        /// </summary>
        /// <param name="OnBeforeInitialization">вызывается перед инициализацией</param>
        /// <param name="OnAfterInitialization">Вызывается после инициализации</param>
        public void Initialize(Action<TinyIoCContainer> OnBeforeInitialization, Action<TinyIoCContainer> OnAfterInitialization)
        {
            // A null error callback means exceptions are only rethrown; the null-conditional
            // invocations skip any callback that is missing.
            Initialize(OnBeforeInitialization, OnAfterInitialization, null);
        }
        /// <summary>
        /// Метод выполняет инициализацию контейнера без вызова каких либо действий до и после инициализации
        /// </summary>
        public void Initialize()
        {
             Initialize(null, null, null);
        }
        /// <summary>
        /// Освобождение ресурсов библиотеки
        /// </summary>
        public void Dispose()
        {
            // Any exception stops the remaining disposals; it is only written to the console with
            // the class name and is not rethrown.
            try
            {
                TinyIoCContainer container = TinyIoCContainer.Current;
                // Background handlers are disposed first, then the repositories, then the
                // executor. Because these are singletons, Resolve returns the shared instance, or
                // creates one just to dispose it if none existed yet.
                container.Resolve<BookDownloaderBackgroundServiceHandler>().Dispose();
                container.Resolve<BookIndexerBackgroundServiceHandler>().Dispose();

                container.Resolve<IBookIndexRepository>().Dispose();
                container.Resolve<IContentCacheIndexRepository>().Dispose();
                container.Resolve<ISessionValuesRepository>().Dispose();

                // Initialize itself does not register IExecutor, so this resolve depends on a
                // registration made elsewhere, for example in OnBeforeInitialization; otherwise it
                // throws and the catch below handles it.
                container.Resolve<IExecutor>().Dispose();
            }
            catch(Exception ex)
            {
                Console.WriteLine("{0}: {1}", this.GetType().Name, ex.Message);
            }

            
        }

        /// <summary>
        /// Получить реальзованный экземпляр контроллера
        /// </summary>
        public static InjectController GetInstance()
        {
            // Creates the controller on the first call and returns the same object on every later
            // call.
            return instance ?? (instance = new InjectController());
        }
    }
}
