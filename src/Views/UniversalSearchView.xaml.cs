/*
 * Page with content set only by its markup.
 */
using Xamarin.Forms;

namespace Norvezo.Views
{
    public partial class UniversalSearchView : ContentPage
    {
        public UniversalSearchView()
        {
            InitializeComponent();
        }
    }
}
