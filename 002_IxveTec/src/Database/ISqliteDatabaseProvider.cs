/*
 * Declares the SQLite provider contracts. Every provider reports the schema version stored in its
 * database and opens new sync or async connections. The app database provider also hands out a
 * single shared connection.
 */
using System;

using SQLite;

namespace IxveTec.Database
{
    public interface IAppDatabaseProvider : ISqliteDatabaseProvider
    {
        SQLiteConnection GetConnectionInstance();
    }

    /// <summary>
    /// These two interfaces add no members; they tell the index databases apart by type.
    /// </summary>
    public interface IAppBookStorageIndexDatabaseProvider : ISqliteDatabaseProvider
    {
    }

    public interface IContentCacheIndexDatabaseProvider : ISqliteDatabaseProvider
    {
    }

    public interface ISqliteDatabaseProvider
    {
        Version DatabaseVersion { get; }

        SQLiteConnection GetNewConnection();

        SQLiteAsyncConnection GetNewAsyncConnection();
    }
}
