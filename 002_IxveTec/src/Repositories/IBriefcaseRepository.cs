/*
 * Reads, adds, sets and removes BriefcaseTable rows; single rows are looked up and removed by an
 * int id.
 */
using IxveTec.Models.Database.AppDatabase;
using System.Collections.Generic;

namespace IxveTec.Repositories
{
    public interface IBriefcaseRepository
    {
        List<BriefcaseTable> GetAll();
        BriefcaseTable FindById(int id);
        void Add(BriefcaseTable item);
        void AddRange(List<BriefcaseTable> list); 
        void Set(BriefcaseTable item);
        void RemoveById(int id);
        void RemoveAll();
    }
}
