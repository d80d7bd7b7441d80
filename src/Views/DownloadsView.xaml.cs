using Norvezo.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Norvezo.Views
{
    /// <summary>
    /// Lists the event's materials; tapping one downloads it, or opens it once downloaded.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DownloadsView : ContentPage
    {
        public DownloadsView(int eventId)
        {
            InitializeComponent();
            BindingContext = new DownloadsViewModel(eventId);
        }
    }
}
