/*
 * Represents one selectable week day. Toggling IsSelected switches both colour strings that the
 * view binds to, and raises change notifications for them.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace Norvezo.ViewModel
{
    public class WeekDayViewModel : BaseViewModel
    {
        private bool _isSelected;
        private string _weekDay;

        public WeekDayViewModel(string weekDay)
        {
            WeekDay = weekDay;

            // Each run of the command flips the selection, so two taps return the day to its first
            // state.
            SelectCommand = new Command(() => IsSelected = !IsSelected);
        }

        private ICommand SelectCommand { get; set; }

        public bool IsSelected
        {
            get { return _isSelected; }
            set 
            { 
                SetProperty(ref _isSelected, value);
                // TextColor and BackgroundColor are derived from IsSelected, so they must be
                // announced here or the view keeps the old colours.
                OnPropertyChanged("TextColor");
                OnPropertyChanged("BackgroundColor");
            }
        }

        public string WeekDay
        {
            get { return _weekDay; }
            set { SetProperty(ref _weekDay, value); }
        }

        /// <summary>
        /// The returned colour depends only on IsSelected; there are exactly two text colours and
        /// two background colours.
        /// </summary>
        public string TextColor
        {
            get
            {
                if (IsSelected)
                {
                    return "#ffffff";
                }
                else
                {
                    return "#485259";
                }
            }
        }

        public string BackgroundColor
        {
            get
            {
                if (IsSelected)
                {
                    return "#015f9d";
                }
                else
                {
                    return "#00000000";
                }
            }
        }
    }
}
