/*
 * Names the two book lists, briefcase and bookshelf, with fixed integer values 0 and 1.
 */
namespace IxveTec
{
    public enum BookListType
    {
        briefcase = 0
        ,bookshelf = 1
    }
}
