/*
 * Drives the home screen of a single event. The constructor stores the event id, creates
 * data-access objects that report back to this instance through the listener overloads, and starts
 * background loads for the event detail, the schedule and the messages. The event-detail callback
 * fills the about preview and the menu flags and labels, broadcasts the event, and then starts the
 * downloads and feed loads. The schedule callback rebuilds the full list, marks which activities
 * are on, and filters it to the first day. Commands open other pages through the
 * EventLoadListener, and a background loop turns the banner carousel by changing Position.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Norvezo.DAO;
using Norvezo.Model;
using Norvezo.Services;
using Norvezo.Views;
using Xamarin.Forms;

namespace Norvezo
{
    /// <summary>
    /// Each IAsyncDataListener implementation lets a DAO that is built with this instance deliver
    /// its results to the OnDataRetrieved or OnDetailRetrieved overload for its data type.
    /// </summary>
    public class HomeViewModel : BaseViewModel,
        IAsyncDataListener<Event>,
        IAsyncDataListener<ScheduleItem>,
        IAsyncDataListener<Download>,
        IAsyncDataListener<Message>,
        IAsyncDataListener<Post>
    {
        const int SOON_COUNT_LIMIT = 999;
        /// <summary>
        /// Delay in milliseconds between banner changes: 7000 is 7 seconds.
        /// </summary>
        const int BANNER_TIME_MILIS = 7000;
        private NorveZoDAO _eventDao;
        private EventScheduleDAO _eventScheduleDao;
        private readonly FeedDAO _feedDao;
        private DownloadDAO _downloadDao;
        private Event _event;
        bool _isCollapsed = true;
        /// <summary>
        /// Closed-mail icon shown until OnDataRetrieved for messages finds an unread one.
        /// </summary>
        string messagesIcon = "ic_mail_opened";
        /// <summary>
        /// Holds the items of the full schedule whose WeekDay matches the chosen tab, sorted by
        /// date; FilterSchedule refills it in place.
        /// </summary>
        private ObservableCollection<ScheduleItem> _scheduleFiltered;
        /// <summary>
        /// Holds every schedule item of the event; OnDataRetrieved for schedule items clears and
        /// refills it.
        /// </summary>
        private ObservableCollection<ScheduleItem> _scheduleFull;
        private ScheduleItem _selectedEvent;
        private MessageDAO _messageDao;
        /// <summary>
        /// Index of the banner on screen. IncrementCarouselPosition wraps it back to 0 after the
        /// last banner.
        /// </summary>
        private int _position;
        private EventLoadListener _listener;
        private bool _isMenuVisible;
        private ObservableCollection<Post> _news;
        private int _eventId;
        /// <summary>
        /// Generation counter for the carousel loop. Each RunBannerCarouselTask raises it, and a
        /// loop whose captured value no longer matches stops.
        /// </summary>
        private int _carouselRun;
        private bool _hasMore;
        private string _about;
        /// <summary>
        /// Menu ids as they appear in MenuId of the event's MenuItems; the load…Menu helpers look
        /// items up by these values.
        /// </summary>
        private const int MENU_SCHEDULE = 1;
        private const int MENU_SPEAKERS = 2;
        private const int MENU_PARTICIPANTS = 3;
        private const int MENU_SPONSORS = 4;
        private const int MENU_EXHIBITORS = 5;
        private const int MENU_CHECKIN = 6;
        private const int MENU_DIRECTIONS = 7;
        private const int MENU_DOWNLOADS = 8;
        private const int MENU_FAVORITES = 9;
        private const int MENU_MAPA = 10;
        private const int MENU_QUESTIONS = 11;
        private const int MENU_SOCIAL_FEED = 12;
        private const int MENU_SURVEYS= 13;
        
        /// <summary>
        /// Set by LoadMenu: true only when the event has a menu item with the matching id.
        /// </summary>
        private bool _speakersEnabled;
        private bool _participantsEnabled;
        private bool _sponsorsEnabled;
        private bool _exhibitorsEnabled;
        private bool _mapEnabled;
        private bool _downloadsEnabled;
        private bool _surveysEnabled;
        private bool _checkinEnabled;

        /// <summary>
        /// Labels for the menu entries: the item's own title, or a default label when that title is
        /// null or empty.
        /// </summary>
        private string _speakersText;
        private string _participantsText;
        private string _sponsorsText;
        private string _downloadsText;
        private string _exhibitorsText;
        private string _checkinText;
        private string _mapText;
        private string _surveysText;


        /// <summary>
        /// StartLoading runs before any load so that the loading state holds until
        /// OnDetailRetrieved for the event or the schedule callback calls StopLoading. The DAOs
        /// must exist before LoadEvent, LoadScheduleSoon and LoadMessages run.
        /// </summary>
        public HomeViewModel(EventLoadListener listener, int eventId)
        {
            _eventId = eventId;
            Helper.Settings.CurrentEvent = eventId;

            StartLoading();
            _listener = listener;
            _eventDao = new NorveZoDAO(this);
            _eventScheduleDao = new EventScheduleDAO(this);
            _downloadDao = new DownloadDAO(this);
            _feedDao = new FeedDAO(this);
            // MessageDAO takes the event id both here and in LoadData.
            _messageDao = new MessageDAO(this, _eventId);
            // Each load runs on Task.Run, so the constructor returns before any data; results
            // arrive later through the listener callbacks.
            LoadEvent();
            LoadScheduleSoon();
            LoadMessages();

            // Retries only the event and the schedule; messages are not reloaded here.
            TryAgain = new Command(() =>
            {
                StartLoading();
                LoadEvent();
                LoadScheduleSoon();
            });

            ViewScheduleCommand = new Command(() =>
            {
                ScheduleView scheduleView = new ScheduleView(_eventId);
                listener.Navigate(scheduleView);
            });
            ViewAboutCommand = new Command(() =>
            {
                AboutView aboutView = new AboutView();
                listener.Navigate(aboutView);
            });
            MessagesCommand = new Command(() =>
            {
                MessagesView messagesView = new MessagesView(_eventId);
                listener.Navigate(messagesView);

            });

            // Opens the registration link only when the event has one; HasRegisterUrl makes the
            // same test for binding.
            RegistrationCommand = new Command(() =>
            {
                if (!string.IsNullOrEmpty(Event.RegistrationUrlString))
                {
                    Device.OpenUri(new Uri(Event.RegistrationUrlString));
                }
            });

            ToggleAboutCommand = new Command(() =>
            {
                ToggleAbout();
            });
            
            GoToCommand = new Command(() =>
            {
                GoTo();
            });


            CloseMenuCommand = new Command(() =>
            {
                IsMenuVisible = false;
            });

            OpenMenuCommand = new Command(() =>
            {
                IsMenuVisible = true;
            });
            
            // If the event has not arrived yet, Event is null and the loop ends at once;
            // OnDetailRetrieved calls this again after setting Event, which starts the real loop.
            RunBannerCarouselTask();
            CollapsedHeight = 80;


            PalestrantesCommand = new Command(() =>
            {
                // The first argument is passed as null; the event id selects the event.
                SpeakersListView speakersListView = new SpeakersListView(null, _eventId);
                listener.Navigate(speakersListView);
            });
            
            MapaCommand = new Command(() =>
            {
                // Shows the event's map image from MapURL in a web view.
                ImageWebView imageWebview = new ImageWebView(Event.MapURL);
                listener.Navigate(imageWebview);
            });
            
            DownloadsCommand = new Command(() =>
            {
                DownloadsView downloadsView = new DownloadsView(_eventId);
                listener.Navigate(downloadsView);
            });

            PatrocinadoresCommand = new Command(() =>
            {
                SponsorsView sponsorsView = new SponsorsView(_eventId);
                listener.Navigate(sponsorsView);
            });
            
            NoticiasCommand = new Command(() =>
            {
                FeedView feedView = new FeedView();
                listener.Navigate(feedView);
            });
            
            ExhibitorsCommand = new Command(() =>
            {
                ExhibitorsView exhibitorsView = new ExhibitorsView(_eventId);
                listener.Navigate(exhibitorsView);
            });
            
            SurveysCommand = new Command(() =>
            {
                SurveysView surveysView = new SurveysView(_eventId);
                listener.Navigate(surveysView);
            });
            
            ParticipantsCommand = new Command(() =>
            {
                ParticipantsView participantsView = new ParticipantsView(_eventId);
                listener.Navigate(participantsView);
            });

            CheckinCommand = new Command(() =>
            {
                ScannerView scanner = new ScannerView(_eventId);
                listener.Navigate(scanner);
            });

            ShareCommand = new Command(() =>
            {
               ShareInfo();
            });

            // The command parameter must be the tapped ScheduleItem, because the cast throws for
            // any other type. The favourite flag is flipped first and then saved in the
            // background: an item with IsFavorite false becomes true and is passed to SetFavorite.
            FavoritedCommand = new Command((object item) =>
            {
                Task.Run(() =>
                {
                    var eventItem = (ScheduleItem)item;
                    eventItem.IsFavorite = !eventItem.IsFavorite;
                    _eventScheduleDao.SetFavorite(eventItem);
                });
                
            });
        }

        /// <summary>
        /// True while About holds the shortened preview of the event text rather than the full
        /// text.
        /// </summary>
        public bool HasMore
        {
            get => _hasMore;
            set => SetProperty(ref _hasMore, value);
        }

        /// <summary>
        /// Builds the share text from the event name, a fixed line and the store links, and gives
        /// it to the platform's IDeviceServices found through DependencyService.
        /// </summary>
        private void ShareInfo()
        {
            
           var shareTxt = $"{Event.Name}\nCompartilhado via Aplicativo Meu Evento\nAndroid: https://apps.example/android\niOS:" +
                       $" https://apps.example/ios";
           var deviceServices = DependencyService.Get<IDeviceServices>();
           deviceServices.DoShare(shareTxt);
        }

        public ICommand CloseMenuCommand { get; set; }
        public ICommand OpenMenuCommand { get; set; }
        public ICommand GoToCommand { get; set; }
        public ICommand PalestrantesCommand { get; set; }
        public ICommand MapaCommand { get; set; }
        public ICommand DownloadsCommand { get; set; }
        public ICommand PatrocinadoresCommand { get; set; }
        public ICommand NoticiasCommand { get; set; }
        public ICommand ExhibitorsCommand { get; set; }
        
        public ICommand SurveysCommand { get;  set; }
        
        public ICommand ParticipantsCommand { get; set; }
        public ICommand CheckinCommand { get; set; }
        public ICommand ShareCommand { get; set; }

        /// <summary>
        /// Shows an action sheet with four destinations. The chosen text is matched by its
        /// upper-cased prefix. The cancel text "Cancelar" matches no branch, and a null or empty
        /// result is skipped, so either one leaves the page as it is.
        /// </summary>
        async void GoTo()
        {
            var goTo = await Application.Current.MainPage.DisplayActionSheet("", "Cancelar", null, "Patrocinadores", "Expositores", "Participantes", "Downloads");
            if (!string.IsNullOrEmpty(goTo))
            {
                if (goTo.ToUpper().StartsWith("EXPOSITORES"))
                {
                    ExhibitorsView exhibitorsView = new ExhibitorsView(_eventId);
                    _listener.Navigate(exhibitorsView);
                }
                else if (goTo.ToUpper().StartsWith("PATROCINADORES"))
                {
                    SponsorsView sponsorsView = new SponsorsView(_eventId);
                    _listener.Navigate(sponsorsView);
                }
                else if (goTo.ToUpper().StartsWith("PARTICIPANTES"))
                {
                    ParticipantsView participantsView = new ParticipantsView(_eventId);
                    _listener.Navigate(participantsView);
                }
                else if (goTo.ToUpper().StartsWith("DOWNLOADS"))
                {
                    DownloadsView downloadsView = new DownloadsView(_eventId);
                    _listener.Navigate(downloadsView);
                }
            }
        }

        public ICommand ToggleAboutCommand { get; set; }

        public ICommand FavoritedCommand { get; set; }
        
        public int CollapsedHeight { get; set; }

        /// <summary>
        /// Either the first 80 characters of the event text followed by "...", or the whole text;
        /// see OnDetailRetrieved and ToggleAbout.
        /// </summary>
        public string About
        {
            get => _about;
            set => SetProperty(ref _about, value);
        }

        /// <summary>
        /// Only expands: it puts the full event text in About and clears HasMore, and nothing in
        /// this class brings the preview back.
        /// </summary>
        public void ToggleAbout()
        {
            About = Event.About;
            HasMore = false;
        }

        /// <summary>
        /// The result arrives in OnDataRetrieved for messages, which sets MessagesIcon.
        /// </summary>
        public void LoadMessages()
        {
            Task.Run(() => this._messageDao.LoadData(_eventId));
        }

        private bool PendingMessages { get; set; }

        private void RunBannerCarouselTask()
        {
            // The loop runs only while the event has two or more banners. Each call starts its own
            // loop and ends the one before, so the banners move once per period.
            var run = System.Threading.Interlocked.Increment(ref _carouselRun);
            // The condition is checked again before each wait, so the loop stops when the event
            // has fewer than two banners or when a newer loop has started.
            Task.Run(async () => 
            {
                while (run == _carouselRun && (Event?.Banners != null) && (Event?.Banners.Count > 1))
                {
                    await Task.Delay(BANNER_TIME_MILIS);
                    // The counter is checked again after the delay, so a loop replaced during its
                    // wait does not move the banner one more time.
                    if (run == _carouselRun) IncrementCarouselPosition();
                }
                
            });
        }

        /// <summary>
        /// Wraps around: with 3 banners, a Position of 2 becomes 0, and 0 or 1 goes up by one.
        /// </summary>
        private void IncrementCarouselPosition()
        {
            if (Position == Event.Banners.Count - 1)
            {
                Position = 0;
            }
            else
            {
                Position++;
            }
        }
        
        public ICommand ViewScheduleCommand { get; set; }
        public ICommand ViewAboutCommand { get; set; }
        public ICommand MessagesCommand { get; set; }
        public ICommand RegistrationCommand { get; set; }

        /// <summary>
        /// The result arrives in OnDataRetrieved for schedule items.
        /// </summary>
        private void LoadScheduleSoon()
        {
            Task.Run(() => _eventScheduleDao.LoadDataByEvent(_eventId));
        }

        /// <summary>
        /// Check-in and detail loading run as two separate tasks with no order between them; the
        /// detail arrives in OnDetailRetrieved for the event.
        /// </summary>
        public void LoadEvent()
        {
            Task.Run(() => this._eventDao.CheckinEvent(_eventId));
            Task.Run(() => this._eventDao.LoadDetail(_eventId));



        }

        
        public int Position
        {
            get
            {
                return _position;
            }
            set { SetProperty(ref _position, value); }
        }

        public Event Event
        {
            get { return _event; }
            set { SetProperty(ref _event, value); }
        }

        public string MessagesIcon
        {
            get { return messagesIcon; }
            set { SetProperty(ref messagesIcon, value); }
        }

        /// <summary>
        /// Bound to list selection. Setting an item opens its page, and GoToEventPage then sets the
        /// value back to null so the same item can be picked again. That inner set with null
        /// returns early.
        /// </summary>
        public ScheduleItem SelectedEvent
        {
            get
            {
                return _selectedEvent;
            }
            set
            {
                SetProperty(ref _selectedEvent, value);
                GoToEventPage();
            }
        }

        private void GoToEventPage()
        {
           if(SelectedEvent == null) return;
           ScheduleItemView scheduleItemView = new ScheduleItemView(SelectedEvent, _eventId);
           _listener.Navigate(scheduleItemView);
           SelectedEvent = null;
        }

        /// <summary>
        /// Computed properties with no setter. OnDetailRetrieved raises change notifications for
        /// HasMapImage and HasRegisterUrl after Event changes.
        /// </summary>
        public bool HasNews => News != null && News.Count > 0;
        public bool HasMapImage => Event != null && !string.IsNullOrEmpty(Event.MapURL);
        public bool HasRegisterUrl => Event != null && !string.IsNullOrEmpty(Event.RegistrationUrlString);

        /// <summary>
        /// A future EndDate gives the menu hint. A past EndDate, or a null Event (the lifted
        /// comparison is then false), gives the closed text.
        /// </summary>
        public string EmptyText
        {
            get
            {
                if (Event?.EndDate > DateTime.Now) return "Acesse o menu para informações";
                return "Atividades Encerradas";
            }
        }

        /// <summary>
        /// Whether any activity of the schedule is still to start.
        /// </summary>
        public bool HasScheduleSoon => ScheduleFull.Any(x => x.ScheduleDate > DateTime.Now);

        /// <summary>
        /// False while Event is null; otherwise true once EndDate has passed.
        /// </summary>
        public bool IsFinished => Event != null && Event.EndDate < DateTime.Now;

        /// <summary>
        /// The chosen day's schedule, grouped by date as the other schedule lists group theirs.
        /// </summary>
        public ObservableCollection<Grouping<string, ScheduleItem>> GroupedEvents =>
            new ObservableCollection<Grouping<string, ScheduleItem>>(ScheduleFiltered
                .GroupBy(schedule => schedule.ScheduleDateString)
                .Select(scheduleGroup => new Grouping<string, ScheduleItem>(scheduleGroup.Key, scheduleGroup)));

        /// <summary>
        /// Created empty on first read, so bindings never see null. The setter raises no change
        /// notification; this class fills the collection in place with Clear and Add.
        /// </summary>
        public ObservableCollection<ScheduleItem> ScheduleFull
        {
            get
            {
                return _scheduleFull ?? (_scheduleFull = new ObservableCollection<ScheduleItem>());
            }
            set
            {
                _scheduleFull = value;
            }
        }

        public ObservableCollection<ScheduleItem> ScheduleFiltered
        {
            get
            {
                return _scheduleFiltered ?? (_scheduleFiltered = new ObservableCollection<ScheduleItem>());
            }
            set
            {
                _scheduleFiltered = value;
            }
        }
        
        
        
        /// <summary>
        /// Created empty on first read. Loaded posts are handed to the listener in OnDataRetrieved
        /// for posts rather than stored here.
        /// </summary>
        public ObservableCollection<Post> News
        {
            get
            {
                return _news ?? (_news = new ObservableCollection<Post>());
            }
            set { _news = value; }
        }

        /// <summary>
        /// Lists of events from the DAO are ignored; this screen uses only the detail callback.
        /// </summary>
        public void OnDataRetrieved(IEnumerable<Event> data)
        {

        }

        /// <summary>
        /// StopLoading runs and the listener gets the detail, even when it is null, before Event is
        /// set. With a non-null detail, an event text longer than 80 characters becomes a preview:
        /// 200 characters gives the first 80 plus "..." and HasMore true. Exactly 80 characters, or
        /// a null text, is kept as it is with HasMore false. The downloads and feed loads and the
        /// menu setup run only for a non-null detail.
        /// </summary>
        public void OnDetailRetrieved(Event detail)
        {
            StopLoading();
            _listener.OnEventLoaded(detail);
            Event = detail;

            if (detail != null)
            {
                // The event on screen, for the pages that take none (feed, about).
                App.Event = detail;
                if (Event.About != null && Event.About.Length > 80)
                {
                    About = Event.About.Substring(0, 80) + "...";
                    HasMore = true;
                }
                else
                {
                    HasMore = false;
                    About = Event.About;
                }
                
                // These properties read Event and have no setter of their own, so their change
                // must be raised by hand.
                OnPropertyChanged(nameof(HasMapImage));
                OnPropertyChanged(nameof(HasRegisterUrl));
                OnPropertyChanged(nameof(IsFinished));
                // Broadcasts the loaded event to any MessagingCenter subscriber of "EVENT_LOADED".
                MessagingCenter.Send(this, "EVENT_LOADED", detail);
                
                // Downloads arrive in OnDataRetrieved for downloads and posts in OnDataRetrieved
                // for posts.
                Task.Run(() => this._downloadDao.LoadData(_eventId));
                Task.Run(() => this._feedDao.loadData(_eventId));
                // Reads detail.MenuItems to set each Enabled flag and label.
                LoadMenu(detail);
            }

            // Restarts the carousel for the new Event; the counter stops the loop started earlier.
            RunBannerCarouselTask();
        }

        public bool SpeakersEnabled
        {
            get => _speakersEnabled;
            set => SetProperty(ref _speakersEnabled, value);
        }

        public bool ParticipantsEnabled
        {
            get => _participantsEnabled;
            set => SetProperty(ref _participantsEnabled, value);
        }

        public bool SponsorsEnabled
        {
            get => _sponsorsEnabled;
            set => SetProperty(ref _sponsorsEnabled, value);
        }

        public bool ExhibitorsEnabled
        {
            get => _exhibitorsEnabled;
            set => SetProperty(ref _exhibitorsEnabled, value);
        }

        public bool CheckinEnabled
        {
            get => _checkinEnabled;
            set => SetProperty(ref _checkinEnabled, value);
        }

        public bool MapEnabled
        {
            get => _mapEnabled;
            set => SetProperty(ref _mapEnabled, value);
        }

        public bool SurveysEnabled
        {
            get => _surveysEnabled;
            set => SetProperty(ref _surveysEnabled, value);
            
        }

        public bool DownloadsEnabled
        {
            get => _downloadsEnabled;
            set => SetProperty(ref _downloadsEnabled, value);
        }

        public string SpeakersText
        {
            get => _speakersText;
            set => SetProperty(ref _speakersText, value);
        }

        public string ParticipantsText
        {
            get => _participantsText;
            set => SetProperty(ref _participantsText, value);
        }

        public string SponsorsText
        {
            get => _sponsorsText;
            set => SetProperty(ref _sponsorsText, value);
        }

        public string ExhibitorsText
        {
            get => _exhibitorsText;
            set => SetProperty(ref _exhibitorsText, value);
        }

        public string CheckinText
        {
            get => _checkinText;
            set => SetProperty(ref _checkinText, value);
        }

        public string MapText
        {
            get => _mapText;
            set => SetProperty(ref _mapText, value);
        }
        public string SurveysText
        {
            get => _surveysText;
            set => SetProperty(ref _surveysText, value);
        }
        public string DownloadsText
        {
            get => _downloadsText;
            set => SetProperty(ref _downloadsText, value);
        }
        
        /// <summary>
        /// Each helper applies the same lookup to one menu id, so their order does not matter.
        /// </summary>
        private void LoadMenu(Event detail)
        {
           loadSpeakerMenu(detail);
           loadParticipantsMenu(detail);
           loadSponsorsMenu(detail);
           loadExhibitorMenu(detail);
           loadCheckinMenu(detail);
           loadMapMenu(detail);
           loadDownloadsMenu(detail);
           loadSurveysMenu(detail);
        }

        /// <summary>
        /// Takes the first menu item with the id. With none, the entry is disabled and its label
        /// keeps its old value. With a match, the entry is enabled, and a null or empty title falls
        /// back to the default, so id 2 with title "" gives "Palestrantes".
        /// </summary>
        private void loadSpeakerMenu(Event detail)
        {
            var speakerMenu = detail.MenuItems.FirstOrDefault(x => x.MenuId == MENU_SPEAKERS);
            if (speakerMenu == null)
            {
                SpeakersEnabled = false;
            }
            else
            {
                SpeakersEnabled = true;
                SpeakersText = speakerMenu.MenuTitle == null || speakerMenu.MenuTitle == "" ? "Palestrantes" : speakerMenu.MenuTitle;
            }
        }


        /// <summary>
        /// Same pattern for the downloads id, with "Downloads" as the default label.
        /// </summary>
        private void loadDownloadsMenu(Event detail)
        {
            var downloadsMenu = detail.MenuItems.FirstOrDefault(x => x.MenuId == MENU_DOWNLOADS);
            if (downloadsMenu == null)
            {
                DownloadsEnabled = false;
            }
            else
            {
                DownloadsEnabled = true;
                DownloadsText = downloadsMenu.MenuTitle == null || downloadsMenu.MenuTitle == "" ? "Downloads" : downloadsMenu.MenuTitle;
            }

        }

        /// <summary>
        /// Same pattern for the participants id, with "Participantes" as the default label.
        /// </summary>
        private void loadParticipantsMenu(Event detail)
        {
            
            var participantsMenu = detail.MenuItems.FirstOrDefault(x => x.MenuId == MENU_PARTICIPANTS);
            if (participantsMenu == null)
            {
                ParticipantsEnabled = false;
            }
            else
            {
                ParticipantsEnabled = true;
                ParticipantsText = participantsMenu.MenuTitle == null || participantsMenu.MenuTitle == ""
                    ? "Participantes"
                    : participantsMenu.MenuTitle;
            }
        }

        private void loadSponsorsMenu(Event detail)
        {
            var sponsorsMenu = detail.MenuItems.FirstOrDefault(x => x.MenuId == MENU_SPONSORS);
            if (sponsorsMenu == null)
            {
                SponsorsEnabled = false;
            }
            else
            {
                SponsorsEnabled = true;
                SponsorsText = sponsorsMenu.MenuTitle == null || sponsorsMenu.MenuTitle == "" ? "Patrocinadores" : sponsorsMenu.MenuTitle;
            }
        }

        private void loadExhibitorMenu(Event detail)
        {
            var exhibitorsMenu = detail.MenuItems.FirstOrDefault(x => x.MenuId == MENU_EXHIBITORS);
            if (exhibitorsMenu == null)
            {
                ExhibitorsEnabled = false;
            }
            else
            {
                ExhibitorsEnabled = true;
                ExhibitorsText = exhibitorsMenu.MenuTitle == null || exhibitorsMenu.MenuTitle == "" ? "Expositores" : exhibitorsMenu.MenuTitle;
            }
        }

        /// <summary>
        /// Same pattern for the check-in id, whose default label is "QR Code".
        /// </summary>
        private void loadCheckinMenu(Event detail)
        {
            var checkinMenu = detail.MenuItems.FirstOrDefault(x => x.MenuId == MENU_CHECKIN);
            if (checkinMenu == null)
            {
                CheckinEnabled = false;
            }
            else
            {
                CheckinEnabled = true;
                CheckinText = checkinMenu.MenuTitle == null || checkinMenu.MenuTitle == "" ? "QR Code" : checkinMenu.MenuTitle;
            }
        }

        /// <summary>
        /// Same pattern for the map id; enabling it here does not check for a MapURL, which
        /// HasMapImage tests on its own.
        /// </summary>
        private void loadMapMenu(Event detail)
        {
            var mapMenu = detail.MenuItems.FirstOrDefault(x => x.MenuId == MENU_MAPA);
            if (mapMenu == null)
            {
                MapEnabled = false;
            }
            else
            {
                MapEnabled = true;
                MapText = mapMenu.MenuTitle == null || mapMenu.MenuTitle == "" ? "Mapa do Evento" : mapMenu.MenuTitle;
            }
        }
        
        /// <summary>
        /// Same pattern for the surveys id, with "Pesquisas" as the default label.
        /// </summary>
        private void loadSurveysMenu(Event detail)
        {
            var surveyMenu = detail.MenuItems.FirstOrDefault(x => x.MenuId == MENU_SURVEYS);
            if (surveyMenu == null)
            {
                SurveysEnabled = false;
            }
            else
            {
                SurveysEnabled = true;
                SurveysText = surveyMenu.MenuTitle == null || surveyMenu.MenuTitle == "" ? "Pesquisas" : surveyMenu.MenuTitle;
            }
        }

        /// <summary>
        /// Null or empty data changes nothing but still stops loading. Otherwise the weekday list
        /// goes to the listener for the tabs, and ScheduleFull is rebuilt in the order the data
        /// gives.
        /// </summary>
        public void OnDataRetrieved(IEnumerable<ScheduleItem> data)
        {
            if (data != null && data.Count() > 0)
            {
                var dates = GetDatesFromSchedule(data);
                _listener.OnScheduleDatesLoaded(dates);
                ScheduleFull.Clear();

                //Adiciona na lista SCHEDULEFULL
                for (int i = 0; i < data.Count(); i++)
                {
                    ScheduleItem item = data.ElementAt(i);
                    // The last item is on if it started less than 3 hours ago: started 2 hours ago
                    // gives true, 4 hours ago false, not yet started false.
                    if (i == data.Count() - 1)
                    {
                        item.IsOn = item.ScheduleDate < DateTime.Now && !(DateTime.Now.Subtract(item.ScheduleDate).TotalHours > 3);
                    }
                    else if (item.ScheduleDate <= DateTime.Now)
                    {
                        item.IsOn = item.ScheduleDate < data.ElementAt(i + 1).ScheduleDate && data.ElementAt(i + 1).ScheduleDate > DateTime.Now;
                    }
                    ScheduleFull.Add(item);
                }
                // Preselects the earliest day; First is safe here because data is known to be
                // non-empty.
                FilterSchedule(dates.First());
                // These properties are computed from ScheduleFull and Event, so bindings refresh
                // only through these calls.
                OnPropertyChanged(nameof(HasScheduleSoon));
                OnPropertyChanged(nameof(IsFinished));
                OnPropertyChanged(nameof(EmptyText));
                OnPropertyChanged(nameof(GroupedEvents));
            }
            StopLoading();
        }
        
        /// <summary>
        /// Keeps the items whose WeekDay equals the filter exactly, sorted by date. A filter that
        /// matches nothing leaves the list empty. The collection is refilled in place so bound
        /// views keep the same instance.
        /// </summary>
        public void  FilterSchedule(string filter)
        {
            IOrderedEnumerable<ScheduleItem> dayItems =
                    ScheduleFull.Where(x => x.WeekDay == filter).OrderBy(o => o.ScheduleDate);
                ScheduleFiltered.Clear();
                foreach (var item in dayItems)
                {
                    ScheduleFiltered.Add(item);
                }
                OnPropertyChanged(nameof(GroupedEvents));
        }

        /// <summary>
        /// Each weekday string appears once, taken from the items sorted by date, so the earliest
        /// day comes first.
        /// </summary>
        private List<string> GetDatesFromSchedule(IEnumerable<ScheduleItem> data)
        {
            //Retorna as datas que serão passadas na TAB
            return data.OrderBy(o => o.ScheduleDate).Select(x => x.WeekDay).Distinct().ToList();
        }


        /// <summary>
        /// Only writes the title to the console; the screen does not change.
        /// </summary>
        public void OnDetailRetrieved(ScheduleItem detail)
        {
            System.Console.WriteLine("detail loaded=>" + detail.Title);
        }

        /// <summary>
        /// Nothing is stored; the list is broadcast under "DOWNLOADS_LOADED" for subscribers.
        /// </summary>
        public void OnDataRetrieved(IEnumerable<Download> data)
        {
            if(data != null) MessagingCenter.Send(this, "DOWNLOADS_LOADED", data);
        }

        /// <summary>
        /// The posts go to the listener as a list; a null result is ignored.
        /// </summary>
        public void OnDataRetrieved(IEnumerable<Post> data)
        {
            if (data != null)
            {

                _listener.OnNewsLoaded(data.ToList());
            }
        }

        public void OnDetailRetrieved(Post data)
        {
           
        }

        public void OnDetailRetrieved(Download detail)
        {

        }


        /// <summary>
        /// The mail icon shows if any message has Viewed exactly false, and the loop stops at the
        /// first one. A null Viewed counts as read. Null data leaves the icon unchanged, and a list
        /// with no unread message sets the opened icon.
        /// </summary>
        public void OnDataRetrieved(IEnumerable<Message> data)
        {
            if (data != null)
            {
                foreach (Message message in data)
                {
                    if (message.Viewed != null && message.Viewed == false)
                    {
                        MessagesIcon = "email_icon";
                        return;
                    }
                }
                MessagesIcon = "ic_mail_opened";
            }
        }

        public void OnDetailRetrieved(Message detail)
        {
        }

        /// <summary>
        /// Set by OpenMenuCommand and CloseMenuCommand; the view binds the menu's visibility to it.
        /// </summary>
        public bool IsMenuVisible
        {
            get => _isMenuVisible;
            set { SetProperty(ref _isMenuVisible, value); }
        }
    }
}
