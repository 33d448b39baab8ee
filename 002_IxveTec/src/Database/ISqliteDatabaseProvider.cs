using System;

using SQLite;

namespace IxveTec.Database
{
    public interface IAppDatabaseProvider : ISqliteDatabaseProvider
    {
        SQLiteConnection GetConnectionInstance();
    }

    public interface ISqliteDatabaseProvider
    {
        Version DatabaseVersion { get; }

        SQLiteConnection GetNewConnection();

        SQLiteAsyncConnection GetNewAsyncConnection();
    }
}
