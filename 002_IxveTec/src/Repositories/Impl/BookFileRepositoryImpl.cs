using System.Linq;
using IxveTec.Configuration;
using IxveTec.Providers;

namespace IxveTec.Repositories.Impl
{
    /// <summary>
    /// Содержит свойства и методы, реализующие ф-ки репозитория для файла книги
    /// </summary>
    public class BookFileRepositoryImpl : IBookFileRepository
    {
        /// <summary>
        /// Экземпляр конфигурации
        /// </summary>
        private IAppConfiguration AppConfig;

        /// <summary>
        /// Экземпляр провайдера доступа к файловой системе
        /// </summary>
        private IFileSystemStorage FileSystemStorage;

        /// <summary>
        /// Экземпляр репозитория книжного кэша
        /// </summary>
        private IBookIndexRepository BookIndexRepository;

        /// <summary>
        /// Конструктор класса
        /// </summary>
        /// <param name="appConfig">Экземпляр конфигурации</param>
        /// <param name="fileSystemStorage">Экземпляр провайдера файловой системы</param>
        /// <param name="bookIndexRepository">Экземпляр репозитория индекса книжного кэша</param>
        public BookFileRepositoryImpl(IAppConfiguration appConfig, IFileSystemStorage fileSystemStorage, IBookIndexRepository bookIndexRepository)
        {
            this.AppConfig = appConfig;
            this.FileSystemStorage = fileSystemStorage;
            this.BookIndexRepository = bookIndexRepository;
        }

        /// <summary>
        /// Возвращает пользовательский файл книги по её идентификатору
        /// </summary>
        /// <param name="courseId">Идентификатор курса</param>
        /// <returns>Экземпляр элемента файловой системы или null</returns>
        public FileSystemStorageItem FindById(string courseId)
        {
            var item = this.BookIndexRepository
                .GetAllByItemSource(BookIndexRepositoryItemSourceEnum.fileSystem).Where(x => x.CourseId == courseId).FirstOrDefault();
            if (item == null) { return null; }
            return this.FileSystemStorage.FindStorageItemByFullName(
                item.BookFileName,
                FileSystemCacheSection.bookStorage
                );
        }
    }
}
