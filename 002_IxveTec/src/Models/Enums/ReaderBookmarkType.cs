namespace IxveTec.Models.Enums
{
    public enum ReaderBookmarkType
    {
        /// <summary>
        /// Обычная закладка, создается пользователем
        /// </summary>
        defaultBookmark,
        /// <summary>
        /// Закладка создается автоматически при переходе из читалки в режим обзора,
        /// восстанавливается при открытии читалки
        /// </summary>
        autoSavedBookmark
    }
}
