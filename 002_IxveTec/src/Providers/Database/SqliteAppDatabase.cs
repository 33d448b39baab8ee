/*
 * Stores objects as JSON in SQLite through two tables. ValueStorage maps a type name to one
 * serialized model. ObjectCollection holds many entries tagged with their type name. Each
 * operation takes the provider's connection and locks on that instance, so calls through this
 * class are serialized on it. Writes run in a transaction that is rolled back and rethrown on
 * failure. Keys use Type.ToString(): writes use the object's runtime type and reads use the
 * generic T, so both must be the exact same type.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using IxveTec.Database;
using IxveTec.Providers.Database.Wrappers;
using Newtonsoft.Json;
using IxveTec.Models.Data;
using IxveTec.Models.Database.BookList;
using SQLite;

namespace IxveTec.Providers.Database
{
    public class SqliteAppDatabase : IAppDatabase
    {
        IAppDatabaseProvider DbProvider;

        public SqliteAppDatabase(IAppDatabaseProvider databaseProvider)
        {
            DbProvider = databaseProvider;
        }

        private string GetStorageValue(string key)
        {
            SQLiteConnection connection = DbProvider.GetConnectionInstance();
            // The lock is on the connection instance itself, so any other code locking the same
            // instance is serialized with these calls.
            lock (connection)
            {
                var wrp = connection.Table<ValueStorageWrapper>().Where(item => item.Key == key).FirstOrDefault();
                // A missing key yields a fresh wrapper whose Value is null, which GetDataModel
                // turns into a null result.
                if (wrp == null)
                {
                    wrp = new ValueStorageWrapper();
                }

                return wrp.Value;
            }
        }


        private void SetStorageValue(string key, string value)
        {
            SQLiteConnection connection = DbProvider.GetConnectionInstance();
            lock (connection)
            {
                // This lookup decides between Insert and Update, so each key keeps at most one
                // row.
                var wrp = connection.Table<ValueStorageWrapper>().Where(item => item.Key == key).FirstOrDefault();

                try
                {
                    connection.BeginTransaction();

                    if (wrp == null)
                    {
                        wrp = new ValueStorageWrapper { Key = key, Value = value };
                        connection.Insert(wrp);
                    }
                    else
                    {
                        wrp.Value = value;
                        connection.Update(wrp);
                    }

                    connection.Commit();
                }
                catch (Exception ex)
                {
                    connection.Rollback();
                    throw ex;
                }
            }
        }

        private void RemoveStorageValue(string key)
        {
            SQLiteConnection connection = DbProvider.GetConnectionInstance();
            lock (connection)
            {
                try
                {
                    connection.BeginTransaction();
                    // Deleting a key that does not exist is a no-op but still commits.
                    var wrp = connection.Table<ValueStorageWrapper>().Where(item => item.Key == key).FirstOrDefault();
                    if (wrp != null)
                        connection.Delete(wrp);
                    connection.Commit();
                }
                catch (Exception ex)
                {
                    connection.Rollback();
                    throw ex;
                }
            }
        }

        public void StoreDataModel(object data)
        {
            string val = "";
            if (data != null)
            {
                val = JsonConvert.SerializeObject(data);
            }

            // Keyed by runtime type. A subclass instance is stored under the subclass name and is
            // not found by GetDataModel for its base type.
            SetStorageValue(data.GetType().ToString(), val);
        }


        public T GetDataModel<T>() where T : class
        {
            string value = GetStorageValue(typeof(T).ToString());

            // A missing row and an empty stored string both come back as null, with no
            // deserialization.
            if (value == null || value.Length == 0)
            {
                return null;
            }

            return JsonConvert.DeserializeObject<T>(value);
        }

        public void RemoveDataModel<T>() where T : class
        {
            RemoveStorageValue(typeof(T).ToString());
        }

        /// <summary>
        /// With an entryId, an existing row with that id is deleted and a new one inserted, in two
        /// separate transactions. The replacement gets a new CreatedOn. Without an id, a new GUID
        /// is used.
        /// </summary>
        public void StoreDataToCollection(string entryId, object data)
        {
            SQLiteConnection connection = DbProvider.GetConnectionInstance();
            lock (connection)
            {
                if (entryId != null && entryId.Length > 0) // we are trying to remove old
                {
                    try
                    {
                        var wrp = connection.Table<ObjectCollectionWrapper>().Where(x => x.Id == entryId).FirstOrDefault();
                        if (wrp != null)
                        {
                            connection.BeginTransaction();
                            connection.Delete(wrp);
                            connection.Commit();
                        }
                    }
                    catch (Exception ex)
                    {
                        connection.Rollback();
                        throw ex;
                    }
                }

                try
                {
                    connection.BeginTransaction();
                    connection.Insert(new ObjectCollectionWrapper
                    {
                        Id = (entryId == null || entryId.Length == 0) ? Guid.NewGuid().ToString() : entryId,
                        CollectionType = data.GetType().ToString(),
                        CreatedOn = DateTime.Now,
                        JsonData = JsonConvert.SerializeObject(data)
                    }) ;
                    connection.Commit();
                }
                catch (Exception ex)
                {
                    connection.Rollback();
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Always inserts a new entry with a fresh GUID and never replaces one.
        /// </summary>
        public void StoreDataToCollection(object data)
        {
            StoreDataToCollection(null, data);
        }

        public List<DatabaseCollectionItem<T>> GetDataFromCollection<T>() where T : class
        {
            SQLiteConnection connection = DbProvider.GetConnectionInstance();
            lock (connection)
            {
                string typeName = typeof(T).ToString();
                // Only rows whose CollectionType equals T's full name. If there are none, the
                // result is an empty list.
                var list = connection.Table<ObjectCollectionWrapper>().Where(x => x.CollectionType == typeName).ToList();

                if (list == null)
                {
                    return null;
                }

                // Each row's JsonData is deserialized to T, and the row's Id and CreatedOn are
                // kept for later removal or ordering.
                return list.Select(x => new DatabaseCollectionItem<T>
                {
                    Id = x.Id,
                    CreatedOn = x.CreatedOn,
                    Data = JsonConvert.DeserializeObject<T>(x.JsonData),
                }).ToList();
            }
        }



        public void RemoveEntryFromCollection(string entryId)
        {
            SQLiteConnection connection = DbProvider.GetConnectionInstance();
            lock (connection)
            {
                try
                {
                    connection.BeginTransaction();
                    // Deletes by the Id primary key, whatever collection type the entry belongs
                    // to.
                    connection.Delete<ObjectCollectionWrapper>(entryId);
                    connection.Commit();
                }
                catch (Exception ex)
                {
                    connection.Rollback();
                    throw ex;
                }
            }
        }

    }
}
