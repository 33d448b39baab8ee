namespace IxveTec.Models.Presenters.BookList
{
    /// <summary>
    /// Значения UIListItem.ItemType
    /// </summary>
    public static class BookListItemType
    {
        public const int Book = 0;
    }
}
