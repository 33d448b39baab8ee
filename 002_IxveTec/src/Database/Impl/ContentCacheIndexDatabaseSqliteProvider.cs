/*
 * Creates and versions the content cache index database at AppContentCacheIndexDatabasePath.
 * Version 1.0 is reached by one step that creates the cache index table inside a transaction.
 * Downgrades are ignored.
 */
using System;

using IxveTec.Configuration;
using IxveTec.Models.Database.Cache;
using SQLite;

namespace IxveTec.Database.Impl
{
    public class ContentCacheIndexDatabaseSqliteProvider : BasicDatabaseSqliteProvider, IContentCacheIndexDatabaseProvider
    {
        public ContentCacheIndexDatabaseSqliteProvider(IAppConfiguration appConfig) : base(appConfig)
        { }

        protected override Version GetActualDatabaseVersion()
        {
            return new Version(1, 0);
        }

        protected override void OnDowngradeDB(Version actual, Version currentDb)
        {
        }

        protected override string OnRequestDatabasePath()
        {
            return AppConfig.AppContentCacheIndexDatabasePath;
        }

        /// <summary>
        /// The version is reread after each step; from 0.0 the step writes 1.0, and the reread
        /// stops the loop.
        /// </summary>
        protected override void OnUpgradeDB(Version actual, Version currentDb)
        {
            while (IncrementDbVersion(currentDb))
                currentDb = GetCurrentDbVersion();
        }

        /// <summary>
        /// Only version 0.0 has a step; it creates the table, records 1.0 and returns true, while
        /// every other version returns false.
        /// </summary>
        private bool IncrementDbVersion(Version currentDbVersion)
        {
            if (currentDbVersion == new Version(0, 0))
            {
                using (var conn = GetNewConnection())
                {
                    conn.BeginTransaction();
                    conn.CreateTable<CacheIndexTableModel>();
                    conn.Commit();
                }
                WriteCurrendDbVersion(new Version(1, 0));
                return true;
            }
            else
                return false;
        }
    }
}
