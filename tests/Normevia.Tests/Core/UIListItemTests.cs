/*
 * Checks that two list items for the same book, differing only in IsDeleteButtonVisible, are equal
 * both to a list's Equals lookup and to a set's hash code and Equals lookup.
 */
using IxveTec.Models.Presenters.BookList;

namespace Normevia.Tests.Core;

public class UIListItemTests
{
    private static UIListItem Book(bool deleteButtonVisible) => new UIListItem
    {
        BookId = "7", CourseId = "101", Name = "Книга", Author = "Автор", IsInBookStorage = true,
        ItemType = BookListItemType.Book, IsDeleteButtonVisible = deleteButtonVisible,
    };

    [Fact]
    public void TheSameBookWithItsRemoveButtonShownIsFoundInASetAsInAList()
    {
        var listed = Book(deleteButtonVisible: false);
        var shown = Book(deleteButtonVisible: true);

        Assert.Contains(shown, new List<UIListItem> { listed });
        Assert.Contains(shown, new HashSet<UIListItem> { listed });
    }
}
