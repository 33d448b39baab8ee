using System.Threading.Tasks;

namespace IxveTec.Storages
{
    /// <summary>
    /// Предоставляет доступ к итему из пакета контента книги.
    /// </summary>
    public interface IBookAdditionContentStorage: IBinaryDataStorage
    {
        Task<string> GetItemTextAsync(string key);
    }
}
