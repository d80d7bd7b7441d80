/*
 * Loads one speaker and that speaker's schedule items for an event, and opens either a question
 * view or a schedule item view. The constructor starts loading, then calls SpeakerDAO.LoadDetail
 * and EventScheduleDAO.LoadData one after the other on a single worker. Both DAOs hold this
 * instance as their listener, and each of the two non-empty callbacks stops loading and stores its
 * result.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Norvezo.Model;
using Norvezo.ViewModel;
using Norvezo.Views;
using Xamarin.Forms;
using Norvezo.DAO;
using System.Threading.Tasks;

namespace Norvezo.ViewModel
{
    public class SpeakerDetailViewModel : BaseViewModel, IAsyncDataListener<Speaker>, IAsyncDataListener<ScheduleItem>
    {
        Speaker _speaker;
        IEnumerable<ScheduleItem> _scheduleItems;
        ScheduleItem _selected;
        SpeakerDAO _speakerDao;
        EventScheduleDAO _scheduleDao;
        BaseListener _listener;
        int _eventId;

        public SpeakerDetailViewModel(int speakerId, BaseListener listener, int eventId)
        {
            _eventId = eventId;
            _listener = listener;
            StartLoading();
            AskCommand = new Command(() => ViewNewQuestion());
            _speakerDao = new SpeakerDAO(this);
            _scheduleDao = new EventScheduleDAO(this);

            // Both loads share one Task, so the schedule request is made only after the LoadDetail
            // call returns.
            Task.Run(() => {
                _speakerDao.LoadDetail(speakerId, eventId);
                _scheduleDao.LoadData(speakerId, _eventId);
            });
        }

        void ViewNewQuestion() {
            // The loaded Speaker is passed rather than the id, so the question view gets whatever
            // Detail holds when the command runs.
            _listener.Navigate(new SpeakerScheduleView(Detail, _eventId));
        }

        public ICommand AskCommand { get; set; }

        public Speaker Detail
        {
            get { return _speaker; }
            set { SetProperty(ref _speaker, value); }
        }

        public IEnumerable<ScheduleItem> ScheduleItems
        {
            // A null value reads as a new empty list each time, so bindings never see null;
            // nothing is cached.
            get { return _scheduleItems ?? new List<ScheduleItem>(); }
            set { SetProperty(ref _scheduleItems, value); }
        }

        public ScheduleItem Selected {
            get { return _selected; }
            set {
                SetProperty(ref _selected, value);
                // Setting Selected navigates. ViewScheduleItem then resets it to null, which
                // re-enters this setter and stops at the null check, leaving nothing selected.
                ViewScheduleItem();
            }
        }

        void ViewScheduleItem() {
            if (Selected == null) return;
            ScheduleItemView view = new ScheduleItemView(Selected, _eventId);
            _listener.Navigate(view);
            Selected = null;
        }


        public void OnDataRetrieved(IEnumerable<Speaker> data)
        {
            
        }

        public void OnDetailRetrieved(Speaker detail)
        {
            // Whichever callback arrives first stops loading; the other one calls StopLoading
            // again.
            StopLoading();
            Detail = detail;
        }

        public void OnDataRetrieved(IEnumerable<ScheduleItem> data)
        {
            StopLoading();
            ScheduleItems = data;
        }

        public void OnDetailRetrieved(ScheduleItem detail)
        {
            
        }

        public string SendText {
            get { return "Enviar Pergunta"; }
        }
    }
}
