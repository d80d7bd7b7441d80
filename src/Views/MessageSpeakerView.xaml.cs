/*
 * Page showing messages between a schedule item's speaker and the user, driven by a view model
 * built from both.
 */
using FFImageLoading.Forms;

using Xamarin.Forms;
using Norvezo.Model;
using Norvezo.ViewModel;

namespace Norvezo.Views
{
    public partial class MessageSpeakerView : BaseContentPage 
    {
        public MessageSpeakerView(ScheduleItem item, Speaker speaker)
        {

            InitializeComponent();

            this.BindingContext = new MessageSpeakerViewModel(item, speaker);
        }
    }
}
