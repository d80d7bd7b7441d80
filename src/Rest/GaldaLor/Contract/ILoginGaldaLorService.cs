/*
 * Declares the login API's HTTP endpoints as a Refit interface; LoginRest gets a generated
 * implementation from RestService.For and calls it. Login and customer creation each take two
 * steps. A start call returns a token. A complete call then sends that token with a challenge and
 * account data, and gets back a session.
 */
using Norvezo.Rest.GaldaLor.Request;
using Norvezo.Rest.GaldaLor.Response;
using System.Threading.Tasks;

namespace Norvezo.Rest.GaldaLor.Contract
{
    using Refit;

    /// <summary>
    /// A header set on the interface is added to every method, alongside each method's own headers.
    /// </summary>
    [Headers("Accept: application/json")]
    public interface ILoginGaldaLorService
    {
        [Post("/v2/api/login/start")]
        [Headers("Content-Type: application/json", "Authorization: bearer")]
        Task<LoginResponse> StartLogin([Body] LoginRequest loginRequest);

        [Post("/v2/api/login/complete")]
        [Headers("Content-Type: application/json", "Authorization: bearer")]
        Task<CompleteLoginResponse> CompleteLogin([Body] CompleteLoginRequest completeLoginRequest);

        [Post("/v2/api/customerCreation/start")]
        [Headers("Content-Type: application/json", "Authorization: bearer")]
        Task<CustomerCreationResponse> StartCustomerCreation([Body] StartCustomerCreationRequest startCustomerCreationRequest);

        [Post("/v2/api/customerCreation/complete")]
        [Headers("Content-Type: application/json", "Authorization: bearer")]
        Task<CompleteLoginResponse> CompleteCustomerCreation([Body] CompleteCustomerCreationRequest completeCustomerCreationRequest);

        /// <summary>
        /// There is no result to read. Refit throws ApiException on a non-success status, so
        /// finishing without an exception means the call succeeded.
        /// </summary>
        [Post("/v2/api/login/sms")]
        [Headers("Content-Type: application/json", "Authorization: bearer")]
        Task SendLoginSms([Body]ResendChallengeRequest resendChallengeRequest);

        [Post("/v2/api/login/email")]
        [Headers("Content-Type: application/json", "Authorization: bearer")]
        Task SendLoginEmail([Body]ResendChallengeRequest resendChallengeRequest);

        [Patch("/v2/api/session")]
        [Headers("Content-Type: application/json", "Authorization: bearer")]
        Task Logout(LogoutRequest logoutRequest);
    }
}
