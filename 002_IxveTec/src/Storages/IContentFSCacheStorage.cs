using IxveTec.Providers;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace IxveTec.Storages
{
    /// <summary>
    /// Предоставляет доступ к хранилищу данных контента в файловой системе
    /// </summary>
    public interface IContentFSCacheStorage
    {
        /// <summary>
        /// Отдает все ключи, чего либо, записанные в кэш по заданному курсу
        /// </summary>
        /// <param name="courseId"></param>
        List<string> GetCourseCachedItemsKeys(string courseId);
        /// <summary>
        /// Отдает размер свободного места в кэше, вычисленный на момент вызова
        /// </summary>
        /// <returns></returns>
        long GetSorageFreeSpace();
        /// <summary>
        /// Отдает количество байт, занятых в кэше
        /// </summary>
        /// <returns></returns>
        Task<long> GetCacheDataSizeAsync();
        /// <summary>
        /// Подготавливает кэш контента для очередной записи, удаляя необходимое количество файлов
        /// </summary>
        /// <param name="requestedSize"></param>
        Task PrepareCacheSpaceAsync(long requestedSize);
        /// <summary>
        /// Отдает запись о файле в кэщше. Если файла не существует, отдает null.
        /// </summary>
        /// <param name="courseId"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        Task<FileSystemStorageItem> FindFileItemByKeyAsync(string courseId, string key);
        /// <summary>
        /// Удаляет содержимое, указанное в отдельной записи в кэше по ключу
        /// </summary>
        /// <param name="courseId"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        Task RemoveItemByKeyAsync(string courseId, string key);
        /// <summary>
        /// Сообщает о том, что запись с заданным ключом существует
        /// </summary>
        /// <param name="courseId"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        Task<bool> IsItemExistsAsync(string courseId, string key);
        /// <summary>
        /// Создает запись в кэше на основе потока, создание производится асинхронно
        /// </summary>
        /// <param name="inputStream"></param>
        /// <param name="courseId"></param>
        /// <param name="key"></param>
        /// <param name="token"></param>
        /// <param name="onProgress"></param>
        Task CreateItemFromStreamAsync(Stream inputStream, string courseId, string key, CancellationToken token, System.Action<long> onProgress);
        /// <summary>
        /// Отдает поток содержимого записи по ключам. В случае, если запись не существует отдает null
        /// </summary>
        /// <param name="courseId"></param>
        /// <param name="key"></param>
        Task<Stream> GetItemStreamAsync(string courseId, string key);
        /// <summary>
        /// Удаляет все записи в кэше
        /// </summary>
        Task RemoveAllAsync();
        /// <summary>
        /// Удаляет все записи по указанному курсу в кэше
        /// </summary>
        /// <param name="courseId"></param>
        Task RemoveAllByCourseIdAsync(string courseId);
    }
}
