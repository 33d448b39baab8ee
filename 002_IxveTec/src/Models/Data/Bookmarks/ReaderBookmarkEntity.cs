using System;
using IxveTec.Models.Enums;

namespace IxveTec.Models.Data.Bookmarks
{
    public class ReaderBookmarkEntity
    {
        public int Id { get; set; }
        public string CourseId { get; set; }

        public string PagePath { get; set; }
        public int SpineIndex { get; set; }

        public string UserId { get; set; }

        /// <summary>
        /// Название книги
        /// </summary>
        public string BookName { get; set; }

        /// <summary>
        /// Автор книги
        /// </summary>
        public string BookAuthor { get; set; }

        /// <summary>
        /// Комментарий
        /// </summary>
        public string CommentText { get; set; }

        /// <summary>
        /// Заголовок страницы, где установлен маркер
        /// </summary>
        public string PageTitle { get; set; }

        /// <summary>
        /// Позиция вертикального скроллинга
        /// </summary>
        public int VerticalScroll { get; set; }

        public ReaderBookmarkType Type { get; set; }

        public DateTime CreatedOn { get; set; }
    }
}
