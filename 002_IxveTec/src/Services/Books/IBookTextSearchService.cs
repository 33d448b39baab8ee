using System;
using IxveTec.Models.Data.Books;
using IxveTec.Models.Enums;

namespace IxveTec.Services.Books
{
    /// <summary>
    /// Выполняет поиск текста по книге для указанного варианта разворота
    /// </summary>
    public interface IBookTextSearchService: IDisposable
    {
        /// <summary>
        /// Реально выполняется поиск элемента
        /// </summary>
        bool IsSearchRunning { get; }
        /// <summary>
        /// Выполняет поиск на каждой странице, в той, в которой найден искомый блок текста, возвращает индекс этой страницы
        /// </summary>
        event Action<int> OnSearchResult;
        event Action OnSearchStart;
        event Action OnSearchStop;

        /// <summary>
        /// Инициализирует сервис для работы, перед началом работы сервиса необходимо назначить обработчики событий и выполнить
        /// инициализацию
        /// </summary>
        /// <param name="book"></param>
        void Initialize(BaseBookEntry book);
        /// <summary>
        /// Останавливает, если выполняется, операцию поиска
        /// </summary>
        void Stop();
        /// <summary>
        /// Независимо выполняет начало поиска указанного фрагмента текста
        /// </summary>
        /// <param name="startIndex"></param>
        /// <param name="text"></param>
        void StartSearch(int startIndex, string text, BookContentPageVariantsEnum variant, TextSearchDirectionEnum direction);
    }
}
