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
        private ScheduleItemViewModel viewModel;
        
        /// <summary>
        /// The view model gets this page as its listener so it can push pages through it.
        /// </summary>
        public ScheduleItemView(ScheduleItem item, int _eventId)
        {
            InitializeComponent();
            viewModel = new ScheduleItemViewModel(item,this, _eventId);
            BindingContext = viewModel;

            NavigationPage.SetBackButtonTitle(this, "");
        }

        void OnReadyForLoad.load()
        {
        }

        void NavigateToDetail(View arg1, object arg2)
        {
            // The tapped cell's binding context is a ScheduleItemViewModel; its Detail is what the
            // speaker list is opened for.
            viewModel.NavigateToSpeakers(((ScheduleItemViewModel)arg1.BindingContext).Detail);
        }

        void OnReadyForLoad.navigate(ContentPage page)
        {
           Navigation.PushAsync(page);
        }
    }
}
