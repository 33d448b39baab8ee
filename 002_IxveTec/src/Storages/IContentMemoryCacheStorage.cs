using System;
using System.IO;
using System.Threading.Tasks;

namespace IxveTec.Storages
{
    public interface IContentMemoryCacheStorage: IDisposable
    {
        /// <summary>
        /// Создает документ в кэше и возвращает поток, в который можно записать содержимое. по окончании записи поток можно закрыть.
        /// </summary>
        /// <param name="courseId"></param>
        /// <param name="key"></param>
        Stream CreateItem(string courseId, string key);
        /// <summary>
        /// Создает запись через MemoryStream. Часто этот метод более предпочтителен, нежели запись через поток, потому как
        /// позволяет запись без проблем с защитой потока.
        /// </summary>
        /// <param name="courseId"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        Task CreateItemFromMemoryStreamAsync(MemoryStream inputStream, string courseId, string key);
        /// <summary>
        /// Отдает true, если запись с таким ключом существует в кэше
        /// </summary>
        /// <param name="courseId"></param>
        /// <param name="key"></param>
        Task<bool> IsItemExistsAsync(string courseId, string key);
        /// <summary>
        /// Отдает размер данных по заказанной записи в байтах. -1 если такая запись не найдена.
        /// </summary>
        /// <param name="courseId"></param>
        /// <param name="key"></param>
        Task<long> GetItemSizeAsync(string courseId, string key);
        /// <summary>
        /// Возвращает поток для чтения данных конкретной записи. Если записи нет - вернет null.
        /// </summary>
        /// <param name="courseId"></param>
        /// <param name="key"></param>
        Task<Stream> GetItemStreamAsync(string courseId, string key);
        /// <summary>
        /// Возвращает массив двоичных данных по заказанной записи.
        /// </summary>
        /// <param name="courseId"></param>
        /// <param name="key"></param>
        Task<byte[]> GetItemBytesAsync(string courseId, string key);
    }
}
