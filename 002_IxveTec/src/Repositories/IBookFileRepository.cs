/*
 * Looks up a course's stored file, as a FileSystemStorageItem, by course id.
 */
using IxveTec.Models.Data;
using IxveTec.Providers;

namespace IxveTec.Repositories
{
    public interface IBookFileRepository
    {
        FileSystemStorageItem FindById(string courseId);
    }
}
