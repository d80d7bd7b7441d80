using Microsoft.AspNetCore.Builder;
using Norvezo.Droid;
using Norvezo.Stubs.Server;
using Xunit;

namespace Norvezo.Tests
{
    /// <summary>
    /// One replacement server in-process on 127.0.0.1 for every test, the app pointed at it, and
    /// the app's home (settings, store, downloads) in a folder of its own.
    /// </summary>
    public sealed class AppFixture : IDisposable
    {
        public const string AnaEmail = "ana.souza@example.com";
        public const string AnaSession = "sessao-demo-ana";
        public static readonly TimeSpan Wait = TimeSpan.FromSeconds(20);

        public WebApplication Server { get; }
        public string Url { get; }
        public string Home { get; }

        public AppFixture()
        {
            Home = Directory.CreateTempSubdirectory("norvezo-tests").FullName;
            Environment.SetEnvironmentVariable("NORVEZO_HOME", Home);
            Server = StubServer.Start();
            Url = Server.Urls.First().TrimEnd('/');
            App.BASE_API_URL = Url + "/api";
            App.BASE_IMAGE_URL = Url;
            App.BASE_LOGIN_API_URL = Url;
            App.FEED_GRAPH_URL = Url + "/graph";
        }

        /// <summary>Launches the app as Android does, with or without a stored session and with the launch action.</summary>
        public Launcher Launch(string sessionToken = null, string action = null)
        {
            Helper.Settings.SessionToken = sessionToken ?? "";
            return Launcher.Start(null, action);
        }

        /// <summary>Launches with Ana's stored session and waits for the event list.</summary>
        public Launcher LaunchSignedIn()
        {
            var launcher = Launch(AnaSession);
            launcher.ShowsWithin("Feira Ralbenia");
            // The list's server load rewrites the stored events: let it finish first.
            launcher.WaitIdle(TimeSpan.FromSeconds(1), Wait);
            return launcher;
        }

        public void Dispose()
        {
            Server.StopAsync().Wait();
        }
    }

    [CollectionDefinition("app")]
    public class AppCollection : ICollectionFixture<AppFixture>
    {
    }

    public static class LauncherExtensions
    {
        /// <summary>Taps the first numbered line of the screen that contains the text.</summary>
        public static string Tap(this Launcher launcher, string text)
        {
            launcher.ShowsWithin(text);
            return launcher.Send("tap " + launcher.Line(text));
        }

        /// <summary>Types into the first numbered line that contains the text.</summary>
        public static string Type(this Launcher launcher, string line, string text)
        {
            launcher.ShowsWithin(line);
            return launcher.Send("type " + launcher.Line(line) + " " + text);
        }

        public static int Line(this Launcher launcher, string text)
        {
            foreach (var line in launcher.Screen.Split('\n'))
            {
                var parts = line.Trim().Split(". ", 2);
                if (parts.Length == 2 && int.TryParse(parts[0], out var number) && parts[1].Contains(text))
                {
                    return number;
                }
            }
            throw new Xunit.Sdk.XunitException("No line with '" + text + "' on screen:\n" + launcher.Screen);
        }

        public static void ShowsWithin(this Launcher launcher, string text)
        {
            Assert.True(launcher.WaitFor(text, AppFixture.Wait), "Waited for '" + text + "':\n" + launcher.Screen);
        }
    }
}
