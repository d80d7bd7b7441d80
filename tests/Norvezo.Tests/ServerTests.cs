/*
 * Calls the app's REST clients directly against the stub servers, with no UI except where the
 * sign-in client needs the app started. Events must come mapped with menus and absolute logo URLs,
 * a favorite must round-trip through set and get, and an unknown sign-in identifier must raise
 * InvalidUserException.
 */
using Norvezo.Rest.GaldaLor;
using Norvezo.Rest.GaldaLor.Exceptions;
using Norvezo.Rest.TELRIREL;
using Xunit;

namespace Norvezo.Tests
{
    /// <summary>The app's REST clients against the replacement servers.</summary>
    [Collection("app")]
    public class ServerTests
    {
        readonly AppFixture _app;

        public ServerTests(AppFixture app)
        {
            _app = app;
        }

        [Fact]
        public async Task EventsComeMappedWithTheirMenu()
        {
            var events = (await new TelrirelApiRest().GetEvents(AppFixture.AnaSession)).ToList();

            // Single fails unless exactly one event has id 4.
            var congress = Assert.Single(events, e => e.Id == 4);
            Assert.Contains(congress.MenuItems, m => m.MenuId == 1);
            // Logo paths come back as absolute URLs on the stub server.
            Assert.StartsWith(_app.Url, congress.LogoUriString);
            // Events that have a parent come in the same list.
            Assert.Contains(events, e => e.ParentId == 20);
        }

        [Fact]
        public async Task FavoriteIsStoredAndReadBack()
        {
            var rest = new TelrirelApiRest();
            var activity = (await rest.GetSchedule(AppFixture.AnaSession, 20)).First();

            await rest.SetScheduleItemFavorite(AppFixture.AnaSession, activity.Id, true);
            Assert.Contains(await rest.GetFavorites(AppFixture.AnaSession, 20), a => a.Id == activity.Id);

            // Unsetting the favorite leaves the stub as it was for the other tests.
            await rest.SetScheduleItemFavorite(AppFixture.AnaSession, activity.Id, false);
            Assert.DoesNotContain(await rest.GetFavorites(AppFixture.AnaSession, 20), a => a.Id == activity.Id);
        }

        [Fact]
        public async Task UnknownIdentifierIsAnInvalidUser()
        {
            // The sign-in request names the platform, which the app's start sets up.
            using var launcher = _app.Launch();
            await Assert.ThrowsAsync<InvalidUserException>(() =>
                new LoginRest().StartLogin("ninguem@example.com", new List<string>()));
        }
    }
}
