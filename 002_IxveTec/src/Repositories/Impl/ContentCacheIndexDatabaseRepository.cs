/*
 * Keeps an index of cached content records in a SQLite table, using one connection that the
 * repository opens from its provider when constructed and releases in Dispose. Every read and
 * write locks that connection object, so calls from different threads run one at a time on it.
 * Writes run inside a transaction that is rolled back and rethrown on an exception, so a failing
 * batch leaves the table as it was before the call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxveTec.Database;
using IxveTec.Models.Database.Cache;

namespace IxveTec.Repositories.Impl
{
    /// <summary>
    /// Репозиторий для контент кэша
    /// </summary>
    public class ContentCacheIndexDatabaseRepository : IContentCacheIndexRepository, IDisposable
    {
        /// <summary>
        /// Экземпляр провайдера индекса контент кэша
        /// </summary>
        private IContentCacheIndexDatabaseProvider DbProvider;

        /// <summary>
        /// Экземпляр подключения к базе данных
        /// </summary>
        private SQLite.SQLiteConnection ConnectionInstance;

        public ContentCacheIndexDatabaseRepository(IContentCacheIndexDatabaseProvider databaseProvider)
        {
            this.DbProvider = databaseProvider;
            // The connection is opened once here and kept for the repository's lifetime. The same
            // instance serves as the lock object for all later calls.
            this.ConnectionInstance = this.DbProvider.GetNewConnection();
        }

        public List<CacheIndexTableModel> GetAll()
        {
            lock (this.ConnectionInstance)
            {
                // Loads the whole table into memory. An empty table gives an empty list, not null.
                return this.ConnectionInstance.Table<CacheIndexTableModel>().ToList();
            }
        }

        public CacheIndexTableModel FindById(int id)
        {
            lock (this.ConnectionInstance)
            {
                // Find looks the row up by primary key and returns null when no row has this id.
                return this.ConnectionInstance.Find<CacheIndexTableModel>(id);
            }
        }

        public void Add(CacheIndexTableModel item)
        {
            // A single insert goes through AddRange, so it gets the same transaction and rollback
            // handling as a batch.
            this.AddRange(new List<CacheIndexTableModel>() { item });
        }

        public void AddRange(List<CacheIndexTableModel> items)
        {
            lock (this.ConnectionInstance)
            {
                try
                {
                    this.ConnectionInstance.BeginTransaction();
                    // If any item in the list fails to insert, the rollback below also removes the
                    // rows from this list that were already inserted.
                    this.ConnectionInstance.InsertAll(items);
                    this.ConnectionInstance.Commit();
                }
                catch (Exception exception)
                {
                    this.ConnectionInstance.Rollback();
                    throw exception;
                }
            }
        }

        public void RemoveById(int id)
        {
            lock (this.ConnectionInstance)
            {
                try
                {
                    var removableItem = this.ConnectionInstance.Find<CacheIndexTableModel>(id);
                    // The lookup runs before the transaction starts, so an unknown id returns
                    // without opening a transaction.
                    if (removableItem == null) { return; }
                    this.ConnectionInstance.BeginTransaction();
                    this.ConnectionInstance.Delete(removableItem);
                    this.ConnectionInstance.Commit();
                }
                catch (Exception exception)
                {
                    this.ConnectionInstance.Rollback();
                    throw exception;
                }
            }
        }

        public void RemoveRange(List<CacheIndexTableModel> items)
        {
            lock (this.ConnectionInstance)
            {
                try
                {
                    this.ConnectionInstance.BeginTransaction();
                    foreach(var item in items)
                    {
                        // Each item is deleted by its primary key. All deletes in the list are
                        // committed together at the end.
                        this.ConnectionInstance.Delete(item);
                    }
                    this.ConnectionInstance.Commit();
                }
                catch (Exception exception)
                {
                    this.ConnectionInstance.Rollback();
                    throw exception;
                }
            }
        }

        public void RemoveAll()
        {
            lock (this.ConnectionInstance)
            {
                try
                {
                    this.ConnectionInstance.BeginTransaction();
                    // Empties the table but leaves the table itself in place.
                    this.ConnectionInstance.DeleteAll<CacheIndexTableModel>();
                    this.ConnectionInstance.Commit();
                }
                catch (Exception exception)
                {
                    this.ConnectionInstance.Rollback();
                    throw exception;
                }
            }
        }

        public void Dispose()
        {
            // Releases the connection opened in the constructor. The repository is not meant to be
            // used after this call.
            this.ConnectionInstance?.Dispose();
        }
    }
}
