/*
 * UI tests drive the signed-in app through the sponsor, exhibitor, participant and QR check-in
 * screens, reading the rendered screen text and the stub server's recorded check-ins. Each UI test
 * starts from Home, which opens the event's home view, then taps, types and asserts on the text
 * dump. Before checks the order of texts in that dump, and Scan feeds a code to the scanner page.
 * Two tests skip the UI and call a view model or a data loader directly, collecting results
 * through a listener. All tests share one AppFixture and its stub server through the "app"
 * collection.
 */
using Norvezo.Droid;
using Norvezo.Model;
using Norvezo.Stubs.Server;
using Norvezo.ViewModel;
using Norvezo.Views;
using Xunit;

namespace Norvezo.Tests
{
    /// <summary>
    /// xUnit runs the tests of one collection one at a time and hands each class the same fixture
    /// instance, so server state changed here is seen by the other classes.
    /// </summary>
    [Collection("app")]
    public class PartnerTests
    {
        readonly AppFixture _app;

        public PartnerTests(AppFixture app)
        {
            _app = app;
        }

        /// <summary>
        /// Launches with a stored session, taps the event and waits for the home view; callers
        /// dispose the returned launcher.
        /// </summary>
        Launcher Home()
        {
            var launcher = _app.LaunchSignedIn();
            launcher.ShowsWithin("Congresso");
            launcher.Tap("Congresso");
            launcher.ShowsWithin("HomeView");
            return launcher;
        }

        static void Before(string screen, params string[] texts)
        {
            // Checks each adjacent pair, so texts A, B, C asserts A before B and then B before C;
            // with fewer than two texts nothing is checked.
            for (var i = 1; i < texts.Length; i++)
            {
                Assert.True(screen.IndexOf(texts[i - 1]) < screen.IndexOf(texts[i]), texts[i - 1] + " before " + texts[i] + ":\n" + screen);
            }
        }

        /// <summary>Scans a code on the stand-in camera page that the scanner view opened.</summary>
        static void Scan(Launcher launcher, string code)
        {
            // The scan button must be on the current page; after a code is not found it is still
            // there, so a test can call Scan twice in a row.
            launcher.Tap("Ler QR Code");
            launcher.ShowsWithin("Scanner");
            launcher.Type("QR code", code);
            launcher.Tap("Button: Scan");
        }

        [Fact]
        public void SponsorsAreGroupedByClassSearchedAndOpen()
        {
            using var launcher = Home();
            launcher.Tap("Patrocinadores");
            launcher.ShowsWithin("Group: Patrocínio Prata");
            // The gold class is listed before the silver one, and inside each class the partners
            // come in name order.
            Before(launcher.Screen, "Group: Patrocínio Ouro", "Aurora Sistemas", "Banco Aurora", "Group: Patrocínio Prata", "Conceição Advogados", "Dínamo Telecom");
            // The upper-case query still keeps the matching sponsor and drops the other gold one,
            // so the search ignores case.
            launcher.Type("Buscar patrocinador", "SISTEMAS");
            Assert.DoesNotContain("Banco Aurora", launcher.Screen);
            launcher.Tap("Aurora Sistemas");
            launcher.ShowsWithin("PartnerDetailView: Aurora Sistemas");
            // The detail page shows the sponsor's phone number.
            Assert.Contains("(11) 3000-0001", launcher.Screen);
        }

        [Fact]
        public void ExhibitorsListSearchesWithoutAccentsAndOpens()
        {
            using var launcher = Home();
            launcher.Tap("Expositores");
            launcher.ShowsWithin("Instituto Maré");
            // Exhibitors come in name order, with the booth shown beside the name.
            Before(launcher.Screen, "Banco Aurora | Estande PC021", "Estúdio Óptico", "Instituto Maré");
            Assert.DoesNotContain("Logística Açaí", launcher.Screen); // another event's exhibitor
            // The query has neither the case nor the accents of the name it must find, so the
            // filter folds both.
            launcher.Type("Buscar expositor", "OPTICO");
            Assert.DoesNotContain("Banco Aurora", launcher.Screen);
            Assert.Contains("Estúdio Óptico", launcher.Screen);
            // Clearing the query brings the full list back, and refreshing reloads it without
            // losing entries.
            launcher.Type("Buscar expositor", "");
            launcher.ShowsWithin("Banco Aurora");
            launcher.Tap("pull to refresh");
            launcher.ShowsWithin("Instituto Maré");
            launcher.Tap("Estúdio Óptico");
            launcher.ShowsWithin("PartnerDetailView: Estúdio Óptico");
            launcher.Send("back");
            launcher.Tap("Fazer check-in (QR Code)");
            // From the list, the check-in button opens the scanner directly.
            launcher.ShowsWithin("ScannerView");
        }

        [Fact]
        public void PartnerPageChecksInAndShowsItsBoothOnTheMap()
        {
            using var launcher = Home();
            launcher.Tap("Expositores");
            launcher.ShowsWithin("Gráfica São João");
            launcher.Tap("Gráfica São João");
            launcher.ShowsWithin("PartnerDetailView");
            // The booth code and the partner's page path both show on the detail page.
            Assert.Contains("A007", launcher.Screen);
            Assert.Contains("/pages/parceiro-7", launcher.Screen);
            launcher.Tap("Fazer check-in");
            launcher.ShowsWithin("ScannerView");
            // Scanning the partner's own id checks in, and the stub records it as "1001/7".
            Scan(launcher, "7");
            launcher.ShowsWithin("Check-in realizado!");
            Assert.Contains("1001/7", StubServer.Current.PartnerCheckins);
            launcher.Send("back");
            // Back on the detail page, a check-in label replaces the button.
            launcher.ShowsWithin("Label: Check-in realizado");
            Assert.DoesNotContain("Button: Fazer check-in", launcher.Screen);
            launcher.Tap("Ver no mapa");
            // The map opens with this partner's booth pinned.
            launcher.ShowsWithin("Booth: A007 (pinned)");
        }

        [Fact]
        public void ParticipantsAreGroupedByInitialAndSearched()
        {
            using var launcher = Home();
            launcher.Tap("Button: Participantes");
            launcher.ShowsWithin("Élcio Nogueira");
            // Names are grouped by first letter, and the accented initial É gets its own group
            // after D.
            Before(launcher.Screen, "Group: D", "Débora Antunes", "Group: É", "Élcio Nogueira");
            // The list holds only this event's participants.
            Assert.DoesNotContain("Carlos Eduardo Melo", launcher.Screen); // not at event 4
            // A lower-case query without the accent still finds the accented name.
            launcher.Type("Buscar participante", "elcio");
            Assert.DoesNotContain("Débora", launcher.Screen);
            Assert.Contains("Élcio Nogueira", launcher.Screen);
        }

        [Fact]
        public void QrCheckinFindsThePartnerOrLetsYouScanAgain()
        {
            using var launcher = Home();
            launcher.Tap("Button: Check-in");
            launcher.ShowsWithin("ScannerView");
            // An unknown code shows the not-found message together with the code that was read.
            Scan(launcher, "999");
            launcher.ShowsWithin("Expositor não encontrado.");
            Assert.Contains("Código lido: 999", launcher.Screen);
            // Scanning again from the same screen succeeds and clears the earlier not-found
            // message.
            Scan(launcher, "5");
            launcher.ShowsWithin("Check-in realizado!");
            Assert.Contains("Estúdio Óptico", launcher.Screen);
            Assert.Contains("1001/5", StubServer.Current.PartnerCheckins);
            Assert.DoesNotContain("Expositor não encontrado.", launcher.Screen);
        }

        [Fact]
        public void NonNumericCodeChecksInNobody()
        {
            using var launcher = Home();
            launcher.Tap("Button: Check-in");
            launcher.ShowsWithin("ScannerView");
            // The view model is taken before scanning so its state can be read after the scan.
            var scanner = (ScannerViewModel)launcher.Current.BindingContext;
            // A code that is not a number checks nobody in: the scanner stays open, keeps no
            // scanned string, stops loading and offers the scan button again.
            Scan(launcher, "PARC-0002");
            launcher.ShowsWithin("ScannerView");
            Assert.Null(scanner.ScannedString);
            Assert.False(scanner.IsLoading);
            Assert.Contains("Ler QR Code", launcher.Screen);
        }

        [Fact]
        public void SponsorsGroupInClassOrderWithClasslessLast()
        {
            var sponsors = new SponsorsViewModel(null, 99);
            Thread.Sleep(1000); // its own load of event 99 (nothing) is over
            SponsorClass gold = new SponsorClass { Id = 1, Position = 1, Description = "Ouro" }, silver = new SponsorClass { Id = 2, Position = 2, Description = "Prata" };
            // Of six partners, the exhibitor without the sponsor flag and the sponsor of event 20
            // are dropped; the other four group by class Position, gold (1) before silver (2),
            // with names sorted inside a group so Alfa precedes Beta, and the classless sponsor
            // goes last under "Nenhuma".
            sponsors.OnDataRetrieved(new[]
            {
                new Partner { Name = "Zeta", EventId = 99, IsSponsor = true, SponsorClass = silver },
                new Partner { Name = "Sem classe", EventId = 99, IsSponsor = true },
                new Partner { Name = "Beta", EventId = 99, IsSponsor = true, SponsorClass = gold },
                new Partner { Name = "Alfa", EventId = 99, IsSponsor = true, SponsorClass = gold },
                new Partner { Name = "Expositor", EventId = 99, IsExhibitor = true, SponsorClass = gold },
                new Partner { Name = "Outro evento", EventId = 20, IsSponsor = true, SponsorClass = gold },
            });
            var groups = sponsors.GroupedSponsors.Select(g => g.Key + ": " + string.Join(", ", g.Select(p => p.Name)));
            Assert.Equal(new[] { "Ouro: Alfa, Beta", "Prata: Zeta", "Nenhuma: Sem classe" }, groups);
        }

        [Fact]
        public void StaticExhibitorListAndExhibitorPage()
        {
            var listener = new Listener();
            // Wait blocks until the loader has handed its list to the listener, which must then
            // hold 341 entries.
            new ExhibitorDAO(listener).LoadData().Wait();
            Assert.Equal(341, listener.Data.Count);
            Assert.Equal("REI DO MATE", listener.Data[2].Name);

            using var launcher = Home();
            var partner = new Partner { Id = 6, Name = "Fábrica de Software Ipê", EventId = 4, BoothId = "A005", IsExhibitor = true };
            // Pages are pushed on the UI thread through RunOnUi; the partner is built in the test
            // rather than fetched.
            launcher.RunOnUi(() => launcher.Current.Navigation.PushAsync(new ExhibitorDetailView(partner, 4)));
            launcher.ShowsWithin("ExhibitorDetailView: Fábrica de Software Ipê");
            launcher.Tap("Ver no mapa");
            launcher.ShowsWithin("Booth: A005 (pinned)");
        }

        /// <summary>
        /// Keeps the last list handed to OnDataRetrieved and ignores detail callbacks.
        /// </summary>
        class Listener : IAsyncDataListener<Exhibitor>
        {
            public List<Exhibitor> Data;
            public void OnDataRetrieved(IEnumerable<Exhibitor> data) => Data = data.ToList();
            public void OnDetailRetrieved(Exhibitor detail) { }
        }
    }
}
