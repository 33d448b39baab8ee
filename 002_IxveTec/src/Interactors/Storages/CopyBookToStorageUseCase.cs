using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using IxveTec.Configuration;
using IxveTec.Providers;

namespace IxveTec.Interactors.Storages
{
    /// <summary>
    /// Перенос электронного издания из любого источника в ХРАНИЛИЩЕ БИБЛИОТЕКИ
    /// <para>Код книги НЕ ЭКСТРАКТИРУЕТСЯ</para>
    /// </summary>
    public class CopyBookToStorageUseCase : BaseUseCase<CopyBookToStorageUseCase.Result, string[]>
    {
        /// <summary>
        /// Объект класса <see cref="ILog"/>, который обеспечивает логирование
        /// </summary>
        private ILog Log;

        private IAppConfiguration AppConfig;

        private IFileSystemStorage FileSystemStorage;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="log">Объект класса <see cref="ILog"/>, который обеспечивает логирование</param>
        /// <param name="appConfiguration">Объект класса <see cref="IAppConfiguration"/>, который обеспечивает конфигурацию приложения</param>
        /// <param name="fileSystemStorage">Объект класса <see cref="IFileSystemStorage"/>, который обеспечивает файловое хранилище</param>
        public CopyBookToStorageUseCase(ILog log, IAppConfiguration appConfiguration, IFileSystemStorage fileSystemStorage) : base()
        {
            Log = log;
            AppConfig = appConfiguration;
            FileSystemStorage = fileSystemStorage;
        }

        /// <summary>
        /// Выполняет перенос файла из любого ХРАНИЛИЩЕ в ХРАНИЛИЩЕ БИБЛИОТЕКИ
        /// после переноса - вызывается событие <see cref="BaseUseCase{TResult, TParams}.onNext"/>, 
        /// которое возвращает объект класса <see cref="Result"/> с результатом выполнения задачи.
        /// </summary>
        /// <param name="param">Коллекция путей файлов</param>
        /// <returns>Объект Observable <see cref="Result"/></returns>
        protected override IObservable<Result> BuildObservable(string[] param)
        {
            return Observable.Create<Result>((observer, token) =>
            {
                Task task = Task.Run(() =>
                {
                    try
                    {
                        long total = 0;
                        long current = 0;

                        // Получаем общий размер для расчета процента
                        foreach (var fPath in param)
                        {
                            var fileInfo = new System.IO.FileInfo(fPath);
                            total += fileInfo.Length;
                        }

                        // Переносим
                        foreach (var fPath in param)
                        {
                            using (var srcFileStream = System.IO.File.Open(fPath,
                                System.IO.FileMode.Open,
                                System.IO.FileAccess.Read,
                                System.IO.FileShare.Read))
                            {
                                using (var destFileStream = System.IO.File.Open(FileSystemStorage.CreateStorageItem(System.IO.Path.GetFileName(fPath), FileSystemCacheSection.bookStorage).FullName,
                                    System.IO.FileMode.Create,
                                    System.IO.FileAccess.Write,
                                    System.IO.FileShare.ReadWrite))
                                {
                                    int read = 0;
                                    var buffer = new byte[4096];

                                    do
                                    {
                                        token.ThrowIfCancellationRequested();

                                        read = srcFileStream.Read(buffer, 0, buffer.Length);

                                        token.ThrowIfCancellationRequested();

                                        destFileStream.Write(buffer, 0, read);
                                        current += read;

                                        // Выдаем данные о процессе в приложение
                                        observer.OnNext(new Result(total: total, current: current));

                                    } while (read > 0);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.Error($"{this.GetType().Name} {ex.Message}");

                        observer.OnError(ex);
                    }
                    finally
                    {
                        observer.OnCompleted();
                    }
                });

                return task;
            });
        }

        public class Result
        {
            /// <summary>
            /// Общий размер всех файлов
            /// </summary>
            public long Total { get; private set; }

            /// <summary>
            /// Текущий размер обработанных данных
            /// </summary>
            public long Current { get; private set; }

            /// <summary>
            /// Конструктор
            /// </summary>
            /// <param name="total">Общий размер книги</param>
            /// <param name="current">Обработанный размер данных</param>
            public Result(long total, long current)
            {
                Total = total;
                Current = current;
            }
        }
    }
}
