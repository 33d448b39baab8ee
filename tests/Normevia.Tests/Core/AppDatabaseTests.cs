/*
 * Checks, on a new SQLite database built from a test configuration, that removing a model type
 * that was never stored leaves nothing of that type and keeps the stored token intact.
 */
using IxveTec.Database.Impl;
using IxveTec.Models.Data;
using IxveTec.Providers.Database;
using Normevia.Tests.Support;

namespace Normevia.Tests.Core;

public class AppDatabaseTests
{
    [Fact]
    public void RemovingAModelThatWasNeverStoredLeavesTheStoredOnes()
    {
        var database = new SqliteAppDatabase(new AppDatabaseSqliteProvider(new TestConfiguration()));
        database.StoreDataModel(new AuthorizationToken("token"));

        // No UserModel was ever stored, so this removal must not disturb the token stored above.
        database.RemoveDataModel<UserModel>();

        Assert.Null(database.GetDataModel<UserModel>());
        Assert.Equal("token", database.GetDataModel<AuthorizationToken>().Token);
    }
}
