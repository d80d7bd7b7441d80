/*
 * Covers the event's side menu, logout, profile photo upload, push token registration at start and
 * several view models and DAOs that are used without a screen, all against the stub server. Menu
 * brings a launcher to an open side menu, and Entries reads its rows from the screen text. Heard
 * records what a DAO reports, and Until polls a condition for up to AppFixture.Wait. Tests that
 * change the stub store, App's connection flag or the base URLs put them back in finally blocks,
 * because the fixture and the store are shared by the "app" collection.
 */
using Newtonsoft.Json.Linq;
using Norvezo.Droid;
using Firebase.Iid;
using Norvezo.Stubs.Server;
using Norvezo.Views;
using Xamarin.Forms;
using Xunit;

namespace Norvezo.Tests
{
    /// <summary>The side menu, push registration and the public calls no screen makes (issue 10).</summary>
    [Collection("app")]
    public class MenuTests
    {
        readonly AppFixture _app;

        public MenuTests(AppFixture app)
        {
            _app = app;
        }

        // Signed in, an event's home opened from the event list (through the given rows), then the
        // side menu opened from the home's "Menu".
        Launcher Menu(params string[] rows)
        {
            // The caller owns the returned launcher and disposes it.
            var launcher = _app.LaunchSignedIn();
            foreach (var row in rows)
            {
                launcher.ShowsWithin(row);
                launcher.Tap(row);
            }
            // This label marks that an event's home has been reached. Waiting for idle before the
            // Menu tap and again after "Sair" shows means the next tap or read sees a settled
            // page.
            launcher.ShowsWithin("Label: Programação");
            launcher.WaitIdle();
            launcher.Tap("Label: Menu");
            launcher.ShowsWithin("Sair");
            launcher.WaitIdle();
            return launcher;
        }

        static List<string> Entries(Launcher launcher)
        {
            // The open menu's rows, up to the line that ends it.
            return launcher.Screen.Split('\n').TakeWhile(l => l.Trim() != "---").Select(l => l.Split(". ", 2))
                .Where(p => p.Length == 2 && p[1].StartsWith("  Row: ")).Select(p => p[1].Substring(7).Trim()).ToList();
        }

        [Fact]
        public void SideMenuListsTheEventsEntriesAndOpensThem()
        {
            using var launcher = Menu("Congresso");
            // The full menu of event 4, in order.
            Assert.Equal(new[] { "Início", "Sobre o Evento", "Agenda", "Palestrantes", "Participantes", "Patrocinadores", "Expositores", "Check-in",
                "Como Chegar", "Materiais", "Favoritos", "Pergunte aos Palestrantes", "Redes Sociais", "Pesquisas", "Inscrições", "Mensagens",
                "Seleção de evento", "Sair" }, Entries(launcher));

            // Back on the home at the menu's root has nothing to go back to: the home stays.
            launcher.Tap("Label: Voltar");
            launcher.WaitIdle();
            Assert.Empty(launcher.Errors);
            // The tap must leave no error and keep the home as the current page.
            Assert.IsType<HomeView>(launcher.Current);

            launcher.Tap("Row: Como Chegar");
            launcher.ShowsWithin("Centro de Convenções Ralbenia");
            // Opening an entry closes the side menu.
            Assert.Contains("Menu: closed", launcher.Screen);
            Assert.IsType<DirectionsView>(launcher.Current);

            // Asking from the menu: the speaker is picked among the event's, then one of their talks.
            launcher.Tap("Menu: closed");
            launcher.Tap("Row: Pergunte aos Palestrantes");
            launcher.Tap("Picker [Selecione o palestrante]");
            launcher.Answer("Ana Paula Ribeiro");
            // Waits for the activity picker to fill for the chosen speaker before it is opened.
            launcher.WaitIdle();
            launcher.Tap("Picker [Selecione a atividade]");
            launcher.Answer("Mesa redonda: cidades inteligentes");
            Assert.Contains("Picker [Selecione a atividade]: Mesa redonda: cidades inteligentes", launcher.Screen);

            // Each entry must open its own page without an error. The last one, Mensagens, leaves
            // MessagesView on screen.
            foreach (var entry in new[] { "Palestrantes", "Materiais", "Inscrições", "Mensagens" })
            {
                launcher.Tap("Menu: closed");
                launcher.Tap("Row: " + entry);
                launcher.WaitIdle();
                Assert.Empty(launcher.Errors);
                Assert.DoesNotContain("MainView", launcher.Current.GetType().Name);
            }
            launcher.ShowsWithin("MessagesView");

            launcher.Tap("Menu: closed");
            launcher.Tap("Row: Seleção de evento");
            launcher.ShowsWithin("EventListView");
            // Choosing "Seleção de evento" makes a NavigationPage the app's main page.
            Assert.IsType<NavigationPage>(Application.Current.MainPage);
        }

        [Fact]
        public void LogoutAsksThenClearsTheSession()
        {
            using var launcher = Menu("Congresso");
            launcher.Tap("Row: Sair");
            launcher.ShowsWithin("Deseja encerrar sua sessão?");
            launcher.Answer("Não");
            // "Não" leaves the stored session untouched.
            Assert.Equal(AppFixture.AnaSession, Helper.Settings.SessionToken);

            launcher.Tap("Row: Sair");
            launcher.Answer("Sim");
            launcher.ShowsWithin("LoginView");
            // "Sim" clears the token to "" and sets the participant to -1.
            Assert.Equal("", Helper.Settings.SessionToken);
            Assert.Equal(-1, Helper.Settings.CurrentParticipant);
        }

        [Fact]
        public void MenuEntriesFollowTheEventAndDownloadsComeOnce()
        {
            // Event 21 lists schedule, speakers, favorites and its map image only; a material open to all adds
            // Downloads, which event 4 (with its own Downloads entry and such a material) shows once.
            var material = new JObject { ["MaterialId"] = 99, ["EventId"] = 21, ["Path"] = "Aberto.pdf", ["FileType"] = "pdf", ["Created"] = "2025-03-11T14:00:00", ["AvailableAll"] = true };
            // Added under the store's lock, and removed in the finally block so later tests see
            // the seed materials.
            lock (StubServer.Current.Lock) StubServer.Current.Materials.Add(material);
            try
            {
                // The Fair row and then its child row lead to the child event's home.
                using var launcher = Menu("Feira Ralbenia", "Row: Workshop de Inovação");
                launcher.ShowsWithin("Row: Downloads");
                Assert.Equal(new[] { "Início", "Sobre o Evento", "Agenda", "Favoritos", "Palestrantes", "Mapa do Evento", "Downloads", "Inscrições", "Mensagens", "Seleção de evento", "Sair" },
                    Entries(launcher));
            }
            finally
            {
                lock (StubServer.Current.Lock) StubServer.Current.Materials.Remove(material);
            }
        }

        [Fact]
        public void ProfilePhotoFromTheMenuIsUploaded()
        {
            using var launcher = Menu("Congresso");
            // Tapping the profile image starts the upload.
            launcher.Tap("Image: " + _app.Url);
            // The image then points to an uploaded participant file, with a "nocache=" query on
            // its address.
            launcher.ShowsWithin("nocache=");
            Assert.Contains("/uploads/participante-", launcher.Screen);
        }

        [Fact]
        public void TheNewTokenAtStartIsStoredAndTheDeviceRegistered()
        {
            var store = StubServer.Current;
            int before;
            // The count is taken before the launch, so Registered returns only the devices this
            // launch added.
            lock (store.Lock) before = store.Devices.Count;
            List<JObject> Registered() { lock (store.Lock) return store.Devices.Skip(before).ToList(); }
            using var launcher = _app.LaunchSignedIn();
            // The start made a new token, and Firebase started the app's token service with it.
            Until(() => Helper.Settings.FcmToken == FirebaseInstanceId.Instance.Token);
            // Registration may reach the server after the token is stored, so it is polled too.
            Until(() => Registered().Any(d => (string)d["idPhone"] == Helper.Settings.FcmToken && (string)d["customerId"] == "1001"));
            // Every device added by this launch must be registered as Android.
            Assert.All(Registered(), d => Assert.Equal("Android", (string)d["phoneType"]));
        }

        /// <summary>
        /// Keeps each list a DAO reports. It also keeps the last detail and a count of detail
        /// calls, so a detail reported as null can be told apart from no call at all.
        /// </summary>
        sealed class Heard<T> : IAsyncDataListener<T>
        {
            public readonly List<IEnumerable<T>> Lists = new List<IEnumerable<T>>();
            public T Detail;
            public int Details;
            public void OnDataRetrieved(IEnumerable<T> data) => Lists.Add(data);
            public void OnDetailRetrieved(T detail) { Detail = detail; Details++; }
        }

        static void Until(Func<bool> condition)
        {
            // Polls every 50 ms until the condition holds or AppFixture.Wait has passed. The last
            // check runs the condition again, so a late success still passes and a timeout fails
            // the test.
            var end = DateTime.Now + AppFixture.Wait;
            while (!condition() && DateTime.Now < end)
            {
                Thread.Sleep(50);
            }
            Assert.True(condition());
        }

        [Fact]
        public void PublicCallsLoadFromTheServer()
        {
            using var launcher = _app.LaunchSignedIn();
            // The view models are given nothing to load with. The test only waits for their counts
            // to fill.
            var fables = new FablesViewModel();
            var offUi = 0;
            var insights = launcher.RunOnUi(() =>
            {
                var viewModel = new InsightsViewModel();
                // Counts change notifications raised off the UI thread. The count must stay 0, so
                // every update of the insights has to arrive on the UI thread.
                viewModel.PropertyChanged += (s, e) => offUi += Device.IsInvokeRequired ? 1 : 0;
                return viewModel;
            });
            var releases = new ReleasesViewModel(4);
            var about = new Heard<About>();
            var surveys = new Heard<Survey>();
            // Wait blocks until the DAO's load task has finished, so the listener can be read
            // right after.
            new AboutDAO(about).LoadDetail().Wait();
            new SurveyDAO(surveys).LoadData(4).Wait();

            Until(() => fables.Fables.Count == 2 && insights.Insights.Count == 2 && releases.GroupedEvents.Count == 2);
            Assert.Equal("A raposa e o roteador", fables.Fables[0].Title);
            Assert.Equal(0, offUi);
            // The releases come in two groups, of 5 and 3 items.
            Assert.Equal(new[] { 5, 3 }, releases.GroupedEvents.Select(g => g.Count()));
            Assert.Equal("Sobre o Norvezo", about.Detail.Title);
            Assert.EndsWith("/images/sobre/1.png", about.Detail.Image);
            Assert.Equal("Pesquisa de satisfação do congresso", surveys.Lists.Last().Single().Title);
            var stored = new Heard<About>();
            // A second DAO with a new listener must report the same detail.
            new AboutDAO(stored).LoadDetail().Wait();
            Assert.Equal("Sobre o Norvezo", stored.Detail.Title);

            // A talk's release: none until a caller joins one of the event's releases to it.
            var released = new Heard<Release>();
            new ReleaseDAO(released).LoadData().Wait();
            var talk = releases.Events.OrderBy(t => t.ScheduleDate).First();
            Assert.Equal("Não disponível", new ReleaseDetailViewModel(talk).Description);
            // Joins the release that falls on the talk's date.
            talk.Release = released.Lists.Last().First(r => r.ScheduleDate.Date == talk.ScheduleDate.Date);
            var detail = new ReleaseDetailViewModel(talk);
            Assert.True(detail.HasRelease);
            Assert.Equal(("Mais de mil participantes na abertura.", talk.Title), (detail.Description, detail.Title));
            Assert.EndsWith("/images/releases/1.png", detail.ReleaseImage);

            // Selecting an insight must push a web page for that insight's address.
            launcher.RunOnUi(() => insights.SelectedItem = insights.Insights[1]);
            Until(() => App.AppNavigation.CurrentPage is DetailContentWebView);
            Assert.EndsWith("/pages/insight-2", ((DetailContentWebViewModel)App.AppNavigation.CurrentPage.BindingContext).Url);

            // StartAppLogged with an event id opens that event's home directly.
            launcher.RunOnUi(() => ((App)Application.Current).StartAppLogged("4"));
            launcher.ShowsWithin("HomeView");
        }

        [Fact]
        public void PublicCallsAnswerOfflineAndOnAFailedRequest()
        {
            using var launcher = _app.LaunchSignedIn();
            var store = new BaseDAO();
            // The stored Insight and About rows are deleted, so nothing cached can answer for
            // them.
            store.GetLocalData<Insight>().ForEach(store.Delete);
            store.GetLocalData<About>().ForEach(store.Delete);

            // Nothing stored and no connection: the offline state, not an endless load.
            App.HasInternetConnection = false;
            try
            {
                var offline = new InsightsViewModel();
                Until(() => !offline.IsLoading);
                Assert.True(offline.IsOffline);
            }
            finally
            {
                // Restored even on failure, so later tests run online.
                App.HasInternetConnection = true;
            }

            // A request that fails still ends the load, and the about listener hears of it.
            var (image, api) = (App.BASE_IMAGE_URL, App.BASE_API_URL);
            // Both base URLs point to a path under the stub server that this test expects to fail.
            App.BASE_IMAGE_URL = App.BASE_API_URL = _app.Url + "/fora";
            try
            {
                var failed = new InsightsViewModel();
                var about = new Heard<About>();
                new AboutDAO(about).LoadDetail().Wait();
                // The listener is called exactly once, with a null detail.
                Assert.Equal((1, null), (about.Details, about.Detail));
                Until(() => !failed.IsLoading);
            }
            finally
            {
                (App.BASE_IMAGE_URL, App.BASE_API_URL) = (image, api);
            }
        }
    }
}
