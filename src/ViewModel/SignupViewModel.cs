/*
 * Collects the fields for a new account, flags which fields are lacking, and moves on to a
 * ChallengeView. When a LoginResponse is given, the flags come from its LackingAccountData, and
 * ContinueCommand pushes the challenge at once with the response's LoginToken. When none is given,
 * every field is flagged, and a LoginDAO customer creation runs on a worker before the challenge
 * is pushed with the string it returns. Errors are sent through MessagingCenter under "ERRO" with
 * this instance as sender. The userInfo string seeds Email when it contains "@" and Phone
 * otherwise.
 */
using System;
using System.Windows.Input;
using Norvezo.ViewModel;
using Norvezo.Views;
using Xamarin.Forms;
using Norvezo.Rest.GaldaLor.Response;
using Norvezo.DAO;
using System.Globalization;
using Norvezo.Util;
using System.Linq;
using Norvezo.Model;
using Norvezo.Rest.GaldaLor.Model;
using System.Threading.Tasks;

namespace Norvezo.ViewModel
{
    public class SignupViewModel : BaseViewModel
	{
        string _fullName;
        string _employer;
        string _phone;
        string _email;
        string _jobPosition;
        string _cpfCnpj;
        string _birthdate;
        bool _fullNameLacking;
        bool _employerLacking;
        bool _phoneLacking;
        bool _emailLacking;
        bool _jobPositionLacking;
        bool _cpfCnpjLacking;
        bool _birthdateLacking;
        LoginResponse loginResponse;

        public SignupViewModel(LoginResponse loginResponse, string userInfo)
        {
            TermsCommand = new Command(x => Device.OpenUri(new Uri("http://4all.com/termosdeuso")));
            ContinueCommand = new Command(() => DoContinue());

            this.loginResponse = loginResponse;
            // This runs before Email or Phone is assigned, so on the null-response path both are
            // still empty and IsPhoneLacking and IsEmailLacking both come out true.
            loadLackingEntries(loginResponse);

            // Only the presence of "@" is tested: "a@b" becomes Email, while "(11)99999-0000"
            // becomes Phone. userInfo must not be null here.
            if (userInfo.Contains("@")) Email = userInfo;
            else Phone = userInfo;
        }

        void loadLackingEntries(LoginResponse loginResponse)
        {
            if (loginResponse == null) {
                // The flag is false only when Phone holds at least one character.
                IsPhoneLacking = !string.IsNullOrEmpty(Phone) && Phone?.Length > 0 ? false : true;
                IsEmailLacking = !string.IsNullOrEmpty(Email) && Email?.Length > 0 ? false : true;
                IsFullNameLacking = true;
                IsCpfCnpjLacking = true;
                IsBirthdateLacking = true;
                IsEmployerLacking = true;
                IsJobPositionLacking = true;
                return;
            }

            // Flags are only ever turned on here: names not matched by the switch are ignored, and
            // fields not listed keep their default false.
            foreach (var fieldName in loginResponse.LackingAccountData)
            {
                switch (fieldName)
                {
                    case "phoneNumber": IsPhoneLacking = true; break;
                    case "emailAddress": IsEmailLacking = true; break;
                    case "fullName": IsFullNameLacking = true; break;
                    case "cpf": IsCpfCnpjLacking = true; break;
                    case "birthdate": IsBirthdateLacking = true; break;
                    case "employer": IsEmployerLacking = true; break;
                    case "jobPosition": IsJobPositionLacking = true; break;
                }
            }
        }

        void DoContinue()
        {
            StartLoading();

            // DateTime.Now doubles as a "no birthdate" marker: an empty entry leaves it unchanged,
            // and the check below then leaves Birthdate unset on the customer.
            var birthDate = DateTime.Now;
            // Only the exact "dd/MM/yyyy" form parses, e.g. "07/03/1990"; any other entry, e.g.
            // "70/31/990", is reported and the customer is not sent.
            try { birthDate = DateTime.ParseExact(Birthdate, App.FORMAT_DATE, CultureInfo.InvariantCulture); }
            catch (Exception)
            {
                // A null or empty Birthdate also makes ParseExact throw, but that case is let
                // through with birthDate still holding DateTime.Now.
                if (!string.IsNullOrEmpty(Birthdate))
                {
                    // Subscribers to "ERRO" from SignupViewModel receive the text; loading is
                    // stopped before the early return so the form isn't left busy.
                    MessagingCenter.Send<SignupViewModel, string>(this, "ERRO", "Data de nascimento inválida, use dd/mm/aaaa");
                    StopLoading();
                    return;
                }
            }

            // Separators are stripped before sending. "12.345.678/0001-90" becomes
            // "12345678000190", and "(11)9999-0000" becomes "1199990000"; spaces are kept.
            var customer = new Customer
            {
                FullName = FullName,
                CpfCnpj = CpfCnpj?.Replace(".", "").Replace("-", "").Replace("/", ""),
                EmailAddress = Email,
                Employer = Employer,
                JobPosition = JobPosition,
                PhoneNumber = Phone?.Replace("-", "").Replace("(", "").Replace(")", ""),
            };

            // Dates are compared by their short string form, so only the day counts, not the time
            // of day held by DateTime.Now.
            if (!birthDate.ToShortDateString().Equals(DateTime.Now.ToShortDateString()))
            {
                customer.Birthdate = birthDate;
            }

            // On the null-response path, customer creation starts from the cleaned phone number
            // and the raw Email before any challenge is shown.
            if (loginResponse == null)
            {
                var loginDAO = new LoginDAO();

                StartLoading();
                // The continuation is not tied to the main thread, which is why the navigation
                // inside it is posted with BeginInvokeOnMainThread.
                Task.Run(() => loginDAO.StartCustomerCreation(customer.PhoneNumber, Email))
                .ContinueWith((creationTask) =>
                {
                    StopLoading();

                    // Exception is checked first, so Result is never read from a faulted task,
                    // where it would throw. A non-empty result becomes the token for
                    // ChallengeView, with true as the third argument.
                    if (creationTask.Exception == null && !string.IsNullOrEmpty(creationTask.Result))
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            Application.Current.MainPage.Navigation.PushAsync(new ChallengeView(customer, creationTask.Result, true));
                        });
                    }
                    else
                    {
                        // An empty or null result with no exception reports this generic text; a
                        // faulted task reports the first inner exception's message instead.
                        var reason = "Verifique suas informações e tente novamente";
                        if (creationTask.Exception?.InnerExceptions != null && creationTask.Exception.InnerExceptions.Count > 0)
                        {
                            reason = creationTask.Exception.InnerExceptions[0].Message;
                        }
                        MessagingCenter.Send<SignupViewModel, string>(this, "ERRO", reason);
                    }
                });
                return;
            }

            // With a response in hand no creation call is made: the challenge is pushed on the
            // calling thread with its LoginToken and false.
            Application.Current.MainPage.Navigation.PushAsync(new ChallengeView(customer, loginResponse.LoginToken, false));
            StopLoading();
        }

        public ICommand ContinueCommand { get; set; }

        public ICommand TermsCommand { get; set; }

        public string FullName
        {
            get { return _fullName; }
            set
            {
                SetProperty(ref _fullName, value);
            }
        }

        /// <summary>
        /// Each Is...Lacking flag is set in this class only by loadLackingEntries.
        /// </summary>
        public bool IsFullNameLacking
        {
            get { return _fullNameLacking; }
            set
            {
                SetProperty(ref _fullNameLacking, value);
            }
        }

        public string Employer
        {
            get { return _employer; }
            set
            {
                SetProperty(ref _employer, value);
            }
        }
        public bool IsEmployerLacking
        {
            get { return _employerLacking; }
            set
            {
                SetProperty(ref _employerLacking, value);
            }
        }

        public string Phone
        {
            get { return _phone; }
            set
            {
                SetProperty(ref _phone, value);
            }
        }
        public bool IsPhoneLacking
        {
            get { return _phoneLacking; }
            set
            {
                SetProperty(ref _phoneLacking, value);
            }
        }

        public string Email
        {
            get { return _email; }
            set
            {
                SetProperty(ref _email, value);
            }
        }
        public bool IsEmailLacking
        {
            get { return _emailLacking; }
            set
            {
                SetProperty(ref _emailLacking, value);
            }
        }

        public string JobPosition
        {
            get { return _jobPosition; }
            set
            {
                SetProperty(ref _jobPosition, value);
            }
        }

        public bool IsJobPositionLacking
        {
            get { return _jobPositionLacking; }
            set
            {
                SetProperty(ref _jobPositionLacking, value);
            }
        }
		
        public string CpfCnpj
        {
            get { return _cpfCnpj; }
            set
            {
                SetProperty(ref _cpfCnpj, value);
            }
        }

        public bool IsCpfCnpjLacking
        {
            get { return _cpfCnpjLacking; }
            set
            {
                SetProperty(ref _cpfCnpjLacking, value);
            }
        }

        /// <summary>
        /// Birthdate holds raw text; DoContinue parses it with App.FORMAT_DATE and treats empty
        /// text as "not given".
        /// </summary>
        public string Birthdate
        {
            get { return _birthdate; }
            set
            {
                SetProperty(ref _birthdate, value);
            }
        }

        public bool IsBirthdateLacking
        {
            get { return _birthdateLacking; }
            set
            {
                SetProperty(ref _birthdateLacking, value);
            }
        }
    }
}
