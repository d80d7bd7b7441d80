using System.Linq;
using System.Threading;
using Norvezo.Stubs.Server;
using Norvezo.Views;
using Xunit;

namespace Norvezo.Tests
{
    /// <summary>Issue 7: the messages tab, asking from NewQuestionView, the home's messages icon.</summary>
    [Collection("app")]
    public class MessageTests
    {
        readonly AppFixture _app;

        public MessageTests(AppFixture app)
        {
            _app = app;
        }

        [Fact]
        public void MessagesTabFindsSpeakerWithoutAccents()
        {
            using var launcher = _app.LaunchSignedIn();
            launcher.Send("tap 4");
            launcher.ShowsWithin("Ribeiro");
            launcher.WaitIdle();
            System.IO.File.WriteAllText("/tmp/h7/tab.txt", launcher.Screen);
            launcher.Type("Buscar palestrante", "goncalves");
            launcher.Send("tap " + launcher.Line("Buscar palestrante"));
            System.IO.File.WriteAllText("/tmp/h7/search.txt", launcher.Screen);
        }
    }
}
