/*
 * Backs the code-entry step of login or sign-up. It keeps the customer, the pending token and
 * whether the user is new, and lets the user resend the code by SMS or e-mail. On finish it
 * exchanges the token and the entered code for a session token. A non-empty session token is
 * stored in Settings and used to load participant details through ParticipantDAO, which calls back
 * OnDetailRetrieved; that callback registers push notifications and replaces the main page.
 * Loading starts in DoFinish, and every failure path stops it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Com.OneSignal;
using Norvezo.ViewModel;
using Norvezo.Helper;
using Norvezo.Rest.GaldaLor.Model;
using Xamarin.Forms;
using Norvezo.Views;
using Norvezo.DAO;
using Norvezo.Model;

namespace Norvezo.ViewModel
{
    public class ChallengeViewModel : BaseViewModel, IAsyncDataListener<Participant>
    {
        private Customer customer;
        private bool isNewUser;
        /// <summary>
        /// Pending token from the earlier step. It is passed to both resend calls and, together
        /// with the entered code, to the completion call.
        /// </summary>
        private string token;
        private readonly LoginDAO loginDao;

        /// <summary>
        /// Filled through the Code binding. DoFinish sends whatever it holds at that moment, which
        /// may still be null.
        /// </summary>
        private string code;

        public ChallengeViewModel(Customer customer, string token, bool isNewUser)
        {
            loginDao = new LoginDAO();
            this.customer = customer;
            this.token = token;
            this.isNewUser = isNewUser;
            FinishCommand = new Command(()=>DoFinish());
            SendSMSCommand = new Command(()=> SendSMS());
            SendEmailCommand = new Command(()=> SendEmail());
        }

        private void SendEmail()
        {
            // The send runs in the background and is not awaited, so the alert is raised without
            // waiting for the send to finish.
            Task.Run(() => loginDao.SendLoginEmail(token));
            MessagingCenter.Send(this, "ALERT", "E-mail enviado com sucesso");
        }

        private void SendSMS()
        {
            Task.Run(() => loginDao.SendLoginSms(token));
            MessagingCenter.Send(this, "ALERT", "SMS enviado com sucesso");
        }

        /// <summary>
        /// Errors show the first inner exception's message, or a default when there is none. A null
        /// or empty session token shows the default and stops loading.
        /// </summary>
        private void DoFinish()
        {

            StartLoading();

            // isNewUser picks the completion call: customer creation for new users, login
            // otherwise. The string result of either call is treated as the session token.
            Task.Run(async () =>
            {
                if(isNewUser)
                {
                    return await loginDao.CompleteCustomerCreation(token, code, customer);
                } else
                {
                    return await loginDao.CompleteLogin(token, code, customer);
                }
            }).ContinueWith(sessionTokenTask =>
            {
                // Checked before Result is read, because reading Result on a faulted task would
                // rethrow its exception inside this continuation.
                if (sessionTokenTask.Exception != null)
                {
                    String message = "Verifique o código e tente novamente";
                    if (sessionTokenTask.Exception.InnerExceptions != null && sessionTokenTask.Exception.InnerExceptions.Count > 0)
                    {
                        message = sessionTokenTask.Exception.InnerExceptions[0].Message;
                    }
                    MessagingCenter.Send(this, "ERRO", message);
                    StopLoading();
                    return;
                }

                // The token is written to Settings before the detail load starts, and the same
                // value is passed on to that load.
                if (!string.IsNullOrEmpty(sessionTokenTask.Result)) {
                    System.Console.WriteLine("SESSION TOKEN RECEIVED");
                    Settings.SessionToken = sessionTokenTask.Result;
                    LoadParticipantInfo(sessionTokenTask.Result);
                }
                else
                {
                    MessagingCenter.Send(this, "ERRO", "Verifique o código e tente novamente");
                    StopLoading();
                }
            });

        }

        /// <summary>
        /// Runs the detail load in the background. This view model is passed to ParticipantDAO as
        /// the listener, so the result comes back through OnDetailRetrieved, not as a return value.
        /// </summary>
        private void LoadParticipantInfo(string sessionToken)
        {
            Task.Run(async () =>
            {
                var dao = new Norvezo.DAO.ParticipantDAO(this);
                await dao.LoadDetail(sessionToken);
            });
        }

        public void OnDataRetrieved(IEnumerable<Participant> data)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// A null detail counts as a failed login: an error shows and this screen stays. Otherwise
        /// push notifications are registered, the customer id is tagged when present, and the main
        /// page is replaced on the UI thread.
        /// </summary>
        public void OnDetailRetrieved(Participant detail)
        {
            if (detail == null)
            {
                System.Console.WriteLine("LOGIN FAILED");
                MessagingCenter.Send(this, "ERRO", "Não foi possível completar a solicitação");
                StopLoading();
                return;
            }

            OneSignal.Current.RegisterForPushNotifications();

            if (detail.CustomerId.HasValue)
            {
                OneSignal.Current.SendTag("id4all", detail.CustomerId.ToString());
            }

            Device.BeginInvokeOnMainThread(()=> Xamarin.Forms.Application.Current.MainPage  = new MainTabbedView());
        }

        public string Code {
            get { return code; }
            set { SetProperty(ref code, value); }
        }

        public ICommand FinishCommand { get; set; }
        public ICommand SendSMSCommand { get; set; }
        public ICommand SendEmailCommand { get; set; }
    }
}
