using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Norvezo.Views
{
    /// <summary>
    /// The event's social feed; tapping a post with a link opens it.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FeedView : ContentPage
    {
        public FeedView()
        {
            InitializeComponent();
            BindingContext = new FeedViewModel();
        }
    }
}
