using System.IO;
using System.Threading.Tasks;

namespace IxveTec.Storages
{
    /// <summary>
    /// Базовые возможности извлечения двоичных данных из заданного хранилища. Хранилища 
    /// определяются производными интерфейсами, содержащими соответствующие методы хранилищ,
    /// логично, как то создание записей и т.п.
    /// </summary>
    public interface IBinaryDataStorage
    {
        Task<bool> IsItemExistsAsync(string key);
        Task<long> GetItemSizeAsync(string key);
        Task<Stream> GetItemStreamAsync(string key);
        Task<byte[]> GetItemBytesAsync(string key);
    }
}
