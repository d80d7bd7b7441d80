/*
 * Drives the signed-in app through the event list, an event's child events, its splash and home,
 * and opening an event by link or by launch action, asserting on the rendered screen text. Each
 * test starts its own launcher from the shared AppFixture and disposes it at the end. The stub
 * server's store is shared by the whole "app" collection, so the one test that edits an event
 * restores it in a finally block. Two checks call a view model directly on the UI thread to test
 * logic the screen does not expose.
 */
using Newtonsoft.Json.Linq;
using Norvezo.Droid;
using Norvezo.Stubs.Server;
using Xamarin.Forms.Platform.Android.AppLinks;
using Xunit;

namespace Norvezo.Tests
{
    // Issue 5: choosing an event, its splash, its home page and opening it by link.
    [Collection("app")]
    public class EventTests
    {
        /// <summary>
        /// In these tests, tapping Fair lists its child events, while tapping Congress goes through
        /// the splash to its home.
        /// </summary>
        const string Congress = "Congresso Norvezo de Tecnologia";
        const string Fair = "Feira Ralbenia de Negócios";

        /// <summary>
        /// Injected by xUnit for the "app" collection, which keeps these tests from running in
        /// parallel with the other classes that share the app and the stub store.
        /// </summary>
        readonly AppFixture _app;

        public EventTests(AppFixture app)
        {
            _app = app;
        }

        [Fact]
        public void EventListShowsTheSeedEventsInTheFirstOfFiveTabsAndShares()
        {
            using var launcher = _app.LaunchSignedIn();
            // Fair is waited for first, so Screen is read only after the list has rendered.
            launcher.ShowsWithin(Fair);
            Assert.Contains(Congress, launcher.Screen);
            // Screen holds one element per line, and lines with ". Tap: " or ". Tab: " are
            // tappable. Five tab lines are expected, and a trailing "*" on the first one marks it
            // as the selected tab.
            var tabs = launcher.Screen.Split('\n').Where(l => l.Contains(". Tab: ")).ToList();
            Assert.Equal(5, tabs.Count);
            Assert.EndsWith("*", tabs[0].TrimEnd());

            // The number after "tap" is a screen line number, so the line right after the Congress
            // row is its share control. Opened records what the app hands to the system, here a
            // share text that starts with "SHARE: " and the title.
            launcher.Send("tap " + (launcher.Line(Congress) + 1));
            Assert.Contains(launcher.Opened, o => o.StartsWith("SHARE: " + Congress));
        }

        [Fact]
        public void EventWithChildrenListsThemAndGoesBack()
        {
            using var launcher = _app.LaunchSignedIn();
            launcher.ShowsWithin(Fair);
            // The server's list rewrites the local store that HasChildren reads: let it settle.
            launcher.WaitIdle(TimeSpan.FromSeconds(1), AppFixture.Wait);
            // Tapping before the store settles could find HasChildren still false and open a home
            // instead of the children list.
            launcher.Tap(Fair);

            // A line "=== Name" marks the page that is currently shown.
            launcher.ShowsWithin("=== EventChildrenView");
            launcher.ShowsWithin("Row: Workshop de Inovação");
            launcher.Tap("Voltar");
            launcher.ShowsWithin("=== EventListView");
        }

        [Fact]
        public void SplashShowsItsImagesThenOpensTheHome()
        {
            using var launcher = _app.LaunchSignedIn();
            launcher.ShowsWithin(Congress);
            launcher.Tap(Congress);

            launcher.ShowsWithin("=== EventSplashView");
            // The splash image has to be on screen while the splash is up, before the app moves on
            // to the home.
            Assert.Contains("event4-splash.png", launcher.Screen);
            launcher.ShowsWithin("=== HomeView: " + Congress);
        }

        [Fact]
        public void HomeShowsTheChosenDaysScheduleAndTheEnabledSections()
        {
            using var launcher = _app.LaunchSignedIn();
            launcher.ShowsWithin(Congress);
            launcher.Tap(Congress);
            launcher.ShowsWithin("=== HomeView: " + Congress);
            launcher.ShowsWithin("Abertura: o futuro dos eventos conectados");
            launcher.ShowsWithin("Button: Materiais");
            Assert.Contains("Label: Dois dias de palestras", launcher.Screen);
            // The description is shown as plain label text, so no HTML tag may be left in it.
            Assert.DoesNotContain("<p>", launcher.Screen);
            foreach (var section in new[] { "Palestrantes", "Participantes", "Patrocinadores", "Expositores", "Check-in", "Pesquisas" })
            {
                Assert.Contains("Button: " + section, launcher.Screen);
            }
            // The map entry opens the event's map image, and this event has none.
            Assert.DoesNotContain("Button: Mapa do Evento", launcher.Screen);

            // Each schedule day is a tappable line, and this event has two.
            var days = launcher.Screen.Split('\n').Where(l => l.Contains(". Tap: ")).ToList();
            Assert.Equal(2, days.Count);
            // The server's schedule may come after the cached one and choose the first day again.
            for (int i = 0; i < 5 && !launcher.Screen.Contains("Segurança da informação"); i++)
            {
                // Taps the second day by its screen line number, the text before the first '.'.
                // Each try waits up to 2 seconds, and at most 5 tries are made.
                launcher.Send("tap " + days[1].Trim().Split('.')[0]);
                launcher.WaitFor("Segurança da informação", TimeSpan.FromSeconds(2));
            }
            launcher.ShowsWithin("Segurança da informação");
            // The list must be replaced by the chosen day's items and not added to them.
            Assert.DoesNotContain("Almoço", launcher.Screen);
        }

        [Fact]
        public void AnEventOpensByItsLinkOrByTheLaunchAction()
        {
            using (var launcher = _app.LaunchSignedIn())
            {
                // Single throws unless the app registers exactly one app link.
                var link = AndroidAppLinks.Links.Single().AppLinkUri;
                Assert.Equal("http://beldadex.example/evento/20", link.ToString());
                // Delivers the link as an incoming one. Id 20 in it must open the Fair home.
                launcher.Send("link " + link);
                launcher.ShowsWithin("=== HomeView: " + Fair);
            }

            // A second, separate launch with the session and "20" as its start argument must reach
            // the same home.
            using var started = _app.Launch(AppFixture.AnaSession, "20");
            started.ShowsWithin("=== HomeView: " + Fair);
        }

        [Fact]
        public void WhatIsOnNowFollowsTheNextActivityAndThreeHoursForTheLast()
        {
            using var launcher = _app.LaunchSignedIn();
            launcher.ShowsWithin(Fair);
            // The server's list rewrites the local store that HasChildren reads: let it settle.
            launcher.WaitIdle(TimeSpan.FromSeconds(1), AppFixture.Wait);
            launcher.Tap(Fair);
            launcher.ShowsWithin("Row: Workshop de Inovação");
            launcher.Tap("Row: Workshop de Inovação");
            launcher.ShowsWithin("=== HomeView");

            var now = DateTime.Now;
            // Builds a schedule item starting the given number of hours from now. For example,
            // At(-1) starts an hour ago and is titled "t-1".
            ScheduleItem At(double hours) => new ScheduleItem { ScheduleDate = now.AddHours(hours), Title = "t" + hours };
            var day = new[] { At(-5), At(-1), At(1), At(2) };
            var lastRecent = new[] { At(-2) };
            var lastOld = new[] { At(-4) };
            // The view model is bound to the visible page, so it is driven on the UI thread.
            launcher.RunOnUi(() =>
            {
                var home = (HomeViewModel)launcher.Current.BindingContext;
                // Each call marks its own list. In day, only the item at -1 is on: it has started
                // and the next one at +1 has not, the one at -5 was followed by -1, and both
                // future items are off.
                home.OnDataRetrieved(day);
                // A list's last item stays on for three hours after it starts. So -2 is on and -4
                // is off.
                home.OnDataRetrieved(lastRecent);
                home.OnDataRetrieved(lastOld);
            });

            Assert.Equal(new[] { false, true, false, false }, day.Select(s => s.IsOn));
            Assert.True(lastRecent[0].IsOn);
            Assert.False(lastOld[0].IsOn);
        }

        [Fact]
        public void MenuTitlesFallBackToDefaultsAndAboutMayBeMissing()
        {
            var store = StubServer.Current;
            JObject congress;
            JObject original;
            // The store is shared with the running stub server, so every edit is made under its
            // lock.
            lock (store.Lock)
            {
                congress = store.Events.Single(e => (int)e["EventId"] == 4);
                // A deep copy is kept so the exact event can be put back afterwards.
                original = (JObject)congress.DeepClone();
                // A null description, menu items 6 and 8 with an empty Name and a null MenuName,
                // and menu item 4 removed. The home must then fall back to default titles, drop
                // item 4's button and log no error.
                congress["Desc"] = null;
                foreach (var item in congress["MenuItems"].Where(m => (int)m["MenuId"] == 6 || (int)m["MenuId"] == 8))
                {
                    item["Name"] = "";
                    item["MenuName"] = null;
                }
                congress["MenuItems"].Single(m => (int)m["MenuId"] == 4).Remove();
            }

            try
            {
                using var launcher = _app.LaunchSignedIn();
                launcher.ShowsWithin(Congress);
                launcher.Tap(Congress);
                launcher.ShowsWithin("=== HomeView: " + Congress);
                launcher.ShowsWithin("Button: QR Code");
                launcher.ShowsWithin("Button: Downloads");
                Assert.Contains("Button: Palestrantes", launcher.Screen);
                Assert.DoesNotContain("Button: Patrocinadores", launcher.Screen);
                Assert.Empty(launcher.Errors);
            }
            finally
            {
                lock (store.Lock)
                {
                    // Replaces the edited object at its own index with the saved copy. This runs
                    // even when an assertion fails, so later tests see the seed event.
                    store.Events[store.Events.IndexOf(congress)] = original;
                }
            }
        }
    }
}
