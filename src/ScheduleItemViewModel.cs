/*
 * Shows one schedule item. It starts from the item passed in, then replaces it once
 * EventScheduleDAO delivers the full detail through OnDetailRetrieved on the main thread. Many
 * bindable properties read straight from Detail, so they are refreshed by explicit property-change
 * calls when Detail changes. Extra fields stay hidden until ToggleInfo copies them from Detail.
 * Navigation to surveys, speaker detail and speaker list goes through the OnReadyForLoad listener.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Norvezo.Model;
using Norvezo.Services;
using Norvezo.Util;
using Norvezo.ViewModel;
using Norvezo.Views;
using Xamarin.Forms;

namespace Norvezo
{
    public class ScheduleItemViewModel : BaseViewModel, IAsyncDataListener<ScheduleItem>
    {
        private ScheduleItem _item;
        private EventScheduleDAO _scheduleDao;
        private Speaker _selected;
        private OnReadyForLoad _listener;
        private int _eventId;
        private bool _hasMore;
        private bool _isCollapsed;
        private string _description;
        private bool _hasLocal;
        private bool _hasType;
        private bool _hasVestment;
        private bool _hasTitle1;
        private bool _hasTitle2;
        private bool _hasTitle3;

        public ScheduleItemViewModel(ScheduleItem item, OnReadyForLoad listener, int eventId)
        {
            _eventId = eventId;
            _listener = listener;
            _scheduleDao = new EventScheduleDAO(this);
            // The detail load starts before Detail is set, so the passed item is what bindings
            // show until the loaded detail replaces it.
            Task.Run(() => _scheduleDao.LoadDetail(item.Id, _eventId));
            Detail = item;
            SurveysCommand = new Command(() => { ViewSurveys(); });

            ShareCommand = new Command(() => { ShareInfo(); });

            FavoritedCommand = new Command(() =>
            {
                // The flag is flipped on the UI thread, before SetFavorite, so the stored value is
                // the new state of the item on screen.
                var detail = Detail;
                detail.IsFavorite = !detail.IsFavorite;
                // SetFavorite receives the captured local item, so a later Detail replacement does
                // not change which item is saved.
                Task.Run(() =>
                {
                    _scheduleDao.SetFavorite(detail);
                });
            });

            ToggleInfoCommand = new Command(() => { ToggleInfo(); });
        }

        public bool HasMore
        {
            get
            {
                return _hasMore;
            }
            set
            {
                SetProperty(ref _hasMore, value);
            }
        }

        private void ShareInfo()
        {
            // The item title becomes the first line of the shared text, followed by fixed app and
            // store lines. The platform share comes from DependencyService.
            var msg = string.Format("{0}\nCompartilhado via Aplicativo TELRIREL Connect\nAndroid: https://connect.example/android\niOS: https://connect.example/ios", Detail.Title);
            DependencyService.Get<IDeviceServices>().DoShare(msg);
        }

        private void ToggleInfo()
        {
            // Copies the full, untruncated description and the field flags into the bindable
            // properties, then hides the more control. No code in this class sets them back.
            Description = Detail.Description;
            HasLocal = Detail.HasLocal;
            HasType = Detail.HasType;
            HasVestment = Detail.HasVestment;
            HasTitle1 = Detail.HasTitle1;
            HasTitle2 = Detail.HasTitle2;
            HasTitle3 = Detail.HasTitle3;
            HasMore = false;
        }

        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                SetProperty(ref _description, value);
            }
        }

        /// <summary>
        /// These flags start false and only ToggleInfo sets them, so the extra fields stay hidden
        /// until the user expands.
        /// </summary>
        public bool HasLocal
        {
            get
            {
                return _hasLocal;
            }
            set
            {
                SetProperty(ref _hasLocal, value);
            }
        }

        public bool HasType
        {
            get
            {
                return _hasType;
            }
            set
            {
                SetProperty(ref _hasType, value);
            }
        }

        public bool HasVestment
        {
            get
            {
                return _hasVestment;
            }
            set
            {
                SetProperty(ref _hasVestment, value);
            }
        }

        public bool HasTitle1
        {
            get
            {
                return _hasTitle1;
            }
            set
            {
                SetProperty(ref _hasTitle1, value);
            }
        }

        public bool HasTitle2
        {
            get
            {
                return _hasTitle2;
            }
            set
            {
                SetProperty(ref _hasTitle2, value);
            }
        }

        public bool HasTitle3
        {
            get
            {
                return _hasTitle3;
            }
            set
            {
                SetProperty(ref _hasTitle3, value);
            }
        }

        #region Events
        //Events
        private void ViewSurveys()
        {
            // Detail.Surveys must be a List<Survey> at run time or this cast throws.
            var page = new SurveysView((List<Survey>)Detail.Surveys);
            _listener.navigate(page);
        }


        public ICommand SurveysCommand { get; set; }
        public ICommand FavoritedCommand { get; set; }
        public ICommand ShareCommand { get; set; }
        public ICommand ToggleInfoCommand { get; set; }

        //Events
        #endregion

        #region CommandProperties
        // Speaker selected on list
        public Speaker Selected
        {
            get
            {
                return _selected;
            }
            set
            {
                SetProperty(ref _selected, value);
                // ViewDetail resets Selected to null, which re-enters this setter once; that
                // second pass returns early.
                ViewDetail();
            }
        }
        #endregion

        private void ViewDetail()
        {
            if (Selected == null) return;

            var page = new SpeakerDetailView(Selected.Id,_eventId);
            _listener.navigate(page);

            Selected = null;
        }

        #region Detail
		public void OnDataRetrieved (IEnumerable<ScheduleItem> data)
		{
			
		}

		public void OnDetailRetrieved(ScheduleItem detail)
		{
            // A null detail is ignored, so the item from the constructor stays on screen.
            if (detail != null)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    Detail = detail;
                    // Shows at most 80 characters: a 200-character description shows its first 80,
                    // a 50-character one shows whole, and null stays null.
                    Description = Detail.Description?.Substring(0, Math.Min(80, Detail.Description.Length));
                    _listener.load();
                    OnPropertyChanged("HasSpeakers");
                    OnPropertyChanged("HasSurveys");
                    // These are read from Detail too.
                    OnPropertyChanged("Speakers");
                    OnPropertyChanged("Mediator");
                    OnPropertyChanged("MediatorRole");
                    OnPropertyChanged("HasMediator");
                    OnPropertyChanged("Time");
                    OnPropertyChanged("Date");
                    OnPropertyChanged("HasDescription");
                    // The event must exist in local storage; a null result would make .Name throw.
                    // Title has no own notification, hence the next line.
                    Title = _scheduleDao.GetLocalDetail<Event>(Detail.EventObjectId).Name;
                    OnPropertyChanged("Title");
                    // A null description makes the lifted comparison false. HasTitle2 and
                    // HasTitle3 do not count here. A 100-character description alone gives true.
                    HasMore = Detail.Description?.Length > 80 || Detail.HasType || Detail.HasLocal || Detail.HasTitle1 || Detail.HasVestment;
                });
            }
        }
		#endregion

        #region Properties
		public ScheduleItem Detail
		{
			get
			{
				// Created lazily, so the computed properties never read from a null Detail.
				if (_item == null) _item = new ScheduleItem();
				return _item;
			}
			set
			{
				SetProperty (ref _item, value);
			}
		}

		public bool HasDescription
		{
			get
			{
				return !String.IsNullOrWhiteSpace(Detail.Description);
			}
		}

        public string Time
        {
            get
            {
                return Detail.ScheduleTimeString;
            }
        }

        public string Date
        {
            get
            {
                return Detail.ScheduleDateString;
            }
        }

        public string Mediator
        {
            get
            {
                return Detail.Mediator;
            }
        }

        public string MediatorRole
        {
            get
            {
                return Detail.MediatorRole;
            }
        }

        public string Speakers
        {
            get
            {
                var names = "";
                if(Detail.Speakers != null && Detail.Speakers.Count > 0)
                {
                    foreach (var speaker in Detail.Speakers)
                    {
                        // Each name ends with a newline, so speakers A and B give "A\nB\n". No
                        // speakers gives an empty string.
                        names += speaker.Name + "\n";
                    }
                }
                return names;
            }
        }

        public ICommand LoadSpeakersCommand
        {
            get;set;
        }

        #endregion

        #region Visibility
        public bool HasSpeakers
        {
            get
            {
                return  Detail?.Speakers != null && Detail?.Speakers.Count > 0;
            }
        }

        public string Title { get; set; }

        public bool HasMediator
        {
            get
            {
                return !String.IsNullOrWhiteSpace(Mediator);
            }
        }
        #endregion

        public void NavigateToSpeakers(ScheduleItem value)
        {
            _listener.navigate(new SpeakersListView(value, _eventId));
        }
    }
}
