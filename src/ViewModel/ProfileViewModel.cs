/*
 * Loads the signed-in participant's profile and opens the app's permission settings. The
 * constructor sets the loading state and asks the participant DAO for the detail of the
 * participant matching Settings.SessionToken on a background task. OnDetailRetrieved clears the
 * loading state and stores the result in Detail. ManagePermissionsCommand opens the app settings
 * through Plugin.Permissions.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Norvezo.Helper;
using Norvezo.Model;
using Plugin.Permissions;
using Xamarin.Forms;

namespace Norvezo.ViewModel
{
    public class ProfileViewModel : BaseViewModel, IAsyncDataListener<Participant>
    {
        private Participant _participant;
        private DAO.ParticipantDAO _participantDao;

        public ICommand ManagePermissionsCommand { get; set; }

        public ProfileViewModel()
        {

            StartLoading();
            _participantDao = new DAO.ParticipantDAO(this);
            Task.Run(() =>
            {
                _participantDao.LoadDetail(Settings.SessionToken);
            });
            ManagePermissionsCommand = new Command(() => {
                CrossPermissions.Current.OpenAppSettings();
            });
        }

        public Participant Detail {
            get {
                return _participant;
            }
            set {
                SetProperty(ref _participant, value);
            }
        }

        public void OnDataRetrieved(IEnumerable<Participant> data)
        {
        }

        public void OnDetailRetrieved(Participant detail)
        {
            StopLoading();
            Detail = detail;
        }
    }
}
