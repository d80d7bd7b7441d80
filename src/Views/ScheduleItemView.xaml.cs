/*
 * Shows one schedule item with a tappable list of its speakers. The view model receives the item,
 * the event id and the page as OnReadyForLoad. It calls load when detail data is ready and calls
 * navigate to push pages. The first child of speakersStack is a fixed heading that opens the
 * speaker list, and tapping a speaker row sets the view model's Selected.
 */
using Norvezo.Views;
using Norvezo.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XLabs.Platform.Services.Media;
using XLabs.Ioc;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;

namespace Norvezo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScheduleItemView : ContentPage,OnReadyForLoad
    {
        /// <summary>
        /// Kept as a field because load and the tap handlers read Detail and set Selected on it.
        /// </summary>
        private ScheduleItemViewModel viewModel;
        
        public ScheduleItemView(ScheduleItem item, int _eventId)
        {
            InitializeComponent();
            viewModel = new ScheduleItemViewModel(item,this, _eventId);
            BindingContext = viewModel;
            // The heading opens the activity's speaker list.
            speakersStack.Children[0].GestureRecognizers.Add(new TapGestureRecognizer(NavigateToSpeakers));

            // An empty back-button title means pages pushed from here show no text next to their
            // back arrow.
            NavigationPage.SetBackButtonTitle(this, "");
        }

        /// <summary>
        /// Called each time the detail arrives (cache, then server): the speaker rows under the
        /// heading are rebuilt, each opening its speaker.
        /// </summary>
        void OnReadyForLoad.load()
        {
            while (speakersStack.Children.Count > 1) speakersStack.Children.RemoveAt(1);
            foreach (var speaker in viewModel.Detail.Speakers)
            {
                var row = new Label { Text = speaker.Name };
                // Setting Selected is how a tapped row hands its speaker to the view model. The
                // foreach variable is fresh on each pass, so every row keeps its own speaker.
                row.GestureRecognizers.Add(new TapGestureRecognizer((v, o) => viewModel.Selected = speaker));
                speakersStack.Children.Add(row);
            }
        }

        void NavigateToSpeakers(View view, object parameter)
        {
            // Reads Detail from the tapped view's BindingContext, which must be a
            // ScheduleItemViewModel or the cast throws.
            viewModel.NavigateToSpeakers(((ScheduleItemViewModel)view.BindingContext).Detail);
        }

        void OnReadyForLoad.navigate(ContentPage page)
        {
           Navigation.PushAsync(page);
        }
    }
}
