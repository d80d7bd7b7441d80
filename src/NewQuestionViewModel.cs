/*
 * Backs a form for asking a speaker a question about one of their scheduled activities in an
 * event. One constructor fixes the speaker and loads only its activities. The other loads the
 * event's speakers and waits for a pick, and picking a speaker with a positive Id loads that
 * speaker's activities. Each DAO is given this view model as its listener, so results come back
 * through the OnDataRetrieved and OnDetailRetrieved callbacks, which fill Speakers, Schedules and
 * Sender and end the loading state. SendQuestion validates the form, posts the question and
 * reports through MessagingCenter.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Norvezo.DAO;
using Norvezo.Model;
using Xamarin.Forms;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.Linq;
using Norvezo.Helper;

namespace Norvezo
{
    public class NewQuestionViewModel : BaseViewModel, IAsyncDataListener<Speaker>, IAsyncDataListener<Question>, IAsyncDataListener<Participant>, IAsyncDataListener<ScheduleItem>
    {

        private Speaker _selectedItem;
        private Participant _participant;
        private IEnumerable<Speaker> _speakers;
        private ObservableCollection<ScheduleItem> _schedules;
        private ScheduleItem _selectedSchedule;
        private string _question;
        private bool _isSpecific;
        private bool _isGeneric;

        private SpeakerDAO _speakerDao;
        private ParticipantDAO _participantDAO;
        private EventScheduleDAO _eventScheduleDAO;

        private int _eventId;

        public ScheduleItem SelectedSchedule
        {
            get { return _selectedSchedule; }
            set { SetProperty(ref _selectedSchedule, value); }
        }

        public Participant Sender
        {
            get { return _participant; }
            set { SetProperty(ref _participant, value); }
        }

        /// <summary>
        /// Specific mode: the speaker is fixed and no speaker list is loaded, since the speaker DAO
        /// is never created in this constructor.
        /// </summary>
        public NewQuestionViewModel(Speaker speaker, int eventId)
        {
            _eventId = eventId;

            StartLoading();

            _participantDAO = new ParticipantDAO(this);
            _eventScheduleDAO = new EventScheduleDAO(this);

            Task.Run(() =>
            {
                return _participantDAO.LoadDetail(Settings.SessionToken);
            });

            Task.Run(() =>
            {
                return _eventScheduleDAO.LoadData(speaker.Id, _eventId);
            }); 

            // The backing field is set directly so the SelectedItem setter does not start a second
            // schedule load alongside the one already running.
            _selectedItem = speaker;

            SendQuestionCommand = new Command(() =>
            {
                SendQuestion();
            });

            // IsSpecific and IsGeneric are always set as opposites, and SendQuestion checks the
            // speaker only when IsGeneric is true.
            IsSpecific = true;
            IsGeneric = false;

        }

        /// <summary>
        /// Generic mode: the user picks a speaker of the event first.
        /// </summary>
        public NewQuestionViewModel(int eventId)
        {
            _eventId = eventId;
            StartLoading();

            _speakerDao = new SpeakerDAO(this);
            _participantDAO = new ParticipantDAO(this);
            _eventScheduleDAO = new EventScheduleDAO(this);

            Task.Run(() =>
            {
                return _speakerDao.LoadData(_eventId);
            });

            Task.Run(() =>
            {
                return _participantDAO.LoadDetail(Settings.SessionToken);
            });
            
            SendQuestionCommand = new Command(() =>
            {
                SendQuestion();
            });

            IsSpecific = false;
            IsGeneric = true;

            // The placeholder only has a Name. While its Id is not positive, the setter starts no
            // schedule load and SendQuestion answers SPEAKER_NULL. This line must stay after
            // _eventScheduleDAO is created.
            SelectedItem = new Speaker() {Name = "Selecione"};
        }

        public IEnumerable<Speaker> Speakers
        {
            get
            {
                return _speakers ?? (_speakers = new List<Speaker>());
            }
            set
            {
                SetProperty(ref _speakers, value);
            }
        }

        public ObservableCollection<ScheduleItem> Schedules
        {
            get
            {
                return _schedules ?? (_schedules = new ObservableCollection<ScheduleItem>());
            }
            set
            {
                SetProperty(ref _schedules, value);
            }
        }

        public string SpeakerName
        {
            get
            {
                if (SelectedItem != null)
                {
                    return SelectedItem.Name;    
                }

                return "";
            }
        }

        public string QuestionText
        {
            get
            {
                return _question;
            }
            set
            {
                SetProperty(ref _question, value);
            }
        }

        public ICommand SendQuestionCommand { get; set; }

        /// <summary>
        /// Checks run in a fixed order and stop at the first failure. Empty text sends
        /// QUESTION_NULL, and a missing activity or one with Id 0 sends ACTIVITY_NULL. Only in
        /// generic mode does a missing speaker or one with Id 0 send SPEAKER_NULL.
        /// </summary>
        private void SendQuestion()
        {
            if (string.IsNullOrEmpty(QuestionText))
            {
                MessagingCenter.Send(this, "QUESTION_NULL");
                return;
            }

            if (SelectedSchedule == null || SelectedSchedule.Id == 0)
            {
                MessagingCenter.Send(this, "ACTIVITY_NULL");
                return;
            }

            if (IsGeneric)
            {
                if (SelectedItem == null || SelectedItem.Id == 0)
                {
                    MessagingCenter.Send(this, "SPEAKER_NULL");
                    return;
                }
            }

            IsLoading = true;

            var question = new Question();
            question.QuestionText = QuestionText;
            // The participant comes from Settings.CurrentParticipant, not from the loaded Sender.
            question.ParticipantId = Settings.CurrentParticipant;
            question.ScheduleItemId = SelectedSchedule.Id;
            question.SpeakerId = SelectedItem.Id;

            var questionDao = new QuestionDAO(this);

            // The outcome is expected through OnDetailRetrieved(Question), which clears IsLoading
            // and sends OK or ERROR.
            Task.Run(() =>
            {
                return questionDao.SendQuestion(question);
            });
        }

        public bool IsSpecific
        {
            get
            {
                return _isSpecific;
            }
            set
            {
                SetProperty(ref _isSpecific, value);
            }
        }

        public bool IsGeneric
        {
            get
            {
                return _isGeneric;
            }
            set
            {
                SetProperty(ref _isGeneric, value);
            }
        }

        public Speaker SelectedItem
        {
            get
            {
                return _selectedItem;
            }
            set
            {
                SetProperty(ref _selectedItem, value);

                // Only a speaker with a positive Id loads activities, and the resulting schedules
                // replace the current list in OnDataRetrieved(ScheduleItem).
                if (value != null && value.Id > 0)
                {
                    StartLoading();

                    Task.Run(() =>
                    {
                        return _eventScheduleDAO.LoadData(value.Id, _eventId);
                    });
                }
            }
        }

        #region Data Callback

        public void OnDataRetrieved(IEnumerable<Question> data)
        {
        }

        public void OnDetailRetrieved(Question detail)
        {
            // Clears the IsLoading set in SendQuestion, whatever the result.
            IsLoading = false;

            if (detail != null)
            {
                MessagingCenter.Send(this, "OK");
            }
            else
            {
                MessagingCenter.Send(this, "ERROR");
            }
        }

        public void OnDataRetrieved(IEnumerable<Speaker> data)
        {
            // Only the first non-empty speaker list is applied. Once Speakers has items, later
            // lists are ignored, and an empty list leaves the loading state on.
            if (Speakers == null || Speakers.Count() == 0)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (SelectedItem != null && SelectedItem.Id > 0)
                    {
                        // The matching instance replaces the selection so the picker can match it;
                        // a speaker missing from the list stays selected as it is.
                        var speakerFromDetail = data.FirstOrDefault(x => x.Id == SelectedItem.Id) ?? SelectedItem;
                        Speakers = data;

                        // This assignment goes through the setter, so a speaker with a positive Id
                        // also starts loading its activities.
                        SelectedItem = speakerFromDetail;
                    }
                    else 
                    { 
                        Speakers = data;    
                    }

                    if (Speakers.Count() > 0)
                    {
                        StopLoading();
                    }
                }); 
            }

        }

        public void OnDetailRetrieved(Speaker detail)
        {
        }

        public void OnDataRetrieved(IEnumerable<Participant> data)
        {
        }

        public void OnDetailRetrieved(Participant detail)
        {
            // Runs on whichever thread the DAO calls from; it is not marshalled to the UI thread.
            Sender = detail;
        }

        public void OnDataRetrieved(IEnumerable<ScheduleItem> data)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // The same collection is cleared and refilled rather than replaced, and loading
                // stops only when at least one activity arrived.
                Schedules.Clear();

                foreach (var schedule in data)
                {
                    Schedules.Add(schedule);
                }

                if (Schedules.Count > 0)
                {
                    StopLoading();
                }
            });
        }

        public void OnDetailRetrieved(ScheduleItem detail)
        {
            // The speaker list is taken from the activity's own Speakers.
            Speakers = detail.Speakers;
        }

        #endregion
    }
}
