namespace IxveTec.Models.Enums
{
    /// <summary>
    /// Определяет направление поиска текста
    /// </summary>
    public enum TextSearchDirectionEnum
    {
        /// <summary>
        /// Вперед с следующей страницы (например - новый поиск)
        /// </summary>
        forwardFromNext,
        /// <summary>
        /// Назад с предыдущей страницы
        /// </summary>
        backwardFromPrevious,
        /// <summary>
        /// Продолжение поиска вперед с текущей страницы
        /// </summary>
        forwardFromCurrent
    }
}
