/*
 * Checks that statistics reach the portal. The test web service records each entry it receives as
 * a string, and each test waits both for that entry to arrive and for the local rows to be
 * removed. The first test has the page post a task result and a page-view event. The second stores
 * an entry and then restarts, and the entry must be sent during start-up.
 */
using IxveTec.Handlers;
using IxveTec.Models.Data.Statistics;
using IxveTec.Providers;
using IxveTec.Providers.Database;
using Normevia.Tests.Support;
using Normevia.ViewModels;
using static Normevia.Tests.Support.ReaderPage;

namespace Normevia.Tests.App;

[Collection(AppCollection.Name)]
public class StatisticsTests
{
    /// <summary>
    /// Counts exact matches, so the tests can check that an entry arrived exactly once.
    /// </summary>
    static int Received(string entry) => AppSession.WebService.Statistics.Count(x => x == entry);

    [Fact]
    public async Task ATaskResultPostedByThePageIsSentToThePortalAndRemoved()
    {
        var courseId = NewCourseId();
        using var app = await StartWithBook(folder => TestBooks.WriteV3(folder, courseId, "Книга", new[] { "<p>Задание</p>" }));
        var email = app.Resolve<IAccountManager>().CurrentUser.Email;
        var reader = await OpenFromShelf(app, courseId);
        await reader.Load(app, 1);

        // Result "80" is sent as percent=80 with an empty cid, as the expected entry below spells
        // out.
        reader.View.ContentViewModel.Response.OnNext(new JsOnSubmitContentTask { TestId = courseId + "-task", ResultId = "80", Percent = "true" });
        reader.View.ContentViewModel.Response.OnNext(new JsOnPageScrolledToBottomEvent { EpubId = courseId + "-page" });

        var task = $"email={email}&testid={courseId}-task&cid=&percent=80";
        var pageView = $"action=setView&email={email}&epubid={courseId}-page";
        // Entries are removed once the portal has answered: sent and removed are both awaited.
        var database = app.Resolve<IAppDatabase>();
        await app.WaitFor(() => Received(task) > 0 && Received(pageView) > 0
            && !database.GetDataFromCollection<UserTaskStaticstics>().Any() && !database.GetDataFromCollection<CoursePageViewStatistics>().Any());
        // After half a second more each entry must still have arrived only once, so nothing was
        // sent again after the rows were removed.
        await Task.Delay(500);
        Assert.Equal((1, 1), (Received(task), Received(pageView)));
    }

    [Fact]
    public async Task StatisticsStoredEarlierAreSentWhenTheAppStarts()
    {
        // This session is not under using; the restarted one is disposed instead.
        var first = await new AppSession().LogInNewUser();
        var testId = Guid.NewGuid().ToString("N");
        // Result "4" and class "7" come out as grade=4 and cid=7 in the entry the portal receives.
        first.Resolve<IStatisticsHandler>().AddStatisticsEntry(new UserTaskStaticstics { Email = "ivan@example.org", TaskId = testId, Result = "4", UserClassId = "7" });

        using var app = first.Restart();

        // The entry is removed once the portal has answered, so both are awaited.
        await app.WaitFor(() => !app.Resolve<IAppDatabase>().GetDataFromCollection<UserTaskStaticstics>().Any());
        Assert.Equal(1, Received($"email=ivan@example.org&testid={testId}&cid=7&grade=4"));
    }
}
