/*
 * Exercises the messages tab's speaker search, the messages' event picker, sending a question from
 * NewQuestionView and the home's messages icon, against the stub server. Each test reads the
 * screen text through a launcher from the shared AppFixture. The test that adds a question removes
 * it again, and the icon test first marks a message unread, so the order of tests in the "app"
 * collection does not matter. A few checks drive a view model or a picker control directly on the
 * UI thread.
 */
using System;
using System.Linq;
using System.Threading;
using Norvezo.Stubs.Server;
using Norvezo.ViewModel;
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
            // Grouped by event and activity once the server's speakers arrive.
            launcher.ShowsWithin("Group: Feira Ralbenia de Negócios-Abertura da feira");
            // The query has no accents and must still match the accented name.
            launcher.Type("Buscar palestrante", "goncalves");
            // Send returns the new screen text. The search field is tapped again until the other
            // speaker is gone, up to AppFixture.Wait, and the screen is the failure message.
            Assert.True(SpinWait.SpinUntil(() => !launcher.Send("tap " + launcher.Line("Buscar palestrante")).Contains("Conceição"), AppFixture.Wait), launcher.Screen);
            // The speaker shows once per activity group, three rows in all.
            Assert.Equal(3, launcher.Screen.Split('\n').Count(l => l.Contains("Row:") && l.Contains("Rafael Gonçalves")));

            launcher.Tap("Gonçalves | Encerramento e premiação");
            launcher.ShowsWithin("MessageSpeakerView: Encerramento e premiação");
            Assert.Contains("Rafael Gonçalves", launcher.Screen);
            Assert.Empty(launcher.Errors);

            // A load that finds no speakers empties the list and stops the spinner.
            launcher.Send("back");
            var speakers = launcher.RunOnUi(() => (MessagesSpeakerListViewModel)launcher.Current.BindingContext);
            // Both steps run in one UI call, so the empty result lands on a list that is loading.
            launcher.RunOnUi(() => { speakers.StartLoading(); speakers.OnDataRetrieved(new List<Speaker>()); });
            Assert.False(speakers.IsLoading);
            Assert.Empty(speakers.GroupedSpeakers);
        }

        [Fact]
        public void EventPickerOpensTheSameEventAgainAndRefreshesItsChildren()
        {
            using var launcher = _app.LaunchSignedIn();
            // The messages' event picker: an event with children opens them, again after back.
            launcher.RunOnUi(() => launcher.Current.Navigation.PushAsync(new MessagesEventListView()));
            launcher.Tap("Row: Feira Ralbenia");
            launcher.ShowsWithin("Row: Workshop de Inovação");
            // Going back and tapping the same event must open its children again.
            launcher.Send("back");
            launcher.Tap("Row: Feira Ralbenia");
            launcher.ShowsWithin("Row: Workshop de Inovação");

            // A refresh must keep only the child list, without the other top-level events.
            launcher.Tap("pull to refresh");
            Assert.Contains("Row: Workshop de Inovação", launcher.Screen);
            Assert.DoesNotContain("Congresso", launcher.Screen);
        }

        [Fact]
        public void NewQuestionAlertsUntilCompleteThenSends()
        {
            using var launcher = _app.LaunchSignedIn();
            // The page is opened for speaker id 1 in event 4.
            launcher.RunOnUi(() => App.AppNavigation.PushAsync(new NewQuestionView(new Speaker { Id = 1, Name = "Ana Paula Ribeiro" }, 4)));
            launcher.ShowsWithin("NewQuestionView");
            launcher.WaitIdle();
            int before;
            // Counted first, so exactly one new stored question can be checked for later.
            lock (StubServer.Current.Lock) before = StubServer.Current.Questions.Count;

            // With nothing filled in, the first alert asks for the question text. With the text
            // typed, the next one asks for an activity.
            launcher.Tap("Button: Enviar pergunta");
            launcher.ShowsWithin("Por favor digite sua pergunta!");
            launcher.Answer("OK");
            launcher.Type("Digite sua pergunta", "Haverá gravação?");
            launcher.Tap("Button: Enviar pergunta");
            launcher.ShowsWithin("Selecione uma Atividade!");
            launcher.Answer("OK");
            launcher.Tap("Picker [Selecione a atividade]");
            // The activity picker must not offer this activity for this speaker.
            Assert.DoesNotContain("Sessão de dados", launcher.Screen);
            launcher.Answer("Mesa redonda: cidades inteligentes");

            // Sending offline must show the failure alert. The flag is restored in finally.
            App.HasInternetConnection = false;
            try
            {
                launcher.Tap("Button: Enviar pergunta");
                launcher.ShowsWithin("Falha ao enviar sua pergunta");
                launcher.Answer("OK");
            }
            finally
            {
                App.HasInternetConnection = true;
            }

            launcher.Tap("Button: Enviar pergunta");
            launcher.ShowsWithin("Pergunta enviada com sucesso!");
            // A successful send closes the question page.
            Assert.DoesNotContain("NewQuestionView", launcher.Screen);
            lock (StubServer.Current.Lock)
            {
                Assert.Equal(before + 1, StubServer.Current.Questions.Count);
                var q = StubServer.Current.Questions.Last();
                Assert.Contains("Haverá gravação?", q.ToString());
                Assert.Contains("405", q.ToString());
                // Left as it was for the other tests of the store.
                StubServer.Current.Questions.Remove(q);
            }

            // The talks' picker follows its list when a talk leaves or comes in mid-list, one with no title too.
            launcher.RunOnUi(() =>
            {
                ScheduleItem first = new ScheduleItem { Id = 1, Title = "Abertura" }, second = new ScheduleItem { Id = 2, Title = "Almoço" };
                var talks = new System.Collections.ObjectModel.ObservableCollection<ScheduleItem> { first, second };
                // Display names the property whose value each picker item shows.
                var picker = new Controls.BindablePicker { Display = "Title", ItemsSource = talks };
                talks.Remove(first);
                talks.Insert(0, new ScheduleItem { Id = 3, Title = "Encerramento" });
                // After one removal and one insert the items are "Encerramento" and "Almoço", so
                // index 1 has to select second.
                picker.SelectedIndex = 1;
                Assert.Equal(new[] { "Encerramento", "Almoço" }, picker.Items);
                Assert.Same(second, picker.SelectedItem);
                talks.Add(new ScheduleItem { Id = 4 });
                // An item with no title is shown as an empty string.
                Assert.Equal("", picker.Items[2]);
            });
            Assert.Empty(launcher.Errors);
        }

        [Fact]
        public void HomeMessagesIconTurnsReadOnceViewed()
        {
            // Message 4 (event 4) unread for Ana, whichever test ran before.
            lock (StubServer.Current.Lock) StubServer.Current.MessageViews[4].Remove(1);
            using var launcher = _app.LaunchSignedIn();
            launcher.Tap("Congresso Norvezo");
            launcher.ShowsWithin("email_icon");
            launcher.Tap("email_icon");
            launcher.ShowsWithin("Abertura em 30 minutos");
            // Opening the message must record on the server that participant 1 viewed message 4.
            Assert.True(SpinWait.SpinUntil(() => { lock (StubServer.Current.Lock) return StubServer.Current.MessageViews[4].Contains(1); }, AppFixture.Wait));
            launcher.Send("back");
            // Back on the home, the icon switches to the opened mail image.
            launcher.ShowsWithin("ic_mail_opened");
            Assert.Empty(launcher.Errors);
        }
    }
}
