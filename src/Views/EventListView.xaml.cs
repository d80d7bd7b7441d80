/*
 * Lists events as tappable EventItemView rows, built in code once the view model signals through
 * OnReadyForLoad that its data is ready. Tapping a row hands the item to the view model, which
 * picks the next page and asks this view to push it through navigate. The event stack is captured
 * from the sender of Handle_BindingContextChanged, so load depends on that handler having run
 * first.
 */
using Norvezo.Model;
using Norvezo.ViewModel;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Norvezo.Views
{
    public partial class EventListView : ContentPage, OnReadyForLoad
	{
        private int id;
        private EventListViewModel viewModel;
        private StackLayout eventStack;

        public EventListView()
		{
			InitializeComponent();
			NavigationPage.SetHasNavigationBar(this, false);

            viewModel = new EventListViewModel(this);

            BindingContext = viewModel;

        }
        public EventListView(int id)
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);

            this.id = id;
            this.viewModel = new EventListViewModel(id, this);

            BindingContext = viewModel;
        }

      


        void OnReadyForLoad.load()
        {

            // Clearing first keeps rows from being duplicated when load runs again.
            eventStack.Children.Clear();

            foreach (var item in viewModel.Events)
            {
                EventItemView view = new EventItemView(item);

                view.GestureRecognizers.Add(new TapGestureRecognizer(NavigateToDetail));

                eventStack.Children.Add(view); 
            }
        }

        void Handle_BindingContextChanged(object sender, EventArgs e)
        {
            eventStack = (StackLayout)sender;
        }

        void NavigateToDetail(View view, object parameter)
        {
            viewModel.NavigateToEventOrChildren(((EventItemViewModel)view.BindingContext).Item);
        }

        void OnReadyForLoad.navigate(ContentPage page)
        {
            Navigation.PushAsync(page);
        }
    }
}
