/*
 * Creates and versions the book storage index database at AppBookStorageIndexDatabasePath. The
 * base constructor runs InitDatabase, which calls OnUpgradeDB when the stored version is below
 * 1.0. The only upgrade step creates both book tables in one transaction and records version 1.0.
 * Downgrades are ignored.
 */
using System;

using IxveTec.Configuration;
using IxveTec.Exceptions.Database;
using IxveTec.Models.Database.AppDatabase;
using IxveTec.Models.Database.BookList;
using IxveTec.Models.Database.Cache;

using IxveTec.Providers.Database.Wrappers;


namespace IxveTec.Database.Impl
{
    public class AppBookStorageIndexDatabaseSqliteProvider : BasicDatabaseSqliteProvider, IAppBookStorageIndexDatabaseProvider
    {
        /// <summary>
        /// Performs one upgrade step from the given version and reports whether it did anything.
        /// Only 0.0 has a step, so any other version returns false and ends the loop in
        /// OnUpgradeDB.
        /// </summary>
        private bool IncrementDbVersion(Version currentDbVersion)
        {
            if (currentDbVersion == new Version(0, 0))
            {
                using (var conn = GetNewConnection())
                {
                    conn.BeginTransaction();
                    conn.CreateTable<BooksTableModel>();
                    conn.CreateTable<BooksAdditionDataTable>();
                    conn.Commit();
                }

                WriteCurrendDbVersion(new Version(1, 0));
                return true;
            }
            else
                return false;
        }

        protected override Version GetActualDatabaseVersion()
        {
            return new Version(1, 0);
        }

        public AppBookStorageIndexDatabaseSqliteProvider(IAppConfiguration appConfig) : base(appConfig)
        { }

        protected override string OnRequestDatabasePath()
        {
            return AppConfig.AppBookStorageIndexDatabasePath;
        }

        protected override void OnDowngradeDB(Version actual, Version currentDb)
        {
        }

        /// <summary>
        /// The version is reread from the database after each step: 0.0 runs the step and writes
        /// 1.0, the reread gives 1.0, no step matches, and the loop stops.
        /// </summary>
        protected override void OnUpgradeDB(Version actual, Version currentDb)
        {
            while (IncrementDbVersion(currentDb))
                currentDb = GetCurrentDbVersion();
        }
    }
}
