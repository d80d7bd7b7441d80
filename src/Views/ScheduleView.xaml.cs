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
        private int _eventId;

        public ScheduleView(int _eventId)
        {
            InitializeComponent();
            this._eventId = _eventId;
            BindingContext = new ScheduleViewModel(_eventId);
            NavigationPage.SetBackButtonTitle(this, "");
        }

        /// <summary>
        /// Opens the tapped activity on this page's own navigation stack.
        /// </summary>
        void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var item = e.Item as ScheduleItem;
            ((ListView)sender).SelectedItem = null;
            if (item == null) return;
            Navigate(new ScheduleItemView(item, _eventId));
        }
    }
}
