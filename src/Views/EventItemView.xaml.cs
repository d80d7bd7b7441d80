/*
 * Content view that shows one event through a view model built from it.
 */
using Xamarin.Forms;
using Norvezo.Model;
using Norvezo.ViewModel;

namespace Norvezo.Views
{
    public partial class EventItemView : ContentView
    {
        public EventItemView(Event e)
        {
            InitializeComponent();
            this.BindingContext = new EventItemViewModel(e);
        }
    }
}
