/*
 * UI and view-model tests for the event schedule, favorites, an activity's page, survey web pages
 * and the web-page view model. UI tests start at the event's home through Home and read the text
 * dump, finding a row's button by its position with UnderRow. Server effects are confirmed by
 * reading the stub store under its lock, as IsFavorite does. The survey test edits one event's
 * survey in the shared store, and the web-page test turns off the static connection flag; both
 * restore them in finally blocks so later tests in the "app" collection see the original state.
 */
using System;
using Newtonsoft.Json.Linq;
using System.Linq;
using System.Threading;
using Norvezo.Droid;
using Norvezo.Stubs.Server;
using Norvezo.ViewModel;
using Xunit;

namespace Norvezo.Tests
{
    /// <summary>Issue 6: schedule, favorites, an activity's page, surveys, web pages.</summary>
    [Collection("app")]
    public class ScheduleTests
    {
        readonly AppFixture _app;

        public ScheduleTests(AppFixture app)
        {
            _app = app;
        }

        /// <summary>
        /// Waiting for the schedule link means the home has loaded before any test taps.
        /// </summary>
        Launcher Home()
        {
            var launcher = _app.LaunchSignedIn();
            launcher.ShowsWithin("Congresso Norvezo");
            launcher.Tap("Congresso Norvezo");
            launcher.ShowsWithin("Ver programação completa");
            return launcher;
        }

        [Fact]
        public void ScheduleGroupsByDaySearchesWithoutAccentsAndOpensActivity()
        {
            using var launcher = Home();
            launcher.Tap("Ver programação completa");
            launcher.ShowsWithin("Encerramento");
            launcher.WaitIdle();
            // Exactly two day groups are expected in the full schedule.
            Assert.Equal(2, launcher.Screen.Split('\n').Count(l => l.Contains("Group: ")));

            // The upper-case, unaccented query must still match the accented title.
            launcher.Type("Buscar atividade", "SESSAO");
            launcher.Send("tap " + launcher.Line("Buscar atividade"));
            launcher.ShowsWithin("Sessão de dados");
            Assert.DoesNotContain("Encerramento", launcher.Screen);
            launcher.Type("Buscar atividade", "");
            launcher.ShowsWithin("Encerramento");

            launcher.Tap("Sessão de dados");
            launcher.ShowsWithin("ScheduleItemView");
            // The speaker's name shows as a tappable label on the activity page.
            launcher.ShowsWithin("Fernandes (tap)");
            // "Ver mais" expands the page so the room appears.
            launcher.Tap("Ver mais");
            launcher.ShowsWithin("Sala 1");
            launcher.Tap("Fernandes");
            launcher.ShowsWithin("SpeakerDetailView");
            // The app logged no error across the whole walk.
            Assert.Empty(launcher.Errors);
        }

        /// <summary>The line under a row: the row's own button.</summary>
        static string UnderRow(Launcher launcher, string row)
        {
            var number = (launcher.Line(row) + 1).ToString().PadLeft(3) + ". ";
            return launcher.Screen.Split('\n').First(l => l.StartsWith(number));
        }

        [Fact]
        public void FavoriteFromTheRowsOfTheHomeTheScheduleAndFavorites()
        {
            using var launcher = Home();
            launcher.ShowsWithin("Row: 09:00 | Abertura");
            // The server's schedule replaces the stored one on the home: let it arrive first.
            launcher.WaitIdle(TimeSpan.FromSeconds(1), AppFixture.Wait);
            // The line after a row is that row's favorite button.
            launcher.Send("tap " + (launcher.Line("Row: 09:00 | Abertura") + 1));
            // Favoriting is checked on the server, polling until the stub records it or the wait
            // runs out.
            Assert.True(SpinWait.SpinUntil(() => IsFavorite("Abertura"), AppFixture.Wait));
            launcher.WaitIdle();
            // Once the change shows, the button's image switches to the "on" bookmark.
            Assert.Contains("Button: Favoritar (image ic_bookmark_on)", UnderRow(launcher, "Row: 09:00 | Abertura"));

            launcher.Tap("Ver programação completa");
            launcher.ShowsWithin("Oficina");
            launcher.Send("tap " + (launcher.Line("Oficina") + 1));
            Assert.True(SpinWait.SpinUntil(() => IsFavorite("Oficina"), AppFixture.Wait));

            // Sending "tap 2" opens the favorites list, where both favorited activities show under
            // the event's group.
            launcher.Send("tap 2");
            launcher.ShowsWithin("Oficina");
            Assert.Contains("Group: Congresso Norvezo", launcher.Screen);
            Assert.Contains("Abertura", launcher.Screen);
            // Tapping the button again in the favorites list removes the favorite on the server.
            launcher.Send("tap " + (launcher.Line("Oficina") + 1));
            Assert.True(SpinWait.SpinUntil(() => !IsFavorite("Oficina"), AppFixture.Wait));
            // The list drops it at once.
            Assert.True(SpinWait.SpinUntil(() => !launcher.Screen.Contains("Oficina"), AppFixture.Wait), launcher.Screen);
            // Leaving the list and coming back reloads it, proving the removal held.
            launcher.Send("tap 1");
            launcher.Send("tap 2");
            launcher.ShowsWithin("Abertura");
            Assert.DoesNotContain("Oficina", launcher.Screen);

            // The row opens the activity, whose own button takes it back.
            launcher.Tap("Abertura");
            launcher.ShowsWithin("ScheduleItemView");
            // On the activity page the button reads "Favorito" for a favorite, and tapping it
            // unfavorites.
            launcher.Tap("Button: Favorito");
            Assert.True(SpinWait.SpinUntil(() => !IsFavorite("Abertura"), AppFixture.Wait));
        }

        static bool IsFavorite(string title)
        {
            // Reads under the store's lock, like the other tests that read or change the stub's
            // collections.
            var store = StubServer.Current;
            lock (store.Lock)
            {
                // Takes the id of the first activity whose title contains the text; favorites are
                // kept under the key "1001" as a set of activity ids, and a missing key means
                // nothing is favorited.
                var id = (int)store.Activities.First(a => ((string)a["Title"]).Contains(title))["ActivityId"];
                return store.Favorites.TryGetValue("1001", out var f) && f.Contains(id);
            }
        }

        [Fact]
        public void SurveyPagesLoadOrFailAndTheSpinnerStops()
        {
            // The event's survey points at a closed port of this machine: its page fails to load.
            var store = StubServer.Current;
            // original holds a deep copy so the survey can be put back whatever the test does.
            JObject survey, original;
            lock (store.Lock)
            {
                // Event 4's first survey is edited in place, so the app gets the changed title and
                // URL on its next fetch.
                survey = (JObject)store.Events.Single(e => (int)e["EventId"] == 4)["Surveys"][0];
                original = (JObject)survey.DeepClone();
                survey["Title"] = "Pesquisa fora do ar";
                survey["Url"] = "http://127.0.0.1:9/pesquisa";
            }

            try
            {
                using var launcher = Home();
                launcher.Tap("Button: Pesquisas");
                launcher.ShowsWithin("Pesquisa fora do ar");
                launcher.Tap("Pesquisa fora do ar");
                launcher.ShowsWithin("WebView: http://127.0.0.1:9/pesquisa | (failed:");
                // The spinner must stop when the page fails, not only when it loads.
                Assert.DoesNotContain("ActivityIndicator: running", launcher.Screen);

                // Two backs leave the web page and the surveys list and return to the home.
                launcher.Send("back");
                launcher.Send("back");
                launcher.Tap("Ver programação completa");
                launcher.ShowsWithin("Abertura");
                launcher.Tap("Abertura");
                launcher.ShowsWithin("Button: Pesquisas");
                launcher.Tap("Button: Pesquisas");
                launcher.ShowsWithin("SurveysView");
                launcher.Tap("Avalie a abertura");
                // A survey reached from an activity loads from the stub server's pages, and the
                // spinner stops there too.
                launcher.ShowsWithin("WebView: " + _app.Url + "/pages/pesquisa-11 | pesquisa-11");
                Assert.DoesNotContain("ActivityIndicator: running", launcher.Screen);
            }
            finally
            {
                lock (store.Lock)
                {
                    // Replace swaps the edited object back for the copy inside the event's Surveys
                    // array.
                    survey.Replace(original);
                }
            }
        }

        [Fact]
        public void WebPageOfUrlOrEventKeyAndOffline()
        {
            using var launcher = _app.LaunchSignedIn();
            // A plain URL is kept as given; this construction runs on the UI thread.
            var plain = launcher.RunOnUi(() => new DetailContentWebViewModel("http://example.test/a", "A", 0));
            Assert.Equal("http://example.test/a", plain.Url);

            var keyed = new DetailContentWebViewModel(DetailContentWebViewModel.REGISTRATION, "Inscrição", 4);
            // A key instead of a URL is resolved after construction, so the test polls until Url
            // is set; for event 4 it contains "inscricao-4".
            Assert.True(SpinWait.SpinUntil(() => keyed.Url != null, AppFixture.Wait));
            Assert.Contains("inscricao-4", keyed.Url);

            // The static flag is shared by the whole app, so it is restored in finally even if an
            // assertion fails.
            App.HasInternetConnection = false;
            try
            {
                var offline = new DetailContentWebViewModel("http://example.test/a", "A", 0);
                // Offline, the view model marks itself offline and sets no URL.
                Assert.True(offline.IsOffline);
                Assert.Null(offline.Url);
            }
            finally
            {
                App.HasInternetConnection = true;
            }
        }

        [Fact]
        public void ActivityTimesAndMissingDescription()
        {
            var day = new DateTime(2026, 12, 14, 9, 0, 0);
            // Without a finish time only the start shows; with a finish 90 minutes later the text
            // runs from 09:00 to 10:30.
            Assert.Equal("09:00", new ScheduleItem { ScheduleDate = day }.ScheduleStartToEndString);
            Assert.Equal("Das 09:00 às 10:30",
                new ScheduleItem { ScheduleDate = day, ScheduleDateFinish = day.AddMinutes(90) }.ScheduleStartToEndString);

            using var launcher = _app.LaunchSignedIn();
            // An activity with no description must open without errors and offer no "more" option.
            var item = new ScheduleItem { Id = 999, Title = "Sem descrição", EventObjectId = 4 };
            var vm = launcher.RunOnUi(() => new ScheduleItemViewModel(item, new Listener(), 4));
            launcher.RunOnUi(() => vm.OnDetailRetrieved(item));
            launcher.WaitIdle();
            Assert.Empty(launcher.Errors);
            Assert.False(vm.HasMore);
        }

        /// <summary>
        /// Listener that does nothing, for a view model that needs one.
        /// </summary>
        sealed class Listener : OnReadyForLoad
        {
            public void load() { }
            public void navigate(Xamarin.Forms.ContentPage page) { }
        }
    }
}
