using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Norvezo.Views
{
    /// <summary>
    /// Full schedule of one event, grouped by day. Opened from HomeViewModel.ViewScheduleCommand
    /// with the event id.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScheduleView : BaseContentPage
    {
        public ScheduleView(int _eventId)
        {
            InitializeComponent();
            BindingContext = new ScheduleViewModel(_eventId);
            NavigationPage.SetBackButtonTitle(this, "");
        }
    }
}
