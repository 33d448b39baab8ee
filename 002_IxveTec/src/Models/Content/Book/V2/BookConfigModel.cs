using System.Collections.Generic;

namespace IxveTec.Models.Content.Book.V2
{
    public class BookConfigModel
    {
        /// <summary>
        /// Идентификатор книги
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Название книги
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Описание книги
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Информация об авторе/авторах книги
        /// </summary>
        public string Author { get; set; }

        /// <summary>
        /// Наименование файла обложки книги
        /// </summary>
        public string Cover { get; set; }

        /// <summary>
        /// Версия книги
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// Код идентификатор курса
        /// </summary>
        public string CourseId { get; set; }

        /// <summary>
        /// Тип электронной книги
        /// </summary>
        public string Type { get; set; }

        public string Index { get; set; }

        public string FormatVersion { get; set; }

        /// <summary>
        /// Дата создания даты
        /// </summary>
        public string CreatedOn { get; set; }

        /// <summary>
        /// Список элементов контента книги
        /// </summary>
        public List<MapItem> ContentMap { get; set; }

        /// <summary>
        /// Настройки лицензирования книги
        /// </summary>
        public EmbededLicense License { get; set; }

        public class MapItem
        {
            /// <summary>
            /// Идентификатор элемента контента книги
            /// </summary>
            public string ContentId { get; set; }

            /// <summary>
            /// Привязка страницы книги к содержанию книги
            /// </summary>
            public int SpineIndex { get; set; }

            /// <summary>
            /// Тип элемента контента книги
            /// </summary>
            public string ContentType { get; set; }
            
            /// <summary>
            /// Список заданий на данной странице книги
            /// </summary>
            public List<string> TasksInPage { get; set; }

            /// <summary>
            /// Список номеров страниц учебника на данной странице
            /// </summary>
            public List<string> NumberMarkersInPage { get; set; }
        }

        public class EmbededLicense
        {
            /// <summary>
            /// Книга без ограничений
            /// </summary>
            public bool IsUnlimitedLicense { get; set; }
        }
    }
}
