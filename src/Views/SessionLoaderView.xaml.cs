using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Norvezo.Views
{
    /// <summary>
    /// First page of the app, shown while the stored session is checked.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SessionLoaderView : ContentPage
    {
        public SessionLoaderView()
        {
            InitializeComponent();
        }
    }
}
