using System;

namespace IxveTec.Storages
{
    /// <summary>
    /// Предоставляет доступ к хранилищу архива контента курса
    /// </summary>
    public interface IBookContentDataStorage: IBinaryDataStorage,  IDisposable
    {
        /// <summary>
        /// Создает содержимое оболочки реак хранилища для загруженного курса
        /// </summary>
        /// <param name="courseId"></param>
        void Initialize(string courseId);
    }
}
