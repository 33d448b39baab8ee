using System;

namespace IxveTec.Models.Data
{
    /// <summary>
    /// Дополнительные данные, связанные с отображением страницы
    /// </summary>
    public class BookExtraData
    {
        public BookExtraData()
        {
        }
        public string Name { get; set; }
        public string Author { get; set; }
        /// <summary>
        /// Курс, к которому относится публикация
        /// </summary>
        public string CourseId { get; set; }
        /// <summary>
        /// ID последней открытой страницы для данного эпуба
        /// </summary>
        public string LastPage { get; set; }
        /// <summary>
        /// Индекс последней страницы в формате epubReader
        /// </summary>
        public int LastPageIndex { get; set; }
        /// <summary>
        /// Последний сохраненный сдвиг страницы
        /// </summary>
        public int VerticallScroll { get; set; }
        /// <summary>
        /// Дата первого запуска книги
        /// </summary>
        public DateTime? FirstOpenedDate { get; set; }
        /// <summary>
        /// Дата первой активации книги
        /// </summary>
        public DateTime? ActivationTime { get; set; }
        public string EpubId { get; set; }
    }
}
