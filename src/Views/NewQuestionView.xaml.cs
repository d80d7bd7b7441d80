/*
 * Form page for sending a question for an event, optionally starting from a given speaker. The
 * view model reports outcomes only through MessagingCenter. The page subscribes each time it
 * appears and removes every subscription when it disappears. "OK" closes the page and confirms on
 * the page below, while "ERROR" and three validation messages show an alert and keep the form
 * open.
 */
using Norvezo.Model;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Norvezo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewQuestionView : BaseContentPage
    {
        Controls.BindablePicker p;

        /// <summary>
        /// Passes the speaker on to the view model together with the event id; the other
        /// constructor passes only the id.
        /// </summary>
        public NewQuestionView(Speaker speaker, int _eventId)
        {
            InitializeComponent();
            BindingContext = new NewQuestionViewModel(speaker, _eventId);
        }

        public NewQuestionView(int _eventId)
        {
            InitializeComponent();
            BindingContext = new NewQuestionViewModel(_eventId);
        }

        /// <summary>
        /// Subscriptions are added on every appearance. OnDisappearing removes all five of them, so
        /// returning to the page does not stack duplicate handlers.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            this.InitMessage();

        }

        private void InitMessage()
        {
            // The handler unsubscribes from "OK" before popping, so later "OK" messages no longer
            // reach this page.
            MessagingCenter.Subscribe<NewQuestionViewModel>(this, "OK", (sender) =>
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    MessagingCenter.Unsubscribe<NewQuestionViewModel>(this, "OK");
                    await App.AppNavigation.PopAsync();
                    // The alert is shown on App.AppNavigation.CurrentPage because this page has
                    // already been popped; it is the page now on top.
                    App.AppNavigation.CurrentPage.DisplayAlert("Enviada", "Pergunta enviada com sucesso!", "OK");
                });
            });

            // Each error message only shows an alert and leaves the page in place, so the user can
            // correct the input and send again.
            MessagingCenter.Subscribe<NewQuestionViewModel>(this, "ERROR", (sender) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {

                    DisplayAlert("Erro", "Falha ao enviar sua pergunta. Verifique sua conexão.", "OK");
                });
            });

            MessagingCenter.Subscribe<NewQuestionViewModel>(this, "SPEAKER_NULL", (sender) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {

                    DisplayAlert("Erro", "Selecione um Palestrante!", "OK");
                });
            });

            MessagingCenter.Subscribe<NewQuestionViewModel>(this, "ACTIVITY_NULL", (sender) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {

                    DisplayAlert("Erro", "Selecione uma Atividade!", "OK");
                });
            });

            MessagingCenter.Subscribe<NewQuestionViewModel>(this, "QUESTION_NULL", (sender) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {

                    DisplayAlert("Erro", "Por favor digite sua pergunta!", "OK");
                });
            });

        }

        /// <summary>
        /// Removes all five subscriptions made in InitMessage.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<NewQuestionViewModel>(this, "OK");
            MessagingCenter.Unsubscribe<NewQuestionViewModel>(this, "SPEAKER_NULL");
            MessagingCenter.Unsubscribe<NewQuestionViewModel>(this, "ACTIVITY_NULL");
            MessagingCenter.Unsubscribe<NewQuestionViewModel>(this, "QUESTION_NULL");
            MessagingCenter.Unsubscribe<NewQuestionViewModel>(this, "ERROR");
        }
       
    }
}
