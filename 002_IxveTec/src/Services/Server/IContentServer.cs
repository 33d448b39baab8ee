using System;
using System.Threading.Tasks;

namespace IxveTec.Services.Server
{
    public interface IContentServer: IDisposable
    {
        /// <summary>
        /// Точка входа для удаленного доступа к ресурсам и к контенту. Доступность сервера можно опросить через
        /// <see cref="IsServerActive"/>
        /// <para>Отдает абсолютный адрес ендпоинта или null, если сервер не доступен</para>
        /// </summary>
        Uri Endpoint { get; }
        /// <summary>
        /// Возобновляет остановленный сервер
        /// </summary>
        Task ResumeAsync();
        /// <summary>
        /// Временно приостанавливает сервер
        /// </summary>
        Task PauseAsync();
        /// <summary>
        /// Сообщает, активен ли сервер
        /// </summary>
        bool IsServerActive { get; }
        /// <summary>
        /// Устанавливает активный .Courseid, сообщает серверу, с какой курсовой услугой он имеет дело.
        /// Управляет доступом к ресурсам и контенту.
        /// </summary>
        Task SetCourseIdAsync(string courseId);
        event Func<Uri, Uri> OnOverrideRedirect;
    }
}
