/*
 * Checks the book index repository against a SQLite database in a new temporary folder. A book
 * stored with two key/value addition rows must come back with both rows. Reading it by id must
 * give the same rows, and removing it by id must also empty the addition table.
 */
using IxveTec.Database.Impl;
using IxveTec.Models.Database.BookList;
using IxveTec.Repositories;
using IxveTec.Repositories.Impl;
using Normevia.Tests.Support;

namespace Normevia.Tests.Core;

public class BookIndexRepositoryTests
{
    [Fact]
    public void BookWithAdditionDataRoundTripsAndRecursiveDeleteRemovesChildren()
    {
        var provider = new AppBookStorageIndexDatabaseSqliteProvider(new TestConfiguration());
        using var repository = new BookIndexDatabaseRepository(provider);

        repository.AddRange(new List<BooksTableModel>
        {
            new BooksTableModel
            {
                CourseId = "101",
                Title = "Книга",
                ItemSource = BookIndexRepositoryItemSourceEnum.webService,
                AdditionData = new List<BooksAdditionDataTable>
                {
                    new BooksAdditionDataTable { Key = "grade", Value = "5" },
                    new BooksAdditionDataTable { Key = "subject", Value = "math" },
                }
            }
        });

        var stored = Assert.Single(repository.GetAll());
        Assert.Equal("Книга", stored.Title);
        // Keys are sorted before comparing, so the test does not depend on the order in which the
        // repository returns addition rows.
        Assert.Equal(new[] { "grade", "subject" }, stored.AdditionData.Select(x => x.Key).OrderBy(x => x));
        Assert.Equal(stored.AdditionData, repository.FindById(stored.Id).AdditionData, (a, b) => a.Id == b.Id);

        repository.RemoveById(stored.Id);

        Assert.Empty(repository.GetAll());
        // A separate connection reads the addition table directly, because an empty GetAll alone
        // would not reveal child rows left behind.
        using var connection = provider.GetNewConnection();
        Assert.Equal(0, connection.Table<BooksAdditionDataTable>().Count());
    }
}
