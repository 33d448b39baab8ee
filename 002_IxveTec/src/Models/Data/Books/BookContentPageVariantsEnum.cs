namespace IxveTec.Models.Data.Books
{
    /// <summary>
    /// Представляет вариант страницы, для которой выполняется запрос
    /// </summary>
    public enum BookContentPageVariantsEnum
    {
        /// <summary>
        /// Страница для портретной ориентации
        /// </summary>
        portrait,
        /// <summary>
        /// Страница для ландшафтной ориентации
        /// </summary>
        landscape
    }
}
