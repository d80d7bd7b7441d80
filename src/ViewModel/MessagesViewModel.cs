/*
 * Lists an event's messages newest first and marks unread ones as viewed. MessageDAO loads the
 * list and returns it through OnDataRetrieved. That method sorts the list, starts one background
 * update per message whose Viewed is false, and sets Empty. The bool results that reach
 * OnDetailRetrieved(bool) are only logged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Norvezo.Helper;
using Norvezo.Model;
using Norvezo.Services;
using Norvezo.DAO;
using Xamarin.Forms;
using Norvezo.Util;

namespace Norvezo.ViewModel
{
    public class MessagesViewModel : BaseViewModel, IAsyncDataListener<Message>, IAsyncDataListener<bool>
    {
        private readonly MessageDAO _messageDao;
        private ObservableCollection<Message> _messages;
        private readonly int _eventId;
        private bool _empty;

        public MessagesViewModel(int eventId)
        {
            _eventId = eventId;
            _messageDao = new MessageDAO(this, _eventId);
            Task.Run(() => _messageDao.LoadData(_eventId));
        }

        public void OnDataRetrieved(IEnumerable<Message> data)
        {
            Messages = new ObservableCollection<Message>(data.OrderByDescending(x => x.CreatedDate));

            MessageDAO dao = new MessageDAO(this, _eventId);
            // A message with a null Viewed is skipped along with the viewed ones, so only messages
            // explicitly marked false get updated. All updates share one MessageDAO instance.
            foreach (var message in Messages.Where(m => m.Viewed != null && !m.Viewed.Value))
            {
                Task.Run(() => dao.Update(message.Id, this));
            }

            // Set after the list is replaced so that the empty state matches the new list.
            Empty = Messages.Count == 0;
        }

        public bool Empty
        {
            get { return _empty; }
            set { SetProperty(ref _empty, value); }
        }
        public void OnDetailRetrieved(Message detail)
        {
            // A single message is appended at the end, not inserted by date.
            Messages.Add(detail);
        }

        public void OnDataRetrieved(IEnumerable<bool> data)
        {
            throw new NotImplementedException();
        }

        public void OnDetailRetrieved(bool detail)
        {
            System.Console.WriteLine(detail);
        }

        public ObservableCollection<Message> Messages
        {
            get { return _messages ?? (_messages = new ObservableCollection<Message>()); }
            set { SetProperty(ref _messages, value); }
        }
    }
}
