/*
 * Hosts a ChallengeViewModel built from the customer, token and new-user flag, and turns its ERRO
 * and ALERT messages into alert dialogs.
 */
using System;
using Norvezo.Model;
using Norvezo.Rest.GaldaLor.Model;
using Norvezo.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Norvezo.Views
{
    public partial class ChallengeView : ContentPage
    {
        public ChallengeView(Customer customer, string token, bool isNewUser)
        {
            InitializeComponent();

            BindingContext = new ChallengeViewModel(customer, token, isNewUser);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Subscribing here and unsubscribing in OnDisappearing shows alerts only while the
            // page is visible and keeps handlers from stacking up each time it reappears; the
            // dialogs are dispatched to the main thread.
            MessagingCenter.Subscribe<ChallengeViewModel, string>(this, "ERRO", (sender, message) => Device.BeginInvokeOnMainThread(() => DisplayAlert("Erro", message, "OK")));
            MessagingCenter.Subscribe<ChallengeViewModel, string>(this, "ALERT", (sender, message) => Device.BeginInvokeOnMainThread(() => DisplayAlert("", message, "OK")));
           
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            MessagingCenter.Unsubscribe<ChallengeViewModel, string>(this, "ERRO");
            MessagingCenter.Unsubscribe<ChallengeViewModel, string>(this, "ALERT");
        }
    }
}
