/*
 * Prepares login and account-creation calls before handing them to LoginRest. Phone numbers get a
 * "55" prefix, customers are copied before that change, and StartLogin also sends a fixed list of
 * required account fields. The send and logout calls pass straight through.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Xamarin.Forms;
using ZXing.Mobile;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Norvezo.Rest.GaldaLor;
using Norvezo.Rest.GaldaLor.Model;
using Norvezo.Rest.GaldaLor.Response;
using Norvezo.Util;

namespace Norvezo
{
    public class LoginDAO : BaseDAO
    {
        /// <summary>
        /// Fixed names of the account fields requested with each StartLogin.
        /// </summary>
        private IList<string> m_requiredAccountData;
        private LoginRest loginRest;

        public LoginDAO()
        {
			loginRest = new LoginRest();
            m_requiredAccountData = new List<string>()
            {
                "customerId", "phoneNumber", "emailAddress", "fullName", "employer", "jobPosition"
            };
        }

        public async Task<LoginResponse> StartLogin(string identifier)
        {

			// Anything FieldValidationUtil does not accept as an email is treated as a phone
			// number: "999" goes out as "55999". The caller's string is unchanged, so repeated
			// calls do not stack prefixes.
			if (!FieldValidationUtil.IsEmailAddress(identifier)) {
				identifier = "55" + identifier;
			}

			return await loginRest.StartLogin (identifier, m_requiredAccountData);
        }

        public async Task<string> CompleteLogin(string loginToken, string challenge, Customer customer)
        {
			// The prefix goes on a copy, so a retry with the caller's Customer adds it once; a
			// customer without a phone sends none.
			if (customer != null && !string.IsNullOrEmpty(customer.PhoneNumber)) {
				customer = JsonConvert.DeserializeObject<Customer>(JsonConvert.SerializeObject(customer));
				customer.PhoneNumber = "55" + customer.PhoneNumber;
			}

			return await loginRest.CompleteLogin(loginToken, challenge, customer);
        }

        public async Task<String> StartCustomerCreation (string phone, string email)
        {
			// A null or empty phone goes through without the prefix; the email is not changed.
			if (!string.IsNullOrEmpty (phone)) {
				phone = "55" + phone;
			}

            return await loginRest.StartCustomerCreation(phone, email);
        }

		public async Task<string> CompleteCustomerCreation(string creationToken, string challenge, Customer customer)
        {
			if (customer != null && !string.IsNullOrEmpty(customer.PhoneNumber)) {
				// Same copy-then-prefix as CompleteLogin; the JSON round trip keeps only what
				// Json.NET serializes.
				customer = JsonConvert.DeserializeObject<Customer>(JsonConvert.SerializeObject(customer));
				customer.PhoneNumber = "55" + customer.PhoneNumber;
			}

			return await loginRest.CompleteCustomerCreation(creationToken, challenge, customer);
        }

        public async Task SendLoginSms(string loginToken)
        {
            await loginRest.SendLoginSms(loginToken);
        }

        public async Task SendLoginEmail(string loginToken)
        {
            await loginRest.SendLoginEmail(loginToken);
        }

        public async Task Logout(string sessionToken)
        {
            await loginRest.Logout(sessionToken);
        }

    }
}
