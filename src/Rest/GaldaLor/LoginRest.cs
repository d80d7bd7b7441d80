/*
 * Wraps the generated login client so callers pass plain strings and a Customer instead of request
 * objects. Each public method builds its request with a mapper and awaits the matching client
 * call. The four start and complete calls reduce the response to what callers need, and run
 * through TryCatchAsync, which turns API errors into InvalidUserException or GenericApiException.
 * One client, built in the constructor, serves every call.
 */
using Norvezo.Rest.GaldaLor.Contract;
using Norvezo.Rest.GaldaLor.Exceptions;
using Norvezo.Rest.GaldaLor.Mapper;
using Norvezo.Rest.GaldaLor.Model;
using Norvezo.Rest.GaldaLor.Response;
using Norvezo.Rest.Logger;
using Newtonsoft.Json;
using Refit;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace Norvezo.Rest.GaldaLor
{
    public class LoginRest
    {
        private ILoginGaldaLorService m_client;

        /// <summary>
        /// Every request passes through an HttpLoggingHandler, and the interface's relative paths
        /// resolve against App.BASE_LOGIN_API_URL. The Newtonsoft serializer lets the JsonProperty
        /// names on the request and response classes decide the JSON keys.
        /// </summary>
        public LoginRest()
        {
            var handler = new HttpLoggingHandler(null);
            var httpClient = new HttpClient(handler) { BaseAddress = new Uri(App.BASE_LOGIN_API_URL) };
            m_client = RestService.For<ILoginGaldaLorService>(httpClient, new RefitSettings { ContentSerializer = new NewtonsoftJsonContentSerializer() });
        }

        public async Task<LoginResponse> StartLogin(string identifier, IList<string> requiredAccountData)
        {
            var request = LoginRequestMapper.ToRepositoryEntity(identifier, requiredAccountData);

            LoginResponse response = null;

            // The lambda stores its result in the captured local. The value that TryCatchAsync
            // returns is discarded, so response holds whatever the client call produced.
            await TryCatchAsync(async () =>
            {
                return response = await m_client.StartLogin(request);
            });

            return response;
        }

        public async Task<string> CompleteLogin(string loginToken, string challenge, Customer customer)
        {
            var request = CompleteLoginMapper.ToRepositoryEntity(loginToken, challenge, customer);

            CompleteLoginResponse response = null;

            await TryCatchAsync(async () =>
            {
                return response = await m_client.CompleteLogin(request);
            });

            // A null response maps to a null session token rather than to an error.
            return CompleteLoginMapper.ToDomainEntity(response);
        }

        public async Task<string> StartCustomerCreation(string phone, string email)
        {
            var request = StartCustomerCreationMapper.ToRepositoryEntity(phone, email);

            CustomerCreationResponse response = null;

            await TryCatchAsync(async () =>
            {
                return response = await m_client.StartCustomerCreation(request);
            });

            // Only the creation token is returned; PinRequired from the response is dropped.
            return response.CreationToken;
        }

        public async Task<string> CompleteCustomerCreation(string creationToken, string challenge, Customer customer)
        {
            var request = CompleteCustomerCreationMapper.ToRepositoryEntity(creationToken, challenge, customer);

            CompleteLoginResponse response = null;

            await TryCatchAsync(async () =>
            {
                return response = await m_client.CompleteCustomerCreation(request);
            });

            return CompleteLoginMapper.ToDomainEntity(response);
        }

        /// <summary>
        /// This call is not wrapped in TryCatchAsync, and neither are SendLoginEmail and Logout, so
        /// a failed request surfaces as Refit's ApiException.
        /// </summary>
        public async Task SendLoginSms(string loginToken)
        {
            await m_client.SendLoginSms(ResendChallengeRequestMapper.ToRepositoryEntity(loginToken));
        }

        public async Task SendLoginEmail(string loginToken)
        {
            await m_client.SendLoginEmail(ResendChallengeRequestMapper.ToRepositoryEntity(loginToken));
        }

        public async Task Logout(string sessionToken)
        {
            await m_client.Logout(LogoutMapper.ToRepositoryEntity(sessionToken));
        }

        /// <summary>
        /// Runs the call. On ApiException it reads the body as an ErrorResult to choose which
        /// exception to throw. The one error code checked below gives InvalidUserException. Any
        /// other parsed error gives GenericApiException carrying the server's message.
        /// </summary>
        private static async Task<T> TryCatchAsync<T>(Func<Task<T>> tryAction) where T : class
        {
            try
            {
                return await tryAction();
            }
            catch (ApiException exception)
            {
                // A body that is empty, not JSON or without the error object (a gateway's failure)
                // gives GenericApiException with the HTTP status's message.
                ErrorResult error = null;
                try
                {
                    error = JsonConvert.DeserializeObject<ErrorResult>(exception.Content ?? "");
                }
                catch (JsonException)
                {
                }

                if (error?.Error?.Code == "3.25")
                {
                    throw new InvalidUserException();
                }

                throw new GenericApiException(error?.Error?.Message ?? exception.Message);
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }
    }
}
