/*
 * Book indexing states: idle, the web and storage item and cover passes, and finished.
 */
namespace IxveTec.Services.Indexers
{
    public enum BooksIndexationServiceStates
    {
        idle,
        indexWebItems,
        indexWebItemsCovers,
        indexStorageItems,
        indexStorageItemsCovers,
        finished
    }
}
