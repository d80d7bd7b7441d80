/*
 * Page showing the children of a given event with the navigation bar hidden. Its view model
 * receives this page and pushes further pages through Navigate, while Handle_Tapped pops this page
 * off the stack.
 */
using System;

using Xamarin.Forms;
using Norvezo.Model;
using Norvezo.ViewModel;

namespace Norvezo.Views
{
    public partial class EventChildrenView : ContentPage, NavigationListener
    {
        public EventChildrenView(Event parent)
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);

            this.BindingContext = new EventChildrenViewModel(parent, this);
        }

        public void Navigate(ContentPage view)
        {
            Navigation.PushAsync(view);
        }

        private void Handle_Tapped(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }
    }
}
