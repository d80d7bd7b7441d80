/*
 * UI tests of the speaker list, sending a question to a speaker and the messages tab, checked
 * against what the stub server records under its lock. The question test searches, opens a
 * speaker, picks one of their activities and sends first an empty question and then a typed one.
 * The messages test checks the order of the messages and which of them get marked as viewed.
 */
using System.Linq;
using System.Threading;
using Norvezo.Droid;
using Norvezo.Stubs.Server;
using Xunit;

namespace Norvezo.Tests
{
    /// <summary>Issue 7: speakers, questions to speakers, and messages.</summary>
    [Collection("app")]
    public class SpeakerTests
    {
        readonly AppFixture _app;

        public SpeakerTests(AppFixture app)
        {
            _app = app;
        }

        [Fact]
        public void SpeakerFromHomeIsAskedAQuestion()
        {
            using var launcher = _app.LaunchSignedIn();
            launcher.ShowsWithin("Congresso Norvezo");
            launcher.Tap("Congresso Norvezo");
            launcher.ShowsWithin("Button: Palestrantes");
            launcher.Tap("Button: Palestrantes");
            launcher.ShowsWithin("Ribeiro");
            launcher.WaitIdle();
            // The upper-case query still finds the speaker and hides the others.
            launcher.Type("Buscar palestrante", "LUIS OTAVIO");
            launcher.Send("tap " + launcher.Line("Buscar palestrante"));
            launcher.ShowsWithin("Prado");
            Assert.DoesNotContain("Ribeiro", launcher.Screen);
            launcher.Type("Buscar palestrante", "");
            launcher.ShowsWithin("Ribeiro");

            launcher.Tap("Ribeiro");
            launcher.ShowsWithin("Mesa redonda");
            launcher.Tap("Enviar Pergunta");
            launcher.ShowsWithin("SpeakerScheduleView");
            // The speaker's activity list shows this activity exactly once.
            Assert.Single(launcher.Screen.Split('\n'), l => l.Contains("Mesa redonda"));
            launcher.Tap("Mesa redonda");
            launcher.ShowsWithin("MessageSpeakerView");
            // Sending with the box empty must store no question.
            launcher.Send("tap " + launcher.Line("Button: Enviar"));
            launcher.WaitIdle();
            lock (StubServer.Current.Lock) Assert.Empty(StubServer.Current.Questions);

            launcher.Type("Digite sua pergunta", "Quando sai o estudo?");
            launcher.Send("tap " + launcher.Line("Button: Enviar"));
            // Polls until the stub holds exactly one question.
            Assert.True(SpinWait.SpinUntil(() => { lock (StubServer.Current.Lock) return StubServer.Current.Questions.Count == 1; }, AppFixture.Wait));
            lock (StubServer.Current.Lock)
            {
                var q = StubServer.Current.Questions.Single();
                Assert.Contains("Quando sai o estudo?", q.ToString());
            }
            Assert.Empty(launcher.Errors);
        }

        [Fact]
        public void MessagesTabMarksOnlyUnreadAsViewed()
        {
            using var launcher = _app.LaunchSignedIn();
            // Sending "tap 5" opens the messages tab.
            launcher.Send("tap 5");
            launcher.ShowsWithin("Bem-vindo");
            launcher.WaitIdle();
            var screen = launcher.Screen;
            // The message titled "Mudança de sala" is listed above "Bem-vindo".
            Assert.True(screen.IndexOf("Mudança de sala") < screen.IndexOf("Bem-vindo"));
            // Message 2 is unread (Viewed false), message 3 has no Viewed at all: only 2 is marked.
            Assert.True(SpinWait.SpinUntil(() => { lock (StubServer.Current.Lock) return StubServer.Current.MessageViews[2].Contains(1); }, AppFixture.Wait));
            lock (StubServer.Current.Lock) Assert.DoesNotContain(1, StubServer.Current.MessageViews[3]);
            Assert.Empty(launcher.Errors);
        }
    }
}
