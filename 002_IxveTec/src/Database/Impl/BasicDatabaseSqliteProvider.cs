/*
 * Shared base for the SQLite providers: it opens connections to the path the subclass supplies and
 * keeps a schema version in ValuesTable. The constructor stores the configuration, then runs
 * InitDatabase. InitDatabase creates ValuesTable if needed and compares the stored version with
 * the subclass's actual version. It then calls OnUpgradeDB or OnDowngradeDB. Every helper opens
 * and disposes its own short-lived connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using IxveTec.Configuration;
using IxveTec.Exceptions.Database;

using IxveTec.Models.Database;


using SQLite;

namespace IxveTec.Database.Impl
{
    public abstract class BasicDatabaseSqliteProvider : ISqliteDatabaseProvider
    {
        /// <summary>
        /// Key of the ValuesTable row whose Value holds the version as text, for example "1.2".
        /// </summary>
        public const string SYSKEY_APP_DATABASE_VERSION = "AppDatabaseVersion";

        protected IAppConfiguration AppConfig;

        /// <summary>
        /// Receives the TableName column that GetTablesList selects under that alias.
        /// </summary>
        protected class TableListItem
        {
            public string TableName { get; set; }
        }

        protected abstract Version GetActualDatabaseVersion();

        protected abstract void OnUpgradeDB(Version actual, Version currentDb);

        protected abstract void OnDowngradeDB(Version actual, Version currentDb);

        protected abstract string OnRequestDatabasePath();

        /// <summary>
        /// Returns the Name from the type's TableAttribute, or null when the type has no such
        /// attribute.
        /// </summary>
        protected string GetValuesTableName(Type table)
        {
            object[] attrs = table.GetCustomAttributes(typeof(TableAttribute), true);
            TableAttribute tableAttr = attrs.FirstOrDefault() as TableAttribute;
            return tableAttr?.Name;
        }

        /// <summary>
        /// Any failure while listing tables yields an empty list, so InitDatabase then treats the
        /// database as new and creates ValuesTable.
        /// </summary>
        protected List<TableListItem> GetTablesList()
        { 
            try
            {
                using (var connection = GetNewConnection())
                {
                    // The type is bound through the ? parameter; ORDER BY 1 sorts by the first
                    // selected column, the name.
                    return connection.Query<TableListItem>("SELECT name as TableName FROM sqlite_master WHERE type = ? ORDER BY 1", "table");
                }
            }
            catch (Exception)
            {
                return new List<TableListItem>();
            }
            
        }

        protected virtual void InitDatabase()
        {
            try
            {
                string valuesTableName = GetValuesTableName(typeof(ValuesTable));
                List<TableListItem> tables = GetTablesList();

                Version actualDbVersion = GetActualDatabaseVersion();
                Version currentDbVersion = new Version(0, 0);

                // With no values table, the table is created and version 0.0 is written, so a new
                // database upgrades from 0.0 through every step.
                if (tables.Exists(x => x.TableName == valuesTableName) == false)
                {
                    using (var conn = GetNewConnection())
                    {
                        conn.CreateTable<ValuesTable>();
                    }
                    WriteCurrendDbVersion(currentDbVersion);
                }
                else
                {
                        currentDbVersion = GetCurrentDbVersion();
                }

                // Version comparison is component-wise: actual 1.2 against stored 1.0 calls
                // OnUpgradeDB, and equal versions call neither hook.
                if (actualDbVersion > currentDbVersion)
                {
                    OnUpgradeDB(actualDbVersion, currentDbVersion);
                }

                if (actualDbVersion < currentDbVersion)
                {
                    OnDowngradeDB(actualDbVersion, currentDbVersion);
                }

                OnInitDatabaseCompleted();
            }
            catch (Exception e)
            {
                // Any exception, including one from an upgrade step, ends here; the default
                // handler rethrows it inside DatabaseInitializationException, so the provider's
                // constructor fails.
                OnInitDatabaseFailed(e);
            }
        }

        protected virtual void OnInitDatabaseCompleted()
        {}

        protected virtual void OnInitDatabaseFailed(Exception exception)
        {
            throw new DatabaseInitializationException(exception);
        }

        /// <summary>
        /// A missing row or a value that does not parse gives 0.0.
        /// </summary>
        protected Version GetCurrentDbVersion()
        {
            Version result = new Version();

            using (var conn = GetNewConnection())
            {
                if (!Version.TryParse(conn.Table<ValuesTable>().Where(x => x.Key == SYSKEY_APP_DATABASE_VERSION).FirstOrDefault()?.Value, out result))
                    result = new Version(0, 0);
            }

            return result;
        }

        protected void WriteCurrendDbVersion(Version version)
        {
            // Each write opens and disposes its own connection.
            using (var conn = GetNewConnection())
            {
                conn.InsertOrReplace(new ValuesTable { Key = SYSKEY_APP_DATABASE_VERSION, Value = version.ToString() });
            }
        }

        /// <summary>
        /// InitDatabase runs from this constructor, before any subclass constructor body, so
        /// overrides such as OnRequestDatabasePath may rely only on AppConfig and on members set
        /// before this call.
        /// </summary>
        public BasicDatabaseSqliteProvider(IAppConfiguration appConfig)
        {
            AppConfig = appConfig;
            InitDatabase();
        }

        /// <summary>
        /// Reads the stored version from the database on every access.
        /// </summary>
        public Version DatabaseVersion => GetCurrentDbVersion();

        public SQLiteConnection GetNewConnection()
        {
            // Each call opens a new connection that the caller must dispose; the true argument is
            // sqlite-net's storeDateTimeAsTicks flag.
            return new SQLiteConnection(OnRequestDatabasePath(), true);
        }

        public SQLiteAsyncConnection GetNewAsyncConnection()
        {
            return new SQLiteAsyncConnection(OnRequestDatabasePath(), true);
        }

    }
}
