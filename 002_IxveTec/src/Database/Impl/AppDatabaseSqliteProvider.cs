/*
 * Creates and versions the main app database at AppDatabasePath, schema 1.2. It also keeps one
 * shared connection for callers that use GetConnectionInstance. Upgrades run one step at a time
 * from the stored version, and each step records the next version. Downgrades are ignored.
 */
using System;

using SQLite;
using IxveTec.Configuration;
using IxveTec.Exceptions.Database;
using IxveTec.Models;
using IxveTec.Models.Database.AppDatabase;
using IxveTec.Models.Database.Reader;
using IxveTec.Providers.Database.Wrappers;
using IxveTec.Providers.Database;

namespace IxveTec.Database.Impl
{
    public class AppDatabaseSqliteProvider : BasicDatabaseSqliteProvider, IAppDatabaseProvider
    {
        /// <summary>
        /// Shared connection returned by GetConnectionInstance; BalanceLock guards its creation and
        /// replacement.
        /// </summary>
        private SQLiteConnection ConnectionInstance;
        private readonly object BalanceLock = new object();

        public AppDatabaseSqliteProvider(IAppConfiguration appConfig) : base(appConfig)
        { }

        protected override string OnRequestDatabasePath()
        {
            return AppConfig.AppDatabasePath;
        }

        protected override Version GetActualDatabaseVersion()
        {
            return new Version(1, 2);
        }

        /// <summary>
        /// Each version has exactly one step: 0.0 creates the value and collection wrapper tables,
        /// 1.0 adds the briefcase table and 1.1 adds the bookmarks table. Any other version returns
        /// false.
        /// </summary>
        private bool IncrementDbVersion(Version currentDbVersion)
        {
            if (currentDbVersion == new Version(0, 0))
            {
                using (var conn = GetNewConnection())
                {
                    // Only this first step wraps its table creation in a transaction.
                    conn.BeginTransaction();
                    conn.CreateTable<ValueStorageWrapper>();
                    conn.CreateTable<ObjectCollectionWrapper>();
                    conn.Commit();
                }

                WriteCurrendDbVersion(new Version(1, 0));
                return true;
            }
            else if (currentDbVersion == new Version(1, 0))
            {
                using (var conn = GetNewConnection())
                {
                    conn.CreateTable<BriefcaseTable>();
                }

                WriteCurrendDbVersion(new Version(1, 1));
                return true;
            }
            else if (currentDbVersion == new Version(1, 1))
            {
                using (var conn = GetNewConnection())
                {
                    conn.CreateTable<ReaderBookmarksTable>();
                }

                WriteCurrendDbVersion(new Version(1, 2));
                return true;
            }
            else
                return false;
        }

        protected override void OnDowngradeDB(Version actual, Version currentDb)
        {
        }

        /// <summary>
        /// Starting from 1.0: the briefcase table is created and 1.1 written, the reread gives 1.1,
        /// the bookmarks table is created and 1.2 written, the reread gives 1.2, and
        /// IncrementDbVersion returns false.
        /// </summary>
        protected override void OnUpgradeDB(Version actual, Version currentDb)
        {
            while (IncrementDbVersion(currentDb))
                currentDb = GetCurrentDbVersion();
        }

        /// <summary>
        /// Every caller gets the same connection instead of a new one per call; the lock keeps two
        /// threads from each opening a connection and overwriting the other's.
        /// </summary>
        public SQLiteConnection GetConnectionInstance()
        {
            lock (BalanceLock)
            {
                // A cached connection whose Handle is null is discarded, so the next check opens a
                // fresh one.
                if (ConnectionInstance?.Handle == null)
                    ConnectionInstance = null;

                if (ConnectionInstance == null)
                    ConnectionInstance = GetNewConnection();
                return ConnectionInstance;
            }
        }
    }
}
