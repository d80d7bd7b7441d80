/*
 * Collects the user's identifier, runs the login call off the UI thread and then, on the UI
 * thread, opens the challenge page or the signup page, or sends an error message. DoLogin stores
 * the response in a shared field that the continuation reads and then resets, so each attempt
 * starts from null.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Input;
using Norvezo.Helper;
using Norvezo.Rest.GaldaLor.Exceptions;
using Norvezo.Rest.GaldaLor.Response;
using Norvezo.Views;
using Xamarin.Forms;
using Norvezo.Rest.GaldaLor.Model;
using System.Threading.Tasks;

namespace Norvezo
{
    public class LoginViewModel : BaseViewModel
    {
        private string _userInfo;
        public string UserInfo
        {
            get { return _userInfo; }
            // All whitespace is stripped, so "123 456 78" is stored as "12345678". A null value
            // makes Regex.Replace throw.
            set { _userInfo = Regex.Replace(value, @"\s+", ""); }
        }

        public static string ERROR = "error";

        public ICommand TermsCommand { get; set; }
        public ICommand LoginCommand { get; set; }

        private LoginDAO loginDAO;

        private LoginResponse loginResponse;

        public LoginViewModel()
        {
            TermsCommand = new Command(x => Device.OpenUri(new Uri("http://terms.example/termosdeuso")));
            LoginCommand = new Command(x => DoLogin());
        }

        private void DoLogin()
        {
            loginDAO = new LoginDAO();
            StartLoading();

            Task.Run(async () =>
            {
                try
                {
                    loginResponse = await loginDAO.StartLogin(_userInfo);
                    return true;
                }
                catch (InvalidUserException e)
                {
                    System.Console.WriteLine(e.Message);
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }

            }).ContinueWith(ok =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Any other exception yields false and shows the error. The ok.Exception check
                    // covers a faulted task before Result is read.
                    if (ok.Exception == null && ok.Result)
                    {
                        // A null LackingAccountData and an empty one both mean nothing is missing,
                        // so the user goes straight to the challenge page with the received token.
                        if (loginResponse != null &&
                            (loginResponse.LackingAccountData == null ||
                            loginResponse.LackingAccountData.Count == 0))
                        {
                            Application.Current.MainPage.Navigation.PushAsync(new ChallengeView(new Customer(), loginResponse.LoginToken, false));
                        }
                        else
                        {
                            Application.Current.MainPage.Navigation.PushAsync(new SignupView(loginResponse, _userInfo));
                        }
                    }
                    else
                    {
                        MessagingCenter.Send(this, ERROR);
                    }

                    loginResponse = null;

                    StopLoading();
                });
            });
        }
    }
}
