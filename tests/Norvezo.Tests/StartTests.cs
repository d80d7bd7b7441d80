/*
 * These xUnit tests check what the app shows on launch and where it keeps its files. The first
 * launches through the shared AppFixture, which has no session, and expects the login screen. The
 * second checks that a signed-in run leaves its database and settings in the fixture's home. It
 * then starts the executable directly from a fresh folder, with NORVEZO_HOME set to a subfolder
 * there.
 */
using System.Diagnostics;
using Xunit;

namespace Norvezo.Tests
{
    /// <summary>
    /// Tests in the same xUnit collection share one fixture and do not run in parallel.
    /// </summary>
    [Collection("app")]
    public class StartTests
    {
        readonly AppFixture _app;

        public StartTests(AppFixture app)
        {
            _app = app;
        }

        [Fact]
        public void LaunchWithoutSessionShowsLogin()
        {
            using var launcher = _app.Launch();
            launcher.ShowsWithin("LoginView");
            Assert.Contains("Entrar", launcher.Screen);
        }

        [Fact]
        public void StoreAndSettingsLieInTheChosenHome()
        {
            // The empty block only starts a signed-in run and disposes it before the file checks.
            using (var launcher = _app.LaunchSignedIn())
            {
            }

            Assert.True(File.Exists(Path.Combine(_app.Home, "norvezo_ralbenia_iridium.db")));
            Assert.True(File.Exists(Path.Combine(_app.Home, "norvezo.settings.json")));

            // The app run as a user starts it, with a home of its own: its own store, and no session.
            var other = Directory.CreateTempSubdirectory("norvezo-other").FullName;
            var start = new ProcessStartInfo(Path.Combine(AppContext.BaseDirectory, "Norvezo.Droid"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                WorkingDirectory = other,
            };
            // The home is a subfolder, not the working directory, so the final two asserts can
            // tell the locations apart.
            start.Environment["NORVEZO_HOME"] = Path.Combine(other, "home");
            start.Environment["NORVEZO_API_URL"] = _app.Url + "/api";
            start.Environment["NORVEZO_IMAGE_URL"] = _app.Url;
            start.Environment["NORVEZO_LOGIN_API_URL"] = _app.Url;
            start.Environment["NORVEZO_FEED_URL"] = _app.Url + "/graph";
            using var app = Process.Start(start);
            // ReadToEnd returns only once output closes, so quit is sent first.
            app.StandardInput.WriteLine("quit");
            var screens = app.StandardOutput.ReadToEnd();
            // WaitForExit returns false if the process has not ended within 30000 ms.
            Assert.True(app.WaitForExit(30000));
            Assert.Contains("=== LoginView", screens);
            Assert.True(File.Exists(Path.Combine(other, "home", "norvezo_ralbenia_iridium.db")));
            Assert.False(File.Exists(Path.Combine(other, "norvezo_ralbenia_iridium.db")));
        }
    }
}
