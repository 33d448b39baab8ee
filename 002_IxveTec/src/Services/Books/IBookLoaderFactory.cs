/*
 * Loads a course by id into a BaseBookEntry.
 */
using IxveTec.Models.Data.Books;

namespace IxveTec.Services.Books
{
    public interface IBookLoaderFactory
    {
        BaseBookEntry Load(string courseId);
    }
}
