/*
 * Content view that shows one weekday label through a view model built from it.
 */
using Xamarin.Forms;
using Norvezo.Model;
using Norvezo.ViewModel;

namespace Norvezo.Views
{
    public partial class WeekDayView : ContentView
    {
        public WeekDayView(string weekDay)
        {
            InitializeComponent();

            this.BindingContext = new WeekDayViewModel(weekDay);
        }
    }
}
