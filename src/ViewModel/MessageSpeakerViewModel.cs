/*
 * Backs a screen for sending one question to a speaker. The send icon follows whether the text box
 * has any text. SendCommand builds a Question from the text, the current participant, the activity
 * and the speaker, then hands it to a QuestionDAO on a background task with this view model as
 * listener. The answer returns through OnDetailRetrieved, which ends loading, records whether the
 * question was sent and clears the text, which in turn resets the icon.
 */
using Norvezo.DAO;
using Norvezo.Helper;
using Norvezo.Model;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Norvezo.ViewModel
{
    public class MessageSpeakerViewModel : BaseViewModel, IAsyncDataListener<Question>
    {
        private ScheduleItem _activity;
        private string _title;
        private Speaker _speaker;
        private string _question;
        private string _imageSend;
        private bool _sent;
        private Question _questionItem;

        public ICommand SendCommand { get; set; }

        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }

        public Speaker Speaker
        {
            get { return _speaker; }
            set { SetProperty(ref _speaker, value); }
        }

        public string QuestionText
        {
            get { return _question; }
            set
            {
                SetProperty(ref _question, value);
                // For null text, ?. yields null and null > 0 is false, so null and empty text both
                // select the plain icon.
                if (_question?.Length > 0)
                {
                    ImageSend = "ic_send_blue";

                }
                else
                {
                    ImageSend = "ic_send";

                }
            }
        }

        public string ImageSend
        {
            get { return _imageSend; }
            set { SetProperty(ref _imageSend, value); }
        }

        public bool Sent
        {
            get { return _sent; }
            set { SetProperty(ref _sent, value); }
        }

        public Question QuestionItem
        {
            get { return _questionItem; }
            set { SetProperty(ref _questionItem, value); }
        }

        /// <summary>
        /// The clock is read on every get, and no change notification is raised for this property.
        /// </summary>
        public string DateNowString
        {
            get { return DateTime.Now.ToString(App.FORMAT_DATETIME_STRING); }
        }

        public MessageSpeakerViewModel(ScheduleItem _item, Speaker speaker)
        {
            _activity = _item;
            Speaker = speaker;
            // With no schedule item, the title here, and later the question's activity id, come
            // from the speaker itself.
            Title = _item == null ? speaker.ActivityName : _item.Title;
            ImageSend = "ic_send";
            SendCommand = new Command(SendQuestion);
        }

        private void SendQuestion()
        {
            // Empty text sends nothing and leaves IsLoading unchanged.
            if (String.IsNullOrEmpty(QuestionText)) return;

            IsLoading = true;
            var question = new Question();
            question.QuestionText = QuestionText;
            question.ParticipantId = Settings.CurrentParticipant;
            question.ScheduleItemId = _activity == null ? Speaker.ActivityId : _activity.Id;
            question.SpeakerId = Speaker.Id;

            var questionDao = new QuestionDAO(this);
            // The DAO reports back through this instance's OnDetailRetrieved.
            Task.Run(() => questionDao.SendQuestion(question));
        }

        public void OnDataRetrieved(IEnumerable<Question> data)
        {
        }

        public void OnDetailRetrieved(Question detail)
        {
            IsLoading = false;

            if (detail != null)
            {
                // Sent and QuestionItem change together only on success; a null detail clears Sent
                // and leaves the previous QuestionItem in place.
                QuestionItem = detail;
                Sent = true;
            }
            else
            {
                Sent = false;
            }

            // The text is cleared after either outcome, which also sets ImageSend back to
            // "ic_send".
            QuestionText = "";
        }
    }
}
