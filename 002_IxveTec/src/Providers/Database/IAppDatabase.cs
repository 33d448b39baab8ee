/*
 * Stores objects in two ways. Single models are read and removed by type argument alone.
 * Collection entries, stored with or without an entryId, are read back wrapped in
 * DatabaseCollectionItem<T>.
 */
using System.Collections.Generic;

namespace IxveTec.Providers.Database
{
    public interface IAppDatabase
    {
        void StoreDataModel(object data);
        T GetDataModel<T>() where T : class;
        void RemoveDataModel<T>() where T : class;
        void StoreDataToCollection(string entryId, object data);
        void StoreDataToCollection(object data);
        List<DatabaseCollectionItem<T>> GetDataFromCollection<T>() where T : class;
        void RemoveEntryFromCollection(string entryId);
    }
}
