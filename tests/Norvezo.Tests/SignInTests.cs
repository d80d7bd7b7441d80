/*
 * UI and client tests of sign-in: entering an identifier, the challenge code, sign-up for unknown
 * identifiers, stored sessions, the profile photo and logout. StartLogin and EnterCode wait for
 * their screen before typing, and SignIn.LastCode gives the code the stub last issued, so a test
 * can enter it or a code sure to differ. Tests that point the login URL elsewhere or change a
 * participant in the stub store restore them in finally blocks, since the "app" collection shares
 * them.
 */
using Com.OneSignal;
using Newtonsoft.Json.Linq;
using Norvezo.Droid;
using Norvezo.Helper;
using Norvezo.Rest.GaldaLor;
using Norvezo.Rest.GaldaLor.Exceptions;
using Norvezo.Stubs.Server;
using Norvezo.ViewModel;
using Xunit;

namespace Norvezo.Tests
{
    // Issue 4: sign in, sign up, the challenge code, a stored session, the profile and logging out.
    [Collection("app")]
    public class SignInTests
    {
        readonly AppFixture _app;

        public SignInTests(AppFixture app)
        {
            _app = app;
        }

        static void StartLogin(Launcher launcher, string identifier)
        {
            launcher.ShowsWithin("=== LoginView");
            launcher.Type("E-mail ou celular", identifier);
            launcher.Tap("Button: Entrar");
        }

        static void EnterCode(Launcher launcher, string code)
        {
            launcher.ShowsWithin("=== ChallengeView");
            launcher.Type("Entry [Código]", code);
            launcher.Tap("Concluir");
        }

        [Fact]
        public void SignInWithTheSentCodeOpensTheTabbedPage()
        {
            using var launcher = _app.Launch();
            StartLogin(launcher, AppFixture.AnaEmail);
            // The code is read after StartLogin, once the stub has issued it.
            EnterCode(launcher, SignIn.LastCode);

            launcher.ShowsWithin("=== EventListView");
            launcher.ShowsWithin("Ana Souza");
            Assert.False(string.IsNullOrEmpty(Settings.SessionToken));
            // A fresh sign-in yields a new session token, not the fixture's stored one.
            Assert.NotEqual(AppFixture.AnaSession, Settings.SessionToken);
            // Sign-in also registers for push notifications and tags the device with "1001".
            Assert.True(OneSignal.Current.RegisteredForPushNotifications);
            Assert.Equal("1001", OneSignal.Current.Tags["id4all"]);
        }

        [Fact]
        public void FailedRequestWrongCodeAndResendShowTheirAlerts()
        {
            var loginUrl = App.BASE_LOGIN_API_URL;
            // With the login URL pointing at this address the request fails and the connection
            // alert shows.
            App.BASE_LOGIN_API_URL = "http://127.0.0.1:1";
            try
            {
                using var offline = _app.Launch();
                StartLogin(offline, AppFixture.AnaEmail);
                offline.ShowsWithin("Verifique sua conexão");

                // An error answer with no error object in its body (a gateway's 404) is still the service's error.
                App.BASE_LOGIN_API_URL = _app.Url + "/fora";
                // The method is synchronous, so it waits on the task that ThrowsAsync returns.
                Assert.ThrowsAsync<GenericApiException>(() => new LoginRest().StartLogin(AppFixture.AnaEmail, new List<string>())).Wait();
            }
            finally
            {
                // Restored before the rest of the test, which needs the real login service.
                App.BASE_LOGIN_API_URL = loginUrl;
            }

            using var launcher = _app.Launch();
            StartLogin(launcher, AppFixture.AnaEmail);
            var code = SignIn.LastCode;
            // Picks a code that differs from the issued one: if it is "000000" the test enters
            // "111111", otherwise "000000".
            EnterCode(launcher, code == "000000" ? "111111" : "000000");
            launcher.ShowsWithin("Código inválido");
            launcher.Answer("OK");
            // Dismissing the alert leaves the user on the challenge screen to try again.
            Assert.Contains("=== ChallengeView", launcher.Screen);

            launcher.Tap("Reenviar por SMS");
            launcher.ShowsWithin("SMS enviado com sucesso");
            launcher.Answer("OK");
            launcher.Tap("Reenviar por e-mail");
            launcher.ShowsWithin("E-mail enviado com sucesso");
            launcher.Answer("OK");

            // The code passed but the participant did not load: an alert, and the spinner stops.
            var challenge = launcher.RunOnUi(() => (ChallengeViewModel)launcher.Current.BindingContext);
            // Both calls run on the UI thread, and the spinner is started first so the test can
            // see the failure path stop it.
            launcher.RunOnUi(() => { challenge.StartLoading(); challenge.OnDetailRetrieved(null); });
            launcher.ShowsWithin("Não foi possível completar a solicitação");
            Assert.False(challenge.IsLoading);
        }

        [Fact]
        public void UnknownIdentifierSignsUpThroughTheChallenge()
        {
            // A random e-mail and phone keep the identifier unknown to the stub, whose customers
            // persist across the tests.
            var email = "novo-" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.com";
            var phone = "319" + Random.Shared.Next(10000000, 99999999);
            using var launcher = _app.Launch();
            StartLogin(launcher, email);

            launcher.ShowsWithin("=== SignupView");
            // The identifier typed at login fills the sign-up e-mail.
            Assert.Contains("Entry [E-mail]: " + email, launcher.Screen);
            launcher.Type("Nome completo", "Carla Dias");
            launcher.Type("Celular", phone);
            launcher.Type("CPF/CNPJ", "12345678909");
            launcher.Type("Data de nascimento", "07031990");
            launcher.Type("Empresa", "ACME");
            launcher.Type("Cargo", "Dev");
            // Entries are masked as typed: the digits show as "123.456.789-09" and the date as
            // "07/03/1990".
            Assert.Contains("123.456.789-09", launcher.Screen);
            Assert.Contains("07/03/1990", launcher.Screen);
            launcher.Tap("Continuar");

            // A wrong code first: the retry sends the same phone.
            var code = SignIn.LastCode;
            EnterCode(launcher, code == "000000" ? "111111" : "000000");
            launcher.ShowsWithin("Código inválido");
            launcher.Answer("OK");
            // The retry with the right code must succeed with the same sign-up data.
            EnterCode(launcher, code);
            launcher.ShowsWithin("=== EventListView");
            launcher.ShowsWithin("Carla Dias");
            lock (StubServer.Current.Lock)
            {
                var customer = StubServer.Current.Customers.Single(c => (string)c["emailAddress"] == email);
                Assert.Equal("ACME", (string)customer["employer"]);
                // The stub stores the phone with "55" in front.
                Assert.Equal("55" + phone, (string)customer["phoneNumber"]);
            }
        }

        [Fact]
        public void SignupShowsOnlyLackingEntriesAndTheServiceReason()
        {
            // A known customer lacking account data: only the lacking entries.
            using (var known = _app.Launch())
            {
                // This customer exists but lacks company and role, so only those entries show.
                StartLogin(known, "bruno.lima@example.com");
                known.ShowsWithin("=== SignupView");
                Assert.Contains("Entry [Empresa]", known.Screen);
                Assert.Contains("Entry [Cargo]", known.Screen);
                Assert.DoesNotContain("Nome completo", known.Screen);
                Assert.DoesNotContain("CPF/CNPJ", known.Screen);
            }

            // An unknown phone whose sign-up names a taken e-mail: the service's reason.
            using var launcher = _app.Launch();
            // An unknown phone number leads to the full sign-up form, whose e-mail is then set to
            // one already taken.
            StartLogin(launcher, "21900001111");
            launcher.ShowsWithin("=== SignupView");
            Assert.Contains("Nome completo", launcher.Screen);
            launcher.Type("E-mail", AppFixture.AnaEmail);
            launcher.Tap("Continuar");
            // The service's own message shows and the form stays open.
            launcher.ShowsWithin("Usuário já cadastrado");
            Assert.Contains("=== SignupView", launcher.Screen);
        }

        [Fact]
        public void StoredSessionSkipsLoginAndAnUnknownOneGoesBackToIt()
        {
            using (var launcher = _app.LaunchSignedIn())
            {
                Assert.Contains("Ana Souza", launcher.Screen);
            }

            // A token the stub does not know sends the app back to the login screen.
            using var expired = _app.Launch("sessao-que-o-servidor-nao-conhece");
            expired.ShowsWithin("=== LoginView");
        }

        [Fact]
        public void ProfilePhotoIsResizedUploadedAndShown()
        {
            JObject ana;
            lock (StubServer.Current.Lock)
            {
                // Keeps the live JObject so its ImageURL can be read after the upload and restored
                // afterwards.
                ana = StubServer.Current.Participants.Single(p => (int)p["participantId"] == 1);
            }
            var image = (string)ana["ImageURL"];
            try
            {
                using var launcher = _app.LaunchSignedIn();
                launcher.Tap("Button: Perfil");
                launcher.ShowsWithin("Label: Ana Souza");
                // Tapping the photo uploads a new one, whose stored path starts with
                // "/uploads/participante-1-".
                launcher.Tap("Image: " + _app.Url + image);

                launcher.ShowsWithin("/uploads/participante-1-");
                string uploaded;
                lock (StubServer.Current.Lock)
                {
                    uploaded = (string)ana["ImageURL"];
                }
                // The shown URL adds a "?nocache=" query after the new path.
                Assert.Contains(_app.Url + uploaded + "?nocache=", launcher.Screen);
                var png = StubServer.Current.Files[uploaded];
                // A PNG stores its width and height as big-endian 32-bit integers at bytes 16 and
                // 20, so the upload must be 300 by 300.
                Assert.Equal(300, (png[16] << 24) | (png[17] << 16) | (png[18] << 8) | png[19]);
                Assert.Equal(300, (png[20] << 24) | (png[21] << 16) | (png[22] << 8) | png[23]);
            }
            finally
            {
                lock (StubServer.Current.Lock)
                {
                    ana["ImageURL"] = image;
                }
            }
        }

        [Fact]
        public void LogoutAfterConfirmationShowsLogin()
        {
            using var launcher = _app.LaunchSignedIn();
            launcher.Tap("Button: Perfil");
            launcher.ShowsWithin("Label: Ana Souza");
            launcher.Tap("Button: Sair");
            launcher.ShowsWithin("Deseja encerrar sua sessão?");
            launcher.Answer("Sim");

            launcher.ShowsWithin("=== LoginView");
            // Logging out leaves an empty session token.
            Assert.Equal("", Settings.SessionToken);
        }
    }
}
