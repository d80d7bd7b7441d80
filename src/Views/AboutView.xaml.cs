using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Norvezo.Views
{
    /// <summary>
    /// The event's name, logo, dates and about text, with sign-up and social links.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AboutView : ContentPage
    {
        public AboutView()
        {
            InitializeComponent();
            BindingContext = new AboutViewModel();
        }
    }
}
