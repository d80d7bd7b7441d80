/*
 * Tests the app's content screens end to end against the shared in-process server. Each test
 * launches the app, usually signed in through AppFixture.LaunchSignedIn, and taps rows by their
 * on-screen text. It then waits for text with ShowsWithin, or with the local Until poll, and
 * checks the screen, the Launcher's Opened record or view models built with RunOnUi. Home gives
 * the common starting point, an event's home screen with its news already loaded, so tests that
 * begin there don't race the loading.
 */
using Norvezo.Droid;
using Norvezo.Model;
using Norvezo.ViewModel;
using Norvezo.Views;
using Xamarin.Forms;
using Xunit;

namespace Norvezo.Tests
{
    /// <summary>Downloads, the social feed, about the event, search, directions and the map image (issue 9).</summary>
    [Collection("app")]
    public class ContentTests
    {
        /// <summary>
        /// xUnit injects the one AppFixture shared by the whole "app" collection, so every test
        /// here talks to the same server and store.
        /// </summary>
        readonly AppFixture _app;

        public ContentTests(AppFixture app)
        {
            _app = app;
        }

        // Signed in, the event list, then the event's splash and home, as a user taps through.
        Launcher Home(string eventTitle = "Congresso")
        {
            var launcher = _app.LaunchSignedIn();
            launcher.ShowsWithin(eventTitle);
            launcher.Tap(eventTitle);
            // The home's news come last: then the screen stands still.
            launcher.ShowsWithin("Publicação 7 do Norvezo");
            launcher.WaitIdle();
            return launcher;
        }

        /// <summary>
        /// Polls every 50 ms until the condition holds or AppFixture.Wait (20 s) runs out. The
        /// final Assert checks the condition again, so one that turns true on the last tick still
        /// passes, and a failure shows the current screen.
        /// </summary>
        static void Until(Func<bool> condition, Launcher launcher)
        {
            var end = DateTime.Now + AppFixture.Wait;
            while (!condition() && DateTime.Now < end)
            {
                Thread.Sleep(50);
            }
            Assert.True(condition(), launcher.Screen);
        }

        [Fact]
        public void MaterialsDownloadThenOpen()
        {
            using var launcher = Home();
            launcher.Tap("Button: Materiais");
            // The text file appearing shows that the list has loaded before the assertions read
            // the screen.
            launcher.ShowsWithin("Notas da sessao de dados.txt");
            Assert.Contains("ic_file_pdf | Programacao do Congresso.pdf", launcher.Screen);
            Assert.DoesNotContain("Catalogo", launcher.Screen);

            // The first tap on a file that is not yet downloaded starts the download. The row then
            // changes to show the date and "[Abrir]", and the second tap opens the file, which
            // appears in Opened.
            launcher.Tap("Programacao do Congresso.pdf");
            // The seed's reference day, which the server moves onto today.
            var created = DateTime.Today.ToString("dd/MM/yyyy");
            Until(() => launcher.Screen.Contains("Programacao do Congresso.pdf | " + created + " | [Abrir]"), launcher);
            launcher.Tap("Programacao do Congresso.pdf");
            Until(() => launcher.Opened.Any(o => o.Contains("Programacao do Congresso.pdf")), launcher);
        }

        [Fact]
        public void DownloadNameStaysInsideTheFolder()
        {
            using var launcher = _app.LaunchSignedIn();
            var folder = Android.App.Application.Context.GetExternalFilesDir(Android.OS.Environment.DirectoryDownloads).AbsolutePath;
            // The Path holds a parent-folder segment; the assertions below expect the file to land
            // as fora.txt inside the Downloads folder and nowhere one level up.
            var download = new Download { Id = 901, Path = "../fora.txt", Url = _app.Url + "/material/download/4/3" };
            var viewModel = launcher.RunOnUi(() => new DownloadsViewModel(4));
            // The start hides "Baixar" while the download runs, not only once it is done.
            var hidden = false;
            // The flag is ORed, so a single IsNotDownloaded notification raised while
            // IsDownloading is true is enough, even if later notifications come after the download
            // ends.
            download.PropertyChanged += (s, e) => hidden |= e.PropertyName == nameof(Download.IsNotDownloaded) && download.IsDownloading;

            // The command runs on the UI thread, as it would from a tap; the file and state checks
            // below then poll from the test thread.
            launcher.RunOnUi(() => viewModel.DownloadCommand.Execute(download));

            Until(() => File.Exists(Path.Combine(folder, "fora.txt")), launcher);
            Assert.False(File.Exists(Path.Combine(folder, "..", "fora.txt")));
            // Waiting for IsDownloaded before asserting the flag makes sure every change
            // notification of the run has already been raised.
            Until(() => download.IsDownloaded, launcher);
            Assert.True(hidden);
        }

        [Fact]
        public void FeedPagesSevenAtATimeAndOpensAPost()
        {
            using var launcher = Home();
            launcher.Tap("Ver todas as notícias");
            launcher.ShowsWithin("Publicação 7 do Norvezo");
            // The trailing space keeps this from matching posts whose numbers only begin with 8,
            // so it checks that the first page stops at post 7.
            Assert.DoesNotContain("Publicação 8 ", launcher.Screen);
            Assert.Contains("/images/feed/1000.png", launcher.Screen);
            // The list's posts change on the UI thread only.
            var offUi = 0;
            // Counts CollectionChanged events raised while Device.IsInvokeRequired is true, that
            // is, off the UI thread; the count must still be zero after loading more and
            // refreshing.
            launcher.RunOnUi(() => ((FeedViewModel)launcher.Current.BindingContext).Posts.CollectionChanged += (s, e) => offUi += Device.IsInvokeRequired ? 1 : 0);

            launcher.Tap("Carregar mais");
            launcher.ShowsWithin("Publicação 10 do Norvezo");
            // " do Norvezo" keeps "Publicação 10" from matching, so this checks that loading more
            // appended the next page without repeating the first post.
            Assert.Single(launcher.Screen.Split('\n'), l => l.Contains("Publicação 1 do Norvezo"));

            // The refresh must reset the list to the first page only, which the check for post 8
            // confirms.
            launcher.Tap("Button: Atualizar");
            launcher.ShowsWithin("Publicação 7 do Norvezo");
            Assert.DoesNotContain("Publicação 8 ", launcher.Screen);

            Assert.Equal(0, offUi);

            // A page that failed to load is asked for again, not skipped.
            var graph = App.FEED_GRAPH_URL;
            // A path the server doesn't map makes the next page request fail; the address is
            // restored before the retry so that only the first attempt fails.
            App.FEED_GRAPH_URL = _app.Url + "/fora";
            launcher.Tap("Carregar mais");
            launcher.ShowsWithin("Não foi possível carregar as notícias");
            App.FEED_GRAPH_URL = graph;
            launcher.Tap("Tentar novamente");
            // Post 8 is the first post after the refreshed seven, so seeing it shows that the
            // retry asked for the page that failed.
            launcher.ShowsWithin("Publicação 8 do Norvezo");

            launcher.Tap("Publicação 2 do Norvezo");
            launcher.ShowsWithin("DetailContentWebView");
            Assert.Contains("/pages/post-1001", launcher.Screen);
        }

        [Fact]
        public void FeedKeepsEachPostsDate()
        {
            using var launcher = Home();
            launcher.Tap("Ver todas as notícias");
            launcher.ShowsWithin("Publicação 7 do Norvezo");
            // The feed's ISO dates survive Json.NET's date parsing: every post has its own date.
            var rows = launcher.Screen.Split('\n').Where(l => l.Contains("Publicação")).ToList();
            Assert.Equal(7, rows.Count);
            // The text before the first '|' of each row is its date; seven distinct values mean
            // that no two posts collapsed to one date.
            Assert.Equal(7, rows.Select(r => r.Split('|')[0]).Distinct().Count());
            Assert.Matches(@"\d\d/\d\d/\d{4} 20:00 \| Publicação 1 ", rows[0]);
        }

        [Fact]
        public void AboutShowsTheEventAndOpensRegistrationAndFeed()
        {
            using var launcher = Home();
            launcher.Tap("Mais informações");
            launcher.ShowsWithin("Inscreva-se");
            Assert.Contains("Congresso Norvezo de Tecnologia", launcher.Screen);
            Assert.Contains("/images/event4", launcher.Screen);
            Assert.Contains("Dois dias de palestras", launcher.Screen);

            launcher.Tap("Inscreva-se");
            launcher.ShowsWithin("/pages/inscricao-4");
            // Going back returns to the about page, where "Redes Sociais" then opens the feed.
            launcher.Send("back");
            launcher.Tap("Redes Sociais");
            launcher.ShowsWithin("Publicação 1 do Norvezo");
        }

        [Fact]
        public void SearchGroupsByTypeAndOpensResults()
        {
            using var launcher = _app.LaunchSignedIn();
            launcher.Tap("Tab: Busca");
            // With an empty query only the event group shows.
            launcher.ShowsWithin("Group: Eventos");
            Assert.DoesNotContain("Group: Palestras", launcher.Screen);

            // The query has no accents yet must find names spelled "Conceição".
            launcher.Type("SearchBar", "conceicao");
            launcher.ShowsWithin("Group: Palestrantes");
            // Takes the non-blank lines after the SearchBar line. The comparison below drops each
            // "N. " number, so it checks the groups, their rows and their order exactly.
            var lines = launcher.Screen.Split('\n').Select(l => l.Trim()).SkipWhile(l => !l.Contains("SearchBar")).Skip(1).Where(l => l.Length > 0).ToList();
            Assert.Equal(new[] { "Group: Palestrantes", "Row: João Conceição - Palestrantes", "Group: Parceiros", "Row: Conceição Advogados - Parceiros" },
                lines.Select(l => l.Split(". ", 2)[1].Trim()));

            launcher.Tap("João Conceição");
            launcher.ShowsWithin("SpeakerDetailView");
            launcher.Send("back");
            launcher.Tap("Conceição Advogados");
            launcher.ShowsWithin("PartnerDetailView");
            launcher.Send("back");

            // Clearing the query must bring back the event group, whose row then opens the event.
            launcher.Type("SearchBar", "");
            launcher.ShowsWithin("Group: Eventos");
            launcher.Tap("Feira Ralbenia");
            launcher.ShowsWithin("EventChildrenView");
        }

        [Fact]
        public void DirectionsShareCopyAndRoute()
        {
            using var launcher = Home();
            // Tapped before its event has loaded (one that never loads), the buttons do nothing.
            var opened = launcher.Opened.Count;
            launcher.RunOnUi(() =>
            {
                var early = new DirectionsViewModel(999);
                early.ShareCommand.Execute(null);
                early.CopyCommand.Execute(null);
                early.RouteCommand.Execute(null);
            });
            Assert.Equal(opened, launcher.Opened.Count);

            launcher.Tap("Label: Menu");
            launcher.ShowsWithin("Row: Como Chegar");
            launcher.Tap("Row: Como Chegar");
            launcher.ShowsWithin("WebView: html");
            Assert.Contains("Centro de Convenções Ralbenia", launcher.Screen);
            // The view is read through RunOnUi because the map HTML lives on a UI element; its
            // coordinates must match the route that is opened below.
            var map = launcher.RunOnUi(() => ((HtmlWebViewSource)((DirectionsView)launcher.Current).FindByName<WebView>("mapView").Source).Html);
            Assert.Contains("{lat: -23.5558, lng: -46.6906}", map);

            launcher.Tap("Compartilhar");
            launcher.Tap("Copiar");
            launcher.Tap("Rota");
            // The three taps come first. The waits then look for each entry with Any or Contains,
            // so they pass whatever order the actions land in.
            Until(() => launcher.Opened.Any(o => o == "OPEN geo:0,0?q=-23.5558,-46.6906"), launcher);
            Until(() => launcher.Opened.Contains("SHARE: Centro de Convenções Ralbenia, São Paulo - SP"), launcher);
            Until(() => launcher.Opened.Contains("COPY: Centro de Convenções Ralbenia, São Paulo - SP"), launcher);
        }

        [Fact]
        public void EventMapImageAndImagePage()
        {
            using var launcher = _app.LaunchSignedIn();
            launcher.Tap("Feira Ralbenia");
            launcher.Tap("Row: Workshop de Inovação");
            launcher.ShowsWithin("Button: Mapa do Evento");
            // Lets the activity screen finish loading before tapping, so the map button uses the
            // loaded image address.
            launcher.WaitIdle();
            launcher.Tap("Button: Mapa do Evento");
            launcher.ShowsWithin("ImageWebView");
            Assert.Contains("Image: " + _app.Url + "/images/mapa-evento21.png", launcher.Screen);
            // The image page's content is a StackLayout whose first child must be the zoomable
            // image control.
            Assert.IsType<Norvezo.Controls.ZoomImage>(((StackLayout)((ContentPage)launcher.Current).Content).Children[0]);

            // Pushes the image page straight onto navigation with an address, so the page is
            // checked apart from any list that would open it.
            launcher.RunOnUi(() => launcher.Current.Navigation.PushAsync(new ImageView(_app.Url + "/images/event20-foto.png")));
            launcher.ShowsWithin("Image: " + _app.Url + "/images/event20-foto.png");
        }
    }
}
