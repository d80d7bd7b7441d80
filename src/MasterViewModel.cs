/*
 * Builds the side-menu entries for the currently selected event and keeps the signed-in
 * participant for the menu header. The constructor reads the participant locally and subscribes to
 * two messages from HomeViewModel. An event load rebuilds the whole menu through LoadMenu, and a
 * downloads list may add a Downloads entry through LoadDownloads. Both handlers hop to the UI
 * thread because the bound collection is changed there. Each entry names the page type to open,
 * its icon, a sort Order and the arguments passed to that page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Norvezo.DAO;
using Norvezo.Model;
using Xamarin.Forms;
using Norvezo.Views;
using Newtonsoft.Json;
using Norvezo.Helper;

namespace Norvezo
{
	public class MasterViewModel : BaseViewModel
	{
		Participant _user;

        /// <summary>
        /// These ids match item.MenuId from the event data.
        /// </summary>
        const int MENU_SCHEDULE = 1;
        const int MENU_SPEAKERS = 2;
        const int MENU_PARTICIPANTS = 3;
        const int MENU_SPONSORS = 4;
        const int MENU_EXHIBITORS = 5;
        const int MENU_CHECKIN = 6;
        const int MENU_DIRECTIONS = 7;
        const int MENU_DOWNLOADS = 8;
        const int MENU_FAVORITES = 9;
        const int MENU_MAPA = 10;
        const int MENU_QUESTIONS = 11;
        const int MENU_SOCIAL_FEED = 12;
        const int MENU_SURVEYS = 13;

		public MasterViewModel()
		{
            // The DAO gets no listener, because only the synchronous local lookup by
            // Settings.CurrentParticipant is used here.
            ParticipantDAO participantDAO = new ParticipantDAO(null);
            User = participantDAO.GetLocalDetail<Participant>(Settings.CurrentParticipant);

            // MessagingCenter runs callbacks on the sending thread, so the menu change is
            // marshalled to the UI thread before the bound collection is touched.
            MessagingCenter.Subscribe<HomeViewModel, Event>(this, "EVENT_LOADED", (sender, loadedEvent) =>
            {
                Device.BeginInvokeOnMainThread(() => {
                    LoadMenu(loadedEvent);
                });
            });

            MessagingCenter.Subscribe<HomeViewModel, IEnumerable<Download>>(this, "DOWNLOADS_LOADED", (sender, downloads) =>
            {
                Device.BeginInvokeOnMainThread(() => {
                    LoadDownloads(downloads);
                });
            });
		}

        /// <summary>
        /// Removes both subscriptions. Until it is called, every EVENT_LOADED and DOWNLOADS_LOADED
        /// message keeps updating this instance.
        /// </summary>
        public void Unsubscribe()
        {
            MessagingCenter.Unsubscribe<HomeViewModel, Event>(this, "EVENT_LOADED");
            MessagingCenter.Unsubscribe<HomeViewModel, IEnumerable<Download>>(this, "DOWNLOADS_LOADED");
        }

        private void LoadDownloads(IEnumerable<Download> downloads)
        {
            if (downloads == null)
            {
                return;
            }

            // The entry is added only when at least one download is AvailableAll and no
            // DownloadsView entry exists yet, so a Downloads item already added by LoadMenu is not
            // duplicated. Its Args take the EventId of the first download, which need not be the
            // one that matched.
            if (downloads.Where(x => x.AvailableAll == true).Count() > 0)
            {
                if (CurrentMenuItems.Where(x => x.Target == typeof(DownloadsView)).Count() == 0)
                {
                    CurrentMenuItems.Add(new MenuItem { MenuTitle = "Downloads", Target = typeof(DownloadsView), MenuIconResource = "ic_download_white", Order = 12, Args = new object[] { downloads.First().EventId } });

                    // The collection is replaced through the setter rather than sorted in place.
                    // Ordering by Order puts Downloads (12) after Como Chegar (11) and before
                    // Redes Sociais (13).
                    CurrentMenuItems = new ObservableCollection<MenuItem>(CurrentMenuItems.OrderBy(x => x.Order).ToList());
                }
            }
        }

        /// <summary>
        /// Rebuilds the menu from scratch. It adds the fixed Início and Sobre o Evento items, then
        /// one item per recognised MenuId in the order the event lists them, then an optional
        /// registration item, and finally the fixed Mensagens, Seleção de evento and Sair items.
        /// Unlike LoadDownloads it does not sort by Order, and a MenuId repeated in the event data
        /// adds its entry twice.
        /// </summary>
        private void LoadMenu(Event selectedEvent)
        {
            var menu = selectedEvent.MenuItems;

            // Clearing the existing instance instead of assigning a new one keeps bindings
            // attached to the same collection.
            CurrentMenuItems.Clear();

            CurrentMenuItems.Add(new MenuItem { MenuTitle = "Início", Target = typeof(HomeView), MenuIconResource = "ic_home_white", Order = 0, Args = new object[] { selectedEvent.Id } });
            CurrentMenuItems.Add(new MenuItem { MenuTitle = "Sobre o Evento", Target = typeof(AboutView), MenuIconResource = "ic_telrirel_white", Order = 1 });

            foreach (var item in menu)
            {
                switch (item.MenuId)
                {
                    case MENU_SCHEDULE:
                        // An empty or null MenuTitle from the event falls back to the built-in
                        // title; every case below follows this pattern.
                        CurrentMenuItems.Add(new MenuItem { MenuTitle = string.IsNullOrEmpty(item.MenuTitle) ? "Agenda" : item.MenuTitle, Target = typeof(ScheduleView), MenuIconResource = "ic_calendar_white", Order = 2, Args = new object[] { selectedEvent.Id } });
                        break;
                    case MENU_SPEAKERS:
                        // The speakers page gets null as its first argument and the event id
                        // second.
                        CurrentMenuItems.Add(new MenuItem { MenuTitle = string.IsNullOrEmpty(item.MenuTitle) ? "Palestrantes" : item.MenuTitle, Target = typeof(SpeakersListView), MenuIconResource = "ic_speaker_white", Order = 4, Args = new object[] { null, selectedEvent.Id } });
                        break;
                    case MENU_FAVORITES:
                        CurrentMenuItems.Add(new MenuItem { MenuTitle = string.IsNullOrEmpty(item.MenuTitle) ? "Favoritos" : item.MenuTitle, Target = typeof(FavoritesView), MenuIconResource = "ic_star_empty_white", Order = 3 });
                        break;
                    case MENU_PARTICIPANTS:
                        // The Participants, Directions, Downloads and Map entries are skipped when
                        // the event disables them or lacks HowGet or MapURL, even if their MenuId
                        // is listed.
                        if (selectedEvent.ShowParticipants)
                        {
                            CurrentMenuItems.Add(new MenuItem { MenuTitle = string.IsNullOrEmpty(item.MenuTitle) ? "Participantes" : item.MenuTitle, Target = typeof(ParticipantsView), MenuIconResource = "ic_person_white", Order = 9, Args = new object[] { selectedEvent.Id } });
                        }
                        break;
                    case MENU_SPONSORS:
                        CurrentMenuItems.Add(new MenuItem { MenuTitle = string.IsNullOrEmpty(item.MenuTitle) ? "Patrocinadores" : item.MenuTitle, Target = typeof(SponsorsView), MenuIconResource = "ic_card_white", Order = 8, Args = new object[] { selectedEvent.Id } });
                        break;
                    case MENU_EXHIBITORS:
                        CurrentMenuItems.Add(new MenuItem { MenuTitle = string.IsNullOrEmpty(item.MenuTitle) ? "Expositores" : item.MenuTitle, Target = typeof(ExhibitorsView), MenuIconResource = "ic_credential_white", Order = 6, Args = new object[] { selectedEvent.Id } });
                        break;
                    case MENU_CHECKIN:
                        CurrentMenuItems.Add(new MenuItem { MenuTitle = string.IsNullOrEmpty(item.MenuTitle) ? "Checkin" : item.MenuTitle, Target = typeof(ScannerView), MenuIconResource = "ic_qrcode_white", Order = 7, Args = new object[] { selectedEvent.Id } });
                        break;
                    case MENU_DIRECTIONS:
                        if (!string.IsNullOrEmpty(selectedEvent.HowGet))
                        {
                            CurrentMenuItems.Add(new MenuItem { MenuTitle = string.IsNullOrEmpty(item.MenuTitle) ? "Como Chegar" : item.MenuTitle, Target = typeof(DirectionsView), MenuIconResource = "ic_directions_white", Order = 11, Args = new object[] { selectedEvent.Id } });
                        }
                        break;
                    case MENU_DOWNLOADS:

                        if (selectedEvent.ShowDownloads)
                        {                            
                            CurrentMenuItems.Add(new MenuItem { MenuTitle = string.IsNullOrEmpty(item.MenuTitle) ? "Downloads" : item.MenuTitle, Target = typeof(DownloadsView), MenuIconResource = "ic_download_white", Order = 12, Args = new object[] { selectedEvent.Id } });
                        }
                        break;
                    case MENU_MAPA:                        
                        if (!string.IsNullOrEmpty(selectedEvent.MapURL))
                        {
                            // The map page receives the map URL itself instead of the event id.
                            CurrentMenuItems.Add(new MenuItem { MenuTitle = string.IsNullOrEmpty(item.MenuTitle) ? "Mapa do Evento" : item.MenuTitle, Target = typeof(ImageWebView), MenuIconResource = "ic_map_white", Order = 10, Args = new object[] { selectedEvent.MapURL } });
                        }
                        break;
                    case MENU_QUESTIONS:
                        CurrentMenuItems.Add(new MenuItem { MenuTitle = string.IsNullOrEmpty(item.MenuTitle) ? "Pergunte aos Palestrantes" : item.MenuTitle, Target = typeof(NewQuestionView), MenuIconResource = "ic_conversation_white", Order = 5, Args = new object[] { selectedEvent.Id } });
                        break;
                    case MENU_SOCIAL_FEED:
                        CurrentMenuItems.Add(new MenuItem { MenuTitle = string.IsNullOrEmpty(item.MenuTitle) ? "Redes Sociais" : item.MenuTitle, Target = typeof(FeedView), MenuIconResource = "ic_menu", Order = 13 });
                        break;
                    case MENU_SURVEYS:
                        CurrentMenuItems.Add(new MenuItem { MenuTitle = string.IsNullOrEmpty(item.MenuTitle) ? "Pesquisas" : item.MenuTitle, Target = typeof(SurveysView), MenuIconResource = "ic_assignment_white", Order = 14, Args = new object[] { selectedEvent.Id } });
                        break;
                    // MenuIds outside 1 to 13 add nothing.
                    default:
                        break;
                }
            }

            // The registration item depends only on the event having a registration URL, not on
            // any MenuId.
            if (!string.IsNullOrEmpty(selectedEvent.RegistrationUrlString))
            {
                // The page receives the "REGISTRATION_URL" key, the title and the event as arguments.
                CurrentMenuItems.Add(new MenuItem { MenuTitle = "Inscrições", Target = typeof(DetailContentWebView), MenuIconResource = "ic_subscribe_white", Args = new object[] { DetailContentWebViewModel.REGISTRATION, "Inscrições", selectedEvent.Id }, Order = 15 });
            }

            CurrentMenuItems.Add(new MenuItem { MenuTitle = "Mensagens", Target = typeof(MessagesView), MenuIconResource = "ic_mail_white", Order = 98, Args = new object[] { selectedEvent.Id } });
            CurrentMenuItems.Add(new MenuItem { MenuTitle = "Seleção de evento", Target = typeof(EventListView), MenuIconResource = "ic_list_white", Order = 99 });
            CurrentMenuItems.Add(new MenuItem { MenuTitle = "Sair", Target = typeof(LoginView), MenuIconResource = "ic_back_white", Order = 100 });
		}

        /// <summary>
        /// Raises change notifications for User and both picture names, so bound views re-read the
        /// picture even when the User instance itself was not replaced.
        /// </summary>
        internal void RefreshProfilePicture()
        {
            OnPropertyChanged("User");
            OnPropertyChanged("ProfilePictureUrl");
            OnPropertyChanged("User.ProfilePictureUrl");
        }

		public Participant User
		{
			get
			{
				// Never returns null: an empty Participant is created on first read when _user is
				// still null.
				return _user ?? (_user = new Participant());
			}
			set
			{
				SetProperty(ref _user, value);
			}
		}

		ObservableCollection<MenuItem> _CurrentMenuItems;
		public ObservableCollection<MenuItem> CurrentMenuItems
		{
			get
			{
                return _CurrentMenuItems ?? (_CurrentMenuItems = new ObservableCollection<MenuItem>());
			}
			set
			{
				SetProperty(ref _CurrentMenuItems, value);
			}
		}

		private MenuItem _selected;
		public MenuItem SelectedItem
		{
			get
			{
				return _selected;
			}
			set
			{
				// The selection is cleared at once. The inner assignment re-enters this setter
				// with null and stops at the check, so SelectedItem is null again after every set.
				SetProperty(ref _selected, value);

                if (SelectedItem != null)
                {
                    SelectedItem = null;
                }
			}
		}

        public void CollapseExpand(MenuItem parent)
        {
        }
    }
}
